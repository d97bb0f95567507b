/*
 * Stores and loads Variable records through IFF stored procedures, mapping each result row onto a
 * new T made with Activator.CreateInstance. Add, Update and Delete send their parameters and treat
 * an affected-row count below 1 as failure, and Add also reads the stored id back from its first
 * parameter. Get maps the first row returned, and GetList returns either the full list or a page
 * chosen by GridOptions. Every column read goes through .Value on a SqlGuid, SqlString or
 * SqlBoolean, so a NULL in any of them throws. Each method wraps _conn in a using block, which
 * disposes it when the method exits.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    using Core.Data;
    using Core.Domain.IFF;
    using Core.Infrastructure;

    /// <summary>
    /// T must derive from Variable&lt;Guid&gt; and have a public parameterless constructor, because
    /// Add, Get and GetList create it through Activator.CreateInstance&lt;T&gt;.
    /// </summary>
    public class VariableData<T> : BaseData<T, Guid> where T : Variable<Guid>
    {
        /// <summary>
        /// If the SinapsisCnx entry is absent from the configuration, reading ConnectionString
        /// throws NullReferenceException.
        /// </summary>
        public VariableData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        public override T Add(T data)
        {

            using (this._conn)
            {
                this.Open();

                // Index 0 must remain @VariableID, because it is switched to InputOutput and read
                // back by position. VariableType must be non-null, or building the array throws
                // NullReferenceException.
                SqlParameter[] _p = new SqlParameter[] 
                         {new SqlParameter("@VariableID",data.VariableID),
                        new SqlParameter("@VariableName",data.VariableName),
                        new SqlParameter("@VariableDescription",data.VariableDescription),
                         new SqlParameter("@VariableTypeID",data.VariableType.VariableTypeID),
                        new SqlParameter("@VariableIsRequired",data.VariableIsRequired),
                        new SqlParameter("@VariableFormat",data.VariableFormat),
                        new SqlParameter("@VariableToSupplier",data.VariableToSupplier),
                        new SqlParameter("@VariableValues",data.VariableValues)
                         };
                _p[0].Direction = ParameterDirection.InputOutput;

                //Execute command
                SqlCommand cmd = new SqlCommand("IFF.prcVariable_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_p);
                T result = Activator.CreateInstance<T>();
                // A count of 0 or less raises ApplicationException instead of returning a result.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The returned T carries only the id read back from the procedure; name, type
                    // and every other member stay at their defaults.
                    result.VariableID = Guid.Parse(cmd.Parameters[0].Value.ToString());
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

                // Only the id picks the row; every other member of data is ignored.
                SqlParameter[] _p = new SqlParameter[] { new SqlParameter("@VariableID", data.VariableID) };

                //Execute command
                SqlCommand cmd = new SqlCommand("IFF.prcVariable_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_p);

                int result = cmd.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (this._conn)
            {
                this.Open();

                // These are the same eight values as Add, all input-only. Nothing from the
                // database is copied back into data.
                SqlParameter[] _p = new SqlParameter[] {
                         new SqlParameter("@VariableID",data.VariableID),
                        new SqlParameter("@VariableName",data.VariableName),
                        new SqlParameter("@VariableDescription",data.VariableDescription),
                         new SqlParameter("@VariableTypeID",data.VariableType.VariableTypeID),
                        new SqlParameter("@VariableIsRequired",data.VariableIsRequired),
                        new SqlParameter("@VariableFormat",data.VariableFormat),
                        new SqlParameter("@VariableToSupplier",data.VariableToSupplier),
                        new SqlParameter("@VariableValues",data.VariableValues)

                    };

                //Execute command
                SqlCommand cmd = new SqlCommand("IFF.prcVariable_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_p);

                int result = cmd.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// When the procedure yields no rows, this returns a T with default values, not null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter pIdentifier = new SqlParameter("@VariableID", identifer);

            SqlDataReader reader = null;
            T result = Activator.CreateInstance<T>();

            using (this._conn)
            {
                this.Open();

                //Execute command

                SqlCommand cmd = new SqlCommand("IFF.prcGetVariable", _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(pIdentifier);

                reader = cmd.ExecuteReader();
                // read.

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // The method returns inside the loop, so only the first row is mapped.
                        while (reader.Read())
                        {
                            // GetOrdinal throws IndexOutOfRangeException when a column is absent,
                            // and each .Value throws SqlNullValueException on NULL.
                            // VariableDescription, VariableFormat and VariableValues must
                            // therefore be non-NULL for a record to load.
                            result.VariableID = reader.GetSqlGuid(reader.GetOrdinal("VariableID")).Value;
                            result.VariableName = reader.GetSqlString(reader.GetOrdinal("VariableName")).Value;
                            result.VariableDescription = reader.GetSqlString(reader.GetOrdinal("VariableDescription")).Value;
                            result.VariableType = new VariableType<Guid>
                            {
                                VariableTypeID = reader.GetSqlGuid(reader.GetOrdinal("VariableTypeID")).Value,
                                VariableTypeName = reader.GetSqlString(reader.GetOrdinal("VariableTypeName")).Value,
                            };
                            result.VariableIsRequired = reader.GetSqlBoolean(reader.GetOrdinal("VariableIsRequired")).Value;
                            result.VariableFormat = reader.GetSqlString(reader.GetOrdinal("VariableFormat")).Value;
                            result.VariableToSupplier = reader.GetSqlBoolean(reader.GetOrdinal("VariableToSupplier")).Value;
                            result.VariableValues = reader.GetSqlString(reader.GetOrdinal("VariableValues")).Value;
                            return result;
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// A null gridOptions selects prcGetVariableList. Otherwise prcGetVariablePaginado runs
        /// with the command returned by base.AddFilter, and Total is read from its Rows column.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> list = new List<T>();
            int total = 0;
            SqlDataReader reader = null;
            string command_mode = string.Empty;
           
            if (gridOptions != null)
            {

                command_mode = "IFF.prcGetVariablePaginado";
            }
            else
            {
                command_mode = "IFF.prcGetVariableList";
            
            }



            using (this._conn)
            {
                this.Open();

                SqlCommand cmd = new SqlCommand(command_mode, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    cmd = base.AddFilter(gridOptions, cmd);
                }

                reader = cmd.ExecuteReader();
                // read.

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();

                        while (reader.Read())
                        {
                            T info = Activator.CreateInstance<T>();

                    // VariableValuesDelimited and VariableAlias are not set here, so they keep
                    // their defaults, unlike in the readers of CountryCategoryVariableData.
                    info.VariableID = reader.GetSqlGuid(reader.GetOrdinal("VariableID")).Value;
                    info.VariableName = reader.GetSqlString(reader.GetOrdinal("VariableName")).Value;
                    info.VariableDescription = reader.GetSqlString(reader.GetOrdinal("VariableDescription")).Value;
                    info.VariableType = new VariableType<Guid>
                    {
                        VariableTypeID = reader.GetSqlGuid(reader.GetOrdinal("VariableTypeID")).Value,
                        VariableTypeName = reader.GetSqlString(reader.GetOrdinal("VariableTypeName")).Value,
                    };
                    info.VariableIsRequired = reader.GetSqlBoolean(reader.GetOrdinal("VariableIsRequired")).Value;
                    info.VariableFormat = reader.GetSqlString(reader.GetOrdinal("VariableFormat")).Value;
                    info.VariableToSupplier = reader.GetSqlBoolean(reader.GetOrdinal("VariableToSupplier")).Value;
                    info.VariableValues = reader.GetSqlString(reader.GetOrdinal("VariableValues")).Value;

                    // Each row overwrites total, so the Rows value of the last row is returned. On
                    // the full-list path total stays 0.
                    if (gridOptions != null)
                           total =  reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;

                            list.Add(info);
                        }
                    }
                }
            }
            // Data is an empty list, never null, when no rows come back.
            GridResult<T> M = new GridResult<T>()
            {
                Data = list,
                Total = total
            };
            return M;
        }
    }
}
