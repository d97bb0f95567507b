using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Data access for the reasons for generating a contract. It follows the same
    /// connection-per-call pattern as the podium criteria class.
    /// </summary>
    public class GenerateContractReasonData<T> : BaseData<T, Guid> where T : GenerateContractReason<Guid>, new()
    {
        /// <summary>
        /// The connection string named SinapsisCnx must exist in the configuration. Otherwise the
        /// indexer returns null and the constructor throws NullReferenceException.
        /// </summary>
        public GenerateContractReasonData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        { }
        /// <summary>
        /// Este método realiza la inserción en base de datos de un registro de tipo IFF.GenerateContractReason
        /// </summary>
        /// <param name="data">Objeto de tipo IFF.GenerateContractReason que contiene la información que se va a insertar en base de datos</param>
        public override T Add(T data)
        {
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameters =
                {
                    new SqlParameter("@GenerateContractReasonID",data.GenerateContractReasonID),
                    new SqlParameter("@GenerateContractReasonName",data.GenerateContractReasonName)
                };
                // The ID is sent in and read back out, so the ID the procedure actually stored is
                // the one returned.
                parameters[0].Direction = System.Data.ParameterDirection.InputOutput;

                SqlCommand command = new SqlCommand("IFF.prcGenerateContractReason_ADD", _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                T newGenerateContractReason = new T();
                // A result of zero rows throws. A result of -1, which is what comes back when the
                // procedure sets NOCOUNT, throws as well.
                if (command.ExecuteNonQuery() >= 1)
                {
                    // Only the ID is filled in the returned object; the reason name is not copied
                    // into it.
                    newGenerateContractReason.GenerateContractReasonID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new System.ApplicationException("The command of add contract doesn't work");
                }
                return newGenerateContractReason;
            }
        }
        /// <summary>
        /// Este método realiza la eliminación de un registro de tipo IFF.GenerateContractReason de la base de datos
        /// </summary>
        /// <param name="data">Objeto de tipo IFF.GenerateContractReason que contiene la información que se va a eliminar en base de datos</param>
        public override void Delete(T data)
        {
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameters =
                {
                       new SqlParameter("@GenerateContractReasonID",data.GenerateContractReasonID)

                };
                SqlCommand command = new SqlCommand("IFF.prcGenerateContractReason_DEL", _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                int affectedRows = command.ExecuteNonQuery();
                // Deleting an ID that does not exist throws ApplicationException rather than
                // returning quietly.
                if (affectedRows < 1)
                    throw new System.ApplicationException("The command of add contract doesn't work");
            }
        }
        /// <summary>
        /// Este método realiza la actualización en base de datos de un registro de tipo IFF.GenerateContractReason
        /// </summary>
        /// <param name="data">Objeto de tipo IFF.GenerateContractReason que contiene la información que se va a actualizar en base de datos</param>
        public override void Update(T data)
        {
            using (_conn)
            {
                this.Open();
                SqlParameter[] parameters =
                {
                    new SqlParameter("@GenerateContractReasonID",data.GenerateContractReasonID),
                    new SqlParameter("@GenerateContractReasonName",data.GenerateContractReasonName)
                };
                SqlCommand command = new SqlCommand("IFF.prcGenerateContractReason_UPD", _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                int affectedRows = command.ExecuteNonQuery();
                // An update that matches no row throws.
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
            SqlParameter parameters = new SqlParameter("@GenerateContractReasonID", identifer);
            SqlDataReader rdr = null;
            // The blank T is returned when nothing matches, so callers compare the ID with
            // Guid.Empty.
            T regresar = new T();
            using (_conn)
            {
                this.Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetGenerateContractReason", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(parameters);
                rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            // This reads by position, so the procedure must return the ID first
                            // and the name second. Swapping those columns breaks the cast here.
                            regresar.GenerateContractReasonID = rdr.GetSqlGuid(0).Value;
                            // The name must not be NULL, because .Value on a null SqlString
                            // throws.
                            regresar.GenerateContractReasonName = rdr.GetSqlString(1).Value;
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

            List<T> regresar = new List<T>();
            int totalRows = 0;
            SqlDataReader rdr = null;
            string nameProcedure = string.Empty;
            // A null gridOptions selects the unpaged procedure, and Total then stays 0.
            if (gridOptions != null)
            {
                nameProcedure = "IFF.prcGetGenerateContractReasonPaginado";
            }
            else
            {
                nameProcedure = "IFF.prcGetGenerateContractReasonList";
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
                            temp.GenerateContractReasonID = rdr.GetSqlGuid(rdr.GetOrdinal("GenerateContractReasonID")).Value;
                            temp.GenerateContractReasonName = rdr.GetSqlString(rdr.GetOrdinal("GenerateContractReasonName")).Value;
                            if (gridOptions != null)
                            {
                                // The Rows column holds the total match count across all pages and
                                // is the same on every row, so overwriting it on each row is
                                // harmless.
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
