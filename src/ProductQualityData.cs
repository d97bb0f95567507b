/*
 * Reads and writes product quality records through stored procedures in the IFF schema, mapping
 * rows onto domain objects of type T keyed by Guid. Add, Delete and Update send the ID and numeric
 * value as named parameters and treat fewer than one affected row as failure. Get and GetList read
 * the ID, value and icon columns into new T instances created with Activator. Every method works
 * inside a using block over the inherited connection, built in the constructor from the
 * "SinapsisCnx" configuration entry.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// T must derive from the IFF product quality type; Activator.CreateInstance&lt;T&gt; requires
    /// a public parameterless constructor on it at run time.
    /// </summary>
    public class ProductQualityData<T> : Core.Data.BaseData<T, Guid>
            where T : Core.Domain.IFF.ProductQuality<Guid>
    {
        #region Constructor

        /// <summary>
        /// A missing "SinapsisCnx" connection string entry makes this constructor throw
        /// NullReferenceException.
        /// </summary>
        public ProductQualityData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        #endregion


        #region Implementing methods

        public override T Add(T data)
        {
            // The inherited connection is disposed when this block ends, on success or on
            // exception.
            using (_conn)
            {
                Open();

                SqlParameter[] prms = {
                                           new SqlParameter("@ProductQualityID",data.ProductQualityID),
                                           new SqlParameter("@ProductQualityValue", data.ProductQualityValue)
                                       } ;
                // The ID parameter is InputOutput so the procedure can return the stored ID in it
                // after execution.
                prms[0].Direction = ParameterDirection.InputOutput;


                var cmd = new SqlCommand("IFF.prcProductQuality_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);

                // Only the ID is set on the returned T; the value and icon stay at their defaults.
                var result = Activator.CreateInstance<T>();

                // A reported count below 1 throws instead of returning an object with an unset ID.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The returned parameter value is parsed from its text form, and text that is
                    // not a Guid throws FormatException.
                    result.ProductQualityID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                    throw new ApplicationException("The command of add contract doesn't work");
                return result;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] prms = {
                                          new SqlParameter("@ProductQualityID",data.ProductQualityID)
                                      };

                var cmd = new SqlCommand("IFF.prcProductQuality_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);
                // Deletion is keyed by ID alone; zero affected rows throws.
                var rowAffected = cmd.ExecuteNonQuery();
                if (rowAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                // Only ID and value are sent, so the icon is not written by Update or Add even
                // though Get reads it.
                SqlParameter[] prms = {
                                           new SqlParameter("@ProductQualityID",data.ProductQualityID),
                                           new SqlParameter("@ProductQualityValue", data.ProductQualityValue)
                                       };

                var cmd = new SqlCommand("IFF.prcProductQuality_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prms);

                var rowAffected = cmd.ExecuteNonQuery();
                if (rowAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            var paramPK = new SqlParameter("@ProductQualityID", identifer);

            SqlDataReader dr = null;
            // Built before the query, so a lookup with no matching row returns this default T
            // rather than null.
            T ProductQuality = System.Activator.CreateInstance<T>();

            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetProductQuality", _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(paramPK);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Positional reads require the procedure to return ID, integer value
                            // and icon text in that order; a NULL in any of them throws
                            // SqlNullValueException on .Value.
                            ProductQuality.ProductQualityID = dr.GetSqlGuid(0).Value;
                            ProductQuality.ProductQualityValue = dr.GetSqlInt32(1).Value;
                            ProductQuality.ProductQualityIcon = dr.GetSqlString(2).Value;
                            // Returns from inside the loop on the first row.
                            return ProductQuality;
                        }
                    }
                }
            }

            return ProductQuality;
        }

        public override Core.Infrastructure.GridResult<T> GetList(Core.Infrastructure.GridOptions gridOptions = null)
        {
            int totalRows = 0;
            List<T> ProductQualitySet = new List<T>();

            SqlDataReader dr = null;

            string Query = string.Empty;

            // With gridOptions the paginated procedure runs with filters from AddFilter, and
            // without it the plain list procedure runs with no parameters.
            if (gridOptions != null)
            {
                Query = "IFF.prcGetProductQualityPaginado";
            }
            else
            {
                Query = "IFF.prcGetProductQualityList";
            }


            using (_conn)
            {
                Open();


                SqlCommand cmd = new SqlCommand(Query, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                    cmd = AddFilter(gridOptions, cmd);

                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // Replaces the empty list from above with another empty list before rows
                        // are added; both paths return a non-null list.
                        ProductQualitySet = new List<T>();
                        while (dr.Read())
                        {
                            T item = System.Activator.CreateInstance<T>();


                            // Named lookups make the mapping independent of column order in the
                            // list procedures.
                            item.ProductQualityID = dr.GetSqlGuid(dr.GetOrdinal("ProductQualityID")).Value;
                            item.ProductQualityValue = dr.GetSqlInt32(dr.GetOrdinal("ProductQualityValue")).Value;
                            item.ProductQualityIcon = dr.GetSqlString(dr.GetOrdinal("ProductQualityIcon")).Value;

                         

                            if (gridOptions != null)
                            {
                                // Total comes from the Rows column on each row and ends as the
                                // last row's value; with no gridOptions it stays 0.
                                totalRows = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            ProductQualitySet.Add(item);
                        }
                    }

                }
            }

            // No rows gives an empty Data list and Total 0.
            return new Core.Infrastructure.GridResult<T>
            {
                Data = ProductQualitySet,
                Total = totalRows
            };
        }

        #endregion
    }
}
