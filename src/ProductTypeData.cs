/*
 * Maps a product type entity to a SQL Server table through stored procedures in the IFF schema,
 * giving add, delete, update, single fetch and list operations. Every method opens the connection
 * held by the base class, builds a stored-procedure command with named parameters, and runs it.
 * Each method wraps that shared connection in a using block, so the connection is disposed when
 * the call returns. Results are built as fresh instances of T through Activator, so T needs a
 * public parameterless constructor.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class ProductTypeData<T> : BaseData<T, Guid> where T : ProductType<Guid>
    {
        /// <summary>
        /// Reads the connection string named SinapsisCnx from the application configuration; if
        /// that entry is absent the indexer returns null and the constructor throws.
        /// </summary>
        public ProductTypeData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        { }

        public override T Add(T data)
        {
            using (this._conn)
            {
                base.Open();
                SqlParameter[] sqlParameters = new SqlParameter[]
                {
                    new SqlParameter("@ProductTypeID", data.ProductTypeID),
                    new SqlParameter("@ProductTypeName", data.ProductTypeName),
                };
                // InputOutput lets the procedure write the stored key back into this parameter,
                // which is then read after execution.
                sqlParameters[0].Direction = ParameterDirection.InputOutput;
                SqlCommand sqlCommand = (new SqlCommand("IFF.prcProductType_ADD", this._conn) { CommandType = CommandType.StoredProcedure });
                sqlCommand.Parameters.AddRange(sqlParameters);
                // The returned object is new and carries only the key from the procedure; the name
                // and any other fields of the input are not copied into it.
                T newData = Activator.CreateInstance<T>();

                // Zero affected rows is treated as failure and raises instead of returning an
                // entity with no key.
                if (sqlCommand.ExecuteNonQuery() < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                else
                {
                    // The output value is turned into text and parsed back, so a missing or
                    // non-Guid value makes Guid.Parse throw.
                    newData.ProductTypeID = Guid.Parse(sqlCommand.Parameters[0].Value.ToString());
                }
                return newData;

            }
        }

        public override void Delete(T data)
        {
            using (this._conn)
            {
                base.Open();
                SqlParameter[] sqlParameters = new SqlParameter[]
                {
                    new SqlParameter("@ProductTypeID", data.ProductTypeID)
                };
                SqlCommand sqlCommand = (new SqlCommand("IFF.prcProductType_DEL", this._conn) { CommandType = CommandType.StoredProcedure });
                sqlCommand.Parameters.AddRange(sqlParameters);
                // A result below one, meaning no row was deleted, is reported as an exception.
                int i = sqlCommand.ExecuteNonQuery();
                if (i < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (this._conn)
            {
                base.Open();
                SqlParameter[] sqlParameters = new SqlParameter[]
                {
                    new SqlParameter("@ProductTypeID", data.ProductTypeID),
                    new SqlParameter("@ProductTypeName", data.ProductTypeName),
                };
                SqlCommand sqlCommand = (new SqlCommand("IFF.prcProductType_UPD", this._conn) { CommandType = CommandType.StoredProcedure });
                sqlCommand.Parameters.AddRange(sqlParameters);
                // As with delete, an update that touches no row throws rather than returning
                // silently.
                int i = sqlCommand.ExecuteNonQuery();
                if (i < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter sqlParameter = new SqlParameter("@ProductTypeID", identifer);
            SqlDataReader sqlDataReader = null;
            // Created before the query so that an identifier with no matching row still yields a
            // default instance instead of null.
            T newData = Activator.CreateInstance<T>();

            using (this._conn)
            {
                base.Open();
                SqlCommand sqlCommand = (new SqlCommand("IFF.prcGetProductType", this._conn) { CommandType = CommandType.StoredProcedure });
                sqlCommand.Parameters.Add(sqlParameter);

                sqlDataReader = sqlCommand.ExecuteReader();
                using (sqlDataReader)
                {
                    if (sqlDataReader.HasRows)
                    {
                        while (sqlDataReader.Read())
                        {
                            // Columns are read by position, so the procedure must return the key
                            // first and the name second.
                            newData.ProductTypeID = sqlDataReader.GetSqlGuid(0).Value;
                            newData.ProductTypeName = sqlDataReader.GetSqlString(1).Value;
                            // Returning inside the loop means only the first row is used even if
                            // the procedure returns more.
                            return newData;
                        }
                    }
                }
            }

            return newData;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            IEnumerable<T> newData = new List<T>();
            int rows = 0;
            SqlDataReader sqlDataReader = null;
            string sp = string.Empty;

            // Any grid options select the paged procedure; null selects the full-list procedure.
            if (gridOptions != null)
            {
                sp = "IFF.prcGetProductTypePaginado";
            }
            else
            {
                sp = "IFF.prcGetProductTypeList";
            }

            using (this._conn)
            {
                base.Open();
                SqlCommand sqlCommand = (new SqlCommand(sp, this._conn) { CommandType = CommandType.StoredProcedure });

                if (gridOptions != null)
                {
                    // The filter step returns the command that is then executed, so its result
                    // replaces the local command.
                    sqlCommand = this.AddFilter(gridOptions, sqlCommand);
                }

                sqlDataReader = sqlCommand.ExecuteReader();
                using (sqlDataReader)
                {
                    if (sqlDataReader.HasRows)
                    {
                        newData = new List<T>();
                        while (sqlDataReader.Read())
                        {
                            T ProductType = Activator.CreateInstance<T>();
                            ProductType.ProductTypeID = sqlDataReader.GetSqlGuid(sqlDataReader.GetOrdinal("ProductTypeID")).Value;
                            ProductType.ProductTypeName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductTypeName")).Value;

                            if (gridOptions != null)
                            {
                                // Each row overwrites this count, so Total ends as the Rows value
                                // of the last row read; for unpaged calls or an empty result it
                                // stays 0.
                                rows = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Rows")).Value;
                            }

                            ((List<T>)newData).Add(ProductType);
                        }

                    }
                }
            }
            // With no rows, Data is the empty list created at the start rather than null.
            return new GridResult<T>()
            {
                Data = newData,
                Total = rows
            };
        }
    }
}
