/*
 * Reads and writes customer address rows through stored procedures in the Customer schema, using
 * the connection and Open helper inherited from BaseData. Add, Update and Delete send the address
 * fields as parameters and count fewer than one affected row as failure. Get builds a complete
 * address by resolving its customer, purpose and city IDs through the related data objects. The
 * two list methods map scalar columns directly, and the by-id method adds lightweight related
 * objects. Every method wraps _conn in a using block, so the connection is disposed when the
 * method finishes.
 */
namespace Galsavel.Sinapsis.Data.SQLServer
{
    using Galsavel.Sinapsis.Core.Domain.Customer;
    using Galsavel.Sinapsis.Core.Domain.IFF;
    using Galsavel.Sinapsis.Core.Infrastructure;
    using System;
    using Galsavel.Sinapsis.Core.Data;
    using System.Data.SqlClient;
    using System.Data;
    using System.Collections.Generic;

    /// <summary>
    /// Permite consultar acceder a los datos de tipo CustomerAddress
    /// </summary>
    public class CustomerAddressData<T, S, AP, Ci, GS, Co, CS, IM> : BaseData<T, Guid>
        where T : CustomerAddress<Guid>
        where S : Customer<Guid>
        where AP : AdressPurpose<Guid>, new()
        where Ci : City<Guid>, new()
        where GS : GeographicalState<Guid>
        where Co : Country<Guid>
        where CS : CorporateSector<Guid>
        where IM : IntegrationMode<Guid>
    {
        /// <summary>
        /// Built in the constructor because it needs the company ID, and used only by Get to load
        /// the full customer of an address.
        /// </summary>
        private CustomerData<S, CS, IM> _Customer;
        /// <summary>
        /// _AdressPurpose and _City are created without a company ID, unlike _Customer, and are
        /// used only by Get to resolve the purpose and city of an address.
        /// </summary>
        private AdressPurposeData<AP> _AdressPurpose = new AdressPurposeData<AP>();
        private CityData<Ci, GS, Co> _City = new CityData<Ci, GS, Co>();

        /// <summary>
        /// Contructor the la clase
        /// </summary>
        /// <param name="CompanyID">Id de la compañia</param>
        public CustomerAddressData(Guid CompanyID) : base(CompanyID) 
        {
            _Customer = new CustomerData<S, CS, IM>(CompanyID);
        }

        /// <summary>
        /// Permite crear un CustomerAddress
        /// </summary>
        /// <param name="data">CustomerAddress a crear</param>
        /// <returns>CustomerAddress creado</returns>
        public override T Add(T data)
        {
            // The using block disposes the inherited connection when Add ends, whether it returns
            // or throws.
            using (_conn)
            {
                try
                {
                    Open();

                    // data.Customer, data.Purpose and data.City must be non-null because their IDs
                    // are read here. A null PostalCode is sent as an empty string rather than as a
                    // null value.
                    SqlParameter[] parameter = new SqlParameter[] 
                    { 
                        new SqlParameter("@CustomerAddressID", data.CustomerAddressID),
                        new SqlParameter("@CustomerID", data.Customer.CustomerID),
                        new SqlParameter("@CustomerAddressDescription", data.CustomerAddressDescription),
                        new SqlParameter("@PurposeID", data.Purpose.PurposeID),
                        new SqlParameter("@AddressNumber", data.AddressNumber),
                        new SqlParameter("@CityID", data.City.CityID),
                        new SqlParameter("@PostalCode", data.PostalCode == null ? string.Empty : data.PostalCode),
                        new SqlParameter("@CustomerAddressPrincipal", data.CustomerAddressPrincipal),
                        new SqlParameter("@PrincipalForContry", data.PrincipalForContry)
                    };

                    //Add Output parameter
                    parameter[0].Direction = ParameterDirection.InputOutput;

                    SqlCommand Command = new SqlCommand("Customer.prcCustomerAddress_ADD", _conn);
                    Command.CommandType = CommandType.StoredProcedure;
                    Command.Parameters.AddRange(parameter);
                    T customerAddressTemp = Activator.CreateInstance<T>();

                    // The procedure writes the stored ID back into @CustomerAddressID, and the ID
                    // is parsed from its string form. The returned object is a new T that carries
                    // only that ID and none of the caller's other fields.
                    if (Command.ExecuteNonQuery() >= 1)
                    {
                        customerAddressTemp.CustomerAddressID = Guid.Parse(Command.Parameters[0].Value.ToString());
                    }
                    else
                    {
                        throw new ApplicationException("The command of add contract doesn't work");
                    }

                    return customerAddressTemp;
                }
                catch (Exception ex)
                {
                    // Any failure, including the no-rows exception above or a null navigation
                    // property, is rethrown as one ApplicationException that keeps the original as
                    // its inner exception.
                    throw new ApplicationException("No alamacenos la dirección del proveedor", ex);
                }
            }
        }

        /// <summary>
        /// Permite eliminar un customerAddress
        /// </summary>
        /// <param name="data">CustomerAddress a eliminar</param>
        public override void Delete(T data)
        {
            // Unlike Add, Delete has no try/catch, so SQL and connection errors reach the caller
            // unwrapped.
            using (_conn)
            {
                Open();

                SqlParameter[] parameter = new SqlParameter[] 
                    { 
                        new SqlParameter("@CustomerAddressID", data.CustomerAddressID)
                    };

                SqlCommand Command = new SqlCommand("Customer.prcCustomerAddress_DEL", _conn);
                Command.CommandType = CommandType.StoredProcedure;
                Command.Parameters.AddRange(parameter);

                var okTx = Command.ExecuteNonQuery();

                // An affected-row count below one is treated as failure and raises an
                // ApplicationException.
                if (okTx < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Permite actualizar un customerAddress
        /// </summary>
        /// <param name="data">CustomerAddress a actualizar</param>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                // Sends the same field mapping as Add, with the same empty-string default for
                // PostalCode. Here @CustomerAddressID is input only and identifies the row to
                // change.
                SqlParameter[] parameter = new SqlParameter[] 
                    { 
                        new SqlParameter("@CustomerAddressID", data.CustomerAddressID),
                        new SqlParameter("@CustomerID", data.Customer.CustomerID),
                        new SqlParameter("@CustomerAddressDescription", data.CustomerAddressDescription),
                        new SqlParameter("@PurposeID", data.Purpose.PurposeID),
                        new SqlParameter("@AddressNumber", data.AddressNumber),
                        new SqlParameter("@CityID", data.City.CityID),
                        new SqlParameter("@PostalCode", data.PostalCode == null ? string.Empty : data.PostalCode),
                        new SqlParameter("@CustomerAddressPrincipal", data.CustomerAddressPrincipal),
                        new SqlParameter("@PrincipalForContry", data.PrincipalForContry)
                    };

                SqlCommand Command = new SqlCommand("Customer.prcCustomerAddress_UPD", _conn);
                Command.CommandType = CommandType.StoredProcedure;
                Command.Parameters.AddRange(parameter);

                var okTx = Command.ExecuteNonQuery();

                if (okTx < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Permite buscar un customerAddress especifico
        /// </summary>
        /// <param name="identifer">Identificador Unico</param>
        /// <returns> Un customerAddress</returns>
        public override T Get(Guid identifer)
        {

            SqlParameter parameter = new SqlParameter("@CustomerAddressID", identifer);
            SqlDataReader reader = null;

            // Created before the query, so an ID with no matching row returns an instance with
            // default field values instead of null.
            T customerAddress = Activator.CreateInstance<T>();
            using (_conn)
            {
                Open();

                SqlCommand command = new SqlCommand("Customer.prcGetCustomerAddress", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(parameter);

                // The reader is disposed by its own using block, inside the connection's using
                // block.
                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // Only the first row is used, because the loop returns on its first pass.
                        while (reader.Read())
                        {
                            string PostalCode = string.Empty;

                            // PostalCode is read at ordinal 8 and may be NULL, in which case it
                            // becomes an empty string. Ordinals 0 to 7 are read without null
                            // checks, so those columns are expected to be non-null.
                            if (!reader.IsDBNull(8))
                                PostalCode = reader.GetSqlString(8).Value;

                            customerAddress.CustomerAddressID = reader.GetSqlGuid(0).Value;
                            // Each related ID is passed to another data object's Get, so the
                            // result carries full Customer, Purpose and City objects rather than
                            // IDs alone.
                            customerAddress.Customer = _Customer.Get(reader.GetSqlGuid(1).Value);
                            customerAddress.CustomerAddressDescription = reader.GetSqlString(2).Value;
                            customerAddress.Purpose = _AdressPurpose.Get(reader.GetSqlGuid(3).Value);
                            customerAddress.AddressNumber = reader.GetSqlString(4).Value;
                            customerAddress.City = _City.Get(reader.GetSqlGuid(5).Value);
                            customerAddress.PostalCode = PostalCode;
                            customerAddress.CustomerAddressPrincipal = reader.GetSqlBoolean(6).Value;
                            customerAddress.PrincipalForContry = reader.GetSqlBoolean(7).Value;
                            return customerAddress;
                        }
                    }
                }
            }
            return customerAddress;
        }

        /// <summary>
        /// Permite conseguir la lista de todos les CustomerAddress
        /// </summary>
        /// <returns>Lista de CustomerAddress</returns>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int rows = 0;

            List<T> customerAddressLst = new List<T>();
            // A non-null gridOptions selects the paged procedure. Otherwise the full-list
            // procedure runs with no parameters.
            string query = (null != gridOptions) ? "Customer.prcGetCustomerAddressPaginado" : "Customer.prcGetCustomerAddressList";
            using (_conn)
            {
                Open();

                SqlCommand Command = new SqlCommand(query, _conn);
                Command.CommandType = CommandType.StoredProcedure;

                if (null != gridOptions)
                {
                    //La opcion de filtrado por rango y paginacion solo se adiciona si se le envia el objeto del DataSouceRequest
                    AddFilter(gridOptions, Command);
                }

                SqlDataReader reader = Command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Only scalar columns are mapped here, so Customer, Purpose and City
                            // are left at whatever default T gives them.
                            T customerAddress = Activator.CreateInstance<T>();

                            string PostalCode = string.Empty;

                            // Columns are located by name, so the column order of either
                            // procedure's result does not matter, but every named column must
                            // exist in it.
                            if (!reader.IsDBNull(reader.GetOrdinal("PostalCode")))
                                PostalCode = reader.GetSqlString(reader.GetOrdinal("PostalCode")).Value;

                            customerAddress.CustomerAddressID = reader.GetSqlGuid(reader.GetOrdinal("CustomerAddressID")).Value;
                            customerAddress.CustomerAddressDescription = reader.GetSqlString(reader.GetOrdinal("CustomerAddressDescription")).Value;
                            customerAddress.AddressNumber = reader.GetSqlString(reader.GetOrdinal("AddressNumber")).Value;
                            customerAddress.PostalCode = PostalCode;
                            customerAddress.CustomerAddressPrincipal = reader.GetSqlBoolean(reader.GetOrdinal("CustomerAddressPrincipal")).Value;
                            customerAddress.PrincipalForContry = reader.GetSqlBoolean(reader.GetOrdinal("PrincipalForContry")).Value;
                            
                            // Rows is the total count that the paged procedure repeats on each
                            // row. Each row overwrites rows, so Total ends up with the value from
                            // the last row read. Total stays 0 when there are no rows or when no
                            // gridOptions was given.
                            if (null != gridOptions)
                            {
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            customerAddressLst.Add(customerAddress);
                        }
                    }
                }
            }
            // Data holds every row read. With no gridOptions, Total is 0 even when Data is not
            // empty.
            return new GridResult<T>()
            {
                Data = customerAddressLst,
                Total = rows
            };
        }

        /// <summary>
        /// Permite conseguir la lista de todos les CustomerAddress de un proveedor especifico
        /// </summary>
        /// <returns>Lista de customerAddress de un proveedor especifico</returns>
        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            int rows = 0;

            List<T> customerAddressLst = new List<T>();
            
            // Filters by customer while calling the same two procedures as GetList. @CustomerId is
            // added to the command after any parameters that AddFilter adds.
            SqlParameter[] parameter = new SqlParameter[] 
                    { 
                        new SqlParameter("@CustomerId", id)
                    };

            // As in GetList, the presence of gridOptions decides between the paged procedure and
            // the full-list procedure.
            string query = (null != gridOptions) ? "Customer.prcGetCustomerAddressPaginado" : "Customer.prcGetCustomerAddressList";

            using (_conn)
            {
                Open();

                SqlCommand Command = new SqlCommand(query, _conn);
                Command.CommandType = CommandType.StoredProcedure;

                if (null != gridOptions)
                {
                    //La opcion de filtrado por rango y paginacion solo se adiciona si se le envia el objeto del DataSouceRequest
                    AddFilter(gridOptions, Command);
                }

                Command.Parameters.AddRange(parameter);
                SqlDataReader reader = Command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            T customerAddress = Activator.CreateInstance<T>();

                            customerAddress.CustomerAddressID = reader.GetSqlGuid(reader.GetOrdinal("CustomerAddressID")).Value;
                            customerAddress.CustomerAddressDescription = reader.GetSqlString(reader.GetOrdinal("CustomerAddressDescription")).Value;
                            customerAddress.AddressNumber = reader.GetSqlString(reader.GetOrdinal("AddressNumber")).Value;

                            // Only the unpaged call reads CustomerName and fills
                            // CustomerAddressAux, so only that procedure's result needs the
                            // CustomerName column.
                            if (null == gridOptions)
                            {
                                int commaIndex = customerAddress.AddressNumber.IndexOf(',');
                                // With "Calle 5, Centro", commaIndex is 7 and Substring(0, 7)
                                // gives "Calle 5", the text before the comma; a comma at position
                                // 0 or no comma keeps the whole text.
                                customerAddress.CustomerAddressAux = commaIndex > 0 ? customerAddress.AddressNumber.Substring(0, commaIndex) : customerAddress.AddressNumber;
                                // The customer is a new object holding just its name, with no ID
                                // or other fields, instead of being loaded through _Customer.
                                customerAddress.Customer = new Customer<Guid>
                                {
                                    CustomerName = reader.GetSqlString(reader.GetOrdinal("CustomerName")).Value
                                };
                            }
                            // A NULL PostalCode becomes an empty string, matching the defaults
                            // used in Get and GetList.
                            customerAddress.PostalCode = !reader.IsDBNull(reader.GetOrdinal("PostalCode")) ? reader.GetSqlString(reader.GetOrdinal("PostalCode")).Value : string.Empty;
                            customerAddress.CustomerAddressPrincipal = reader.GetSqlBoolean(reader.GetOrdinal("CustomerAddressPrincipal")).Value;
                            customerAddress.PrincipalForContry = reader.GetSqlBoolean(reader.GetOrdinal("PrincipalForContry")).Value;
                            // Purpose and City are lightweight objects holding only a name or an
                            // ID, unlike Get, which loads them in full through the related data
                            // classes.
                            customerAddress.Purpose = new AdressPurpose<Guid>
                            {
                                PurposeName = reader.GetSqlString(reader.GetOrdinal("PurposeName")).Value
                            };
                            
                            customerAddress.City = new City<Guid>
                            {
                                CityID = reader.GetSqlGuid(reader.GetOrdinal("CityID")).Value
                            }; 
                            // Rows is overwritten on each row as in GetList, so Total is the last
                            // row's value, or 0 when unpaged or empty.
                            if (null != gridOptions)
                            {
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            customerAddressLst.Add(customerAddress);
                        }
                    }
                }
            }
            return new GridResult<T>()
            {
                Data = customerAddressLst,
                Total = rows
            };
        }
    }
}
