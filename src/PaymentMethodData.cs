/*
 * Handles payment methods of type T through IFF stored procedures on SQL Server, carrying an ID, a
 * name and an integer weight. The constructor builds the connection from configuration. Every
 * operation calls Open, creates a stored-procedure command on _conn, executes it, and disposes
 * _conn through a using block. Add, Update and Delete require a positive affected-row count and
 * throw ApplicationException otherwise. Get and GetList map reader columns, including the weight,
 * onto newly created T instances. GetList switches to a paged procedure with a Rows total whenever
 * grid options are supplied.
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
    public class PaymentMethodData<T> : BaseData<T, Guid> where T : PaymentMethod<Guid>
    {
        /// <summary>
        /// Takes the "SinapsisCnx" connection string from configuration. The constructor throws if
        /// the entry is missing.
        /// </summary>
        public PaymentMethodData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {            
        }
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parametros = 
                {
                    new SqlParameter("@PaymentMethodID", data.PaymentMethodID),
                    new SqlParameter("@PaymentMethodName",data.PaymentMethodName),
                    new SqlParameter("@PaymentMethodWeight",data.PaymentMethodWeight)
                };

                // Only the ID is InputOutput. Name and weight are input-only, and the ID is read
                // back after execution.
                parametros[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcPaymentMethod_ADD", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                T paymentMethod = Activator.CreateInstance<T>();

                // A count below one, including the -1 reported when counting is off, is treated as
                // failure.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The procedure's output is stringified and parsed into a Guid. A null or
                    // non-GUID value throws.
                    paymentMethod.PaymentMethodID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                
                // The returned T is new and holds only PaymentMethodID. Name and weight are not
                // copied from data.
                return paymentMethod;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parametros = 
                {
                    new SqlParameter("@PaymentMethodID", data.PaymentMethodID),
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPaymentMethod_DEL", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                int count = cmd.ExecuteNonQuery();

                // No matching row gives a count of 0, which is thrown as an exception here.
                if (count < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                // Update sends the same three values as Add, but all of them as inputs.
                SqlParameter[] parametros = 
                {
                    new SqlParameter("@PaymentMethodID", data.PaymentMethodID),
                    new SqlParameter("@PaymentMethodName",data.PaymentMethodName),
                    new SqlParameter("@PaymentMethodWeight",data.PaymentMethodWeight)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPaymentMethod_UPD", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                int count = cmd.ExecuteNonQuery();

                // Zero affected rows are reported as an exception, not ignored.
                if (count < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter parametro = new SqlParameter("@PaymentMethodID", identifer);
            SqlDataReader dr = null;
            // If the reader is empty, this unfilled instance is the return value.
            var _paymenMethod = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetPaymentMethod", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parametro);
                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // The method returns from inside this loop, so only the first row is
                        // mapped.
                        while (dr.Read())
                        {
                            // Positional layout is 0 ID, 1 name and 2 weight, with the weight as a
                            // 32-bit integer. A NULL in any of them throws on .Value.
                            _paymenMethod.PaymentMethodID = dr.GetSqlGuid(0).Value;
                            _paymenMethod.PaymentMethodName = dr.GetSqlString(1).Value;
                            _paymenMethod.PaymentMethodWeight = dr.GetSqlInt32(2).Value;
                            return _paymenMethod;
                        }
                    }
                }
            }
            return _paymenMethod;
        }

        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> De = new List<T>();
            int total = 0;
            SqlDataReader drGrid = null;
            string query = string.Empty;
            // Non-null options pick the paged procedure, and a null picks the unpaged list.
            if (gridOptions != null)
            {
                query = "IFF.prcGetPaymentMethodPaginado";
                
            }
            else
            {
                query = "IFF.prcGetPaymentMethodList";
            }
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(query, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // Filters are applied by AddFilter from the base, and its returned command is
                    // the one that runs.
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
                            var item = Activator.CreateInstance<T>();
                            item.PaymentMethodID = drGrid.GetSqlGuid(drGrid.GetOrdinal("PaymentMethodID")).Value;
                            item.PaymentMethodName = drGrid.GetSqlString(drGrid.GetOrdinal("PaymentMethodName")).Value;
                            // The weight column is read by name as SqlInt32. A NULL weight throws
                            // instead of defaulting.
                            item.PaymentMethodWeight = drGrid.GetSqlInt32(drGrid.GetOrdinal("PaymentMethodWeight")).Value;
                            if (gridOptions != null)
                            {
                                // Each row overwrites Total with its Rows value, leaving the last
                                // row's figure in place.
                                total = drGrid.GetSqlInt32(drGrid.GetOrdinal("Rows")).Value;
                            }
                            De.Add(item);
                        }
                    }
                }
                // Total is 0 for the unpaged list and for an empty paged result.
                return new GridResult<T>() { Data = De, Total = total };
            }
        }
    }
}
