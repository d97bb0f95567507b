/*
 * Maps links between a country, a category and a variable to and from SQL Server stored procedures
 * in the IFF schema, building objects of the generic type T. Each public method wraps the _conn
 * connection in a using block, calls Open, and builds a stored-procedure command. Writes then
 * check the affected-row count, and reads fill new T instances made with Activator.CreateInstance.
 * Writes send only the link's own id and the three foreign-key ids. Reads rebuild Country,
 * Category and Variable as new objects, filling only the columns each procedure returns. The list
 * readers wrap their rows in GridResult, and only the paginated procedure sets its Total.
 */
namespace Galsavel.Sinapsis.Data.SQLServer
{
    using Core.Data;
    using Dapper;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using Core.Domain.IFF;
    using Core.Infrastructure;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// T must derive from CountryCategoryVariable&lt;Guid&gt; and have a public parameterless
    /// constructor, because Add and every reader create it through
    /// Activator.CreateInstance&lt;T&gt;, which throws at run time otherwise.
    /// </summary>
    public class CountryCategoryVariableData<T> : BaseData<T, Guid>
                        where T : CountryCategoryVariable<Guid>
    {
        /// <summary>
        /// The connection string comes from the SinapsisCnx entry of the configuration file. If
        /// that entry is absent, the indexer returns null and reading ConnectionString throws
        /// NullReferenceException before the base constructor runs.
        /// </summary>
        public CountryCategoryVariableData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        public override T Add(T data)
        {

            // The using block disposes _conn when the method exits, whether it returns or throws.
            using (this._conn)
            {
                this.Open();

                // The order of this array matters: index 0 must stay the id, because it is made
                // InputOutput below and read back by position after execution. Country, Category
                // and Variable must be non-null, or building the array throws
                // NullReferenceException.
                SqlParameter[] _p = new SqlParameter[] 
                         {new SqlParameter("@CountryCategoryVariableID",data.CountryCategoryVariableID),
                         new SqlParameter("@Country",data.Country.CountryID),
                         new SqlParameter("@Category",data.Category.CategoryID),
                         new SqlParameter("@Variable",data.Variable.VariableID)
                         };
                // InputOutput lets the procedure both receive the caller's id and write the stored
                // id back into this parameter.
                _p[0].Direction = ParameterDirection.InputOutput;

                //Execute command
                SqlCommand cmd = new SqlCommand("IFF.prcCountryCategoryVariable_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_p);
                // The method returns a new T, not the argument passed in. Only
                // CountryCategoryVariableID is set on it, and every other member keeps its
                // default.
                T result = Activator.CreateInstance<T>();
                // ExecuteNonQuery returns the number of affected rows. A count of 0 or less is
                // treated as failure.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    // The output value is turned into text and parsed, so a value that is not GUID
                    // text makes Guid.Parse throw FormatException.
                    result.CountryCategoryVariableID = Guid.Parse(cmd.Parameters[0].Value.ToString());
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

                // Only the id picks the row to delete; every other member of data is ignored.
                SqlParameter[] _p = new SqlParameter[] { new SqlParameter("@CountryCategoryVariableID", data.CountryCategoryVariableID) };

                //Execute command
                SqlCommand cmd = new SqlCommand("IFF.prcCountryCategoryVariable_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_p);

                int result = cmd.ExecuteNonQuery();

                // Any affected-row count below 1 raises ApplicationException.
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (this._conn)
            {
                this.Open();

                // This sends the same four values as Add, but all are plain inputs. Nothing is
                // read back, and data itself is not changed.
                SqlParameter[] _p = new SqlParameter[] {
                    new SqlParameter("@CountryCategoryVariableID",data.CountryCategoryVariableID),
                         new SqlParameter("@Country",data.Country.CountryID),
                         new SqlParameter("@Category",data.Category.CategoryID),
                         new SqlParameter("@Variable",data.Variable.VariableID)
                         };

                //Execute command
                SqlCommand cmd = new SqlCommand("IFF.prcCountryCategoryVariable_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_p);

                int result = cmd.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// When the procedure yields no rows, this returns the freshly created T with default
        /// values instead of null. Callers therefore cannot test for null to detect a missing
        /// record.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter pIdentifier = new SqlParameter("@CountryCategoryVariableID", identifer);

            SqlDataReader reader = null;
            T result = Activator.CreateInstance<T>();

            using (this._conn)
            {
                this.Open();

                //Execute command

                SqlCommand cmd = new SqlCommand("IFF.prcGetCountryCategoryVariable", _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(pIdentifier);

                reader = cmd.ExecuteReader();
                // read.

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // The loop returns on its first pass, so only the first row is mapped and
                        // any later rows are ignored.
                        while (reader.Read())
                        {
                            // GetOrdinal throws IndexOutOfRangeException if a column is absent.
                            // Reading .Value on a SqlGuid throws SqlNullValueException if the
                            // column is NULL, so all four id columns must be present and non-NULL.
                            result.CountryCategoryVariableID = reader.GetSqlGuid(reader.GetOrdinal("CountryCategoryVariableID")).Value;
                            // The related objects here carry only their ids; names and other
                            // members stay at their defaults, unlike in the list readers.
                            result.Country = new Country<Guid>
                            {
                                CountryID = reader.GetSqlGuid(reader.GetOrdinal("CountryID")).Value,
                            };
                            result.Category = new Category<Guid>
                            {
                                CategoryID = reader.GetSqlGuid(reader.GetOrdinal("CategoryID")).Value,
                            };

                            result.Variable = new Variable<Guid>
                            {
                                VariableID = reader.GetSqlGuid(reader.GetOrdinal("VariableID")).Value
                            };
                            return result;
                        }
                    }
                }
            }
            // This line is reached only when no row was read, and it returns the T with default
            // values.
            return result;
        }


        /// <summary>
        /// A null gridOptions selects the full-list procedure. A non-null value selects the
        /// paginated procedure and also turns on reading the Rows total.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> list = new List<T>();
            int total = 0;
            SqlDataReader reader = null;
            string command_mode = string.Empty;
            if (gridOptions != null)
            {

                command_mode = "IFF.prcGetCountryCategoryVariablePaginado";
            }
            else
            {
                command_mode = "IFF.prcGetCountryCategoryVariableList";

            }



            using (this._conn)
            {
                this.Open();

                SqlCommand cmd = new SqlCommand(command_mode, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // The options and the command go to base.AddFilter, and the command it returns
                    // replaces cmd, so anything it adds is part of the execution.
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

                            // These GetSql* calls take a column name rather than an ordinal, so
                            // they resolve to extension overloads in scope. How a NULL column is
                            // handled is decided there.
                            info.CountryCategoryVariableID = reader.GetSqlGuid("CountryCategoryVariableID");
                            info.Country = new Country<Guid>
                            {
                                CountryID = reader.GetSqlGuid("CountryID"),
                            };
                            info.Category = new Category<Guid>
                            {
                                CategoryID = reader.GetSqlGuid("CategoryID"),
                                CategoryName = reader.GetSqlString("CategoryName")
                            };
                            // VariableValuesDelimited is derived from the same VariableValues
                            // column through SqlClientExtensions.GetValueFromOwnJson.
                            // VariableAlias is not mapped in this reader and keeps its default.
                            info.Variable = new Variable<Guid>
                            {
                                VariableID = reader.GetSqlGuid("VariableID"),
                                VariableFormat = reader.GetSqlString("VariableFormat"),
                                VariableToSupplier = reader.GetSqlBoolean("VariableToSupplier"),
                                VariableIsRequired = reader.GetSqlBoolean("VariableIsRequired"),
                                VariableName = reader.GetSqlString("VariableName"),
                                VariableDescription = reader.GetSqlString("VariableDescription"),
                                VariableType = new VariableType<Guid>
                                {
                                    VariableTypeID = reader.GetSqlGuid("VariableTypeID"),
                                    VariableTypeName = reader.GetSqlString("VariableTypeName")
                                },
                                VariableValues = reader.GetSqlString("VariableValues"),
                                VariableValuesDelimited = SqlClientExtensions.GetValueFromOwnJson(  reader.GetSqlString("VariableValues"))
                            };

                            // Total comes from the Rows column of the paginated procedure. Each
                            // row overwrites it, so the value from the last row read is returned.
                            // Without grid options, Total stays 0.
                            if (gridOptions != null)
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;

                            list.Add(info);
                        }
                    }
                }
            }
            // Data is never null: when there are no rows it is an empty list.
            GridResult<T> M = new GridResult<T>()
            {
                Data = list,
                Total = total
            };
            return M;
        }

        /// <summary>
        /// Returns every link for one country in a single call. gridOptions is not read and no row
        /// count is taken, so Total is always 0.
        /// </summary>
        public GridResult<T> GetListByCountry(Guid CountryID, GridOptions gridOptions)
        {
  
            List<T> list = new List<T>();
            // CountryID is the only parameter, and the procedure decides which rows match.
            SqlParameter pCountryID = new SqlParameter("@CountryID", CountryID);
            SqlDataReader reader = null;
            string command_mode = string.Empty;
            int total = 0;
            command_mode = "IFF.prcGetCountryCategoryVariableListByCountry";

            using (this._conn)
            {
                this.Open();

                SqlCommand cmd = new SqlCommand(command_mode, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(pCountryID);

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

                            info.CountryCategoryVariableID = reader.GetSqlGuid("CountryCategoryVariableID");
                            info.Country = new Country<Guid>
                            {
                                CountryID = reader.GetSqlGuid("CountryID"),
                            };
                            info.Category = new Category<Guid>
                            {
                                CategoryID = reader.GetSqlGuid("CategoryID"),
                                CategoryName = reader.GetSqlString("CategoryName")
                            };
                            // This is the same mapping as in GetList plus VariableAlias. The
                            // result set must include a VariableAlias column, because that column
                            // is read by name for every row.
                            info.Variable = new Variable<Guid>
                            {
                                VariableID = reader.GetSqlGuid("VariableID"),
                                VariableFormat = reader.GetSqlString("VariableFormat"),
                                VariableToSupplier = reader.GetSqlBoolean("VariableToSupplier"),
                                VariableIsRequired = reader.GetSqlBoolean("VariableIsRequired"),
                                VariableName = reader.GetSqlString("VariableName"),
                                VariableDescription = reader.GetSqlString("VariableDescription"),
                                VariableType = new VariableType<Guid>
                                {
                                    VariableTypeID = reader.GetSqlGuid("VariableTypeID"),
                                    VariableTypeName = reader.GetSqlString("VariableTypeName")
                                },
                                VariableAlias = reader.GetSqlString("VariableAlias"),
                                VariableValues = reader.GetSqlString("VariableValues"),
                                VariableValuesDelimited = SqlClientExtensions.GetValueFromOwnJson(reader.GetSqlString("VariableValues"))
                            };

                            list.Add(info);
                        }
                    }
                }
            }
            GridResult<T> M = new GridResult<T>()
            {
                Data = list,
                Total = total
            };
            return M;
        }

        /// <summary>
        /// Returns the links for one category as a plain List; a result with no rows gives an empty
        /// list, not null.
        /// </summary>
        public List<T> GetVariablesByCategory(Guid CategoryID)
        {
      

            List<T> list = new List<T>();
            SqlParameter pCategoryID = new SqlParameter("@CategoryID", CategoryID);
            SqlDataReader reader = null;
            string command_mode = string.Empty;
            int total = 0;
            command_mode = "IFF.prcGetCountryCategoryVariableListByCategory";

            using (this._conn)
            {
                this.Open();

                SqlCommand cmd = new SqlCommand(command_mode, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(pCategoryID);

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

                            info.CountryCategoryVariableID = reader.GetSqlGuid("CountryCategoryVariableID");
                            info.Country = new Country<Guid>
                            {
                                CountryID = reader.GetSqlGuid("CountryID"),
                            };
                            info.Category = new Category<Guid>
                            {
                                CategoryID = reader.GetSqlGuid("CategoryID"),
                                CategoryName = reader.GetSqlString("CategoryName")
                            };
                            // The mapping matches GetListByCountry, including VariableAlias and
                            // the delimited values parsed from VariableValues.
                            info.Variable = new Variable<Guid>
                            {
                                VariableID = reader.GetSqlGuid("VariableID"),
                                VariableFormat = reader.GetSqlString("VariableFormat"),
                                VariableToSupplier = reader.GetSqlBoolean("VariableToSupplier"),
                                VariableIsRequired = reader.GetSqlBoolean("VariableIsRequired"),
                                VariableName = reader.GetSqlString("VariableName"),
                                VariableDescription = reader.GetSqlString("VariableDescription"),
                                VariableType = new VariableType<Guid>
                                {
                                    VariableTypeID = reader.GetSqlGuid("VariableTypeID"),
                                    VariableTypeName = reader.GetSqlString("VariableTypeName")
                                },
                                VariableAlias = reader.GetSqlString("VariableAlias"),
                                VariableValues = reader.GetSqlString("VariableValues"),
                                VariableValuesDelimited = SqlClientExtensions.GetValueFromOwnJson(reader.GetSqlString("VariableValues"))
                            };

                            list.Add(info);
                        }
                    }
                }
            }
            return list;
        }
    }
}
