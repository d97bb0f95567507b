/*
 * Maintains document type records through stored procedures in the IFF schema, taking its
 * connection from the SinapsisCnx connection string. Add, Update and Delete send entity fields as
 * parameters and throw ApplicationException when the procedure reports fewer than one affected
 * row. Get reads a single type by ID. GetList returns either the whole list or a filtered page
 * shaped by GridOptions, along with a row total. Each method disposes the shared _conn through its
 * using block when it finishes.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;

#endregion

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class DocumentTypeData<T> : BaseData<T, Guid>
        where T: DocumentType<Guid>
    {
        #region Constructors

        public DocumentTypeData(): base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Sends ID, name and module. The first parameter is input-output, so the ID the procedure
        /// stores is parsed back into a new T, and that ID is the only field the returned object
        /// carries.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] param = new SqlParameter[] {
                    new SqlParameter("@DocumentTypeID", data.DocumentTypeID),
                    new SqlParameter("@DocumentTypeName", data.DocumentTypeName),
                    new SqlParameter("@DocumentTypeModule", data.DocumentTypeModule),
                };
                param[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcDocumentType_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                T RETURN = Activator.CreateInstance<T>();
                // A reported count of 0, or -1 when the procedure suppresses counts, falls to the
                // exception.
                if (cmd.ExecuteNonQuery() >= 1)
                {                    
                    RETURN.DocumentTypeID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return RETURN;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] param = new SqlParameter[] {
                    new SqlParameter("@DocumentTypeID", data.DocumentTypeID),                    
                };

                SqlCommand cmd = new SqlCommand("IFF.prcDocumentType_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                int RETURN = cmd.ExecuteNonQuery();

                if (RETURN < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Only the ID and name are sent, so this call leaves the stored module as it is.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] param = new SqlParameter[] {
                    new SqlParameter("@DocumentTypeID", data.DocumentTypeID),
                    new SqlParameter("@DocumentTypeName", data.DocumentTypeName),                    
                };

                SqlCommand cmd = new SqlCommand("IFF.prcDocumentType_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                int RETURN = cmd.ExecuteNonQuery();

                if (RETURN < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Fills only the ID and name, from columns 0 and 1, so DocumentTypeModule stays unset on
        /// the returned object. When no row matches, the default-constructed T is returned.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter IdParam = new SqlParameter("@DocumentTypeID", identifer);

            SqlDataReader dr = null;

            T RETURN = Activator.CreateInstance<T>();

            using (_conn)
            {
                Open();

                SqlCommand cmd = new SqlCommand("IFF.prcGetDocumentType", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(IdParam);

                dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // The return inside the loop means only the first row is read.
                        while (dr.Read())
                        {                            
                            RETURN.DocumentTypeID = dr.GetSqlGuid(0).Value;
                            RETURN.DocumentTypeName = dr.GetSqlString(1).Value;

                            return RETURN;
                        }
                    }
                }
            }

            return RETURN;
        }

        /// <summary>
        /// Null gridOptions selects the unfiltered list procedure and leaves Total at 0. Otherwise
        /// the paged procedure runs with whatever AddFilter sets up, and Total comes from its Rows
        /// column.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> RETURN = new List<T>();
            int total = 0;

            SqlDataReader dr = null;

            string query = string.Empty;

            if (gridOptions != null)
            {
                query = "IFF.prcGetDocumentTypePaginado";
            }
            else
            {
                query = "IFF.prcGetDocumentTypeList";
            }

            using (_conn)
            {
                Open();

                SqlCommand cmd = new SqlCommand(query, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // AddFilter's return value replaces cmd, so any command object it hands back
                    // is the one executed.
                    cmd = AddFilter(gridOptions, cmd);
                }

                dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        RETURN = new List<T>();

                        while (dr.Read())
                        {
                            T item = Activator.CreateInstance<T>();

                            // This result set uses the column names DocumentID, DocumentName and
                            // DocumentModule rather than the entity's property names, and
                            // GetOrdinal throws if any of them is missing.
                            item.DocumentTypeID = dr.GetSqlGuid(dr.GetOrdinal("DocumentID")).Value;
                            item.DocumentTypeName = dr.GetSqlString(dr.GetOrdinal("DocumentName")).Value;
                            item.DocumentTypeModule = dr.GetSqlString(dr.GetOrdinal("DocumentModule")).Value;

                            if (gridOptions != null)
                            {
                                // Reassigned on each row, so the Rows value of the last row
                                // becomes Total.
                                total = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            RETURN.Add(item);
                        }
                    }
                }
            }

            // Data is never null: with no rows it is the empty list created at the start.
            return new GridResult<T>()
            {
                Data = RETURN,
                Total = total
            };
        }

        #endregion
    }
}
