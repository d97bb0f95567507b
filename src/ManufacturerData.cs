/*
 * Maps manufacturer records of type T to SQL Server stored procedures in the IFF schema, covering
 * add, delete, update, single fetch and list or paged fetch. Each method calls the base Open,
 * builds a stored-procedure command on the base connection _conn, and wraps the work in a using
 * block on that connection, so it is disposed when the method returns or throws. Writes compare
 * the affected-row count against one and throw ApplicationException below it. Reads create new T
 * instances through Activator and copy columns into them.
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
    public class ManufacturerData<T> : BaseData<T, Guid> where T : Manufacturer<Guid>
    {
        /// <summary>
        /// Reads the "SinapsisCnx" entry from the application configuration. If that entry is
        /// absent, the indexer yields null and construction fails before the base ever receives a
        /// connection.
        /// </summary>
        public ManufacturerData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {            
        }
        public override T Add(T data)
        {
            // The using block disposes _conn when this method leaves, whether it returns normally
            // or throws.
            using (_conn)
            {
                Open();
                SqlParameter[] parametros = 
                {
                    new SqlParameter("@ManufacturerID", data.ManufacturerID),
                    new SqlParameter("@ManufacturerName",data.ManufacturerName)                    
                };

                // The ID parameter is InputOutput, so whatever value the procedure writes back is
                // readable from Parameters[0] after execution.
                parametros[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcManufacturer_ADD", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                T manufacturer = Activator.CreateInstance<T>();

                // ExecuteNonQuery reports -1 when no row count comes back. That case fails here
                // just like a count of 0.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The output value is converted to text and parsed, so a value that is not
                    // GUID-shaped throws FormatException.
                    manufacturer.ManufacturerID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                
                // The returned instance is new. Only its ID is filled in; the name passed in is
                // not copied onto it.
                return manufacturer;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parametros = 
                {
                    new SqlParameter("@ManufacturerID", data.ManufacturerID),
                };

                SqlCommand cmd = new SqlCommand("IFF.prcManufacturer_DEL", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                int count = cmd.ExecuteNonQuery();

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
                    new SqlParameter("@ManufacturerID", data.ManufacturerID),
                    new SqlParameter("@ManufacturerName",data.ManufacturerName)                    
                };

                SqlCommand cmd = new SqlCommand("IFF.prcManufacturer_UPD", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parametros);

                int count = cmd.ExecuteNonQuery();

                if (count < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter parametro = new SqlParameter("@ManufacturerID", identifer);
            SqlDataReader dr = null;
            // If the procedure returns no rows, this freshly constructed T is returned with only
            // what its constructor sets.
            var _manufacturer = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetManufacturer", _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parametro);
                dr = cmd.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // The return inside the loop means only the first row is read; any further
                        // rows are ignored.
                        while (dr.Read())
                        {
                            // Columns are read by position: 0 is the GUID and 1 is the name. A
                            // database NULL makes .Value throw.
                            _manufacturer.ManufacturerID = dr.GetSqlGuid(0).Value;
                            _manufacturer.ManufacturerName = dr.GetSqlString(1).Value;
                            return _manufacturer;
                        }
                    }
                }
            }
            return _manufacturer;
        }

        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> De = new List<T>();
            int total = 0;
            SqlDataReader drGrid = null;
            string query = string.Empty;
            // A non-null gridOptions selects the paged procedure. Null selects the plain list, and
            // Total then stays 0.
            if (gridOptions != null)
            {
                query = "IFF.prcGetManufacturerPaginado";
                
            }
            else
            {
                query = "IFF.prcGetManufacturerList";
            }
            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(query, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // AddFilter from the base receives the command and returns the one that gets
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
                            // Here columns are looked up by name, so the procedure's column order
                            // does not matter. A missing column throws.
                            managementCompany.ManufacturerID = drGrid.GetSqlGuid(drGrid.GetOrdinal("ManufacturerID")).Value;
                            managementCompany.ManufacturerName = drGrid.GetSqlString(drGrid.GetOrdinal("ManufacturerName")).Value;
                            
                            if (gridOptions != null)
                            {
                                // Total is overwritten on every row, so the value from the last
                                // row read wins. For example, three rows each carrying Rows = 42
                                // give Total 42.
                                total = drGrid.GetSqlInt32(drGrid.GetOrdinal("Rows")).Value;
                            }
                            De.Add(managementCompany);
                        }
                    }
                }
                // With no rows, Data is an empty list and Total is 0.
                return new GridResult<T>() { Data = De, Total = total };
            }
        }
    }
}
