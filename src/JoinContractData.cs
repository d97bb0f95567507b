/*
 * Reads and writes links between a principal contract and a joined contract through SQL Server
 * stored procedures, all on the single connection _conn inherited from BaseData. Each method wraps
 * its work in using (_conn), so the connection is disposed when the call returns or throws. Add
 * and Delete rebuild it with CreateConnection when it reports Closed; the other methods call Open
 * directly. List methods choose a paginated procedure when gridOptions is given, pass the options
 * to AddFilter and take the total from the "Rows" column. Two of them load both contracts of each
 * row through the nested ContractData, calling CreateConnection on it after every Get.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using Galsavel.Sinapsis.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Data access for JoinContract rows, scoped by company through the base constructor. Only T is
    /// instantiated by this class's own code; the other type parameters just set the types of the
    /// nested data objects declared below.
    /// </summary>
    public class JoinContractData<T, C, Cu, PM, B, BS, PuM> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>, IData<T, Guid>, IDisposable, IDataOperations<T, Guid> where T : JoinContract<Guid>, new() where C : Core.Domain.Contract.Contract<Guid>, new() where Cu : Core.Domain.IFF.Currency<Guid> where PM : Core.Domain.IFF.PaymentMethod<Guid> where B : Core.Domain.Bidding.Bidding<Guid> where BS : BiddingStatus<Guid> where PuM : PurchaseMethod<Guid>, new()
    {
        /// <summary>
        /// Used by GetListByIdOptionTwo and GetListParentProducts to load the full principal and
        /// joined contracts for each row read.
        /// </summary>
        private ContractData<C, Cu, PM, B, BS, PuM> _Contract;
        private BiddingData<B, BS, Cu, PM, PuM> _Bidding;
        private BiddingStatusData<BS> _BiddingStatus;
        private CurrencyData<Cu> _Currency = new CurrencyData<Cu>();
        private PaymentMethodData<PM> _PaymentMethod = new PaymentMethodData<PM>();
        private PurchaseMethodData<PuM> _PurchaseMethod = new PurchaseMethodData<PuM>();
        /// <summary>
        /// CompanyID goes to the base class and to the contract and bidding data objects; the
        /// status, currency, payment method and purchase method data objects are built without it.
        /// </summary>
        public JoinContractData(Guid CompanyID) : base(CompanyID)
        {
            this._Contract = new ContractData<C, Cu, PM, B, BS, PuM>(CompanyID);
            this._Bidding = new BiddingData<B, BS, Cu, PM, PuM>(CompanyID);
            this._BiddingStatus = new BiddingStatusData<BS>();
        }

        #region operaciones estandar
        /// <summary>
        /// Este método realiza la inserción en base de datos de un registro de tipo Contract.JoinContract
        /// </summary>
        /// <param name="data">Objeto de tipo Contract.JoinContract que contiene la información que se va a insertar en base de datos</param>
        public override T Add(T data)
        {
            // The using block disposes _conn when Add returns or throws, so a later call on this
            // instance finds it Closed and must rebuild it.
            using (_conn)
            {
                // A SqlConnection disposed by an earlier call reports Closed and cannot be
                // reopened as is, so CreateConnection supplies a usable one before Open.
                if (_conn.State == ConnectionState.Closed)
                {
                    base.CreateConnection();
                }
                // Open runs only when the state is not already Open, so it is skipped for a
                // connection that is still open.
                if (_conn.State != ConnectionState.Open)
                {
                    this.Open();
                }
                // Both contract IDs come from the nested objects; if Contract_Principal or
                // Contract_Join is null this throws NullReferenceException before any SQL runs.
                SqlParameter[] parameters =
                {
                    new SqlParameter("@JoinContractID",data.JoinContractID),
                    new SqlParameter("@Contract_PrincipalID",data.Contract_Principal.ContractID),
                    new SqlParameter("@Contract_JoinID",data.Contract_Join.ContractID)
                };
                // InputOutput lets the procedure write the stored JoinContractID back into
                // parameter 0, which is read after execution.
                parameters[0].Direction = System.Data.ParameterDirection.InputOutput;

                SqlCommand command = new SqlCommand("Contract.prcJoinContract_ADD", _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                T newJoinContract = new T();
                // ExecuteNonQuery returns the affected row count, or -1 when the procedure sets
                // NOCOUNT ON; any value below 1 leads to the exception.
                if (command.ExecuteNonQuery() >= 1)
                {
                    // Only the new ID is copied into a fresh T; the contract references in data
                    // are not carried over. A DBNull output gives an empty string and Guid.Parse
                    // throws FormatException.
                    newJoinContract.JoinContractID = Guid.Parse(command.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new System.ApplicationException("The command of add contract doesn't work");
                }
                return newJoinContract;
            }
        }
        /// <summary>
        /// Este método realiza la eliminación de un registro de tipo Contract.JoinContract de la base de datos
        /// </summary>
        /// <param name="data">Objeto de tipo Contract.JoinContract que contiene la información que se va a eliminar en base de datos</param>
        public override void Delete(T data)
        {
            using (_conn)
            {
                // Same rebuild-then-open sequence as Add, needed because an earlier call disposed
                // _conn.
                if (_conn.State == ConnectionState.Closed)
                {
                    base.CreateConnection();
                }
                if (_conn.State != ConnectionState.Open)
                {
                    this.Open();
                }
                SqlParameter[] parameters =
                {
                       new SqlParameter("@JoinContractID",data.JoinContractID)

                };
                SqlCommand command = new SqlCommand("Contract.prcJoinContract_DEL", _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                int affectedRows = command.ExecuteNonQuery();
                // An ID that matches no row gives 0 affected rows and throws.
                if (affectedRows < 1)
                    throw new System.ApplicationException("The command of add contract doesn't work");
            }
        }
        /// <summary>
        /// Este método realiza la actualización en base de datos de un registro de tipo Contract.JoinContract
        /// </summary>
        /// <param name="data">Objeto de tipo Contract.JoinContract que contiene la información que se va a actualizar en base de datos</param>
        public override void Update(T data)
        {
            using (_conn)
            {
                // Calls Open without the Closed check and CreateConnection step that Add and
                // Delete perform first, so connection state handling here rests on Open alone.
                this.Open();
                // The same three values as Add; the principal and joined contract objects must be
                // non-null.
                SqlParameter[] parameters =
                {
                    new SqlParameter("@JoinContractID",data.JoinContractID),
                    new SqlParameter("@Contract_PrincipalID",data.Contract_Principal.ContractID),
                    new SqlParameter("@Contract_JoinID",data.Contract_Join.ContractID)
                };
                SqlCommand command = new SqlCommand("Contract.prcJoinContract_UPD", _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                int affectedRows = command.ExecuteNonQuery();
                // Zero affected rows, such as for an unknown JoinContractID, throws.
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
            // Get fills only JoinContractID, from column 0 of the result; no contract data is
            // loaded.
            SqlParameter parameters = new SqlParameter("@JoinContractID", identifer);
            SqlDataReader rdr = null;
            T regresar = new T();
            using (_conn)
            {
                this.Open();
                SqlCommand cmd = new SqlCommand("Contract.prcGetJoinContract", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(parameters);
                rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        // The return inside the loop means only the first row is used and any
                        // further rows are ignored.
                        while (rdr.Read())
                        {
                            regresar.JoinContractID = rdr.GetSqlGuid(0).Value;
                            return regresar;
                        }
                    }
                }
            }
            // With no matching row the caller receives a new T whose JoinContractID is Guid.Empty.
            return regresar;
        }
        /// <summary>
        /// Este método realiza la obtención de la lista de registros de la base de datos dependiendo de los parámetros segviados
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int totalRows = 0;
            List<T> regresar = new List<T>();
            // A non-null gridOptions selects the paginated procedure, which must also return a
            // "Rows" column read below.
            string nameProcedure = gridOptions != null ? "Contract.prcGetJoinContractPaginado" : "Contract.prcGetJoinContractList";
            using (_conn)
            {
                this.Open();
                SqlCommand command = new SqlCommand(nameProcedure, _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // The returned command is discarded, so the grid parameters reach the
                    // procedure only through changes AddFilter makes to command itself.
                    this.AddFilter(gridOptions, command);
                }
                SqlDataReader rdr = command.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            T jointContract = new T();
                            // Only the ID in column 0 is read; the contract references stay unset.
                            jointContract.JoinContractID = rdr.GetSqlGuid(0).Value;
                            if (gridOptions != null)
                            {
                                // Total is overwritten on each row and ends with the last row's
                                // value; if every row of a 10-row page carries 57, Total is 57,
                                // and with no rows it stays 0.
                                totalRows = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            regresar.Add(jointContract);
                        }
                    }
                }
            }
            return new GridResult<T> { Data = regresar, Total = totalRows };
        }
        /// <summary>
        /// Este método realiza la obtención de la lista de registros de la base de datos dependiendo de los parámetros segviados
        /// </summary>
        /// <param name="identifer">Id del contrato principal del cual se desea obtener los contratos asociados</param>
        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            // Lists links whose principal contract is identifer, loading both contracts in full
            // for each row.
            int totalRows = 0;
            List<T> regresar = new List<T>();
            SqlParameter[] parameters =
            {
                new SqlParameter("@ContractID",identifer)
            };
            using (_conn)
            {
                this.Open();
                string nameProcedure = gridOptions != null ? "Contract.prcGetJoinContractsByContractPaginado" : "Contract.prcGetJoinContractsByContract";
                SqlCommand command = new SqlCommand(nameProcedure, _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    this.AddFilter(gridOptions, command);
                }
                // @ContractID is added after AddFilter's parameters; stored procedure parameters
                // bind by name, so their order does not matter.
                command.Parameters.AddRange(parameters);
                SqlDataReader rdr = command.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            T jointContract = new T();
                            jointContract.JoinContractID = rdr.GetSqlGuid(rdr.GetOrdinal("JoinContractID")).Value;
                            // _Contract.Get runs its own query while rdr is still open on _conn;
                            // the cast goes from C to the base Contract<Guid>, which C derives
                            // from.
                            jointContract.Contract_Principal = (Core.Domain.Contract.Contract<Guid>)_Contract.Get(rdr.GetSqlGuid(rdr.GetOrdinal("Contract_PrincipalID")).Value);

                         
                            // CreateConnection is called on _Contract after each Get so the next
                            // Get, for this row or the next, has a connection to use. Each row
                            // costs two extra queries, so 20 rows make 40 Get calls.
                            _Contract.CreateConnection();
                            jointContract.Contract_Join = (Core.Domain.Contract.Contract<Guid>)_Contract.Get(rdr.GetSqlGuid(rdr.GetOrdinal("Contract_JoinID")).Value);
                            _Contract.CreateConnection();
                            if (gridOptions != null)
                            {
                                // As in GetList, Total keeps the "Rows" value of the last row
                                // read.
                                totalRows = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            regresar.Add(jointContract);
                        }
                    }
                }
            }
            return new GridResult<T> { Data = regresar, Total = totalRows };
        }
        #endregion
        /// <summary>
        /// Lista paginada de jointContract por Id
        /// </summary>
        /// <param name="id">Id de jointContract a filtrar</param>
        /// <returns>objeto que contiene la lista de registros y el total de registros</returns>
        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            // Lists contracts of the bidding id; each is wrapped in a T with only Contract_Join
            // filled and JoinContractID left at Guid.Empty.
            List<T> regresar = new List<T>();
            int totalRows = 0;
            SqlParameter[] parameters =
            {
                new SqlParameter("@BiddingID",id)
            };
            using (_conn)
            {
                this.Open();
                string nameProcedure = gridOptions != null ? "Contract.prcGetContractsByBiddingPaginado" : "Contract.prcGetContractsByBidding";
                SqlCommand command = new SqlCommand(nameProcedure, _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    this.AddFilter(gridOptions, command);
                }
                // @BiddingID is matched by name, so adding it after the grid parameters is fine.
                command.Parameters.AddRange(parameters);
                SqlDataReader rdr = command.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        regresar = new List<T>();
                        while (rdr.Read())
                        {
                            T jointContract = new T();
                            // Built directly from four columns with no extra query; a NULL in any
                            // of them makes .Value throw SqlNullValueException.
                            Core.Domain.Contract.Contract<Guid> temp = new Core.Domain.Contract.Contract<Guid>
                            {
                                ContractID = rdr.GetSqlGuid(rdr.GetOrdinal("ContractID")).Value,
                                ContractName = rdr.GetSqlString(rdr.GetOrdinal("ContractName")).Value,
                                ContractCode = rdr.GetSqlString(rdr.GetOrdinal("ContractCode")).Value,
                                ContractEndDate = rdr.GetSqlDateTime(rdr.GetOrdinal("ContractEndDate")).Value
                            };
                            jointContract.Contract_Join = temp;
                            if (gridOptions != null)
                            {
                                // Total ends as the last row's "Rows" value, or 0 for an empty
                                // result or when gridOptions is null.
                                totalRows = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            regresar.Add(jointContract);
                        }
                    }
                }
            }
            return new GridResult<T> { Data = regresar, Total = totalRows };
        }


        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
        {
            List<T> regresar = new List<T>();
            int totalRows = 0;
            SqlParameter[] parameters =
            {
                new SqlParameter("@BiddingID",identifer),
                new SqlParameter("@ContractID",identifer3)

            };
            using (_conn)
            {
                this.Open();
                string nameProcedure = gridOptions != null ? "Contract.prcGetContractsByBiddingPaginado" : "Contract.prcGetContractsByBidding";
                SqlCommand command = new SqlCommand(nameProcedure, _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    this.AddFilter(gridOptions, command);
                }
                command.Parameters.AddRange(parameters);
                SqlDataReader rdr = command.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        regresar = new List<T>();
                        while (rdr.Read())
                        {
                            T jointContract = new T();
                            // The Bidding object carries only BiddingName; its ID and other fields
                            // keep their defaults.
                            jointContract.Contract_Join = new Core.Domain.Contract.Contract<Guid>
                            {
                                ContractID = rdr.GetSqlGuid(rdr.GetOrdinal("ContractID")).Value,
                                ContractName = rdr.GetSqlString(rdr.GetOrdinal("ContractName")).Value,
                                ContractCode = rdr.GetSqlString((rdr.GetOrdinal("ContractCode"))).Value,
                                ContractEndDate = rdr.GetSqlDateTime(rdr.GetOrdinal("ContractEndDate")).Value,
                                Bidding = new Core.Domain.Bidding.Bidding<Guid>
                                {
                                    BiddingName = rdr.GetSqlString(rdr.GetOrdinal("BiddingName")).Value

                                }
                            };
                            if (gridOptions != null)
                            {
                                // Same last-row rule for Total as the other list methods.
                                totalRows = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            regresar.Add(jointContract);
                        }
                    }
                }
            }
            return new GridResult<T> { Data = regresar, Total = totalRows };

        }
        /// <summary>
        /// Este método realiza la obtención de la lista de registros de la base de datos dependiendo de los parámetros segviados
        /// </summary>
        /// <param name="id">Id del contrato principal del cual se desea obtener los contratos asociados</param>
        public GridResult<T> GetListParentProducts(Guid id, GridOptions gridOptions = null)
        {
            // Same flow as GetListByIdOptionTwo, but against the procedures for products of links
            // where id is the principal contract.
            int totalRows = 0;
            List<T> regresar = new List<T>();
            SqlParameter[] parameters =
            {
                new SqlParameter("@ContractID",id)
            };
            using (_conn)
            {
                this.Open();
                // The choice between the plain and paginated procedures follows the same null test
                // on gridOptions.
                string nameProcedure = gridOptions != null ? "Contract.prcGetJoinContractsByContract_ProductsPaginado" : "Contract.prcGetJoinContractsByContract_Products";
                SqlCommand command = new SqlCommand(nameProcedure, _conn);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    this.AddFilter(gridOptions, command);
                }
                command.Parameters.AddRange(parameters);
                SqlDataReader rdr = command.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        regresar = new List<T>();
                        while (rdr.Read())
                        {
                            T jointContract = new T();
                            jointContract.JoinContractID = rdr.GetSqlGuid(rdr.GetOrdinal("JoinContractID")).Value;
                            // Two Get calls per row on the nested ContractData, each followed by
                            // CreateConnection so the next call has a connection.
                            jointContract.Contract_Principal = (Core.Domain.Contract.Contract<Guid>)_Contract.Get(rdr.GetSqlGuid(rdr.GetOrdinal("Contract_PrincipalID")).Value);
                            _Contract.CreateConnection();
                            jointContract.Contract_Join = (Core.Domain.Contract.Contract<Guid>)_Contract.Get(rdr.GetSqlGuid(rdr.GetOrdinal("Contract_JoinID")).Value);
                            _Contract.CreateConnection();
                            if (gridOptions != null)
                            {
                                // Total keeps the last row's "Rows" value, or 0 without rows.
                                totalRows = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            regresar.Add(jointContract);
                        }
                    }
                }
            }
            return new GridResult<T> { Data = regresar, Total = totalRows };
        }
        /// <summary>
        /// Retorna si hay joins disponibles para desasociar un contrato
        /// </summary>
        public bool ValidateUnJoinContract(Guid ContractPrincipalID, Guid ContractJoinID)
        {
            // Returns true when the procedure reports a non-zero quantity for the pair of
            // contracts, false otherwise.
            bool regresar = false;
            int totalRows = 0;
            SqlParameter[] parameters =
            {
                new SqlParameter("@ContractPrincipalID",ContractPrincipalID),
                new SqlParameter("@ContractJoinID",ContractJoinID)
            };
            using (_conn)
            {
                this.Open();
                // The schema and procedure names are bracketed; the procedure must return a result
                // set with a "quantity" column.
                string nameProcedure = "[Contract].[prcValidateUnJoinContract]";
                SqlCommand command = new SqlCommand(nameProcedure, _conn)
                {
                    CommandType = System.Data.CommandType.StoredProcedure
                };
                command.Parameters.AddRange(parameters);
                SqlDataReader rdr = command.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            // Each row overwrites totalRows, so only the last row's quantity
                            // counts.
                            totalRows = rdr.GetSqlInt32(rdr.GetOrdinal("quantity")).Value;

                        }
                    }
                }
            }
            // Quantity 2 gives true; an empty result or quantity 0 leaves totalRows at 0 and gives
            // false.
            if (totalRows != 0)
            {
                regresar = true;
            }
            return regresar;
        }
    }
}
