/*
 * Reads and writes contract records for one company through SQL Server stored procedures, mapping
 * result rows onto the generic contract type and its nested currency, payment method, bidding,
 * status, supplier and company objects. Every method follows the same path: open the shared _conn
 * inside a using block, build a StoredProcedure command with SqlParameter values, then run it and
 * either check the affected-row count or walk a SqlDataReader. When GridOptions are given, the
 * list methods pick a paginated procedure, pass the command through AddFilter and take the total
 * from a Rows column. All methods share the single _conn field and call Open before use.
 */
using Galsavel.Sinapsis.Core;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Standard.Data;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Domain.Bidding;

namespace Galsavel.Sinapsis.Data.SQLServer
{

	/// <summary>
	/// Clase de datos para Contrato, permite realizar operaciones a la base de datos.
	/// </summary>
	/// <typeparam name="T">Tipo de Contrato.</typeparam>
	/// <typeparam name="Cu">Tipo de Moneda</typeparam>
	/// <typeparam name="PM">Tipo de PaymentMethod</typeparam>
	/// <typeparam name="B">Tipo de Bidding</typeparam>
	/// <typeparam name="BS">Tipo de BiddingStatus</typeparam>
	/// <typeparam name="PuM">Tipo de Método de compra</typeparam>
	public class ContractData<T, Cu, PM, B, BS, PuM> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>
			where T : Contract<Guid>, new()
			where Cu : Currency<Guid>
			where PM : PaymentMethod<Guid>
			where B : Bidding<Guid>
			where BS : BiddingStatus<Guid>
			where PuM : PurchaseMethod<Guid>, new()
	{
		CurrencyData<Cu> _Currency = new CurrencyData<Cu>();
		PaymentMethodData<PM> _PaymentMethod = new PaymentMethodData<PM>();
		BiddingData<B, BS, Cu, PM, PuM> _Bidding;
		BiddingStatusData<BS> _BiddingStatus;
		PurchaseMethodData<PuM> _PurchaseMethod = new PurchaseMethodData<PuM>();


		/// <summary>
		/// Initializes a new instance of the <see cref="ContractData{T, Cu, PM, B, BS, PuM}"/> class.
		/// </summary>
		/// <param name="CompanyID">Identificado de la compañia</param>
		public ContractData(Guid CompanyID) : base(CompanyID)
		{
			// The bidding data object receives the same company ID that was handed to the base
			// constructor, so it works within the same company as this instance; the status data
			// object below is created without one.
			_Bidding = new BiddingData<B, BS, Cu, PM, PuM>(CompanyID);
			_BiddingStatus = new BiddingStatusData<BS>();
		}


		/// <summary>
		/// Guarda un nuevo registro en la tabla Contract a partir de la licitación adjudicada.
		/// </summary>
		/// <param name="data">Los datos necesarios para registrar Contract</param>
		/// <returns>Un objeto Contract nuevo.</returns>
		public override T Add(T data)
		{
			// A using block disposes the object held in _conn when the block exits, whether by
			// return or by exception. This is why every method begins by calling Open again.
			using (_conn)
			{
				Open();
				// Currency, PaymentMethod, Bidding and Supplier must all be non-null on data.
				// Otherwise a NullReferenceException is raised while the parameters are built, and
				// nothing reaches the database.
				var parameters = new SqlParameter[] {
							new SqlParameter("@ContractID",data.ContractID) ,
                            new SqlParameter("@ContractName", data.ContractName),
                            new SqlParameter("@ContractCode", data.ContractCode),
                            new SqlParameter("@ContractComments", data.ContractComments),
                            new SqlParameter("@ContractStartDate", data.ContractStartDate),
                            new SqlParameter("@ContractEndDate", data.ContractEndDate),
                            new SqlParameter("@CurrencyID", data.Currency.CurrencyID),
                            new SqlParameter("@PaymentMethodID", data.PaymentMethod.PaymentMethodID),
                            new SqlParameter("@BiddingID", data.Bidding.BiddingID),
                            new SqlParameter("@SupplierID",data.Supplier.SupplierID),
                            new SqlParameter("@ProductID",data.ProductID),
                            new SqlParameter("@AutomaticContractAgree",data.AutomaticContractAgree)
                };
				var command = new SqlCommand("Contract.prcCreateContactFromBidding", _conn);
				// Input is already the default direction for a SqlParameter, so this line only
				// makes it explicit for the contract ID.
				parameters[0].Direction = ParameterDirection.Input;
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.AddRange(parameters);
				// The returned object is this freshly constructed T with default property values,
				// not the input data. Callers that need the saved values keep using the object
				// they passed in.
				T s = new T();
				// ExecuteNonQuery returns the number of rows the procedure affected, so zero means
				// no contract was created. The -1 that SQL Server reports when row counting is
				// switched off also lands in this branch, and either case is raised as the
				// awarded-products-already-contracted error.
				if (command.ExecuteNonQuery() < 1)
				{
					throw new Exception("Los productos actualmente adjudicados ya tienen contrato");
				}


				return s;
			}
		}

		/// <summary>
		/// Elimina un registro en la tabla Contract.
		/// </summary>
		/// <param name="data">Los datos necesarios para eliminar Contract</param>
		public override void Delete(T data)
		{
			using (_conn)
			{

				Open();
				// Only ContractID is sent; every other field of data is ignored by the delete.
				var parameters = new SqlParameter[] {
						new SqlParameter("@ContractID",data.ContractID)
                };
				var command = new SqlCommand("Contract.prcContract_DEL", _conn);
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.AddRange(parameters);
				int result = command.ExecuteNonQuery();
				// A count below 1 means no row was affected, for example an ID with no matching
				// contract, and it surfaces as an ApplicationException instead of a silent no-op.
				if (result < 1) throw new ApplicationException("The command of add contract doesn't work");

			}


		}

		/// <summary>
		/// Actualiza un registro en la tabla Contract dependiendo del idenfinficador.
		/// </summary>
		/// <param name="data">Los datos necesarios para actualizar un contract</param>
		public override void Update(T data)
		{
			using (_conn)
			{
				// A closed connection goes through CreateConnection, and an open one is closed
				// first. This way Open below is never called on an already open connection, which
				// SqlConnection rejects with an InvalidOperationException.
				if (_conn.State == ConnectionState.Closed) CreateConnection();
				if (_conn.State == ConnectionState.Open) Close();

				Open();
				// Only status, end date and status reason are updated, and ContractStatus must be
				// non-null. A null ContractStatusReason string leaves the parameter value null,
				// which ADO.NET treats as a parameter not supplied rather than as SQL NULL.
				var parameters = new SqlParameter[] {
						new SqlParameter("@ContractID",data.ContractID) ,
						 new SqlParameter("@ContractStatusID", data.ContractStatus.ContractStatusID),
						 new SqlParameter("@ContractEndDate", data.ContractEndDate),
						new SqlParameter("@ContractStatusReason", data.ContractStatusReason)
                };
				var command = new SqlCommand("Contract.prcContract_UPD", _conn);
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.AddRange(parameters);
				int result = command.ExecuteNonQuery();
				// As in Delete, a zero or negative row count becomes an ApplicationException, so
				// an update that matches no contract fails loudly.
				if (result < 1) throw new ApplicationException("The command of add contract doesn't work");

			}


		}


		/// <summary>
		/// trae los datos de la tabla Contract a partir de un identificador.
		/// </summary>
		/// <param name="identifer">El identificador de Contract</param>
		/// <returns>Un objeto Contract.</returns>
		public override T Get(Guid identifer)
		{
			var parameter = new SqlParameter("@ContractID", identifer);
			SqlDataReader reader = null;
			// data starts as an empty T and is returned unchanged when the procedure yields no
			// rows. A missing contract therefore produces no exception, and callers must inspect
			// the returned fields.
			T data = new T();
			using (_conn)
			{
				Open();
				var command = new SqlCommand("Contract.prcGetContract", _conn);
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.Add(parameter);
				reader = command.ExecuteReader();
				using (reader)
				{
					// Only the first row is mapped: the return inside the loop leaves after one
					// Read, and any further rows are ignored.
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							string contractComments = string.Empty;
							Currency<Guid> Currency = new Currency<Guid>();
							PaymentMethod<Guid> PaymentMethod = new PaymentMethod<Guid>();
							Bidding<Guid> Bidding = new Bidding<Guid>();
							ContractStatus<Guid> ContractStatus = new ContractStatus<Guid>();
							Supplier<Guid> Supplier = new Supplier<Guid>();
							string ContractStatusReason = string.Empty;

							// Columns are read by position, so the procedure's column order must
							// stay fixed. Positions 0-3 hold contract ID, name, start and end
							// dates, 4-9 the currency, payment method and bidding ID/name pairs,
							// 10 the code, 11 the comments, 12-20 the status fields, 21 the
							// supplier name and 22 the supplier TIN. Reading .Value throws
							// SqlNullValueException on a NULL in any of these except 11.
							Currency.CurrencyID = reader.GetSqlGuid(4).Value;
							Currency.CurrencyName = reader.GetSqlString(5).Value;
							PaymentMethod.PaymentMethodID = reader.GetSqlGuid(6).Value;
							PaymentMethod.PaymentMethodName = reader.GetSqlString(7).Value;
							Bidding.BiddingID = reader.GetSqlGuid(8).Value;
							Bidding.BiddingName = reader.GetSqlString(9).Value;
							data.ContractID = reader.GetSqlGuid(0).Value;
							data.ContractName = reader.GetSqlString(1).Value;
							data.ContractStartDate = reader.GetSqlDateTime(2).Value;
							data.ContractEndDate = reader.GetSqlDateTime(3).Value;
							data.Currency = Currency;
							data.PaymentMethod = PaymentMethod;
							data.Bidding = Bidding;
							data.ContractCode = reader.GetSqlString(10).Value;
							// Comments is the only positional column allowed to be NULL, and it
							// falls back to an empty string.
							if (!reader.IsDBNull(11))
								contractComments = reader.GetSqlString(11).Value;
							data.ContractComments = contractComments;
							ContractStatus.ContractStatusID = reader.GetSqlGuid(12).Value;
							ContractStatus.ContractStatusName = reader.GetSqlString(13).Value;
							ContractStatus.ContractStatusOrder = reader.GetSqlInt32(14).Value;
							ContractStatus.ContractStatusDefault = reader.GetSqlBoolean(15).Value;
							ContractStatus.ContractStatusClosed = reader.GetSqlBoolean(16).Value;
							ContractStatus.ContractStatusRead = reader.GetSqlBoolean(17).Value;
							ContractStatus.ContractStatusAgree = reader.GetSqlBoolean(18).Value;
							ContractStatus.ContractStatusDisagree = reader.GetSqlBoolean(19).Value;
							ContractStatus.ContractStatusCancel = reader.GetSqlBoolean(20).Value;
							// ContractStatusReason and SupplierID are located by column name
							// rather than position, so they can sit anywhere in the result. A NULL
							// reason becomes an empty string.
							if (!reader.IsDBNull(reader.GetOrdinal("ContractStatusReason"))) ContractStatusReason = reader.GetSqlString(reader.GetOrdinal("ContractStatusReason")).Value;
							data.ContractStatusReason = ContractStatusReason;
							data.ContractStatus = ContractStatus;
							Supplier.SupplierName = reader.GetSqlString(21).Value;
							Supplier.SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value;
							Supplier.SupplierTIN = reader.GetSqlString(22).Value;
							data.Supplier = Supplier;

							return data;
						}
					}
				}
			}

			return data;

		}


		/// <summary>
		/// Obtiene una lista de objetos Contract de la tabla Contract y si hay opciones de filtrado las agrega a la consulta.
		/// </summary>
		/// <param name="gridOptions">Las opciones de todo tipo de filtrado paginado.</param>
		/// <returns>Un grid de objetos Contract.</returns>
		public override GridResult<T> GetList(GridOptions gridOptions = null)
		{
			int total = 0;
			List<T> lst = new List<T>();

			using (_conn)
			{
				Open();
				// With grid options the paginated procedure is used, and it must also return a
				// Rows column. Without them the plain procedure runs and Total stays 0.
				var commandStoredProcedure = gridOptions != null ? "Contract.prcGetContractTestPaginado" : "Contract.prcGetContractTest";
				var command = new SqlCommand(commandStoredProcedure, _conn);
				command.CommandType = CommandType.StoredProcedure;
				if (gridOptions != null)
				{
					// AddFilter returns the command to execute, and the reassignment keeps
					// whatever it hands back.
					command = AddFilter(gridOptions, command);
				}

				SqlDataReader reader = command.ExecuteReader();

				using (reader)
				{
					if (reader.HasRows)
					{

						while (reader.Read())
						{
							T Contract = new T();
							DateTime? vencimiento = null;
							string vencimientostring = null;

							// Column 7 becomes ContractEndDate and stays null when the database
							// value is NULL, unlike the other list methods, which require an end
							// date.
							if (!reader.IsDBNull(7)) vencimiento = reader.GetSqlDateTime(7).Value;
							DateTime? vfin = null;
							if (!reader.IsDBNull(11)) vfin = reader.GetSqlDateTime(11).Value;
							if (!reader.IsDBNull(12)) vencimientostring = reader.GetSqlString(12).Value;

							Currency<Guid> Currency = new Currency<Guid>();
							PurchaseMethod<Guid> PuschaseMethod = new PurchaseMethod<Guid>();
							PaymentMethod<Guid> PaymentMethod = new PaymentMethod<Guid>();


							// Only IDs are filled for currency and payment method in this mapping;
							// their names are not read. The positions used are 0 for ID, 2 for
							// name, 6 for start date, 9 for currency, 10 for payment method and
							// 18-19 for purchase method.
							Currency.CurrencyID = reader.GetSqlGuid(9).Value;

							PaymentMethod.PaymentMethodID = reader.GetSqlGuid(10).Value;
							Contract.ContractID = reader.GetSqlGuid(0).Value;
							Contract.ContractName = reader.GetSqlString(2).Value;
							Contract.ContractStartDate = reader.GetSqlDateTime(6).Value;
							Contract.ContractEndDate = vencimiento;
							Contract.Currency = Currency;
							Contract.PaymentMethod = PaymentMethod;
							PuschaseMethod.PurchaseMethodID = reader.GetSqlGuid(18).Value;
							PuschaseMethod.PurchaseMethodName = reader.GetSqlString(19).Value;


							if (gridOptions != null)
							{
								// Rows is read on every row and overwrites total, so Total ends as
								// the value from the last row read. With an empty result it stays
								// 0.
								total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
							}


							lst.Add(Contract);
						}


					}


				}


			}


			// Data is an empty list, never null, when nothing matched.
			return new GridResult<T>()
			{
				Data = lst,
				Total = total
			};
		}

		/// <summary>
		/// Obtiene una lista de objetos Contract de la tabla Contract por un Id y si hay opciones de filtrado las agrega a la consulta.
		/// </summary>
		/// <param name="id">El identificador del estado de Contract</param>
		/// <param name="gridOptions">Las opciones de todo tipo de filtrado paginado.</param>
		/// <returns>Un grid de objetos Contract.</returns>
		public GridResult<T> GetListByIdOptionTwo(Guid id, GridOptions gridOptions = null)
		{
			List<T> lst = new List<T>();
			int total = 0;
			// The id is sent as @ContractStatusID, so the result is filtered by contract status.
			var parameters = new SqlParameter[] {
						new SqlParameter("@ContractStatusID",id)
				};
			using (_conn)
			{
				Open();
				var commandStoredProcedure = gridOptions != null ? "Contract.prcGetContractListFilterPaginado" : "Contract.prcGetContractListFilter";
				var command = new SqlCommand(commandStoredProcedure, _conn);
				command.CommandType = CommandType.StoredProcedure;

				if (gridOptions != null)
				{
					command = AddFilter(gridOptions, command);
				}

				// AddFilter may return a different command, so the status parameter is added to
				// the command it returned rather than to the one built above.
				command.Parameters.AddRange(parameters);

				SqlDataReader reader = command.ExecuteReader();
				using (reader)
				{
					if (reader.HasRows)
					{
						// This replaces the empty list created above; either way an empty list,
						// not null, comes back when there are no rows.
						lst = new List<T>();

						while (reader.Read())
						{
							T data = new T();
							string contractComments = string.Empty;
							Currency<Guid> Currency = new Currency<Guid>();

							PaymentMethod<Guid> PaymentMethod = new PaymentMethod<Guid>();
							Bidding<Guid> Bidding = new Bidding<Guid>();
							ContractStatus<Guid> ContractStatus = new ContractStatus<Guid>();
							Supplier<Guid> Supplier = new Supplier<Guid>();

							// Every column is looked up by name, so its position in the result
							// does not matter. Each one except ContractComments must be non-NULL,
							// because .Value throws SqlNullValueException on NULL; this includes
							// ContractEndDate.
							data.ContractID = reader.GetSqlGuid(reader.GetOrdinal("ContractID")).Value;
							data.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
							data.ContractStartDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractStartDate")).Value;
							data.ContractEndDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractEndDate")).Value;

							Currency.CurrencyName = reader.GetSqlString(reader.GetOrdinal("CurrencyName")).Value;
							data.Currency = Currency;
							PaymentMethod.PaymentMethodName = reader.GetSqlString(reader.GetOrdinal("PaymentMethodName")).Value;
							data.PaymentMethod = PaymentMethod;
							Bidding.BiddingName = reader.GetSqlString(reader.GetOrdinal("BiddingName")).Value;
							data.Bidding = Bidding;
							data.ContractCode = reader.GetSqlString(reader.GetOrdinal("ContractCode")).Value;
							if (!reader.IsDBNull(reader.GetOrdinal("ContractComments"))) contractComments = reader.GetSqlString(reader.GetOrdinal("ContractComments")).Value;
							data.ContractComments = contractComments;

							// Of the status, only ID, name and the agree flag are filled; the
							// other status flags keep their defaults.
							ContractStatus.ContractStatusID = reader.GetSqlGuid(reader.GetOrdinal("ContractStatusID")).Value;
							ContractStatus.ContractStatusName = reader.GetSqlString(reader.GetOrdinal("ContractStatusName")).Value;
							ContractStatus.ContractStatusAgree = reader.GetSqlBoolean(reader.GetOrdinal("ContractStatusAgree")).Value;
							data.ContractStatus = ContractStatus;

							Supplier.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
							Supplier.SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value;
							data.Supplier = Supplier;

							if (gridOptions != null)
							{
								// Same rule as GetList: the last row's Rows value becomes Total,
								// and it stays 0 without grid options.
								total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
							}


							lst.Add(data);
						}


					}


				}


			}


			return new GridResult<T>()
			{
				Data = lst,
				Total = total
			};

		}

		/// <summary>
		/// Obtiene una lista de objetos Contract de la tabla Contract groupada por algunos campos y si hay opciones de filtrado las agrega a la consulta.
		/// </summary>
		/// <param name="gridOptions">Las opciones de todo tipo de filtrado paginado.</param>
		/// <returns>Un grid de objetos Contract.</returns>
		public GridResult<T> GetListPaging(GridOptions gridOptions = null)
		{
			List<T> lst = new List<T>();
			int total = 0;
			using (_conn)
			{
				Open();
				// Uses the same paginated or plain switch as GetList, but rows are mapped by
				// column name and include bidding, status and comments.
				var commandStoredProcedure = gridOptions != null ? "Contract.prcGetContractListPaginado" : "Contract.prcGetContractList";
				var command = new SqlCommand(commandStoredProcedure, _conn);
				command.CommandType = CommandType.StoredProcedure;

				if (gridOptions != null)
				{
					command = AddFilter(gridOptions, command);
				}

				SqlDataReader reader = command.ExecuteReader();
				using (reader)
				{
					if (reader.HasRows)
					{
						lst = new List<T>();

						while (reader.Read())
						{
							T data = new T();
							string contractComments = string.Empty;
							Currency<Guid> Currency = new Currency<Guid>();
							PaymentMethod<Guid> PaymentMethod = new PaymentMethod<Guid>();
							Bidding<Guid> Bidding = new Bidding<Guid>();
							ContractStatus<Guid> ContractStatus = new ContractStatus<Guid>();

							// Uses the same by-name mapping as GetListByIdOptionTwo without
							// supplier and the agree flag; ContractEndDate must be non-NULL here
							// too.
							data.ContractID = reader.GetSqlGuid(reader.GetOrdinal("ContractID")).Value;
							data.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
							data.ContractStartDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractStartDate")).Value;
							data.ContractEndDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractEndDate")).Value;

							Currency.CurrencyName = reader.GetSqlString(reader.GetOrdinal("CurrencyName")).Value;
							data.Currency = Currency;
							PaymentMethod.PaymentMethodName = reader.GetSqlString(reader.GetOrdinal("PaymentMethodName")).Value;
							data.PaymentMethod = PaymentMethod;
							Bidding.BiddingName = reader.GetSqlString(reader.GetOrdinal("BiddingName")).Value;
							data.Bidding = Bidding;
							data.ContractCode = reader.GetSqlString(reader.GetOrdinal("ContractCode")).Value;
							// A NULL comment becomes an empty string; this is the only nullable
							// column in this mapping.
							if (!reader.IsDBNull(reader.GetOrdinal("ContractComments"))) contractComments = reader.GetSqlString(reader.GetOrdinal("ContractComments")).Value;
							data.ContractComments = contractComments;

							ContractStatus.ContractStatusID = reader.GetSqlGuid(reader.GetOrdinal("ContractStatusID")).Value;
							ContractStatus.ContractStatusName = reader.GetSqlString(reader.GetOrdinal("ContractStatusName")).Value;
							data.ContractStatus = ContractStatus;

							if (gridOptions != null)
							{
								// Total is overwritten per row and stays 0 when gridOptions is
								// null or no rows come back.
								total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
							}


							lst.Add(data);
						}


					}


				}


			}


			return new GridResult<T>()
			{
				Data = lst,
				Total = total
			};
		}

		/// <summary>
		/// Obtiene una lista de objetos Contract de la tabla Contract filtrado por un ID y si hay opciones de filtrado las agrega a la consulta.
		/// </summary>
		/// <param name="id">El identificador de la licitación</param>
		/// <param name="gridOptions">Las opciones de todo tipo de filtrado paginado.</param>
		/// <returns>Un grid de objetos Contract.</returns>
		public GridResult<T> GetListByIdOptionOne(Guid id, GridOptions gridOptions = null)
		{
			List<T> lst = new List<T>();
			int total = 0;
			// The id is sent as @BiddingID.
			var parameters = new SqlParameter[] {
						new SqlParameter("@BiddingID",id)
				};
			using (_conn)
			{
				Open();
				var commandStoredProcedure = gridOptions != null ? "Contract.prcGetContractsforCreatePaginado" : "Contract.prcGetContractsforCreate";
				var command = new SqlCommand(commandStoredProcedure, _conn);
				command.CommandType = CommandType.StoredProcedure;

				if (gridOptions != null)
				{
					command = AddFilter(gridOptions, command);
				}

				command.Parameters.AddRange(parameters);

				SqlDataReader reader = command.ExecuteReader();
				using (reader)
				{
					if (reader.HasRows)
					{

						while (reader.Read())
						{
							T data = new T();
							Currency<Guid> Currency = new Currency<Guid>();

							PaymentMethod<Guid> PaymentMethod = new PaymentMethod<Guid>();

							// Each row gets a brand-new ContractID, so the result holds contract
							// objects not yet saved whose IDs differ on every call. For example,
							// two calls with the same bidding return the same suppliers but
							// different ContractIDs. Add sends this ID as @ContractID.
							data.ContractID = Guid.NewGuid();

							Supplier<Guid> Supplier = new Supplier<Guid>()
							{
								SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value,
								SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value
							};
							data.Supplier = Supplier;
							Currency.CurrencyID = reader.GetSqlGuid(reader.GetOrdinal("CurrencyID")).Value;
							data.Currency = Currency;
							PaymentMethod.PaymentMethodID = reader.GetSqlGuid(reader.GetOrdinal("PaymentMethodID")).Value;
							data.PaymentMethod = PaymentMethod;
							// No name, dates or status are filled; only supplier, currency,
							// payment method and code come from the row.
							data.ContractCode = reader.GetSqlString(reader.GetOrdinal("ContractCode")).Value;

							if (gridOptions != null)
							{
								total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
							}


							lst.Add(data);
						}


					}


				}


			}


			return new GridResult<T>()
			{
				Data = lst,
				Total = total
			};

		}


		/// <summary>
		/// Obtiene una lista de objetos Contract de la tabla Contract según el tipo de consulta y si hay opciones de filtrado las agrega a la consulta.
		/// </summary>
		/// <param name="identifer">El identificador del proveedor o de la licitación</param>
		/// <param name="identifer3">El identificador del estado o del contrato</param>
		/// <param name="identifer2">El tipo de consulta</param>
		/// <param name="gridOptions">Las opciones de todo tipo de filtrado paginado.</param>
		/// <returns>Un grid de objetos Contract</returns>
		public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = new Guid(), string identifer2 = null, GridOptions gridOptions = null)
		{

			List<T> lst = new List<T>();
			int total = 0;
			// A null type is turned into an empty string so the Equals calls below cannot throw,
			// and an empty string behaves exactly like "En Tramite".
			identifer2 = identifer2 ?? string.Empty;
			// One parameter set is prepared for each query type, and only the set matching
			// identifer2 is attached. identifer is the supplier ID for the default and Info types
			// but the bidding ID for ContractsByBidding; identifer3 is a status ID for the default
			// type and a contract ID for Info.
			var parameters = new SqlParameter[] {
					new SqlParameter("@SupplierID",identifer),
					  new SqlParameter("@ContractSupplierStatusID",identifer3),
						new SqlParameter("@Tipo",identifer2)
				};

			var parameters2 = new SqlParameter[] {
					new SqlParameter("@SupplierID",identifer),
					new SqlParameter("@ContractID",identifer3)
			};

			var parameter3 = new SqlParameter[] {
					new SqlParameter("@BiddingID",identifer)				
			};

			using (_conn)
			{
				Open();
				string commandStoredProcedure = string.Empty;
				// The comparisons are ordinal and case-sensitive, so "info" matches nothing. Any
				// unmatched value leaves the procedure name empty, and ExecuteReader then throws
				// InvalidOperationException because the command text was never set.
				if (identifer2.Equals("Info"))
				{
					commandStoredProcedure = gridOptions != null ? "Contract.prcGetContractSupplierByContractandSupplierPaginado" : "Contract.prcGetContractSupplierByContractandSupplier";
				}
				if (identifer2.Equals("ContractsByBidding"))
				{
					commandStoredProcedure = gridOptions != null ? "Bidding.prcGetContractsByBiddingPaginado" : "Bidding.prcGetContractsByBidding";
				}
				if (identifer2.Equals("En Tramite") || identifer2.Equals(string.Empty))
				{
					commandStoredProcedure = gridOptions != null ? "Contract.prcGetContractsBySupplierPaginado" : "Contract.prcGetContractsBySupplier";
				}


				var command = new SqlCommand(commandStoredProcedure, _conn);
				command.CommandType = CommandType.StoredProcedure;

				if (gridOptions != null)
				{
					command = AddFilter(gridOptions, command);
				}

				// Parameters are attached to the command that AddFilter returned, using the set
				// that matches the procedure chosen above for the same type.
				if (identifer2.Equals("Info"))
				{
					command.Parameters.AddRange(parameters2);
				}

				if (identifer2.Equals("ContractsByBidding"))
				{
					command.Parameters.AddRange(parameter3);
				}

				if (identifer2.Equals("En Tramite") || identifer2.Equals(string.Empty))
				{
					command.Parameters.AddRange(parameters);
				}

				SqlDataReader reader = command.ExecuteReader();
				using (reader)
				{
					if (reader.HasRows)
					{

						while (reader.Read())
						{
							T Contract = new T();
							Bidding<Guid> Bidding = new Bidding<Guid>();
							PaymentMethod<Guid> PaymentMethod = new PaymentMethod<Guid>();
							Currency<Guid> Currency = new Currency<Guid>();
							Supplier<Guid> Supplier = new Supplier<Guid>();
							ContractStatus<Guid> ContractStatus = new ContractStatus<Guid>();
							string reasonReject = string.Empty;
							Company<Guid> Comp = new Company<Guid>();

							// Info maps the full contract with supplier TIN, status flags and
							// reason. It never reads Rows, so Total stays 0 for this type even
							// when paged.
							if (identifer2.Equals("Info"))
							{
								Contract.ContractID = reader.GetSqlGuid(reader.GetOrdinal("ContractID")).Value;
								Contract.ContractCode = reader.GetSqlString(reader.GetOrdinal("ContractCode")).Value;
								Contract.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
								Contract.ContractStartDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractStartDate")).Value;
								Contract.ContractEndDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractEndDate")).Value;
								// reader[...].ToString() gives an empty string for DBNull, so a
								// NULL or empty comment becomes string.Empty without GetSqlString
								// ever running on a NULL.
								Contract.ContractComments = (!string.IsNullOrEmpty(reader["ContractComments"].ToString())) ? reader.GetSqlString(reader.GetOrdinal("ContractComments")).Value : string.Empty;
								Bidding.BiddingName = reader.GetSqlString(reader.GetOrdinal("BiddingName")).Value;
								Contract.Bidding = Bidding;
								Currency.CurrencyName = reader.GetSqlString(reader.GetOrdinal("CurrencyName")).Value;
								Contract.Currency = Currency;
								PaymentMethod.PaymentMethodName = reader.GetSqlString(reader.GetOrdinal("PaymentMethodName")).Value;
								Contract.PaymentMethod = PaymentMethod;
								Supplier.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
								Supplier.SupplierTIN = reader.GetSqlString(reader.GetOrdinal("SupplierTIN")).Value;
								Contract.Supplier = Supplier;
								// The status reason uses the same DBNull-to-empty check as the
								// comments above.
								reasonReject = (!string.IsNullOrEmpty(reader["ContractStatusReason"].ToString())) ? reader.GetSqlString(reader.GetOrdinal("ContractStatusReason")).Value : string.Empty;
								Contract.ContractStatusReason = reasonReject;
								ContractStatus.ContractStatusID = reader.GetSqlGuid(reader.GetOrdinal("ContractStatusID")).Value;
								ContractStatus.ContractStatusName = reader.GetSqlString(reader.GetOrdinal("ContractStatusName")).Value;
								ContractStatus.ContractStatusOrder = reader.GetSqlInt32(reader.GetOrdinal("ContractStatusOrder")).Value;
								ContractStatus.ContractStatusDefault = reader.GetSqlBoolean(reader.GetOrdinal("ContractStatusDefault")).Value;
								ContractStatus.ContractStatusClosed = reader.GetSqlBoolean(reader.GetOrdinal("ContractStatusClosed")).Value;
								ContractStatus.ContractStatusRead = reader.GetSqlBoolean(reader.GetOrdinal("ContractStatusRead")).Value;
								ContractStatus.ContractStatusAgree = reader.GetSqlBoolean(reader.GetOrdinal("ContractStatusAgree")).Value;
								ContractStatus.ContractStatusDisagree = reader.GetSqlBoolean(reader.GetOrdinal("ContractStatusDisagree")).Value;
								ContractStatus.ContractStatusCancel = reader.GetSqlBoolean(reader.GetOrdinal("ContractStatusCancel")).Value;
								Contract.ContractStatus = ContractStatus;
								lst.Add(Contract);
							}
							// ContractsByBidding carries only ContractID and also leaves Total at
							// 0.
							if (identifer2.Equals("ContractsByBidding"))
							{
								Contract.ContractID = reader.GetSqlGuid(reader.GetOrdinal("ContractID")).Value;
								lst.Add(Contract);
							}
							// The default type fills name, dates, bidding, payment method,
							// currency, status name and company. It is the only branch of this
							// method that reads Rows for Total.
							if (identifer2.Equals("En Tramite") || identifer2.Equals(string.Empty))
							{
								Contract.ContractID = reader.GetSqlGuid(reader.GetOrdinal("ContractID")).Value;
								Contract.ContractCode = reader.GetSqlString(reader.GetOrdinal("ContractCode")).Value;
								Contract.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
								Contract.ContractStartDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractStartDate")).Value;
								Contract.ContractEndDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractEndDate")).Value;
								Bidding.BiddingName = reader.GetSqlString(reader.GetOrdinal("BiddingName")).Value;
								Contract.Bidding = Bidding;
								PaymentMethod.PaymentMethodName = reader.GetSqlString(reader.GetOrdinal("PaymentMethodName")).Value;
								Contract.PaymentMethod = PaymentMethod;
								Currency.CurrencyName = reader.GetSqlString(reader.GetOrdinal("CurrencyName")).Value;
								Contract.Currency = Currency;
								ContractStatus.ContractStatusName = reader.GetSqlString(reader.GetOrdinal("ContractStatusName")).Value;
								Contract.ContractStatus = ContractStatus;
								// Estado receives the same ContractStatusName column that was just
								// stored on the status object.
								Contract.Estado = reader.GetSqlString(reader.GetOrdinal("ContractStatusName")).Value;
								Comp.CompanyID = reader.GetSqlGuid(reader.GetOrdinal("CompanyID")).Value;
								Comp.CompanyName = reader.GetSqlString(reader.GetOrdinal("CompanyName")).Value;
								Contract.Company = new Company<Guid>();
								Contract.Company = Comp;
								if (gridOptions != null)
								{
									total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
								}


								lst.Add(Contract);
							}

						}


					}


				}


			}


			return new GridResult<T>()
			{
				Data = lst,
				Total = total
			};



		}

		/// <summary>
		/// Obtiene una lista de objetos Contract para la creación de Orden de Compra.
		/// </summary>
		/// <param name="gridOptions">Las opciones de todo tipo de filtrado paginado.</param>
		/// <returns>Un grid de objetos Contract.</returns>
		public GridResult<T> GetContractsforPurchaseOrderCreate(GridOptions gridOptions = null)
		{
			List<T> lst = new List<T>();
			int total = 0;
			using (_conn)
			{
				Open();
				// The procedure takes no parameters, and gridOptions is never passed to AddFilter,
				// so no filtering or paging reaches the database. The square brackets only quote
				// the schema and procedure name.
				var commandStoredProcedure = "[Contract].[prcGetContractsforPurchaseOrderCreate]";
				var command = new SqlCommand(commandStoredProcedure, _conn);
				command.CommandType = CommandType.StoredProcedure;
				SqlDataReader reader = command.ExecuteReader();
				using (reader)
				{
					if (reader.HasRows)
					{
						lst = new List<T>();

						while (reader.Read())
						{
							T data = new T();
							string contractComments = string.Empty;
							Currency<Guid> Currency = new Currency<Guid>();
							PaymentMethod<Guid> PaymentMethod = new PaymentMethod<Guid>();
							Bidding<Guid> Bidding = new Bidding<Guid>();
							ContractStatus<Guid> ContractStatus = new ContractStatus<Guid>();
							Supplier<Guid> Supplier = new Supplier<Guid>();

							data.ContractID = reader.GetSqlGuid(reader.GetOrdinal("ContractID")).Value;
							data.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
							data.ContractStartDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractStartDate")).Value;
							data.ContractEndDate = reader.GetSqlDateTime(reader.GetOrdinal("ContractEndDate")).Value;
							// Currency, payment method and bidding are attached as empty objects;
							// the row supplies the contract fields, the status ID and the
							// supplier.
							data.Currency = Currency;
							data.PaymentMethod = PaymentMethod;
							data.Bidding = Bidding;
							data.ContractCode = reader.GetSqlString(reader.GetOrdinal("ContractCode")).Value;
							if (!reader.IsDBNull(reader.GetOrdinal("ContractComments"))) contractComments = reader.GetSqlString(reader.GetOrdinal("ContractComments")).Value;
							data.ContractComments = contractComments;

							ContractStatus.ContractStatusID = reader.GetSqlGuid(reader.GetOrdinal("ContractStatusID")).Value;
							data.ContractStatus = ContractStatus;
							Supplier.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
							Supplier.SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value;
							data.Supplier = Supplier;

							// Total is read only when gridOptions is given, and then the result
							// must contain a Rows column or GetOrdinal throws
							// IndexOutOfRangeException.
							if (gridOptions != null)
							{
								total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
							}


							lst.Add(data);
						}


					}


				}


			}


			// Data is an empty list, not null, when the procedure returns no rows.
			return new GridResult<T>()
			{
				Data = lst,
				Total = total
			};
		}
	}
}
