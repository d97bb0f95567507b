/*
 * Reads configuration-table entries from SQL Server filtered by a table name, which is the
 * specialized lookup this partial class offers through ISpecializedData. GetListByOtherValues
 * picks a paged or full procedure depending on whether grid options are given. It adds the filter
 * parameters followed by the name parameter, then maps each row by position into a new T. When
 * paging is used, it also carries a total row count.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public partial class ConfigurationTableData<T> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid> where T : ConfigurationTable<Guid>
    {

        /// <summary>
        /// Reads the SinapsisCnx connection string from configuration and passes the new
        /// SqlConnection to the base class.
        /// </summary>
        public ConfigurationTableData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
        {
            int total = 0;
            List<T> result = new List<T>();

            // The table name in identifer2 is the filter the procedures receive as
            // @ConfigurationTableName.
            SqlParameter[] parameter = {
                new SqlParameter("@ConfigurationTableName", identifer2)
            };


            string spName = string.Empty;
            if (gridOptions != null)
                spName = "IFF.prcGetConfigurationTablePaginado";
            else
                spName = "IFF.prcGetConfigurationTable";

            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(spName, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // AddFilter may return a different command object, so the reassignment keeps
                    // the one that carries the paging parameters.
                    cmd = base.AddFilter(gridOptions, cmd);
                }

                // Added to the command AddFilter returned, so the name parameter travels alongside
                // its paging parameters.
                cmd.Parameters.AddRange(parameter);

                SqlDataReader dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        result = new List<T>();
                        while (dr.Read())
                        {
                            var objectContract = Activator.CreateInstance<T>();
                            // Columns are read by position as ID, name, description and value; a
                            // NULL in any of them makes .Value throw SqlNullValueException.
                            objectContract.ConfigurationTableID = dr.GetSqlGuid(0).Value;
                            objectContract.ConfigurationTableName = dr.GetSqlString(1).Value;
                            objectContract.ConfigurationTableDescription = dr.GetSqlString(2).Value;
                            objectContract.ConfigurationTableValue = dr.GetSqlString(3).Value;
                            if (gridOptions != null)
                            {
                                // Each paged row carries Rows and the last row read sets Total;
                                // without grid options Total stays 0.
                                total = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }
                            result.Add(objectContract);
                        }
                    }
                }

            }

            return new GridResult<T>
            {
                Data = result,
                Total = total
            };

        }

    }
}
