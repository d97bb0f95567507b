/*
 * Stores and reads concurrence records through stored procedures in the Concurrence schema. Each
 * record ties a user, a lock flag, a date and a document ID to a document type. Construction
 * passes a company ID to the base class, and every method works through the inherited _conn and
 * Open. Add and Delete follow one write pattern: build parameters, run the procedure and throw
 * ApplicationException when fewer than one row is reported. GetByCode returns a list with an
 * optional paging path, and GetByDocument returns the first record bound to a document.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Core.Domain.Concurrence;
using Galsavel.Sinapsis.Core.Domain.IFF;

#endregion

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class ConcurrenceData<T> : BaseData<T, Guid> where T :
        Concurrence<Guid>
    {
        #region Constructor

        public ConcurrenceData(Guid CompanyID) : base(CompanyID) { }

        #endregion

        #region Methods

        /// <summary>
        /// data.ConcurrenceUser and data.DocumentType must be non-null because their IDs are read
        /// into parameters. The result is a new T that holds only the ID written back through the
        /// input-output first parameter.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] param = new SqlParameter[] {
                    new SqlParameter("@ConcurrenceID", data.ConcurrenceID),
                    new SqlParameter("@ConcurrenceUserID", data.ConcurrenceUser.ConcurrenceUserID),
                    new SqlParameter("@ConcurrenceLock", data.ConcurrenceLock),
                    new SqlParameter("@ConcurrenceDate", data.ConcurrenceDate),
                    new SqlParameter("@ConcurrenceDocumentID", data.ConcurrenceDocumentID),
                    new SqlParameter("@DocumentTypeID", data.DocumentType.DocumentTypeID),

                };
                param[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("Concurrence.prcConcurrence_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                T RETURN = Activator.CreateInstance<T>();
                // A result of 0 or -1 from ExecuteNonQuery throws; -1 comes back when the
                // procedure suppresses row counts.
                if (cmd.ExecuteNonQuery() >= 1)
                {                    
                    RETURN.ConcurrenceID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return RETURN;
            }
        }

        /// <summary>
        /// Deletes by ConcurrenceID alone and ignores every other field of data.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] param = new SqlParameter[] {
                    new SqlParameter("@ConcurrenceID", data.ConcurrenceID),
                };

                SqlCommand cmd = new SqlCommand("Concurrence.prcConcurrence_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                int RETURN = cmd.ExecuteNonQuery();

                if (RETURN < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Runs one of two procedures: the paged one when gridOptions is given, whose rows also
        /// carry a Rows total, and the plain one otherwise. The result wraps the list and a total,
        /// and that total stays 0 on the unpaged path or when no rows come back.
        /// </summary>
        public GridResult<T> GetByCode(string Code, GridOptions gridOptions = null)
        {
            List<T> RETURN = new List<T>();
            int total = 0;

            SqlParameter[] paramet = new SqlParameter[] {
                new SqlParameter("@Code", Code),
            };

            SqlDataReader dr = null;

            string query = string.Empty;

            if (gridOptions != null)
            {
                query = "Concurrence.prcGetConcurrenceByCodePaginado";
            }
            else
            {
                query = "Concurrence.prcGetConcurrenceByCode";
            }

            using (_conn)
            {
                Open();

                SqlCommand cmd = new SqlCommand(query, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // AddFilter returns the command to use, so cmd is reassigned. The @Code
                    // parameter is added afterwards, to whichever command AddFilter returned.
                    cmd = AddFilter(gridOptions, cmd);
                }

                cmd.Parameters.AddRange(paramet);

                dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        // Replaces the list created at the top. When there are no rows, that
                        // earlier empty list is what Data returns, never null.
                        RETURN = new List<T>();

                        while (dr.Read())
                        {                            

                            T item = Activator.CreateInstance<T>();
                            DocumentType<Guid> item1 = new DocumentType<Guid>();
                            ConcurrenceUser<Guid> item2 = new ConcurrenceUser<Guid>();

                            // Columns are looked up by name, so their order in the result set does
                            // not matter. Each one must exist and be non-NULL, or the read throws.
                            item.ConcurrenceID = dr.GetSqlGuid(dr.GetOrdinal("ConcurrenceID")).Value;
                            item2.ConcurrenceUserID = dr.GetSqlGuid(dr.GetOrdinal("ConcurrenceUser")).Value;
                            item.ConcurrenceDate = dr.GetSqlDateTime(dr.GetOrdinal("ConcurrenceDate")).Value;
                            // The DocumentType column feeds both the type's DocumentTypeModule and
                            // the item's Documento, so both hold the same text.
                            item1.DocumentTypeModule = dr.GetSqlString(dr.GetOrdinal("DocumentType")).Value;
                            item.Documento = dr.GetSqlString(dr.GetOrdinal("DocumentType")).Value;
                            item1.DocumentParent = dr.GetSqlString(dr.GetOrdinal("DocumentTypeParent")).Value;
                            item1.DocumentMaster = dr.GetSqlString(dr.GetOrdinal("DocumentMaster")).Value;
                            item1.DocumentDetail = dr.GetSqlString(dr.GetOrdinal("DocumentDetail")).Value;

                            item.DocumentType = item1;
                            item.ConcurrenceUser = item2;

                            if (gridOptions != null)
                            {
                                // Overwritten on each row, so Total ends as the Rows value of the
                                // last row read, whatever number of items Data holds.
                                total = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;
                            }

                            RETURN.Add(item);
                        }
                    }
                }
            }

            return new GridResult<T>()
            {
                Data = RETURN,
                Total = total
            };
        }

        /// <summary>
        /// Returns the first matching record by document ID. Columns are read by position: 0 ID, 1
        /// lock flag, 2 document ID, 3 date, 4 document type ID, 5 user ID. Only the IDs of the
        /// type and the user are filled.
        /// </summary>
        public T GetByDocument(Guid DocumentID)
        {
            SqlParameter IdParam = new SqlParameter("@DocumentID", DocumentID);

            SqlDataReader dr = null;

            T RETURN = Activator.CreateInstance<T>();

            using (_conn)
            {
                Open();


                SqlCommand cmd = new SqlCommand("Concurrence.prcGetConcurrenceByDocument", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(IdParam);

                dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            DocumentType<Guid> item1 = new DocumentType<Guid>();
                            ConcurrenceUser<Guid> item2 = new ConcurrenceUser<Guid>();

                            RETURN.ConcurrenceID = dr.GetSqlGuid(0).Value;
                            RETURN.ConcurrenceLock = dr.GetSqlBoolean(1).Value;
                            RETURN.ConcurrenceDocumentID = dr.GetSqlGuid(2).Value;
                            RETURN.ConcurrenceDate = dr.GetSqlDateTime(3).Value;
                            item1.DocumentTypeID = dr.GetSqlGuid(4).Value;
                            item2.ConcurrenceUserID = dr.GetSqlGuid(5).Value;

                            RETURN.DocumentType = item1;
                            RETURN.ConcurrenceUser = item2;


                            // Returns on the first row. With no rows, the method returns the
                            // default-constructed T created above instead of null.
                            return RETURN;
                        }
                    }
                }
            }

            return RETURN;
        }

        #endregion        
    }
}
