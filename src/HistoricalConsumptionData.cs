/*
 * Reads and loads historical consumption records through SQL Server stored procedures, working
 * with two databases named by the CrystalCnx and SinapsisCnx connection strings. SaveMassive
 * copies the source data in pages of 5000 rows: it can first truncate the target table, then reads
 * each page from a CrystalCnx procedure into T objects, serializes the page to JSON and passes it
 * to a SinapsisCnx procedure. The read methods open SinapsisCnx, run one procedure, map each row
 * into T or P by column name or by position, and wrap the list in a GridResult. All methods share
 * the inherited _conn field and set _strConn to match it each time they replace the connection, so
 * calls on one instance overwrite each other's connection.
 */
namespace Galsavel.Sinapsis.Data.SQLServer
{
	using Galsavel.Sinapsis.Core.Data;
	using Galsavel.Sinapsis.Core.Domain.PurchasePlanning;
	using Galsavel.Sinapsis.Core.Infrastructure;
	using Galsavel.Standard.Data;
	using Newtonsoft.Json;
	using System.Configuration;
	using System.Data;
	using System.Data.SqlClient;
	using System.Xml.Linq;
	using System.Linq;
	using System;

	/// <summary>
	/// T must derive from HistoricalConsumption&lt;Guid&gt; and P from AverageInfo. Both are built
	/// with Activator.CreateInstance, so each needs a public parameterless constructor. The
	/// constraints do not require one, so a type without it fails only at run time.
	/// </summary>
	public class HistoricalConsumptionData<T, P> : BaseData<T, Guid>, IExtendData<T, P, Guid, Guid, QueryDefinition>
	   where T : HistoricalConsumption<Guid> where P : AverageInfo
	{
		/// <summary>
		/// The instance starts on a CrystalCnx connection, and most methods replace it before use.
		/// A missing connection string entry makes the ConfigurationManager indexer return null,
		/// and the constructor then throws NullReferenceException.
		/// </summary>
		public HistoricalConsumptionData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["CrystalCnx"].ConnectionString))
		{
		}
		public override T Add(T element)
		{
			throw new NotImplementedException();
		}

		public System.Collections.Generic.List<T> GetListMultipleParams3(System.Collections.Generic.List<int> parameters)
		{
			int init = parameters[0];
			int offset = parameters[1];
			SqlParameter[] sp = new SqlParameter[] {
				new SqlParameter("@init",init),
				new SqlParameter("@offset",offset)
			};
			var result = new System.Collections.Generic.List<T>();
			// opened is true only when _conn was found closed. In that case this method opens a
			// fresh SinapsisCnx connection and owns it. An already open connection is reused as it
			// is, whichever database it points at.
			bool opened = _conn.State == System.Data.ConnectionState.Closed;
			if (_conn.State == System.Data.ConnectionState.Closed)
			{
				_conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);
				_strConn = _conn.ConnectionString;
				base.Open();
			}
			SqlDataReader sqlDataReader = null;
			string sp_name = string.Empty;
			sp_name = "dbo.SP_loadHistoricalConsumptionV2";
			SqlCommand sqlCommand = new SqlCommand(sp_name, _conn);
			sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// The timeout is 180 seconds instead of the SqlCommand default of 30, so a
			// long-running procedure is allowed to finish.
			sqlCommand.CommandTimeout = 180;
			sqlCommand.Parameters.AddRange(sp);

			// When this method opened the connection, CloseConnection makes disposing the reader
			// close the connection as well. A connection that was already open stays open for
			// whoever opened it.
			sqlDataReader = sqlCommand.ExecuteReader(opened ? CommandBehavior.CloseConnection : CommandBehavior.Default);

			
			using (sqlDataReader)
			{
                if (sqlDataReader.HasRows)
				{
					result = new System.Collections.Generic.List<T>();
					while (sqlDataReader.Read())
					{
						T element = Activator.CreateInstance<T>();
						element.HistoricalConsumptionID = Guid.Empty;
						// Columns are looked up by name, so the procedure may reorder them. Every
						// named column must exist, though, or GetOrdinal throws
						// IndexOutOfRangeException. Calling .Value on a SQL NULL throws
						// SqlNullValueException, so every mapped column must be non-null in every
						// row.
						element.HistoricalConsumptionID = sqlDataReader.GetSqlGuid(sqlDataReader.GetOrdinal("HistoricalConsumptionID")).Value;
						element.BirthDate = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("BirthDate")).Value;
						element.Genre = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("Genre")).Value;
						element.City = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("City")).Value;
						element.Department = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("Department")).Value;
						element.EntityCode = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("EntityCode")).Value;
						element.EntityName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("EntityName")).Value;
						element.EntryNum = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("EntryNum")).Value;
						element.EntryDate = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("EntryDate")).Value;
						element.Day = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Day")).Value;
						element.Month = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Month")).Value;
						element.Year = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Year")).Value;
						element.DiagnosisCode = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("DiagnosisCode")).Value;
						element.DiagnosisName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("DiagnosisName")).Value;
						element.ProductSKU = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductSKU")).Value;
						element.ProductName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductName")).Value;
						element.ProductSKUHomologation = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductSKUHomologation")).Value;
						element.FunctionalUnitCode = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("FunctionalUnitCode")).Value;
						element.FunctionalUnitName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("FunctionalUnitName")).Value;
						// MeasureUnit is not mapped in this method and keeps the value it has in a
						// new T.
						element.Quantity = sqlDataReader.GetSqlDecimal(sqlDataReader.GetOrdinal("Quantity")).Value;
						result.Add(element);
					}
				}
				


			}

			return result;
		}

		/// <summary>
		/// With control 0, the load is refused if the target table already has rows. Any other
		/// value truncates the table and reloads everything. The result never carries an element,
		/// only a message and a success or fail type.
		/// </summary>
		public ActionResult<T> SaveMassive(int control=0)
		{
			bool band = true;
			int iIni = 0;
			int iFin = 5000;
			// Any open connection is closed before the field is pointed at a new SinapsisCnx
			// connection, so the old one is not left open.
			if (_conn.State == System.Data.ConnectionState.Open)
				base.Close();
			_conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);
			_strConn = _conn.ConnectionString;
			using (_conn)
			{
				base.Open();
				// The row count on SinapsisCnx decides between refusing the load and truncating
				// the table before loading.
				string queryString = "Select COUNT(*) from [PurchasePlanning].[HistoricalConsumption]";
				SqlCommand command = new SqlCommand(queryString, _conn);
				command.CommandType = System.Data.CommandType.Text;
				// COUNT(*) comes back as a boxed int, so the unboxing cast matches it. A table
				// with more rows than int can hold would need COUNT_BIG and a different cast.
				int count = (int)command.ExecuteScalar();
				if (count > 0)
				{
                    // This returns before any data is changed, leaving the existing rows
                    // untouched.
                    if (control==0)
				    	return new ActionResult<T>
				    	{
				    		Message = "Ya existen datos cargados de consumos historicos.",
				    		type = TypeResult.Fail,
				    		result = default(T)
				    	};
					
					// Truncating empties the table so that the reload below does not add a second
					// copy of each row.
					queryString = "TRUNCATE TABLE [PurchasePlanning].[HistoricalConsumption]";
					SqlCommand commandTruncate = new SqlCommand(queryString, _conn);
					commandTruncate.CommandType = System.Data.CommandType.Text;
					commandTruncate.ExecuteNonQuery();
				}

				// Each pass fetches and saves one range. The loop ends only after the first range
				// that returns no rows, so an empty source still costs one source query.
				while (band)
				{
					// The parameters are rebuilt on every pass because a SqlParameter can belong
					// to only one command's collection. Reusing the previous pass's parameters
					// would throw ArgumentException.
					SqlParameter[] sp = new SqlParameter[] {
					new SqlParameter("@init",iIni),
					new SqlParameter("@offset",iFin)
					};

					System.Collections.Generic.List<T> result = new System.Collections.Generic.List<T>();
					if (_conn.State == System.Data.ConnectionState.Open)
						base.Close();
					// The range is read from CrystalCnx, so the SinapsisCnx connection used for
					// the count or for the previous save is closed first.
					_conn = new SqlConnection(ConfigurationManager.ConnectionStrings["CrystalCnx"].ConnectionString);
					_strConn = _conn.ConnectionString;
					base.Open();
					SqlDataReader sqlDataReader = null;
					string sp_name = string.Empty;
					sp_name = "dbo.SP_loadHistoricalConsumption";
					SqlCommand sqlCommand = new SqlCommand(sp_name, _conn);
					sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
					sqlCommand.Parameters.AddRange(sp);
					// No CommandTimeout is set here, so this read uses the default of 30 seconds,
					// unlike GetListMultipleParams3.
					sqlDataReader = sqlCommand.ExecuteReader();
					

                    using (sqlDataReader)
					{
                        if (sqlDataReader.HasRows)
						{
							result = new System.Collections.Generic.List<T>();
							while (sqlDataReader.Read())
							{
								T element = Activator.CreateInstance<T>();
								element.HistoricalConsumptionID = Guid.Empty;
								// Columns are read by position, 0 through 19, so the procedure's
								// column order must match this sequence exactly. No ID column is
								// read, so HistoricalConsumptionID stays Guid.Empty.
								element.BirthDate = sqlDataReader.GetSqlString(0).Value;
								element.Genre = sqlDataReader.GetSqlString(1).Value;
								element.City = sqlDataReader.GetSqlString(2).Value;
								element.Department = sqlDataReader.GetSqlString(3).Value;
                                element.EntityCode = sqlDataReader.GetSqlString(4).Value;
								element.EntityName = sqlDataReader.GetSqlString(5).Value;
								element.EntryNum = sqlDataReader.GetSqlInt32(6).Value;
								element.EntryDate = sqlDataReader.GetSqlString(7).Value;
								element.Day = sqlDataReader.GetSqlInt32(8).Value;
								element.Month = sqlDataReader.GetSqlInt32(9).Value;
								element.Year = sqlDataReader.GetSqlInt32(10).Value;
								element.DiagnosisCode = sqlDataReader.GetSqlString(11).Value;
								element.DiagnosisName = sqlDataReader.GetSqlString(12).Value;
								element.ProductSKU = sqlDataReader.GetSqlString(13).Value;
								element.ProductName = sqlDataReader.GetSqlString(14).Value;
								element.ProductSKUHomologation = sqlDataReader.GetSqlString(15).Value;
								element.FunctionalUnitCode = sqlDataReader.GetSqlString(16).Value;
								element.FunctionalUnitName = sqlDataReader.GetSqlString(17).Value;
								element.Quantity = sqlDataReader.GetSqlDecimal(18).Value;
                                element.MeasureUnit = sqlDataReader.GetSqlString(19).Value;
								result.Add(element);
							}

							// Once every row of the range is in memory, the connection switches
							// back to SinapsisCnx for the save.
							if (_conn.State == System.Data.ConnectionState.Open)
								base.Close();
							_conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);
							_strConn = _conn.ConnectionString;
							base.Open();
							sp_name = "PurchasePlanning.prcSaveMassHistoricalConsumptions";
                            // The whole range goes to the procedure as one JSON array in
                            // @jsonElements. Newtonsoft uses T's public property names as the
                            // keys, so renaming a property of T changes what the save procedure
                            // receives.
                            var json = JsonConvert.SerializeObject(result);
                            SqlCommand command2 = new SqlCommand(sp_name, _conn);
							command2.CommandType = System.Data.CommandType.StoredProcedure;
							command2.Parameters.Add(new SqlParameter("@jsonElements", json));
							command2.ExecuteNonQuery();
						}
						else
						{
							// An empty range clears band, so the loop stops once the range bounds
							// below have been advanced.
							band = false;
						}
					}
					// The range bounds advance by 5000 each pass. Traced: pass 1 sends 0 and 5000,
					// pass 2 sends 5001 and 10000, and pass 3 sends 10001 and 15000.
					iIni = iFin + 1;
					iFin += 5000;
				
				}
				// The connection of the last pass is not the one the using block disposes.
				base.Close();
				
			}
            // Success is reported even when the source returned no rows, which leaves the target
            // table empty if it was truncated.
            return new ActionResult<T>
            {
                Message = "Carga masiva realizada correctamente",
                type = TypeResult.Success,
                result = default(T)
            };
        }

		public override void Delete(T data)
		{
			throw new NotImplementedException();
		}

		public override void Update(T data)
		{
			throw new NotImplementedException();
		}

		public override T Get(Guid identifer)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// When gridOptions is set, the paged procedure runs with the filters added by AddFilter,
		/// and Total comes from the Rows column. When gridOptions is null, the full list procedure
		/// runs with no parameters, and Total stays 0 however many rows come back.
		/// </summary>
		public override GridResult<T> GetList(GridOptions gridOptions = null)
		{
			int total = 0;
			var result = new System.Collections.Generic.List<T>();

			// A single null check chooses both the procedure name here and whether filters are
			// added below, so the two always change together.
			string Sentence = (gridOptions != null) ? "PurchasePlanning.prcGetHistoricalConsumptionPaginado" : "PurchasePlanning.prcGetHistoricalConsumptionList";

			_conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);
			_strConn = _conn.ConnectionString;

			using (_conn)
			{
				base.Open();
				SqlCommand command = new SqlCommand(Sentence, _conn)
				{
					CommandType = System.Data.CommandType.StoredProcedure
				};

				if (gridOptions != null)
				{
					command = base.AddFilter(gridOptions, command);
				}

				SqlDataReader sqlDataReader = command.ExecuteReader();

				using (sqlDataReader)
				{
					if (sqlDataReader.HasRows)
					{
						while (sqlDataReader.Read())
						{
							T element = Activator.CreateInstance<T>();
							// Mapping is by column name, so both procedures must return every
							// named column, MeasureUnit included. A NULL in any of them throws on
							// .Value.
							element.HistoricalConsumptionID = sqlDataReader.GetSqlGuid(sqlDataReader.GetOrdinal("HistoricalConsumptionID")).Value;
							element.BirthDate = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("BirthDate")).Value;
							element.Genre = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("Genre")).Value;
							element.City = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("City")).Value;
							element.Department = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("Department")).Value;
							element.EntityCode = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("EntityCode")).Value;
							element.EntityName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("EntityName")).Value;
							element.EntryNum = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("EntryNum")).Value;
							element.EntryDate = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("EntryDate")).Value;
							element.Day = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Day")).Value;
							element.Month = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Month")).Value;
							element.Year = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Year")).Value;
							element.DiagnosisCode = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("DiagnosisCode")).Value;
							element.DiagnosisName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("DiagnosisName")).Value;
							element.ProductSKU = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductSKU")).Value;
							element.ProductName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductName")).Value;
							element.ProductSKUHomologation = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductSKUHomologation")).Value;
							element.FunctionalUnitCode = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("FunctionalUnitCode")).Value;
							element.FunctionalUnitName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("FunctionalUnitName")).Value;
							element.Quantity = sqlDataReader.GetSqlDecimal(sqlDataReader.GetOrdinal("Quantity")).Value;
                            element.MeasureUnit = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("MeasureUnit")).Value;

                            if (gridOptions != null)
							{
								// Every row is read for Rows and the last one read wins. For
								// example, if each of 20 returned rows carries Rows = 350, Total
								// is 350 while Data holds 20 items. With no rows returned, Total
								// stays 0.
								total = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Rows")).Value;
							}
							result.Add(element);
						}
					}
				}
			}

			GridResult<T> rsQuery = new GridResult<T>
			{
				Data = result,
				Total = total
			};

			return rsQuery;
		}

        public GridResult<T> GetList(string product)
        {
            var args = new SqlParameter[] {
                new SqlParameter("@Products",product)
            };
            var result = new System.Collections.Generic.List<T>();
            // An open connection is closed before _conn is replaced, so the earlier one is not
            // left open.
            if (_conn.State == System.Data.ConnectionState.Open)
                base.Close();
            _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);
            _strConn = _conn.ConnectionString;
            using (_conn)
            {
                base.Open();
                SqlDataReader sqlDataReader = null;
                string sp_name = string.Empty;
                sp_name = "PurchasePlanning.prcGetHistoricalConsumptionByProduct";
                SqlCommand command = new SqlCommand(sp_name, _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(args);
                sqlDataReader = command.ExecuteReader();
                using (sqlDataReader)
                {
                    if (sqlDataReader.HasRows)
                    {
                        result = new System.Collections.Generic.List<T>();
                        while (sqlDataReader.Read())
                        {
                            T element = Activator.CreateInstance<T>();
							// No ID column is read by position, so every element's ID is
							// Guid.Empty. These elements cannot be told apart by ID.
							element.HistoricalConsumptionID = Guid.Empty;
							element.BirthDate = sqlDataReader.GetSqlString(0).Value;
							element.Genre = sqlDataReader.GetSqlString(1).Value;
							element.City = sqlDataReader.GetSqlString(2).Value;
							element.Department = sqlDataReader.GetSqlString(3).Value;
							element.EntityCode = sqlDataReader.GetSqlString(4).Value;
							element.EntityName = sqlDataReader.GetSqlString(5).Value;
							element.EntryNum = sqlDataReader.GetSqlInt32(6).Value;
							element.EntryDate = sqlDataReader.GetSqlString(7).Value;
							element.Day = sqlDataReader.GetSqlInt32(8).Value;
							element.Month = sqlDataReader.GetSqlInt32(9).Value;
							element.Year = sqlDataReader.GetSqlInt32(10).Value;
							element.DiagnosisCode = sqlDataReader.GetSqlString(11).Value;
							element.DiagnosisName = sqlDataReader.GetSqlString(12).Value;
							element.ProductSKU = sqlDataReader.GetSqlString(13).Value;
							element.ProductName = sqlDataReader.GetSqlString(14).Value;
							element.ProductSKUHomologation = sqlDataReader.GetSqlString(15).Value;
							element.FunctionalUnitCode = sqlDataReader.GetSqlString(16).Value;
							element.FunctionalUnitName = sqlDataReader.GetSqlString(17).Value;
							element.Quantity = sqlDataReader.GetSqlDecimal(18).Value;
                            element.MeasureUnit = sqlDataReader.GetSqlString(19).Value;
                            result.Add(element);
                        }
                    }
                }
            }
            var rsQuery = new GridResult<T>
            {
                Data = result,
                Total = result.Count
            };

            return rsQuery;
        }

        public void InsertXLS(Guid Token, bool OverWrite)
		{
			throw new NotImplementedException();
		}

        /// <summary>
        /// The list is read by position: [0] product, [1] period, [2] average. A list with fewer
        /// than three entries throws ArgumentOutOfRangeException.
        /// </summary>
        public GridResult<P> GetListMultipleParams(System.Collections.Generic.List<string> parameters)
        {
            string product = parameters[0];
            string period = parameters[1];
            string average = parameters[2];
            // For a stored procedure, SqlParameters bind by name. That is why @Period can come
            // last here while it is second in the list.
            var args = new SqlParameter[] {
                new SqlParameter("@Products",product),
                new SqlParameter("@Average",average),
                new SqlParameter("@Period",period)
            };

            _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);
            _strConn = _conn.ConnectionString;
            var result = new System.Collections.Generic.List<P>();

            using (_conn)
            {
                base.Open();
                SqlDataReader sqlDataReader = null;
                string sp_name = string.Empty;
                
                    sp_name = "PurchasePlanning.prcGetHCAverageInfo";
                	
                

                SqlCommand command = new SqlCommand(sp_name, _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(args);
                sqlDataReader = command.ExecuteReader();


                using (sqlDataReader)
                {
                    if (sqlDataReader.HasRows)
                    {
                        result = new System.Collections.Generic.List<P>();
                        while (sqlDataReader.Read())
                        {
                            P element = Activator.CreateInstance<P>();
                            // Columns are read by position: 0 is the product text, 1 is the
                            // average as a decimal and 2 is the quantity as a decimal. A NULL in
                            // any of them throws on .Value.
                            element.Product = sqlDataReader.GetSqlString(0).Value;
                            element.Average = sqlDataReader.GetSqlDecimal(1).Value;
                            element.QuantityToBuy = sqlDataReader.GetSqlDecimal(2).Value;
                            result.Add(element);
                        }
                    }
                }
            }
            // Total is the number of rows returned. It is 0 when the procedure yields none.
            var rsQuery = new GridResult<P>
            {
                Data = result,
                Total = result.Count
            };

            return rsQuery;
        }

        /// <summary>
        /// The list is read by position: [0] product, [1] average, [2] entity, [3] diagnosis. A
        /// list with fewer than four entries throws ArgumentOutOfRangeException.
        /// </summary>
        public GridResult<P> GetListMultipleParams2(System.Collections.Generic.List<string> parameters)
        {
            string product = parameters[0];
            string average = parameters[1];
            string entity = parameters[2];
            string diagnosis = parameters[3];
            // All four values go to the procedure as strings, whatever they stand for.
            var args = new SqlParameter[] {
                new SqlParameter("@Products",product),
                new SqlParameter("@Average",average),
                new SqlParameter("@Entity",entity),
                new SqlParameter("@Diagnosis",diagnosis)
            };

            _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);
            _strConn = _conn.ConnectionString;
            var result = new System.Collections.Generic.List<P>();

            using (_conn)
            {
                base.Open();
                SqlDataReader sqlDataReader = null;
                string sp_name = string.Empty;
                
                    sp_name = "PurchasePlanning.prcGetHCConsolidated";
                	
                

                SqlCommand command = new SqlCommand(sp_name, _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(args);
                sqlDataReader = command.ExecuteReader();


                using (sqlDataReader)
                {
                    if (sqlDataReader.HasRows)
                    {
                        result = new System.Collections.Generic.List<P>();
                        while (sqlDataReader.Read())
                        {
                            P element = Activator.CreateInstance<P>();
                            // The columns are read by position: 0 is the product and 1 the
                            // average, as in GetListMultipleParams, but column 2 is read as text
                            // into XAxis instead of a decimal quantity.
                            element.Product = sqlDataReader.GetSqlString(0).Value;
                            element.Average = sqlDataReader.GetSqlDecimal(1).Value;
                            element.XAxis = sqlDataReader.GetSqlString(2).Value;
                            result.Add(element);
                        }
                    }
                }
            }
            var rsQuery = new GridResult<P>
            {
                Data = result,
                Total = result.Count
            };

            return rsQuery;
        }

		public GridResult<T> GetListByIdOptionOne(Guid identifer, GridOptions gridOptions = null)
		{
			throw new NotImplementedException();
		}

		public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
		{
			throw new NotImplementedException();
		}

		public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Runs the same procedures, the same column mapping and the same Total rule as
		/// GetList(GridOptions). With gridOptions null, Total is 0 and every row of the full list
		/// is returned.
		/// </summary>
		public GridResult<T> GetListPagingQuery(QueryDefinition definition, GridOptions gridOptions = null)
		{
            int total = 0;
            var result = new System.Collections.Generic.List<T>();

            string Sentence = (gridOptions != null) ? "PurchasePlanning.prcGetHistoricalConsumptionPaginado" : "PurchasePlanning.prcGetHistoricalConsumptionList";

            _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);
            _strConn = _conn.ConnectionString;

            using (_conn)
            {
                base.Open();
                SqlCommand command = new SqlCommand(Sentence, _conn)
                {
                    CommandType = System.Data.CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    // AddFilter returns the command to use, and that command replaces the local
                    // one. The paged procedure's parameters therefore come only from gridOptions.
                    command = base.AddFilter(gridOptions, command);
                }

                SqlDataReader sqlDataReader = command.ExecuteReader();

                using (sqlDataReader)
                {
                    if (sqlDataReader.HasRows)
                    {
                        while (sqlDataReader.Read())
                        {
                            T element = Activator.CreateInstance<T>();
                            element.HistoricalConsumptionID = sqlDataReader.GetSqlGuid(sqlDataReader.GetOrdinal("HistoricalConsumptionID")).Value;
                            element.BirthDate = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("BirthDate")).Value;
                            element.Genre = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("Genre")).Value;
                            element.City = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("City")).Value;
                            element.Department = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("Department")).Value;
                            element.EntityCode = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("EntityCode")).Value;
                            element.EntityName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("EntityName")).Value;
                            element.EntryNum = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("EntryNum")).Value;
                            element.EntryDate = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("EntryDate")).Value;
                            element.Day = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Day")).Value;
                            element.Month = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Month")).Value;
                            element.Year = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Year")).Value;
                            element.DiagnosisCode = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("DiagnosisCode")).Value;
                            element.DiagnosisName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("DiagnosisName")).Value;
                            element.ProductSKU = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductSKU")).Value;
                            element.ProductName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductName")).Value;
                            element.ProductSKUHomologation = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductSKUHomologation")).Value;
                            element.FunctionalUnitCode = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("FunctionalUnitCode")).Value;
                            element.FunctionalUnitName = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("FunctionalUnitName")).Value;
                            element.Quantity = sqlDataReader.GetSqlDecimal(sqlDataReader.GetOrdinal("Quantity")).Value;
                            element.MeasureUnit = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("MeasureUnit")).Value;

                            if (gridOptions != null)
                            {
                                // As in GetList, the last row's Rows value becomes Total. This
                                // value can exceed the number of items in Data.
                                total = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Rows")).Value;
                            }
                            result.Add(element);
                        }
                    }
                }
            }

            GridResult<T> rsQuery = new GridResult<T>
            {
                Data = result,
                Total = total
            };

            return rsQuery;
        }

        public GridResult<T> ValidateHistoricalConsumption(System.Collections.Generic.List<XElement> xmlElements,Guid Token)
        {
            var result = new System.Collections.Generic.List<T>();
            int total = 0;

            var args = new SqlParameter[] 
            {
                new SqlParameter("@xmlElements",xmlElements.FirstOrDefault().ToString()),
                new SqlParameter("@Usuario",Token),
            };

            _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);
            string Sentence = "[PurchasePlanning].[prcValidateProductsForHistoricalConsumption]";
            _strConn = _conn.ConnectionString;

            // The command is built before the connection opens. This works because SqlCommand
            // needs an open connection only when ExecuteReader runs.
            SqlCommand command = new SqlCommand(Sentence, _conn)
            {
                CommandType = System.Data.CommandType.StoredProcedure
            };
            using (_conn)
            {
                base.Open();
                command.Parameters.AddRange(args);
                SqlDataReader sqlDataReader = command.ExecuteReader();

                using (sqlDataReader)
                {
                    if (sqlDataReader.HasRows)
                    {
                        while (sqlDataReader.Read())
                        {
                            // Each returned row describes one validation error. Its T carries only
                            // Errores, which holds the row number, the SKU and the message, and
                            // every other field keeps the value it has in a new T.
                            T element = Activator.CreateInstance<T>();
                            ErrorListHistorical error = new ErrorListHistorical();
                            error.Fila = sqlDataReader.GetSqlInt32(sqlDataReader.GetOrdinal("Fila")).Value;
                            error.ProductSKU = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("ProductSKU")).Value;
                            error.Error = sqlDataReader.GetSqlString(sqlDataReader.GetOrdinal("Error")).Value;

                            element.Errores = error;


                            result.Add(element);
                        }
                    }
                }
            }

            // Total stays 0 here, so the number of errors is the length of Data. An empty Data
            // means the procedure reported no errors for the sent XML.
            var rsQuery = new GridResult<T>
            {
                Data = result,
                Total = total
            };

            return rsQuery;
        }
    }
}
