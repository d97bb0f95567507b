/*
 * Maps awarded option records to and from SQL Server stored procedures in the IFF schema, using
 * one procedure for each operation. Each method wraps the inherited connection field in a using
 * block, calls the inherited Open and builds a stored-procedure command. It then either checks the
 * affected-row count or reads rows into new T instances created through Activator. Add reads the
 * identifier back through an input-output parameter, and Get keeps only the first row. GetList
 * picks a paged or an unpaged procedure depending on whether grid options are passed, and returns
 * the items with a total taken from a Rows column.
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
    /// Represents Awarded Option SQL server implementation of data access
    /// </summary>
    /// <typeparam name="T">Type of result as awarded option </typeparam>
    public class AwardedOptionData<T> : BaseData<T, Guid> where T : AwardedOption<Guid>
    {
        /// <summary>
        /// Reads the connection string named SinapsisCnx from the application configuration and
        /// hands a new SqlConnection to BaseData; if that entry is absent the indexer returns null
        /// and reading ConnectionString throws NullReferenceException.
        /// </summary>
        public AwardedOptionData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }
        
        /// <summary>
        /// Sends the identifier and name to IFF.prcAwardedOption_ADD and returns a fresh T that
        /// carries only the identifier the procedure writes back; its name and other properties
        /// keep whatever T's parameterless constructor sets.
        /// </summary>
        public override T Add(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] parameters =
                {
                    new SqlParameter("@AwardedOptionID", data.AwardedOptionID),
                    new SqlParameter("@AwardedOptionName",data.AwardedOptionName)
                };

                // InputOutput lets the procedure return its value in parameters[0], which is read
                // after ExecuteNonQuery.
                parameters[0].Direction = ParameterDirection.InputOutput;

                SqlCommand sqlCommand = new SqlCommand("IFF.prcAwardedOption_ADD", this._conn);

                sqlCommand.CommandType = CommandType.StoredProcedure;

                sqlCommand.Parameters.AddRange(parameters);

                T _ = Activator.CreateInstance<T>();

                // ExecuteNonQuery returns the affected-row count; zero, or -1 when the procedure
                // runs with NOCOUNT ON, goes to the else branch and throws.
                if (sqlCommand.ExecuteNonQuery() >= 1)
                {
                    // The returned value is converted to text and parsed, so a DBNull there
                    // becomes an empty string and Guid.Parse throws FormatException.
                    _.AwardedOptionID = Guid.Parse(sqlCommand.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return _;
            }
        }

        /// <summary>
        /// Deletes by AwardedOptionID alone; the other properties of data are not sent, and fewer
        /// than one affected row raises ApplicationException.
        /// </summary>
        public override void Delete(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] prm =
                {
                    new SqlParameter("@AwardedOptionID", data.AwardedOptionID)
                };
                SqlCommand cmd = new SqlCommand("IFF.prcAwardedOption_DEL", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);
                int rowsAffected = cmd.ExecuteNonQuery();

                if (rowsAffected < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Sends identifier and name to the update procedure; an affected-row count below one
        /// throws ApplicationException.
        /// </summary>
        public override void Update(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] prm =
                {
                    new SqlParameter("@AwardedOptionID", data.AwardedOptionID),
                    new SqlParameter("@AwardedOptionName",data.AwardedOptionName)
                };
                SqlCommand cmd = new SqlCommand("IFF.prcAwardedOption_UPD", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);
                int rowsAffected = cmd.ExecuteNonQuery();

                if (rowsAffected < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Reads column 0 as the identifier and column 1 as the name; when the procedure returns no
        /// rows, control falls through and the default T built up front is returned, so callers get
        /// an object rather than null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@AwardedOptionID", identifer);
            SqlDataReader dataReader = null;
            T _ = Activator.CreateInstance<T>();

            using (this._conn)
            {
                // Open is reached only after these two state checks, which call CreateConnection
                // on a Closed connection and Close on an Open one.
                if (_conn.State == System.Data.ConnectionState.Closed) CreateConnection();
                if (_conn.State == System.Data.ConnectionState.Open) Close();

                this.Open();
                SqlCommand cmd = new SqlCommand("IFF.prcGetAwardedOption", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(param);
                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            _.AwardedOptionID = dataReader.GetSqlGuid(0).Value;
                            _.AwardedOptionName = dataReader.GetSqlString(1).Value;
                            // Returning inside the loop means only the first row is used even if
                            // the procedure yields several.
                            return _;
                        }
                    }
                }
            }
            return _;
        }

        /// <summary>
        /// A non-null gridOptions selects the paged procedure and adds its filters through
        /// AddFilter; otherwise the full list procedure runs and Total stays 0 whatever the number
        /// of items.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> _List = new List<T>();
            int rows = 0;
            SqlDataReader dataReader = null;

            using (this._conn)
            {
                if (_conn.State == System.Data.ConnectionState.Closed) CreateConnection();
                if (_conn.State == System.Data.ConnectionState.Open) Close();

                this.Open();

                string prm = string.Empty;

                if (gridOptions != null)
                {
                    prm = "IFF.prcGetAwardedOptionPaginado";
                }
                else
                {
                    prm = "IFF.prcGetAwardedOptionList";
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
                            int position = 0;
                            bool isExtra = false;

                            _.AwardedOptionID = dataReader.GetSqlGuid(0).Value;
                            _.AwardedOptionName = dataReader.GetSqlString(1).Value;
                            
                            // Columns 2 and 3 may be NULL and fall back to position 0 and isExtra
                            // false; for example a row (id, name, NULL, 1) gives position 0 and
                            // extra true.
                            if (!dataReader.IsDBNull(2)) position = dataReader.GetSqlInt32(2).Value;
                            if (!dataReader.IsDBNull(3)) isExtra = dataReader.GetSqlBoolean(3).Value;

                            _.AwardedOptionExtra = isExtra;
                            _.AwardedOptionPosition = position;

                            if (gridOptions != null)
                            {
                                // Rows is read on every row and overwritten, so Total ends as the
                                // value on the last row; a page of 10 items whose rows report 45
                                // yields Data with 10 items and Total 45.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }

                            _List.Add(_);
                        }
                    }
                }
            }

            // With no rows _List is still the empty list created at the start, so the result is
            // empty Data with Total 0.
            return new GridResult<T> { Data = _List, Total = rows };
        }
    }
}
