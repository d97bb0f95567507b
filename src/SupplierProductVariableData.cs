/*
 * Reads and writes supplier product variable records, each linking a supplier product and a
 * variable to a text value, through stored procedures in the IFF schema. The parameterless
 * constructor builds the connection from the SBSSupplier connection string; if that entry is
 * missing from configuration, the lookup returns null and reading ConnectionString throws. Every
 * method opens _conn via base.Open inside a using block that disposes it, runs one procedure, and
 * maps the output or the rows onto a new T. The write methods throw ApplicationException when no
 * row is affected.
 */
using System;
using System.Configuration;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Infrastructure;
using System.Collections.Generic;
using Galsavel.Sinapsis.Core.Domain.Product;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class SupplierProductVariableData<T> : BaseData<T, Guid> where T :SupplierProductVariable<Guid>
    {       
        public SupplierProductVariableData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SBSSupplier"].ConnectionString))
        {
        }

        public override T Add(T data)
        {
            using (_conn)
            {
                base.Open();
                // SupplierProduct and Variable must be set on data, because their ids are read
                // while building these parameters.
                var objParameters = new SqlParameter[]
                {
                    new SqlParameter("@SupplierProductVariableID",data.SupplierProductVariableID),
                    new SqlParameter("@SupplierProductID",data.SupplierProduct.SupplierProductID),
                    new SqlParameter("@VariableID",data.Variable.VariableID),
                    new SqlParameter("@Value",data.VariableValue)
                };
                // InputOutput lets the procedure return the stored key through the first
                // parameter, which is why Parameters[0] is read after execution.
                objParameters[0].Direction = ParameterDirection.InputOutput;
                var cmd = new SqlCommand("IFF.prcSupplierProductVariable_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(objParameters);
                // Only SupplierProductVariableID is filled on the returned instance, and none of
                // the caller's other values are copied back.
                T entity = Activator.CreateInstance<T>();
                // A rows-affected count of 0 or -1 raises ApplicationException.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    entity.SupplierProductVariableID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return entity;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                base.Open();
                var objParameters = new SqlParameter[]
                {
                    new SqlParameter("@SupplierProductVariableID",data.SupplierProductVariableID)
                };
                var cmd = new SqlCommand("IFF.prcSupplierProductVariable_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(objParameters);
                // Zero affected rows means no record had that id, and this is raised as an
                // exception.
                int retVal = cmd.ExecuteNonQuery();
                if (retVal < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                base.Open();

                // Unlike in Add, every parameter here is plain input, so all four values are
                // written and no id comes back.
                var objParameters = new SqlParameter[]
                {
                    new SqlParameter("@SupplierProductVariableID",data.SupplierProductVariableID),
                    new SqlParameter("@SupplierProductID",data.SupplierProduct.SupplierProductID),
                    new SqlParameter("@VariableID",data.Variable.VariableID),
                    new SqlParameter("@Value",data.VariableValue)
                };


                var cmd = new SqlCommand("IFF.prcSupplierProductVariable_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(objParameters);
                int retVal = cmd.ExecuteNonQuery();
                if (retVal < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter par = new SqlParameter("@SupplierProductVariableID", identifer);
            SqlDataReader reader = null;
            // Created up front so that an id with no row returns a T with default properties
            // rather than null.
            T data = Activator.CreateInstance<T>();
            using (_conn)
            {
                base.Open();

                var cmd = new SqlCommand("IFF.prcGetSupplierProductVariable", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(par);
                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // The first row is mapped and returned at once, and related objects get
                        // only their ids. A NULL in any of the four columns throws
                        // SqlNullValueException from .Value.
                        while (reader.Read())
                        {
                            data.SupplierProductVariableID = reader.GetSqlGuid(reader.GetOrdinal("SupplierProductVariableID")).Value;
                            data.SupplierProduct = new SupplierProduct<Guid>() { SupplierProductID = reader.GetSqlGuid(reader.GetOrdinal("SupplierProductID")).Value };
                            data.Variable = new Variable<Guid>() { VariableID= reader.GetSqlGuid(reader.GetOrdinal("VariableID")).Value };
                            data.VariableValue = reader.GetSqlString(reader.GetOrdinal("VariableValue")).Value;

                            return data;
                        }
                    }
                }
            }
            return data;
        }

        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            // An empty result yields an empty list and Total 0.
            List<T> lista = new List<T>();
            int rows = 0;
            SqlDataReader reader = null;
            string store = string.Empty;

            // Paging is chosen by gridOptions alone: non-null uses the paged procedure plus the
            // base.AddFilter parameters, and null returns the whole list.
            if (gridOptions != null)
            {
                store = "IFF.prcGetSupplierProductVariablePaginado";
            }
            else
            {
                store = "IFF.prcGetSupplierProductVariableList";
            }

            using (_conn)
            {
                base.Open();
                var cmd = new SqlCommand(store, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    cmd = base.AddFilter(gridOptions, cmd);
                }
                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        lista = new List<T>();
                        while (reader.Read())
                        {
                            T data = Activator.CreateInstance<T>();
                            // Rows are mapped exactly as in Get, so both list procedures must
                            // return these four columns with non-NULL values.
                            data.SupplierProductVariableID = reader.GetSqlGuid(reader.GetOrdinal("SupplierProductVariableID")).Value;
                            data.SupplierProduct = new SupplierProduct<Guid>() { SupplierProductID = reader.GetSqlGuid(reader.GetOrdinal("SupplierProductID")).Value };
                            data.Variable = new Variable<Guid>() { VariableID = reader.GetSqlGuid(reader.GetOrdinal("VariableID")).Value };
                            data.VariableValue = reader.GetSqlString(reader.GetOrdinal("VariableValue")).Value;
                            if (gridOptions != null)
                            {
                                // Each paged row repeats Rows, and the last one read becomes
                                // Total. For example, if a page of 10 rows each reports 250, Total
                                // is 250. Unpaged lists keep Total at 0.
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            lista.Add(data);
                        }

                    }
                }

            }
            return new GridResult<T> { Data = lista, Total = rows };
        }

    }
}
