/*
 * Stores and loads package units of type T through IFF stored procedures on SQL Server, following
 * one pattern in every method. The constructor builds a SqlConnection from configuration and hands
 * it to the base. Each operation then calls Open, creates a stored-procedure command on _conn, and
 * disposes _conn at the end of a using block. Add, Update and Delete treat an affected-row count
 * under one as failure and throw. Get and GetList project reader columns onto new T instances.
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
    public class PackageUnitData<T> : BaseData<T, Guid> where T : PackageUnit<Guid>
    {
        /// <summary>
        /// The connection string comes from the "SinapsisCnx" configuration entry. A missing entry
        /// surfaces as an exception right here in the constructor.
        /// </summary>
        public PackageUnitData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {            
        }
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parametros = 
                {
                    new SqlParameter("@PackageUnitID", data.PackageUnitID),
                    new SqlParameter("@PackageUnitname",data.PackageUnitName)                    
                };

                // Making the ID InputOutput lets the procedure send back the identifier it stored,
                // which is read after ExecuteNonQuery.
                parametros[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcPackageUnit_ADD", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                T packageUnit = Activator.CreateInstance<T>();

                // A result of 0, or the -1 reported when no row count is returned, goes to the
                // throwing branch.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The output value is turned into a string and parsed as a GUID. A null or
                    // malformed value throws here.
                    packageUnit.PackageUnitID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                
                // Only PackageUnitID is set on this new object; PackageUnitName is left at
                // whatever the constructor gives.
                return packageUnit;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parametros = 
                {
                    new SqlParameter("@PackageUnitID", data.PackageUnitID),
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPackageUnit_DEL", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                int count = cmd.ExecuteNonQuery();

                // A count under one, for instance when no row matches the ID, is reported as an
                // exception rather than returned.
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
                    new SqlParameter("@PackageUnitID", data.PackageUnitID),
                    new SqlParameter("@PackageUnitname",data.PackageUnitName)                    
                };

                SqlCommand cmd = new SqlCommand("IFF.prcPackageUnit_UPD", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                int count = cmd.ExecuteNonQuery();

                if (count < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter parametro = new SqlParameter("@PackageUnitID", identifer);
            SqlDataReader dr = null;
            // This instance is returned unchanged when the reader has no rows. Callers must tell
            // "not found" apart from a real record.
            var _packageUnit = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetPackageUnit", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parametro);
                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Positional reads expect the GUID in column 0 and the name in column
                            // 1. A NULL in either throws on .Value.
                            _packageUnit.PackageUnitID = dr.GetSqlGuid(0).Value;
                            _packageUnit.PackageUnitName = dr.GetSqlString(1).Value;
                            // Returning inside the loop stops after the first row.
                            return _packageUnit;
                        }
                    }
                }
            }
            return _packageUnit;
        }

        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> De = new List<T>();
            int total = 0;
            SqlDataReader drGrid = null;
            string query = string.Empty;
            // The procedure choice hinges on gridOptions: non-null means paged with filters, null
            // means the full list.
            if (gridOptions != null)
            {
                query = "IFF.prcGetPackageUnitPaginado";
                
            }
            else
            {
                query = "IFF.prcGetPackageUnitList";
            }
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(query, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // The command returned by AddFilter replaces the local one, so any parameters
                    // it adds travel with the execution.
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
                            managementCompany.PackageUnitID = drGrid.GetSqlGuid(drGrid.GetOrdinal("PackageUnitID")).Value;
                            // GetOrdinal tries a case-sensitive match first and then a
                            // case-insensitive one, so the lowercase "n" still finds a column
                            // spelled either way.
                            managementCompany.PackageUnitName = drGrid.GetSqlString(drGrid.GetOrdinal("PackageUnitname")).Value;
                            
                            if (gridOptions != null)
                            {
                                // Total takes the Rows value of each row in turn and ends with the
                                // last one read.
                                total = drGrid.GetSqlInt32(drGrid.GetOrdinal("Rows")).Value;
                            }
                            De.Add(managementCompany);
                        }
                    }
                }
                // Total remains 0 whenever gridOptions was null or no rows came back.
                return new GridResult<T>() { Data = De, Total = total };
            }
        }
    }
}
