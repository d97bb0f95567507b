/*
 * Persists logistic company records, holding a name, phone, email and tracking URI, through IFF
 * stored procedures. Add and Update send all five fields and Delete sends only the identifier;
 * each checks the affected-row count and throws ApplicationException when it is below one. Reads
 * build new T objects through Activator and turn NULL phone and email values into empty strings.
 * Get takes the first row by column position, while GetList reads columns by name and switches
 * between a paged procedure shaped by AddFilter and an unpaged list, taking the total from a Rows
 * column.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Represents Logistic Company SQL server implementation of data access
    /// </summary>
    /// <typeparam name="T">Type of result as logistic company</typeparam>
    public class LogisticCompanyData<T> : BaseData<T, Guid> where T : LogisticCompany<Guid>
    {
        /// <summary>
        /// Uses the SinapsisCnx connection string from configuration; if that entry is missing,
        /// reading ConnectionString throws NullReferenceException.
        /// </summary>
        public LogisticCompanyData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }

        /// <summary>
        /// Sends all five fields to IFF.prcLogisticCompany_ADD and returns a new T that holds only
        /// the identifier written back by the procedure.
        /// </summary>
        public override T Add(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] parameters =
                {
                    new SqlParameter("@LogisticCompanyID", data.LogisticCompanyID),
                    new SqlParameter("@LogisticCompanyName",data.LogisticCompanyName),
                    new SqlParameter("@LogisticCompanyPhone",data.LogisticCompanyPhone),
                    new SqlParameter("@LogisticCompanyEmail",data.LogisticCompanyEmail),
                    new SqlParameter("@LogisticCompanyTrackingURI",data.LogisticCompanyTrackingURI)
                };
                // InputOutput on parameters[0] is what lets the stored identifier be read back
                // after execution.
                parameters[0].Direction = ParameterDirection.InputOutput;
                SqlCommand sqlCommand = new SqlCommand("IFF.prcLogisticCompany_ADD", this._conn);
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(parameters);
                T _ = Activator.CreateInstance<T>();

                // Zero affected rows, or -1 when the procedure sets NOCOUNT ON, throws
                // ApplicationException.
                if (sqlCommand.ExecuteNonQuery() >= 1)
                {
                    // A DBNull output becomes an empty string after ToString, which Guid.Parse
                    // rejects with FormatException.
                    _.LogisticCompanyID = Guid.Parse(sqlCommand.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return _;
            }
        }

        /// <summary>
        /// Deletes by LogisticCompanyID alone; an affected-row count under one throws
        /// ApplicationException.
        /// </summary>
        public override void Delete(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] prm =
                {
                    new SqlParameter("@LogisticCompanyID", data.LogisticCompanyID)
                };
                SqlCommand cmd = new SqlCommand("IFF.prcLogisticCompany_DEL", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);
                int rowsAffected = cmd.ExecuteNonQuery();

                if (rowsAffected < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Sends every field as data holds it, so the procedure gets no separate indication of
        /// which values changed; fewer than one affected row throws ApplicationException.
        /// </summary>
        public override void Update(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] prm =
                {
                    new SqlParameter("@LogisticCompanyID", data.LogisticCompanyID),
                    new SqlParameter("@LogisticCompanyName",data.LogisticCompanyName),
                    new SqlParameter("@LogisticCompanyPhone",data.LogisticCompanyPhone),
                    new SqlParameter("@LogisticCompanyEmail",data.LogisticCompanyEmail),
                    new SqlParameter("@LogisticCompanyTrackingURI",data.LogisticCompanyTrackingURI)

                };
                SqlCommand cmd = new SqlCommand("IFF.prcLogisticCompany_UPD", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);
                int rowsAffected = cmd.ExecuteNonQuery();

                if (rowsAffected < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Reads by position: 0 identifier, 1 name, 2 phone, 3 email, 4 tracking URI. With no rows,
        /// the default T made before the query is returned.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@LogisticCompanyID", identifer);
            SqlDataReader dataReader = null;
            T _ = Activator.CreateInstance<T>();

            using (this._conn)
            {
                this.Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetLogisticCompany", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(param);
                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            string lgtPhone = string.Empty;
                            // SqlString.Value throws SqlNullValueException on a NULL, so phone and
                            // email are tested with IsDBNull first and stay empty strings when
                            // NULL.
                            if (!dataReader.IsDBNull(2))  lgtPhone = dataReader.GetSqlString(2).Value;

                            string lgtEmail = string.Empty;
                            if (!dataReader.IsDBNull(3)) lgtEmail = dataReader.GetSqlString(3).Value;

                            _.LogisticCompanyID = dataReader.GetSqlGuid(0).Value;
                            _.LogisticCompanyName = dataReader.GetSqlString(1).Value;
                            _.LogisticCompanyPhone = lgtPhone;
                            _.LogisticCompanyEmail = lgtEmail;                            
                            _.LogisticCompanyTrackingURI = dataReader.GetSqlString(4).Value;
                            // Returning here keeps only the first row.
                            return _;
                        }
                    }
                }
            }
            return _;
        }

        /// <summary>
        /// Reads columns by name, so both procedures must return LogisticCompanyID,
        /// LogisticCompanyName, LogisticCompanyPhone, LogisticCompanyEmail and
        /// LogisticCompanyTrackingURI, plus Rows when paged.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> _List = new List<T>();
            int rows = 0;
            SqlDataReader dataReader = null;

            using (this._conn)
            {
                this.Open();

                string prm = string.Empty;

                if (gridOptions != null)
                {
                    prm = "IFF.prcGetLogisticCompanyPaginado";
                }
                else
                {
                    prm = "IFF.prcGetLogisticCompanyList";
                }
                SqlCommand sqlCommand = new SqlCommand(prm, this._conn);
                sqlCommand.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    sqlCommand = AddFilter(gridOptions, sqlCommand);
                }

                dataReader = sqlCommand.ExecuteReader();
                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        _List = new List<T>();

                        while (dataReader.Read())
                        {
                            T _ = Activator.CreateInstance<T>();

                            string lgtPhone = string.Empty;
                            // The ordinal is looked up once for the null test and once for the
                            // read; a row with NULL LogisticCompanyPhone ends with an empty phone
                            // rather than an exception.
                            if (!dataReader.IsDBNull(dataReader.GetOrdinal("LogisticCompanyPhone"))) lgtPhone = dataReader.GetSqlString(dataReader.GetOrdinal("LogisticCompanyPhone")).Value;

                            string lgtEmail = string.Empty;
                            if (!dataReader.IsDBNull(dataReader.GetOrdinal("LogisticCompanyEmail"))) lgtEmail = dataReader.GetSqlString(dataReader.GetOrdinal("LogisticCompanyEmail")).Value;

                            _.LogisticCompanyID = dataReader.GetSqlGuid(dataReader.GetOrdinal("LogisticCompanyID")).Value;
                            _.LogisticCompanyName = dataReader.GetSqlString(dataReader.GetOrdinal("LogisticCompanyName")).Value;
                            _.LogisticCompanyPhone = lgtPhone;
                            _.LogisticCompanyEmail = lgtEmail;                            
                            _.LogisticCompanyTrackingURI = dataReader.GetSqlString(dataReader.GetOrdinal("LogisticCompanyTrackingURI")).Value;

                            if (gridOptions != null)
                            {
                                // Rows is overwritten on each row, so Total is the last row's
                                // value; a page of 10 rows reporting 37 gives Total 37.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }

                            _List.Add(_);
                        }
                    }
                }
            }

            // Without gridOptions Total stays 0, and with no rows Data is the empty list created
            // at the start.
            return new GridResult<T> { Data = _List, Total = rows };
        }
    }
}
