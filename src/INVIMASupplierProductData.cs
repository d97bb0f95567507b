/*
 * Maps rows that link an INVIMA record to a supplier product between domain objects and SQL Server
 * stored procedures in the IFF schema. Add, Update and Delete send IDs as parameters and throw
 * when the procedure reports no affected rows. Get and GetList read rows back into new T instances
 * whose INVIMA and SupplierProduct hold only their IDs. Each method opens the inherited connection
 * inside a using block, which disposes that connection when the call ends.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Only the three IDs are read and written; the linked INVIMA and SupplierProduct objects are
    /// never loaded beyond their keys.
    /// </summary>
    public class INVIMASupplierProductData<T> : BaseData<T, Guid> where T : INVIMASupplierProduct<Guid>, new()
    {
        /// <summary>
        /// The connection comes from the "SinapsisCnx" entry in the application configuration; a
        /// missing entry makes the indexer return null and the constructor throw.
        /// </summary>
        public INVIMASupplierProductData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }
        /// <summary>
        /// Returns a fresh T that carries only the ID the procedure hands back, not the caller's
        /// object, so INVIMA and SupplierProduct on the result stay at their defaults.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parms = new SqlParameter[]
                {
                    new SqlParameter("@INVIMASupplierProductID", data.INVIMASupplierProductID),
                    new SqlParameter("@INVIMA", data.INVIMA.INVIMAID),
                    new SqlParameter("@SupplierProduct", data.SupplierProduct.SupplierProductID),
                };
                // InputOutput lets the procedure both read the caller's ID and write back the
                // stored one, which is then read from Parameters[0].
                parms[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcINVIMASupplierProduct_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                T newtrade = new T();
                // Any affected-row count below one counts as failure; on success the returned
                // value is turned to text and parsed back into a Guid.
                if (cmd.ExecuteNonQuery() < 1) throw new ApplicationException("The command of add contract doesn't work");
                else { newtrade.INVIMASupplierProductID = Guid.Parse(cmd.Parameters[0].Value.ToString()); return newtrade; }
            }
        }

        /// <summary>
        /// Deletes by ID alone; other fields of data are ignored.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parms = new SqlParameter[] {
                    new SqlParameter("@INVIMASupplierProductID", data.INVIMASupplierProductID),
                };

                SqlCommand cmd = new SqlCommand("IFF.prcINVIMASupplierProduct_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                int newresult = cmd.ExecuteNonQuery();
                // The message text is shared with Add and Update, so it does not tell which
                // operation failed.
                if (newresult < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Sends the same three parameters as Add, but all of them are input only, so nothing is
        /// written back to data.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parms = new SqlParameter[]
                {
                    new SqlParameter("@INVIMASupplierProductID", data.INVIMASupplierProductID),
                    new SqlParameter("@INVIMA", data.INVIMA.INVIMAID),
                    new SqlParameter("@SupplierProduct", data.SupplierProduct.SupplierProductID),
                };

                SqlCommand cmd = new SqlCommand("IFF.prcINVIMASupplierProduct_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                int newresult = cmd.ExecuteNonQuery();
                if (newresult < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Returns an empty T, with every field at its default, when the procedure yields no rows,
        /// so callers cannot tell "not found" from a real record by the return type.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter parset = new SqlParameter("@INVIMASupplierProductID", identifer);
            SqlDataReader result = null;
            T newinvimasupplierproduct = new T();

            using (_conn)
            {
                Open();    
                SqlCommand command = new SqlCommand("IFF.prcGetINVIMASupplierProduct", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(parset);
                result = command.ExecuteReader();

                using (result)
                {
                    // Only the first row is used; the return inside the loop ends the read after
                    // one pass.
                    if (result.HasRows)
                    {
                        while (result.Read())
                        {
                            // The ID is read by position, so the procedure must return it as the
                            // first column, while the other two are found by name.
                            newinvimasupplierproduct.INVIMASupplierProductID = result.GetSqlGuid(0).Value;
                            newinvimasupplierproduct.INVIMA = new INVIMA<Guid>() { INVIMAID = result.GetSqlGuid(result.GetOrdinal("INVIMAID")).Value };
                            newinvimasupplierproduct.SupplierProduct = new SupplierProduct<Guid>() { SupplierProductID = result.GetSqlGuid(result.GetOrdinal("SupplierProductID")).Value };
                            return newinvimasupplierproduct;
                        }
                    }
                }
                    
            }
            return newinvimasupplierproduct;
        }

        /// <summary>
        /// A null gridOptions selects the unpaged list procedure and leaves Total at 0; otherwise
        /// the paged procedure runs with the filters added by AddFilter.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> result = new List<T>();
            int count = 0;
            SqlDataReader dr = null;
            string outfilter=string.Empty;

            if (gridOptions != null)
                outfilter = "IFF.prcGetINVIMASupplierProductPaginado";
            else
                outfilter = "IFF.prcGetINVIMASupplierProductList";

            using (_conn)
            {
                Open();             
                SqlCommand cmd = new SqlCommand(outfilter, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                    cmd = AddFilter(gridOptions, cmd);

                dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        #region Ciclo Interno
                        result = new List<T>();
                        while (dr.Read())
                        {
                            T local= new T();
                            local.INVIMASupplierProductID = dr.GetSqlGuid(dr.GetOrdinal("INVIMASupplierProductID")).Value;
                            local.INVIMA = new INVIMA<Guid>() { INVIMAID = dr.GetSqlGuid(dr.GetOrdinal("INVIMAID")).Value };
                            local.SupplierProduct = new SupplierProduct<Guid>() { SupplierProductID = dr.GetSqlGuid(dr.GetOrdinal("SupplierProductID")).Value };

                            // Each paged row carries the overall count in a "Rows" column, and the
                            // last row read wins; for example, three rows each holding 42 give
                            // Data of 3 items and Total 42.
                            if (gridOptions != null)
                                count = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;

                            result.Add(local);
                        }
                        #endregion
                    }
                }
            }
            // When no rows come back, Data is an empty list rather than null.
            return new GridResult<T>() { Data = result, Total = count };
        }
    }
}
