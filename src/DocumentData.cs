/*
 * Stores and reads document records through stored procedures in the IFF schema, mapping rows onto
 * the generic document type T. Each method opens the inherited connection inside a using block,
 * builds SqlParameters from the entity's properties and runs one procedure. It then either checks
 * the affected-row count or maps reader columns onto new T instances. Add, Update and Delete throw
 * ApplicationException when no row is affected, while Get and GetList return empty results
 * instead.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Newtonsoft.Json;
using Galsavel.Sinapsis.Core;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class DocumentData<T> : BaseData<T, Guid> where T : Document<Guid>, new()
    {
        #region Constructors
        /// <summary>
        /// If the SinapsisCnx entry is missing, the indexer returns null, so construction throws
        /// before any query runs.
        /// </summary>
        public DocumentData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        { }
        #endregion
        #region Methods
        /// <summary>
        /// Returns a new T that holds only the identifier read back from the procedure; its other
        /// properties keep their defaults, so callers needing the full record must call Get.
        /// </summary>
        public override T Add(T data)
        {
            using (this._conn)
            {
                this.Open();

                SqlParameter[] ps = new SqlParameter[]{
                       new SqlParameter("@DocumentID", data.DocumentID),
                       new SqlParameter("@DocumentName", data.DocumentName),
                       new SqlParameter("@HasTemplate", data.HasTemplate),
                       new SqlParameter("@TemplatePath", data.TemplatePath),
                       new SqlParameter("@FileName", data.FileName)
                   };

                // InputOutput lets the procedure set the identifier, and whatever it leaves in
                // @DocumentID becomes the returned ID.
                ps[0].Direction = ParameterDirection.InputOutput;

                SqlCommand command = new SqlCommand("IFF.prcDocument_ADD", this._conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(ps);

                T result = new T();

                // ExecuteNonQuery returns the affected row count; anything below 1 counts as a
                // failed insert.
                if (command.ExecuteNonQuery() >= 1)
                {
                    // The value goes through its string form, so Guid.Parse throws if the
                    // procedure leaves a null or non-GUID value.
                    result.DocumentID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return result;

            }
        }

        public override void Delete(T data)
        {
            using (this._conn)
            {
                this.Open();

                SqlParameter[] ps = new SqlParameter[] { new SqlParameter("@DocumentID", data.DocumentID) };

                SqlCommand command = new SqlCommand("IFF.prcDocument_DEL", this._conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(ps);

                int result = command.ExecuteNonQuery();

                // Zero affected rows raise ApplicationException instead of passing silently;
                // Update below follows the same rule.
                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] ps = new SqlParameter[]{
                       new SqlParameter("@DocumentID", data.DocumentID),
                       new SqlParameter("@DocumentName", data.DocumentName),
                       new SqlParameter("@HasTemplate", data.HasTemplate),
                       new SqlParameter("@TemplatePath", data.TemplatePath),
                       new SqlParameter("@FileName", data.FileName)
                   };

                SqlCommand command = new SqlCommand("IFF.prcDocument_UPD", this._conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(ps);

                int result = command.ExecuteNonQuery();

                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Returns a new T filled from the first row; when no row comes back it returns a T with
        /// default values rather than null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter p = new SqlParameter("@DocumentID", identifer);
            SqlDataReader dr = null;
            T result = new T();
            using (this._conn)
            {
                this.Open();
                SqlCommand command = new SqlCommand("IFF.prcGetDocument", this._conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.Add(p);

                dr = command.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Columns are read by position, so the procedure must keep the order
                            // ID, name, template flag, template path, file name; the first three
                            // throw on a database null.
                            result.DocumentID = dr.GetSqlGuid(0).Value;
                            result.DocumentName = dr.GetSqlString(1).Value;
                            result.HasTemplate = dr.GetSqlBoolean(2).Value;
                            result.TemplatePath = dr.IsDBNull(3) ? string.Empty : dr.GetSqlString(3).Value;
                            result.FileName = dr.IsDBNull(4) ? string.Empty : dr.GetSqlString(4).Value;
                            // Returning inside the loop maps only the first row, even if several
                            // come back.
                            return result;
                        }
                    }
                }

            }

            return result;

        }

        /// <summary>
        /// A null gridOptions selects the unpaged list procedure and leaves Total at 0; otherwise
        /// the paged procedure runs with filters added, and Total comes from the rows.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> result = new List<T>();
            int total = 0;
            SqlDataReader dr = null;
            string query = string.Empty;
            if (gridOptions != null)
            {
                query = "IFF.prcGetDocumentPaginado";
            }
            else
            {
                query = "IFF.prcGetDocumentList";
            }

            using (this._conn)
            {
                this.Open();
                SqlCommand command = new SqlCommand(query, this._conn);
                command.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // AddFilter returns the command to execute, so its result replaces the local
                    // command.
                    command = AddFilter(gridOptions, command);
                }
                dr = command.ExecuteReader();
                using (dr)
                {
                    if (dr.HasRows)
                    {
                        result = new List<T>();
                        while (dr.Read())
                        {
                            T currentEntity = new T();
                            string path = string.Empty;
                            string fileName = string.Empty;
                            // Columns are found by name here, unlike Get, so their order does not
                            // matter; a null TemplatePath or FileName becomes an empty string.
                            if (!dr.IsDBNull(dr.GetOrdinal("TemplatePath")))
                                path = dr.GetSqlString(dr.GetOrdinal("TemplatePath")).Value;
                            if (!dr.IsDBNull(dr.GetOrdinal("FileName")))
                                fileName = dr.GetSqlString(dr.GetOrdinal("FileName")).Value;
                            currentEntity.DocumentID = dr.GetSqlGuid(dr.GetOrdinal("DocumentID")).Value;
                            currentEntity.DocumentName = dr.GetSqlString(dr.GetOrdinal("DocumentName")).Value;
                            currentEntity.HasTemplate = dr.GetSqlBoolean(dr.GetOrdinal("HasTemplate")).Value;
                            currentEntity.TemplatePath = path;
                            currentEntity.FileName = fileName;
                            if (gridOptions != null)
                            {
                                // Every row overwrites total, so the last row's Rows value wins:
                                // ten rows each carrying Rows = 57 give ten items in Data and
                                // Total 57.
                                total = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }
                            result.Add(currentEntity);
                        }
                    }
                }
            }

            // With no rows, Data is the empty list created at the start, not null.
            GridResult<T> apiResult = new GridResult<T>
            {
                Data = result,
                Total = total
            };

            return apiResult;
        }
        #endregion
    }
}
