using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Data access for podium criteria through SQL Server stored procedures. Each public method
    /// wraps the inherited connection in a using block, so that connection is disposed when the
    /// method returns.
    /// </summary>
    public class PodiumCriteriaData<T> : BaseData<T, Guid> where T : PodiumCriteria<Guid>, new()
    {
        /// <summary>
        /// constructor de la data de access
        /// </summary>
        public PodiumCriteriaData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {

        }
        /// <summary>
        /// Inserts a criterion and returns a new T that carries only the ID the procedure hands
        /// back. The name and any other fields are not copied into the result.
        /// </summary>
        public override T Add(T data)
        {
            // The using disposes the shared connection built in the constructor, so a later call
            // on this same instance depends on Open being able to work with a disposed connection.
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameters =
                {
                    new SqlParameter("@PodiumCriteriaID",data.PodiumCriteriaID),
                    new SqlParameter("@PodiumCriteriaName",data.PodiumCriteriaName)
                };
                // The ID is sent in and read back out, so the stored procedure can replace the
                // caller's ID with the one it actually stored.
                parameters[0].Direction = System.Data.ParameterDirection.InputOutput;

                SqlCommand command = new SqlCommand("IFF.prcPodiumCriteria_ADD", _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                T newPodiumCriteria = new T();
                // Zero affected rows is treated as failure. This depends on the procedure leaving
                // NOCOUNT off, because otherwise ExecuteNonQuery returns -1 and a successful
                // insert would throw.
                if (command.ExecuteNonQuery() >= 1)
                {
                    // The output value is parsed from text. A DBNull output makes ToString return
                    // an empty string, and Guid.Parse then throws FormatException.
                    newPodiumCriteria.PodiumCriteriaID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new System.ApplicationException("The command of add contract doesn't work");
                }
                return newPodiumCriteria;
            }
        }
        /// <summary>
        /// Este método realiza la eliminación de un registro de tipo IFF.PodiumCriteria de la base de datos
        /// </summary>
        /// <param name="data">Objeto de tipo IFF.PodiumCriteria que contiene la información que se va a eliminar en base de datos</param>
        public override void Delete(T data)
        {
            // The using disposes the connection at the end, the same as in Add.
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameters =
                {
                       new SqlParameter("@PodiumCriteriaID",data.PodiumCriteriaID)

                };
                SqlCommand command = new SqlCommand("IFF.prcPodiumCriteria_DEL", _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                int affectedRows = command.ExecuteNonQuery();
                // A delete that matches no row throws instead of passing silently. The message
                // text is shared with Add.
                if (affectedRows < 1)
                    throw new System.ApplicationException("The command of add contract doesn't work");
            }
        }
        /// <summary>
        /// Este método realiza la actualización en base de datos de un registro de tipo IFF.PodiumCriteria
        /// </summary>
        /// <param name="data">Objeto de tipo IFF.PodiumCriteria que contiene la información que se va a actualizar en base de datos</param>
        public override void Update(T data)
        {
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameters =
                {
                    new SqlParameter("@PodiumCriteriaID",data.PodiumCriteriaID),
                    new SqlParameter("@PodiumCriteriaName",data.PodiumCriteriaName)
                };
                SqlCommand command = new SqlCommand("IFF.prcPodiumCriteria_UPD", _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                int affectedRows = command.ExecuteNonQuery();
                // An update of an ID that does not exist throws here, because the procedure
                // reports zero affected rows.
                if (affectedRows < 1)
                    throw new System.ApplicationException("The command of add contract doesn't work");
            }
        }
        /// <summary>
        /// Este método retorna un registro de la base de datos, el cual se filtra por su ID
        /// </summary>
        /// <param name="identifer">ID del registro que se necesita consultar</param>
        /// <returns>Retorna el registro que se busca, o un objeto Vacio si no lo encuentra</returns>
        public override T Get(Guid identifer)
        {
            // Returns a blank T when no row matches, never null, so callers must check the ID
            // against Guid.Empty.
            SqlParameter parameters = new SqlParameter("@PodiumCriteriaID", identifer);
            SqlDataReader rdr = null;
            T regresar = new T();
            using (_conn)
            {
                this.Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetPodiumCriteria", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(parameters);
                rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        // Only the first row is read; the return inside the loop ends the method.
                        // Any further rows are ignored.
                        while (rdr.Read())
                        {
                            regresar.PodiumCriteriaID = rdr.GetSqlGuid(rdr.GetOrdinal("PodiumCriteriaID")).Value;
                            regresar.PodiumCriteriaName = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaName")).Value;
                            // Calling .Value on a SqlString throws SqlNullValueException when the
                            // column is NULL, so all three columns must be non-null.
                            regresar.PodiumCriteriaValue = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaValue")).Value;
                            return regresar;
                        }
                    }
                }
            }
            return regresar;
        }
        /// <summary>
        /// Este método realiza la obtención de la lista de registros de la base de datos dependiendo de los parámetros segviados
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions)
        {

            // An empty result returns an empty list, never null, together with a Total of 0.
            List<T> regresar = new List<T>();
            int totalRows = 0;
            SqlDataReader rdr = null;
            string nameProcedure = string.Empty;
            // A null gridOptions selects the unpaged list procedure, and no filter or paging
            // parameters are added.
            if (gridOptions != null)
            {
                nameProcedure = "IFF.prcGetPodiumCriteriaPaginado";
            }
            else
            {
                nameProcedure = "IFF.prcGetPodiumCriteriaList";
            }
            using (_conn)
            {
                this.Open();
                SqlCommand command = new SqlCommand(nameProcedure, _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }
                rdr = command.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        regresar = new List<T>();
                        while (rdr.Read())
                        {
                            T temp = new T();
                            temp.PodiumCriteriaID = rdr.GetSqlGuid(rdr.GetOrdinal("PodiumCriteriaID")).Value;
                            temp.PodiumCriteriaName = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaName")).Value;
                            temp.PodiumCriteriaValue = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaValue")).Value;
                            if (gridOptions != null)
                            {
                                // Every row of the paged procedure repeats the full match count in
                                // its Rows column, so the last value read is kept. With the
                                // unpaged procedure, Total stays 0 even when rows are returned.
                                totalRows = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            regresar.Add(temp);
                        }
                    }
                }
            }
            return new GridResult<T> { Data = regresar, Total = totalRows };
        }
    }
}
