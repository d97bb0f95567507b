/*
 * Persists and reads payment conditions of type T through SQL Server stored procedures named under
 * IFF. All five operations follow the same flow: call Open, build a stored-procedure command on
 * _conn with SqlParameter values taken from T, execute it, and let a using block dispose _conn
 * afterwards. The three write operations require at least one affected row and otherwise throw
 * ApplicationException. Get returns the first row, or an unpopulated T if there is none. GetList
 * switches between a plain list procedure and a paged one depending on whether grid options are
 * supplied.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class PaymentConditionData<T> : BaseData<T, Guid> where T : PaymentCondition<Guid>
    {
        /// <summary>
        /// Construction depends on a "SinapsisCnx" connection string in configuration. Without it,
        /// the lookup returns null and dereferencing it throws.
        /// </summary>
        public PaymentConditionData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {            
        }
        public override T Add(T data)
        {
            // Disposing _conn at the end of this block also covers the exception path.
            using (_conn)
            {
                Open();
                SqlParameter[] parametros = 
                {
                    new SqlParameter("@PaymentConditionID", data.PaymentConditionID),
                    new SqlParameter("@PaymentConditionName",data.PaymentConditionName)                    
                };

                // InputOutput direction sends the current ID in and receives the procedure's value
                // back in the same parameter.
                parametros[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcPaymentCondition_ADD", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                T paymentCondition = Activator.CreateInstance<T>();

                // At least one affected row is required. Zero, or -1 when row counts are not
                // reported, throws instead.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // Parsing goes through ToString, so a DBNull or malformed output leads to a
                    // FormatException.
                    paymentCondition.PaymentConditionID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                
                // The result is a new T carrying just the identifier, not the caller's object.
                return paymentCondition;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parametros = 
                {
                    new SqlParameter("@PaymentConditionID", data.PaymentConditionID),
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPaymentCondition_DEL", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                int count = cmd.ExecuteNonQuery();

                // Failure is signalled by exception. A missing ID therefore does not complete
                // quietly.
                if (count < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parametros = 
                {
                    new SqlParameter("@PaymentConditionID", data.PaymentConditionID),
                    new SqlParameter("@PaymentConditionName",data.PaymentConditionName)                    
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPaymentCondition_UPD", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                int count = cmd.ExecuteNonQuery();

                // Update treats zero affected rows as an error in the same way Delete does.
                if (count < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter parametro = new SqlParameter("@PaymentConditionID", identifer);
            SqlDataReader dr = null;
            // This default instance is what comes back when no row matches identifer.
            var _paymentCondition = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetPaymentCondition", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parametro);
                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // At most one row is consumed, because the body returns on the first pass.
                        while (dr.Read())
                        {
                            // The procedure must return the ID first and the name second. A NULL
                            // value in either position throws on .Value.
                            _paymentCondition.PaymentConditionID = dr.GetSqlGuid(0).Value;
                            _paymentCondition.PaymentConditionName = dr.GetSqlString(1).Value;
                            return _paymentCondition;
                        }
                    }
                }
            }
            return _paymentCondition;
        }

        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> De = new List<T>();
            int total = 0;
            SqlDataReader drGrid = null;
            string query = string.Empty;
            // With options, the paged procedure runs and a total is expected per row. Without
            // them, the list procedure runs and Total is left at 0.
            if (gridOptions != null)
            {
                query = "IFF.prcGetPaymentConditionPaginado";
                
            }
            else
            {
                query = "IFF.prcGetPaymentConditionList";
            }
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(query, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // AddFilter may return a different command object, and that is the one
                    // executed.
                    cmd = AddFilter(gridOptions, cmd);
                }
                drGrid = cmd.ExecuteReader();
                using (drGrid)
                {
                    if (drGrid.HasRows)
                    {
                        De = new List<T>();
                        while (drGrid.Read())
                        {
                            var managementCompany = Activator.CreateInstance<T>();
                            // Name-based ordinals make this read independent of column order. An
                            // absent column raises an exception.
                            managementCompany.PaymentConditionID = drGrid.GetSqlGuid(drGrid.GetOrdinal("PaymentConditionID")).Value;
                            managementCompany.PaymentConditionName = drGrid.GetSqlString(drGrid.GetOrdinal("PaymentConditionName")).Value;
                            
                            if (gridOptions != null)
                            {
                                // The Rows column is re-read on every row, so Total reflects the
                                // last row. For example, Rows 10, 10, 10 gives 10.
                                total = drGrid.GetSqlInt32(drGrid.GetOrdinal("Rows")).Value;
                            }
                            De.Add(managementCompany);
                        }
                    }
                }
                // An empty result set still yields a non-null empty list.
                return new GridResult<T>() { Data = De, Total = total };
            }
        }
    }
}
