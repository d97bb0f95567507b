/*
 * Maps contract blocks to stored procedures in the Contract schema. It adds, updates and deletes a
 * block by ContractBlockID, fetches a single block, and offers several list queries keyed by
 * contract or by contract and product, each with optional paging. Add and Update flatten the
 * nested Contract, ContractParent and GenerateContractReason objects into their ID parameters. Get
 * and GetListByOtherValues rebuild those nested objects from reader columns. Each data method
 * opens the connection inside a using block and runs one stored-procedure command. List methods
 * pick a paginated procedure and pass the command through AddFilter when grid options are given,
 * and take Total from a Rows column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class ContractBlockData<T> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>, IData<T, Guid>, IDisposable, IDataOperations<T, Guid>
        where T : ContractBlock<Guid>, new()
    {
        /// <summary>
        /// CompanyID is handed to the BaseData constructor; no connection string is read in this
        /// class.
        /// </summary>
        public ContractBlockData(Guid CompanyID) : base(CompanyID) { }
        /// <summary>
        /// Each of data.Contract, data.ContractParent and data.GenerateContractReason is
        /// dereferenced for its ID while the parameters are built. If any of them is null, a
        /// NullReferenceException is thrown before any command exists.
        /// </summary>
        public override T Add (T data)
        {
            using (_conn)
            {
                Open();

                var parameters = new[]
                {
                    new SqlParameter("@ContractBlockID", data.ContractBlockID),
                    new SqlParameter("@ContractID", data.Contract.ContractID),
                    new SqlParameter("@ContractParentID", data.ContractParent.ContractID),
                    new SqlParameter("@GenerateContractReasonID", data.GenerateContractReason.GenerateContractReasonID),
                    new SqlParameter("@GenerateContractReasonComment", data.GenerateContractReasonComment),
                    new SqlParameter("@User", data.User),
                    new SqlParameter("@Block", data.Block)
                };

                var command = new SqlCommand("Contract.prcContractBlock_ADD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                var outData = new T();

                // One or more affected rows counts as success. Zero, or -1 when the procedure
                // reports no counts, throws.
                if (command.ExecuteNonQuery() >= 1)
                {

                    // The first parameter keeps the default input direction, so its Value after
                    // execution is the data.ContractBlockID that was sent. The returned T carries
                    // only that ID, round-tripped through ToString and Guid.Parse.
                    outData.ContractBlockID = Guid.Parse(command.Parameters[0].Value.ToString());
                    
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return outData;
            }
        }
        /// <summary>
        /// Only ContractBlockID is sent; the nested objects on data are not touched here.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();

                var parameters = new[]
                {
                    new SqlParameter("@ContractBlockID", data.ContractBlockID)
                };

                var command = new SqlCommand("Contract.prcContractBlock_DEL", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                var result = command.ExecuteNonQuery();

                // Any count below one raises the exception.
                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");

            }
        }
        /// <summary>
        /// Sends the same seven values as Add, so the same null nested objects throw here too.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                var parameters = new[]
                {
                    new SqlParameter("@ContractBlockID", data.ContractBlockID),
                    new SqlParameter("@ContractID", data.Contract.ContractID),
                    new SqlParameter("@ContractParentID", data.ContractParent.ContractID),
                    new SqlParameter("@GenerateContractReasonID", data.GenerateContractReason.GenerateContractReasonID),
                    new SqlParameter("@GenerateContractReasonComment", data.GenerateContractReasonComment),
                    new SqlParameter("@User", data.User),
                    new SqlParameter("@Block", data.Block)
                };

                var command = new SqlCommand("Contract.prcContractBlock_UPD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                
                var result = command.ExecuteNonQuery();

                // The same below-one rule as Add and Delete applies here.
                if (result < 1) throw new ApplicationException("The command of add contract doesn't work");

               
            }
        }
        /// <summary>
        /// Reads columns 0 to 11 by position, in this order: block fields, then the parent
        /// contract's ID, code and name, then the contract's, then the reason's. Reordering the
        /// procedure's select list would either put values into the wrong properties or make a
        /// typed getter throw.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var IdParm = new SqlParameter("@ContractBlockID", identifer);
            
            SqlDataReader result = null;
            var output = new T();

            using (_conn)
            {
                Open();

                var command = new SqlCommand("Contract.prcGetContractBlock", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(IdParm);

                result = command.ExecuteReader();

                using (result)
                {
                    if (result.HasRows)
                    {
                        while (result.Read())
                        {                            
                            // The nested objects are created before reading, so each can be filled
                            // from its own column group and then attached to output.
                            var ContractParent = new Contract<Guid>();
                            var Contract = new Contract<Guid>();
                            var GenerateContractReason = new GenerateContractReason<Guid>();


                            //Contract Block Info

                            output.ContractBlockID = result.GetSqlGuid(0).Value;
                            output.GenerateContractReasonComment = result.GetSqlString(1).Value;
                            output.User = result.GetSqlGuid(2).Value;
                            // GetSqlBoolean(...).Value throws SqlNullValueException if Block is
                            // NULL, as the other typed getters do for their columns.
                            output.Block = result.GetSqlBoolean(3).Value;

                            //Contract Parent Info
                            ContractParent.ContractID = result.GetSqlGuid(4).Value;
                            ContractParent.ContractCode = result.GetSqlString(5).Value;
                            ContractParent.ContractName = result.GetSqlString(6).Value;

                            //Contract Info
                            Contract.ContractID = result.GetSqlGuid(7).Value;
                            Contract.ContractCode = result.GetSqlString(8).Value;
                            Contract.ContractName = result.GetSqlString(9).Value;

                            //GenerateContractReason
                            GenerateContractReason.GenerateContractReasonID = result.GetSqlGuid(10).Value;
                            GenerateContractReason.GenerateContractReasonName = result.GetSqlString(11).Value;

                            //Asignacion
                            output.ContractParent = ContractParent;
                            output.Contract = Contract;
                            output.GenerateContractReason = GenerateContractReason;


                            // Only the first row is used; if there is no row, the method falls
                            // through and returns a new, unfilled T.
                            return output;
                        }
                    }
                }
            }

            return output;
        }
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var totalrows = 0;
            var outputList = new List<T>();
            // The presence of grid options picks the paginated or the plain list procedure. Only
            // the paginated path goes through AddFilter.
            var procedure = gridOptions != null ? "Contract.prcGetContractBlockPaginado" : "Contract.prcGetContractBlockList";

            using (_conn)
            {
                Open();
                var command = new SqlCommand(procedure, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                // The plain list procedure receives no parameters.
                var result = command.ExecuteReader();

                using (result)
                {
                    if (result.HasRows)
                    {
                        while (result.Read())
                        {
                            var outputNew = new T();

                            if (gridOptions != null)
                            {
                                // Total is overwritten on every row, so the last row's Rows value
                                // wins. It stays 0 without grid options.
                                totalrows = result.GetSqlInt32(result.GetOrdinal("Rows")).Value;
                            }

                            outputList.Add(outputNew);
                        }
                    }
                }
            }

            return new GridResult<T>()
            {
                Data = outputList,
                Total = totalrows
            };
        }
        public GridResult<T> GetListByIdOptionTwo(Guid id, GridOptions gridOptions = null)
        {
            var outputList = new List<T>();
            var totalrows = 0;

            var parameters = new[]{
                    new SqlParameter("@ContractID", id)
                };
            using (_conn)
            {
                Open();

                var procedure = gridOptions != null ? "Contract.prcGetContractBlockByContractPaginado" : "Contract.prcGetContractBlockByContract";
                var command = new SqlCommand(procedure, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }


                // The parameter is added after AddFilter has returned, so @ContractID sits on the
                // command that actually executes.
                command.Parameters.AddRange(parameters);
                var result = command.ExecuteReader();

                using (result)
                {
                    if (result.HasRows)
                    {
                        outputList = new List<T>();

                        while (result.Read())
                        {
                            var outputNew = new T();

                            if (gridOptions != null)
                            {
                                // The last row's Rows value becomes Total. Without grid options,
                                // Total is 0 however many rows arrive.
                                totalrows = result.GetSqlInt32(result.GetOrdinal("Rows")).Value;
                            }

                            outputList.Add(outputNew);
                        }
                    }
                }
            }

            return new GridResult<T>()
            {
                Data = outputList,
                Total = totalrows
            };
        }

        public GridResult<T> GetListByOtherValues(Guid id, Guid id3 = default(Guid), string id2 = null, GridOptions gridOptions = null)
        {
            var totalrows = 0;
            var outputList = new List<T>();

            var parameters = new[]{
                    new SqlParameter("@ContractID", id),
                    new SqlParameter("@ProductID", id3)
                };

            using (_conn)
            {
                Open();

                var procedure = gridOptions != null ? "Contract.prcGetContractBlockByContractParentandProductPaginado" : "Contract.prcGetContractBlockByContractParentandProduct";
                // This command is built with no transaction. The other commands in this class
                // use the two-argument constructor.
                var command = new SqlCommand(procedure, _conn, null) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                // As in GetListByIdOptionTwo, the parameters go onto the command returned by
                // AddFilter.
                command.Parameters.AddRange(parameters);
                var result = command.ExecuteReader();

                using (result)
                {
                    if (result.HasRows)
                    {
                        outputList = new List<T>();

                        while (result.Read())
                        {
                            var outputNew = new T();
                            // New nested objects are made for each row, so no two list items share
                            // a Contract, ContractParent or GenerateContractReason instance.
                            var ContractParent = new Contract<Guid>();
                            var Contract = new Contract<Guid>();
                            var GenerateContractReason = new GenerateContractReason<Guid>();

                            //Contract Block Info

                            outputNew.ContractBlockID = result.GetSqlGuid(result.GetOrdinal("ContractBlockID")).Value;
                            // Columns are read by name here, unlike the positional reads in Get.
                            // The parent's columns carry a ContractParent prefix, which keeps them
                            // apart from the contract's own ContractID, ContractCode and
                            // ContractName.
                            outputNew.GenerateContractReasonComment = result.GetSqlString(result.GetOrdinal("GenerateContractReasonComment")).Value;
                            outputNew.User = result.GetSqlGuid(result.GetOrdinal("User")).Value;
                            outputNew.Block = result.GetSqlBoolean(result.GetOrdinal("Block")).Value;

                            //Contract Parent Info
                            ContractParent.ContractID = result.GetSqlGuid(result.GetOrdinal("ContractParentContractID")).Value;
                            // GetOrdinal throws IndexOutOfRangeException if the procedure omits
                            // any of these names.
                            ContractParent.ContractCode = result.GetSqlString(result.GetOrdinal("ContractParentContractCode")).Value;
                            ContractParent.ContractName = result.GetSqlString(result.GetOrdinal("ContractParentContractName")).Value;

                            //Contract Info
                            Contract.ContractID = result.GetSqlGuid(result.GetOrdinal("ContractID")).Value;
                            Contract.ContractCode = result.GetSqlString(result.GetOrdinal("ContractCode")).Value;
                            Contract.ContractName = result.GetSqlString(result.GetOrdinal("ContractName")).Value;

                            //GenerateContractReason
                            GenerateContractReason.GenerateContractReasonID = result.GetSqlGuid(result.GetOrdinal("GenerateContractReasonID")).Value;
                            GenerateContractReason.GenerateContractReasonName = result.GetSqlString(result.GetOrdinal("GenerateContractReasonName")).Value;

                            //Asignacion
                            outputNew.ContractParent = ContractParent;
                            outputNew.Contract = Contract;
                            outputNew.GenerateContractReason = GenerateContractReason;

                            if (gridOptions != null)
                            {
                                // Total takes the Rows value of the last row read. For example,
                                // two rows on a page that both carry Rows = 14 give a Total of 14.
                                totalrows = result.GetSqlInt32(result.GetOrdinal("Rows")).Value;
                            }


                            outputList.Add(outputNew);
                        }
                    }
                }
            }


            return new GridResult<T>()
            {
                Data = outputList,
                Total = totalrows
            };

        }

        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            var totalrows = 0;
            var outputList = new List<T>();

            var parameters = new[]{
                    new SqlParameter("@ContractID", id)
                };
            using (_conn)
            {
                Open();

                var procedure = gridOptions != null ? "Contract.prcGetContractBlockPaginadoByContractPaginado" : "Contract.prcGetContractBlockPaginadoByContract";
                var command = new SqlCommand(procedure, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }


                // The parameter is added after any AddFilter call, so it lands on the command that
                // runs.
                command.Parameters.AddRange(parameters);
                var result = command.ExecuteReader();

                using (result)
                {
                    if (result.HasRows)
                    {
                        outputList = new List<T>();

                        while (result.Read())
                        {
                            var outputNew = new T();

                            if (gridOptions != null)
                            {
                                // Total ends as the last row's Rows value. It stays 0 when grid
                                // options are null.
                                totalrows = result.GetSqlInt32(result.GetOrdinal("Rows")).Value;
                            }

                            outputList.Add(outputNew);
                        }
                    }
                }
            }

            return new GridResult<T>()
            {
                Data = outputList,
                Total = totalrows
            };
        }
    }

}
