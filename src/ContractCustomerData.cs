/*
 * Maps contract-to-customer link rows between Contract schema stored procedures in SQL Server and
 * ContractCustomer objects for one company. Add, Update and Delete each run a single procedure and
 * treat fewer than one affected row as failure. Reads turn each row's contract and customer IDs
 * into full objects through nested ContractData and CustomerData instances, both built with the
 * same company ID. List methods filter by nothing, by contract, by customer, or by customer and
 * contract together. Each list method switches to a paged procedure when GridOptions is given and
 * then takes the total count from its Rows column.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// T is the link entity and is created with new() for every result row. The remaining type
    /// parameters pass through to the nested contract and customer data objects.
    /// </summary>
    public class ContractCustomerData<
        T, 
        C, 
        Cus, 
        Cu, 
        PM, 
        CS, 
        IM,
        B, 
        BS, 
        PuM> :
        BaseData<T,Guid>,
        ISpecializedData<T, Guid, Guid>
        where T : ContractCustomer<Guid>, new()
        where C : Contract<Guid>, new()
        where Cus : Customer<Guid>
        where Cu : Currency<Guid>
        where PM : PaymentMethod<Guid>
        where CS : CorporateSector<Guid>
        where IM : IntegrationMode<Guid>
        where B : Bidding<Guid>
        where BS : BiddingStatus<Guid>
        where PuM : PurchaseMethod<Guid>, new()
    {
        /// <summary>
        /// Loads the full contract for each row's ContractID in every read method.
        /// </summary>
        ContractData<C, Cu, PM, B, BS, PuM> _Contract;
        /// <summary>
        /// Loads the full customer for each row's CustomerID. It is used by Get, GetList,
        /// GetListByIdOptionOne and GetListByOtherValues, but not by GetListByIdOptionTwo.
        /// </summary>
        CustomerData<Cus, CS, IM> _Customer;

        /// <summary>
        /// Both nested data objects are scoped to the same CompanyID as the base.
        /// </summary>
        public ContractCustomerData(Guid CompanyID) : base(CompanyID)
        {
            _Contract = new ContractData<C, Cu, PM, B, BS, PuM>(CompanyID);
            _Customer = new CustomerData<Cus, CS, IM>(CompanyID);
        }

        /// <summary>
        /// Runs prcContractCustomer_ADD with the link, contract and customer IDs. It returns a new
        /// T whose only set field is the ContractCustomerID that the procedure writes back.
        /// data.Contract and data.Customer must be non-null because their IDs are read here.
        /// </summary>
        public override T Add(T data)
        {
            // Disposing _conn at the end of the using block limits the connection to this one
            // command.
            using (_conn)
            {
                base.Open();

                SqlParameter[] sqlParameters = {
                    new SqlParameter("@ContractCustomerID",data.ContractCustomerID),
                    new SqlParameter("@ContractID",data.Contract.ContractID),
                    new SqlParameter("@CustomerID",data.Customer.CustomerID),

                };
                // InputOutput lets the procedure return the stored ID through the same parameter,
                // which is read from Parameters[0] after execution.
                sqlParameters[0].Direction = ParameterDirection.InputOutput;

                SqlCommand command = new SqlCommand("Contract.prcContractCustomer_ADD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(sqlParameters);

                T dataAdd = new T();

                // Zero affected rows throws ApplicationException. Otherwise the output value is
                // converted to a string and parsed as a Guid; Guid.Parse throws FormatException if
                // the value is not a Guid.
                if (command.ExecuteNonQuery()>=1)
                    dataAdd.ContractCustomerID = Guid.Parse(command.Parameters[0].Value.ToString());
                else
                    throw new ApplicationException("The command of add contract doesn't work");

                return dataAdd;
            }
        }

        /// <summary>
        /// Removes the link identified by ContractCustomerID only; the other fields of data are not
        /// read.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                base.Open();

                SqlParameter[] sqlParameters = {
                    new SqlParameter("@ContractCustomerID",data.ContractCustomerID)
                };

                SqlCommand command = new SqlCommand("Contract.prcContractCustomer_DEL", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(sqlParameters);

                int rowsAffected = command.ExecuteNonQuery();
                if (rowsAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// data.Contract and data.Customer must be set, since their IDs are read while the
        /// parameters are built. Fewer than one affected row raises ApplicationException.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                base.Open();

                SqlParameter[] sqlParameters = {
                    new SqlParameter("@ContractCustomerID",data.ContractCustomerID),
                    new SqlParameter("@ContractID",data.Contract.ContractID),
                    new SqlParameter("@CustomerID",data.Customer.CustomerID)
                };

                SqlCommand command = new SqlCommand("Contract.prcContractCustomer_UPD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(sqlParameters);

                int rowsAffected = command.ExecuteNonQuery();
                if (rowsAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Returns the first row found, fully loaded. When the procedure returns no rows, the
        /// result is a T with default values rather than null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@ContractCustomerID", identifer);
            SqlDataReader sqlReader = null;
            T contractcust = new T();

            using (_conn)
            {
                base.Open();

                SqlCommand command = new SqlCommand("Contract.prcGetContractCustomer", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(param);
                sqlReader = command.ExecuteReader();

                using (sqlReader)
                {
                    if (sqlReader.HasRows)
                        while (sqlReader.Read())
                        {

                            // Columns are read by position: 0 is the link ID, 1 the contract ID
                            // and 2 the customer ID.
                            contractcust.ContractCustomerID = sqlReader.GetSqlGuid(0).Value;
                            contractcust.Contract = _Contract.Get(sqlReader.GetSqlGuid(1).Value);
                            // CreateConnection follows each nested Get, before that nested object
                            // is called again.
                            _Contract.CreateConnection();
                            contractcust.Customer = _Customer.Get(sqlReader.GetSqlGuid(2).Value);
                            _Customer.CreateConnection();
                            // Returning inside the loop ignores any further rows and disposes the
                            // reader and the connection on the way out.
                            return contractcust;

                        }
                }



            }

            return contractcust;
        }

        

        /// <summary>
        /// Without options, the list procedure is used and Total is 0. With options, the paged
        /// procedure is used after AddFilter, and Total is the last row's Rows value, or 0 when the
        /// page is empty.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int totalRows = 0;
            List<T> contractcust = new List<T>();
            string query = gridOptions == null
                ? "Contract.prcGetContractCustomerList"
                : "Contract.prcGetContractCustomerPaginado";

            using (_conn)
            {
                base.Open();

                SqlCommand command = new SqlCommand(query, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    // AddFilter hands back the command to run, and it replaces the one built
                    // above.
                    command = AddFilter(gridOptions, command);
                }

                SqlDataReader sqlReader = command.ExecuteReader();

                using (sqlReader)
                {
                    if (sqlReader.HasRows)
                        while (sqlReader.Read())
                        {
                            var contractCust = new T();
                            // Columns are found by name here, unlike Get, so their order in the
                            // result does not matter.
                            contractCust.ContractCustomerID = sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractCustomerID")).Value;
                            contractCust.Contract = _Contract.Get(sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractID")).Value);
                            _Contract.CreateConnection();
                            contractCust.Customer = _Customer.Get(sqlReader.GetSqlGuid(sqlReader.GetOrdinal("CustomerID")).Value);
                            _Customer.CreateConnection();


                            if (gridOptions != null)
                                totalRows = sqlReader.GetSqlInt32(sqlReader.GetOrdinal("Rows")).Value;


                            contractcust.Add(contractCust);

                        }
                }
            }


            return new GridResult<T>
            {
                Data = contractcust,
                Total = totalRows
            };
        }

        /// <summary>
        /// Lists the links for one contract ID. The customer on each item is a Customer&lt;Guid&gt;
        /// with only CustomerName set from the row, while the contract is loaded in full.
        /// </summary>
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
                ? "Contract.prcGetContractCustomerByContract"
                : "Contract.prcGetContractCustomerByContractPaginado";

                SqlCommand command = new SqlCommand(query, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                // Added after AddFilter, so the contract ID goes on the command that AddFilter
                // returned.
                command.Parameters.AddRange(sqlParameters);

                SqlDataReader sqlReader = command.ExecuteReader();

                using (sqlReader)
                {
                    if (sqlReader.HasRows)
                        while (sqlReader.Read())
                        {
                            var c = new T();
                            var cs = new Customer<Guid>();
                            c.ContractCustomerID = sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractCustomerID")).Value;
                            c.Contract = _Contract.Get(sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractID")).Value);
                            _Contract.CreateConnection();
                            // The customer is built from its name column instead of being loaded
                            // through _Customer, so no customer lookup is made per row.
                            cs.CustomerName = sqlReader.GetSqlString(sqlReader.GetOrdinal("CustomerName")).Value;
                         
                            c.Customer = cs;
                         
                            // Rows overwrites Total on every row, so only the last value counts.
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

        public GridResult<T> GetListAprobacion(bool identifer)
        {
            throw new NotImplementedException();
        }

        public GridResult<T> GetListCustomer(bool aprobado)
        {
            throw new NotImplementedException();
        }

        public GridResult<T> GetListPaginadoById(Guid Id)
        {
            throw new NotImplementedException();
        }

        public GridResult<T> GetListByIdOptionOne(Guid identifer, GridOptions gridOptions = null)
        {
            int totalRows = 0;
            List<T> list = new List<T>();
            SqlParameter[] sqlParameters = {
                 new SqlParameter("@CustomerID",identifer)
                };
            using (_conn)
            {
                base.Open();

                string query = gridOptions == null
                ? "Contract.prcGetContractCustomerByCustomer"
                : "Contract.prcGetContractCustomerByCustomerPaginado";

                SqlCommand command = new SqlCommand(query, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                // The customer filter is added after AddFilter so that it lands on the returned
                // command.
                command.Parameters.AddRange(sqlParameters);

                SqlDataReader sqlReader = command.ExecuteReader();

                using (sqlReader)
                {
                    // With no rows, the list created at the top is returned empty and Total stays
                    // 0.
                    if (sqlReader.HasRows)
                    {
                        list = new List<T>();
                        while (sqlReader.Read())
                        {
                            var c = new T();
                            c.ContractCustomerID = sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractCustomerID")).Value;
                            c.Contract = _Contract.Get(sqlReader.GetSqlGuid(sqlReader.GetOrdinal("ContractID")).Value);
                            _Contract.CreateConnection();

                            // Each row makes its own _Customer.Get call, even when all rows share
                            // the same CustomerID, and then renews that object's connection.
                            c.Customer = _Customer.Get(sqlReader.GetSqlGuid(sqlReader.GetOrdinal("CustomerID")).Value);
                            _Customer.CreateConnection();

                            if (gridOptions != null)
                                totalRows = sqlReader.GetSqlInt32(sqlReader.GetOrdinal("Rows")).Value;

                            list.Add(c);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = list,
                Total = totalRows
            };

        }

        public GridResult<T> GetListByOtherValues(Guid id, Guid id3 = default(Guid), string id2 = default, GridOptions gridOptions = null)
        {
            int totalRows = 0;
            List<T> list = new List<T>();
            SqlParameter[] sqlParameters = {
                 new SqlParameter("@CustomerID",id),
                 new SqlParameter("@ContractID",id3)
                };
            using (_conn)
            {
                base.Open();

                string query = gridOptions == null
                ? "Contract.prcGetContractCustomerListParent"
                : "Contract.prcGetContractCustomerListParentPaginado";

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
                    {
                        list = new List<T>();
                        while (sqlReader.Read())
                        {
                            var c = new T();
                            // The first three columns are read by position and Rows by name. Both
                            // procedures must therefore return the link, contract and customer IDs
                            // first, in that order.
                            c.ContractCustomerID = sqlReader.GetSqlGuid(0).Value;
                            c.Contract = _Contract.Get(sqlReader.GetSqlGuid(1).Value);
                            _Contract.CreateConnection();

                            c.Customer = _Customer.Get(sqlReader.GetSqlGuid(2).Value);
                            _Customer.CreateConnection();

                            // Only the paged procedure is expected to return Rows; the last row's
                            // value becomes Total.
                            if (gridOptions != null)
                                totalRows = sqlReader.GetSqlInt32(sqlReader.GetOrdinal("Rows")).Value;

                            list.Add(c);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = list,
                Total = totalRows
            };
        }

        public GridResult<T> GetList(string param)
        {
            throw new NotImplementedException();
        }
    }
}
