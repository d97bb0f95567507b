/*
 * Maps contract-to-category link rows between SQL Server stored procedures in the Contract schema
 * and ContractCategory objects, for the company whose ID is given to the constructor. Writes send
 * the link's own ID together with the contract and category IDs. Reads take the IDs from each
 * result row and fill in the full contract and category by calling Get on nested ContractData and
 * CategoryData objects. Each operation opens _conn, runs one command, and disposes the connection
 * when its using block ends. List methods run a plain procedure when GridOptions is null and a
 * paged one when it is given.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// T is the link entity and is created with new() for each result. The other type parameters
    /// fix the entity classes that the nested contract, category, bidding, status, currency,
    /// payment and purchase method data objects work with.
    /// </summary>
    public class ContractCategoryData<
        T, 
        C, 
        Cu, 
        PM, 
        Cat, 
        B, 
        BS, 
        PuM> :
        BaseData<T, Guid>,
        ISpecializedData<T, Guid, Guid>
        where T : ContractCategory<Guid>, new()
        where C : Contract<Guid>, new()
        where Cu : Currency<Guid>
        where PM : PaymentMethod<Guid>
        where Cat : Category<Guid>, new()
        where B : Bidding<Guid>
        where BS : BiddingStatus<Guid>
        where PuM : PurchaseMethod<Guid>, new()
    {
        /// <summary>
        /// Turns each row's ContractID into a full contract object. It is built in the constructor
        /// because it needs the company ID.
        /// </summary>
        ContractData<C, Cu, PM, B, BS, PuM> _Contract;
        BiddingData<B, BS, Cu, PM, PuM> _Bidding;
        BiddingStatusData<BS> _BiddingStatus;
        /// <summary>
        /// Turns each row's CategoryID into a full category. Unlike _Contract, it is created at
        /// field initialisation without a company ID.
        /// </summary>
        CategoryData<Cat> _Category = new CategoryData<Cat>();
        CurrencyData<Cu> _Currency = new CurrencyData<Cu>();
        PaymentMethodData<PM> _PaymentMethod = new PaymentMethodData<PM>();
        PurchaseMethodData<PuM> _PurchaseMethod = new PurchaseMethodData<PuM>();

        /// <summary>
        /// CompanyID goes to the base and to the contract and bidding data objects. The bidding
        /// status data object is created without it.
        /// </summary>
        public ContractCategoryData(Guid CompanyID) : base(CompanyID)
        {
            _Contract = new ContractData<C, Cu, PM, B, BS, PuM>(CompanyID);
            _Bidding = new BiddingData<B, BS, Cu, PM, PuM>(CompanyID);
            _BiddingStatus = new BiddingStatusData<BS>();
        }

        /// <summary>
        /// Runs prcContractCategory_ADD and returns a new T whose only set field is the
        /// ContractCategoryID that the procedure sends back. Contract and Category are left at
        /// their defaults on the returned object.
        /// </summary>
        public override T Add(T data)
        {
            // The using block disposes _conn when the method returns or throws, so the connection
            // serves this one command.
            using (_conn)
            {
                base.Open();

                SqlParameter[] sqlParameters = {
                    new SqlParameter("@ContractCategoryID",data.ContractCategoryID),
                    new SqlParameter("@ContractID",data.Contract.ContractID),
                    new SqlParameter("@CategoryID",data.Category.CategoryID),
                    
                };
                // The first parameter is in-and-out, so the procedure's value for
                // @ContractCategoryID comes back in command.Parameters[0] and is read after
                // execution.
                sqlParameters[0].Direction = ParameterDirection.InputOutput;

                SqlCommand command = new SqlCommand("Contract.prcContractCategory_ADD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(sqlParameters);

                T dataAdd = new T();

                // Zero affected rows raises ApplicationException. Otherwise the returned value is
                // turned into text and parsed as a Guid; Guid.Parse throws FormatException if that
                // text is not a Guid.
                if (command.ExecuteNonQuery()>=1)
                    dataAdd.ContractCategoryID = Guid.Parse(command.Parameters[0].Value.ToString());
                else
                    throw new ApplicationException("The command of add contract doesn't work");

                return dataAdd;
            }
        }

        /// <summary>
        /// Deletes the link by its ContractCategoryID alone; the other fields of data are not read.
        /// Fewer than one affected row raises ApplicationException.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                base.Open();

                SqlParameter[] sqlParameters = {
                    new SqlParameter("@ContractCategoryID",data.ContractCategoryID)
                };

                SqlCommand command = new SqlCommand("Contract.prcContractCategory_DEL", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(sqlParameters);

                int rowsAffected = command.ExecuteNonQuery();
                if (rowsAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// data.Contract and data.Category must be non-null, because their IDs are read while the
        /// parameter array is built. Fewer than one affected row raises ApplicationException.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                base.Open();

                SqlParameter[] sqlParameters = {
                    new SqlParameter("@ContractCategoryID",data.ContractCategoryID),
                    new SqlParameter("@ContractID",data.Contract.ContractID),
                    new SqlParameter("@SupplierID",data.Category.CategoryID)
                };

                SqlCommand command = new SqlCommand("Contract.prcContractCategory_UPD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(sqlParameters);

                int rowsAffected = command.ExecuteNonQuery();
                if (rowsAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Returns the first row of prcGetContractCategory as a fully loaded object. If no row
        /// comes back, the new T is returned with default values, so an unknown ID yields an object
        /// rather than null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@ContractCategoryID", identifer);
            SqlDataReader sqlReader = null;
            T contractcate = new T();

            using (_conn)
            {
                base.Open();

                SqlCommand command = new SqlCommand("Contract.prcGetContractCategory", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(param);
                sqlReader = command.ExecuteReader();

                using (sqlReader)
                {
                    if (sqlReader.HasRows)
                        while (sqlReader.Read())
                        {

                            // Columns are read by position here: 0 is the link ID, 1 the contract
                            // ID and 2 the category ID.
                            contractcate.ContractCategoryID = sqlReader.GetSqlGuid(0).Value;
                            contractcate.Contract = _Contract.Get(sqlReader.GetSqlGuid(1).Value);
                            // CreateConnection is called on each nested data object right after
                            // its Get, before that object is used again on a later row or call.
                            _Contract.CreateConnection();
                            contractcate.Category = _Category.Get(sqlReader.GetSqlGuid(2).Value);
                            _Category.CreateConnection();
                            // Only the first row is used. Returning here leaves both using blocks,
                            // which disposes the reader and then the connection.
                            return contractcate;

                        }
                }



            }

            return contractcate;
        }


        /// <summary>
        /// With null gridOptions, every link comes from the list procedure and Total stays 0. With
        /// options, the paged procedure is used, AddFilter adds its parameters, and Total comes
        /// from the Rows column.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int totalRows = 0;
            List<T> contractcate = new List<T>();
            string query = gridOptions == null
                ? "Contract.prcGetContractCategoryList"
                : "Contract.prcGetContractCategoryPaginado";

            using (_conn)
            {
                base.Open();

                SqlCommand command = new SqlCommand(query, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    // AddFilter returns the command to execute, and that command replaces the
                    // local one.
                    command = AddFilter(gridOptions, command);
                }

                SqlDataReader sqlReader = command.ExecuteReader();

                using (sqlReader)
                {
                    if (sqlReader.HasRows)
                        while (sqlReader.Read())
                        {
                            var contractCate = new T();
                            // Columns are looked up by name here, so their order in the result set
                            // does not matter.
                            contractCate.ContractCategoryID = sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractCategoryID")).Value;
                            contractCate.Contract = _Contract.Get(sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractID")).Value);
                            _Contract.CreateConnection();
                            contractCate.Category = _Category.Get(sqlReader.GetSqlGuid(sqlReader.GetOrdinal("CategoryID")).Value);
                            _Category.CreateConnection();


                            // Each row's Rows value overwrites the previous one, so Total is the
                            // value on the last row read. An empty page leaves Total at 0.
                            if (gridOptions != null)
                                totalRows = sqlReader.GetSqlInt32(sqlReader.GetOrdinal("Rows")).Value;


                            contractcate.Add(contractCate);

                        }
                }
            }


            return new GridResult<T>
            {
                Data = contractcate,
                Total = totalRows
            };
        }

        public GridResult<T> GetListByIdOptionOne(Guid identifer, GridOptions gridOptions = null)
        {
            throw new NotImplementedException();          
        }

        public GridResult<T> GetListByIdOptionTwo(Guid id, GridOptions gridOptions = null)
        {
            int totalRows = 0;
            List<T> list = new List<T>();
            SqlParameter[] sqlParameters = {
                 new SqlParameter("@ContractID",id)
                };
            using (_conn)
            {
                base.Open();

                string query = gridOptions == null
                ? "Contract.prcGetContractCategoryByContract"
                : "Contract.prcGetContractCategoryByContractPaginado";

                SqlCommand command = new SqlCommand(query, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                // The @ContractID parameter is added after AddFilter, so it goes on whichever
                // command AddFilter returned.
                command.Parameters.AddRange(sqlParameters);

                SqlDataReader sqlReader = command.ExecuteReader();

                using (sqlReader)
                {
                    if (sqlReader.HasRows)
                        while (sqlReader.Read())
                        {
                            var c = new T();
                            // The category is built directly from the row's CategoryName rather
                            // than loaded by ID, so this method makes no _Category lookup.
                            var cates = new Category<Guid>();
                            c.ContractCategoryID = sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractCategoryID")).Value;
                            c.Contract = _Contract.Get(sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractID")).Value);
                            _Contract.CreateConnection();
                            cates.CategoryName = sqlReader.GetSqlString(sqlReader.GetOrdinal("CategoryName")).Value;
                         
                            c.Category = cates;
                         
                            // Total is only read when paging; the plain procedure is not asked for
                            // a Rows column.
                            if (gridOptions != null)
                                totalRows = sqlReader.GetSqlInt32(sqlReader.GetOrdinal("Rows")).Value;

                                list.Add(c);
                        }
                }
            }

            return new GridResult<T>
            {
                Data = list,
                Total = totalRows
            };
        }


        public GridResult<T> GetListByOtherValues(Guid identifer,Guid identifer3 = default(Guid), string identifer2 = default, GridOptions gridOptions = null)
        {
            throw new NotImplementedException();
        }

        public GridResult<T> GetListAprobacion(bool identifer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Uses the same contract filter as GetListByIdOptionTwo, but with a different paged
        /// procedure name. It also loads each category in full through _Category.Get, which needs a
        /// CategoryID column in the result.
        /// </summary>
        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            int totalRows = 0;
            List<T> list = new List<T>();
            SqlParameter[] sqlParameters = {
                 new SqlParameter("@ContractID",id)
                };
            using (_conn)
            {
                base.Open();

                string query = gridOptions == null
                ? "Contract.prcGetContractCategoryByContract"
                : "Contract.prcGetContractCategoryPaginadoByContract";

                SqlCommand command = new SqlCommand(query, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                command.Parameters.AddRange(sqlParameters);

                SqlDataReader sqlReader = command.ExecuteReader();

                using (sqlReader)
                {
                    if (sqlReader.HasRows)
                        while (sqlReader.Read())
                        {
                            var c = new T();
                            c.ContractCategoryID = sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractCategoryID")).Value;
                            c.Contract = _Contract.Get(sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractID")).Value);
                            _Contract.CreateConnection();
                            c.Category = _Category.Get(sqlReader.GetSqlGuid(sqlReader.GetOrdinal("CategoryID")).Value);
                            _Category.CreateConnection();

                            // As in GetList, the last row's Rows value becomes Total.
                            if (gridOptions != null)
                                totalRows = sqlReader.GetSqlInt32(sqlReader.GetOrdinal("Rows")).Value;


                            list.Add(c);
                        }
                }
            }


            return new GridResult<T>
            {
                Data = list,
                Total = totalRows
            };
        }
    }
}
