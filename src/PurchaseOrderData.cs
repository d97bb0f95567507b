/*
 * Reads and writes purchase orders in SQL Server through stored procedures in the PurchaseOrder
 * schema, for any T that derives from PurchaseOrder<Guid>. Each method works on the inherited
 * _conn connection inside a using block and sends its inputs as SqlParameter values. It then
 * either checks the affected-row count or maps each result row into a new T, with nested contract,
 * status, supplier, customer address and company objects. The list methods run a paged procedure
 * when GridOptions are given and pass those options through AddFilter. They take the total from a
 * Rows column, and without options Total stays 0. Each using block disposes _conn when it ends, so
 * later calls on the same instance rely on the state checks and Open calls at the start of each
 * method.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Galsavel.Standard.Data;
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Domain.PurchaseOrder;
using Galsavel.Sinapsis.Core.Infrastructure;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Galsavel.Sinapsis.Core.Data;

#endregion

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Data access for purchase orders keyed by Guid. T must have a public parameterless
    /// constructor, because every read and Add build results with
    /// Activator.CreateInstance&lt;T&gt;().
    /// </summary>
    public class PurchaseOrderData<T> : BaseData<T, Guid> where T : PurchaseOrder<Guid>
    {
        /// <summary>
        /// Passes the company identifier to the base class unchanged. Nothing else is set here, so
        /// all connection setup comes from the base class.
        /// </summary>
        public PurchaseOrderData(Guid CompanyID)
            : base(CompanyID)
        {
        }

        /// <summary>
        ///   Insert one purchase order
        /// </summary>
        /// <param name="data">represents the purchase order</param>
        /// <returns>return the purchase order</returns>
        public override T Add(T data)
        {
            // The using block disposes _conn when Add returns or throws. A later call on the same
            // object then finds the connection closed and rebuilds it through the check below.
            using (_conn)
            {
                // A disposed or never-opened connection reports Closed, so CreateConnection runs
                // first. That way Open never works on a disposed object.
                if (_conn.State == ConnectionState.Closed) CreateConnection();

                // An already open connection is closed first, so the Open call below always starts
                // from a closed state rather than failing on a second open.
                if (_conn.State == ConnectionState.Open) Close();

                Open();

                // The whole order travels in a single @DataValue parameter built from data.Values.
                // How it is split into rows is left to the stored procedure.
                var pars = new[]
                {
                    new SqlParameter("@DataValue", data.Values),
                };


                var cmd = new SqlCommand("PurchaseOrder.prcCreatePurchaseOrder", _conn);
                // The parameter is marked Input, so nothing is read back from it after execution.
                pars[0].Direction = ParameterDirection.Input;
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddRange(pars);

                // The returned object is a fresh T from the parameterless constructor. It is not
                // the data argument, and none of its fields are filled from the database.
                var supplier = Activator.CreateInstance<T>();

                // ExecuteNonQuery returns the affected-row count. Any value below 1, including 0
                // or -1, raises ApplicationException, and the new instance is never returned.
                if (cmd.ExecuteNonQuery() < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return supplier;
            }
        }


        /// <summary>
        ///   Permite eliminar una OC
        /// </summary>
        /// <param name="data">data con la OC selecionada</param>
        public override void Delete(T data)
        {
            // Unlike Add and Update, this method calls Open directly without first checking the
            // connection state or calling CreateConnection.
            using (_conn)
            {
                Open();

                // Only PurchaseOrderID identifies the row to delete; no other field of data is
                // read.
                var pars = new[]
                {
                    new SqlParameter("@PurchaseOrderID", data.PurchaseOrderID)
                };
                var cmd = new SqlCommand("PurchaseOrder.prcPurchaseOrder_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddRange(pars);

                // The affected-row count decides success: a result below 1 means nothing was
                // deleted, and an ApplicationException is thrown.
                var res = cmd.ExecuteNonQuery();

                if (res < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        ///   Update a purchase order
        /// </summary>
        /// <param name="data">represents the purchase order to update</param>
        public override void Update(T data)
        {
            // Same connection sequence as Add: rebuild if Closed, close if Open, then Open, so the
            // update always runs on a freshly opened connection.
            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed) CreateConnection();

                if (_conn.State == ConnectionState.Open) Close();

                Open();

                // PurchaseOrderStatus, CustomerAddress and PurchaseOrderReason must be non-null on
                // data. Their IDs are read directly, so a null reference throws before any SQL
                // runs. The two reason strings are sent as given.
                var pars = new[]
                {
                    new SqlParameter("@PurchaseOrderID", data.PurchaseOrderID),
                    new SqlParameter("@PurchaseOrderStatusID", data.PurchaseOrderStatus.PurchaseOrderStatusID),
                    new SqlParameter("@CustomerAddresID", data.CustomerAddress.CustomerAddressID),
                    new SqlParameter("@PurchaseOrderReasonID", data.PurchaseOrderReason.PurchaseOrderReasonID),
                    new SqlParameter("@PurchaseOrderReasonComment", data.PurchaseOrderReasonComment),
                    new SqlParameter("@PurchaseOrderStatusReason", data.PurchaseOrderStatusReason)
                };


                var cmd = new SqlCommand("PurchaseOrder.prcPurchaseOrder_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddRange(pars);

                // If no row is affected, for example an unknown PurchaseOrderID, the result is
                // below 1 and an ApplicationException is thrown.
                var result = cmd.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        ///   Get one purchase order
        /// </summary>
        /// <param name="identifer"></param>
        /// <returns>return the purchase order</returns>
        public override T Get(Guid identifer)
        {
            // The result object is created before the query runs. If no row comes back, this
            // default-constructed T is what the method returns.
            var parameter = new SqlParameter("@PurchaseOrderID", identifer);
            SqlDataReader reader = null;
            var purchaseOrder = Activator.CreateInstance<T>();
            // The connection is rebuilt or reopened exactly as in Add and Update before the
            // procedure runs.
            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed) CreateConnection();
                if (_conn.State == ConnectionState.Open) Close();
                Open();

                var cmd = new SqlCommand(
                    "PurchaseOrder.prcGetPurchaseOrder",
                    _conn);

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parameter);
                // The reader is disposed by its own using block before the connection block ends,
                // so it is closed even when the return inside the loop exits early.
                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // Only the first row is mapped, because the return at the end of the loop
                        // body leaves on the first pass. Any further rows are ignored.
                        while (reader.Read())
                        {
                            // Fresh child objects are built on each pass, so nested references are
                            // never shared between results. Fields skipped by the null checks
                            // below keep their constructor defaults.
                            var contrato = new Contract<Guid>();
                            var estadoPurchaseOrder = new PurchaseOrderStatus<Guid>();
                            var customeraddress = new CustomerAddress<Guid>();
                            var costumer = new Customer<Guid>();
                            var city = new City<Guid>();
                            var geographicalstate = new GeographicalState<Guid>();
                            var supplier = new Supplier<Guid>();
                            var PurchaseOrderReason = new PurchaseOrderReason<Guid>();
                            string reasonComment = string.Empty;
                            string reasonStatus = string.Empty;
                            string statusPO = string.Empty;
                            DateTime? poDate = null;
                            // Contract ID and name are read by ordinals 3 and 4, not by column
                            // name. The procedure's column order must keep these two fields at
                            // those positions.
                            contrato.ContractID = reader.GetSqlGuid(3).Value;
                            contrato.ContractName = reader.GetSqlString(4).Value;
                            // Only BiddingID is filled on the nested Bidding; the rest of that
                            // object stays at defaults.
                            contrato.Bidding = new Bidding<Guid>
                            {
                                BiddingID = reader.GetSqlGuid(
                                    reader.GetOrdinal("BiddingID")).Value
                            };

                            supplier.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
                            supplier.SupplierTIN = reader.GetSqlString(reader.GetOrdinal("SupplierTIN")).Value;
                            supplier.SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value;
                            purchaseOrder.Supplier = supplier;
                            purchaseOrder.PurchaseOrderID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderID"))
                                .Value;
                            purchaseOrder.PurchaseOrderName =
                                reader.GetSqlString(reader.GetOrdinal("PurchaseOrderName")).Value;
                            purchaseOrder.PurchaseOrderCode =
                                reader.GetSqlString(reader.GetOrdinal("PurchaseOrderCode")).Value;
                            // The status is filled with its ID, name, order and all eight boolean
                            // flags. This is the fullest status mapping in the class, and callers
                            // that check flags such as Agree or Cancel need it.
                            estadoPurchaseOrder.PurchaseOrderStatusID = reader.GetSqlGuid(
                                reader.GetOrdinal("PurchaseOrderStatusID")).Value;
                            estadoPurchaseOrder.PurchaseOrderStatusName = reader.GetSqlString(
                                reader.GetOrdinal("PurchaseOrderStatusName")).Value;
                            estadoPurchaseOrder.PurchaseOrderStatusOrder = reader.GetSqlInt32(
                                reader.GetOrdinal("PurchaseOrderStatusOrder")).Value;
                            estadoPurchaseOrder.PurchaseOrderStatusDefault = reader.GetSqlBoolean(
                                reader.GetOrdinal("PurchaseOrderStatusDefault")).Value;
                            estadoPurchaseOrder.PurchaseOrderStatusRead = reader.GetSqlBoolean(
                                reader.GetOrdinal("PurchaseOrderStatusRead")).Value;
                            estadoPurchaseOrder.PurchaseOrderStatusAgree = reader.GetSqlBoolean(
                                reader.GetOrdinal("PurchaseOrderStatusAgree")).Value;
                            estadoPurchaseOrder.PurchaseOrderStatusDisagree = reader.GetSqlBoolean(
                                reader.GetOrdinal("PurchaseOrderStatusDisagree")).Value;
                            estadoPurchaseOrder.PurchaseOrderStatusCancel = reader.GetSqlBoolean(
                                reader.GetOrdinal("PurchaseOrderStatusCancel")).Value;
                            estadoPurchaseOrder.PurchaseOrderStatusPartialSended = reader.GetSqlBoolean(
                                reader.GetOrdinal("PurchaseOrderStatusPartialSended")).Value;
                            estadoPurchaseOrder.PurchaseOrderStatusCompleted = reader.GetSqlBoolean(
                                reader.GetOrdinal("PurchaseOrderStatusCompleted")).Value;
                            estadoPurchaseOrder.PurchaseOrderStatusCreated = reader.GetSqlBoolean(
                                reader.GetOrdinal("PurchaseOrderStatusCreated")).Value;
                            purchaseOrder.Contract = contrato;
                            purchaseOrder.PurchaseOrderStatus = estadoPurchaseOrder;
                            // A null CustomerName marks the order as having no customer address.
                            // In that case City, GeographicalState and the address ID are skipped,
                            // and an empty CustomerAddress object is still attached below.
                            if (!reader.IsDBNull(reader.GetOrdinal("CustomerName")))
                            {
                                costumer.CustomerName = reader.GetSqlString(reader.GetOrdinal("CustomerName")).Value;
                                city.CityName = reader.GetSqlString(reader.GetOrdinal("CityName")).Value;
                                geographicalstate.GeographicalStateName = reader.GetSqlString(
                                    reader.GetOrdinal("GeographicalStateName")).Value;
                                // The address graph is built from the inside out: the state goes
                                // into the city, the city into the address, and the customer into
                                // the address.
                                city.GeographicalState = geographicalstate;
                                customeraddress.AddressNumber =
                                    reader.GetSqlString(reader.GetOrdinal("AddressNumber")).Value;
                                customeraddress.City = city;
                                customeraddress.CustomerAddressID = reader.GetSqlGuid(
                                    reader.GetOrdinal("CustomerAddressID")).Value;
                                customeraddress.Customer = costumer;
                            }
                            // A null status reason becomes an empty string, so callers never
                            // receive null for PurchaseOrderStatusReason from this method.
                            if (!reader.IsDBNull(reader.GetOrdinal("PurchaseOrderStatusReason")))
                            {
                                reasonStatus = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderStatusReason")).Value;
                            }
                            purchaseOrder.PurchaseOrderStatusReason = reasonStatus;
                            purchaseOrder.CustomerAddress = customeraddress;
                            purchaseOrder.IsAward = reader.GetSqlBoolean(reader.GetOrdinal("IsAward")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("PurchaseOrderReasonComment")))
                            {
                                reasonComment = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderReasonComment")).Value;
                            }
                            // PurchaseOrderReasonID decides whether the reason is filled. When it
                            // is null, the reason name is not read, and an empty
                            // PurchaseOrderReason object is attached.
                            if (!reader.IsDBNull(reader.GetOrdinal("PurchaseOrderReasonID")))
                            {
                                PurchaseOrderReason.PurchaseOrderReasonID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderReasonID")).Value;
                                PurchaseOrderReason.PurchaseOrderReasonName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderReasonName")).Value;
                            }
                            purchaseOrder.PurchaseOrderReason = PurchaseOrderReason;
                            // The reason comment defaults to an empty string when the column is
                            // null, like the status reason above.
                            purchaseOrder.PurchaseOrderReasonComment = reasonComment;
                            purchaseOrder.IsAward = reader.GetSqlBoolean(reader.GetOrdinal("IsAward")).Value;
                            // PurchaseOrderDate has no null check, so a NULL value in that column
                            // makes .Value throw SqlNullValueException.
                            purchaseOrder.PurchaseOrderDate = reader.GetSqlDateTime(reader.GetOrdinal("PurchaseOrderDate")).Value;
                            return purchaseOrder;
                        }
                    }
                }
            }
            return purchaseOrder;
        }

       
        /// <summary>
        /// Despliega un listado de Ordenes de Compra. Este método se utiliza para graficar el listado de Ordenes de Compra para un Proveedor.
        /// </summary>
        /// <param name="id">ID del Estado de la Orden de Compra</param>
        /// <param name="gridOptions">Opciones usadas para desplegar el resultado</param>
        public GridResult<T> GetListByIdOptionTwo(Guid id, GridOptions gridOptions = null)
        {
            // The list starts empty and total starts at 0, so a query with no rows returns Data as
            // an empty list and Total as 0.
            List<T> list = new List<T>();
            int total = 0;

            // The single parameter is the status ID that filters the orders. It is added after
            // AddFilter, so both procedures receive @PurchaseOrderStatusID.
            var paramSuplier = new[]{
               new SqlParameter("@PurchaseOrderStatusID",id)
            };

            using (_conn)
            {

                Open();
                // With GridOptions, the paged procedure runs and is expected to return a Rows
                // column. Without them, the unpaged filter procedure runs and Rows is never read.
                var cmdText = gridOptions != null
                    ? "PurchaseOrder.prcGetPurchaseOrderPaginado"
                    : "PurchaseOrder.prcGetPurchaseOrderListFilter";

                var cmd = new SqlCommand(cmdText, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    // AddFilter adds the grid's paging and filter parameters to cmd before the
                    // status parameter is appended.
                    AddFilter(gridOptions, cmd);
                }

                cmd.Parameters.AddRange(paramSuplier);

                var reader = cmd.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // The list is replaced with a new empty one when rows exist. The empty
                        // list from the start remains for the no-rows case.
                        list = new List<T>();

                        while (reader.Read())
                        {
                            var purchase = Activator.CreateInstance<T>();
                            var Contract = new Contract<Guid>();
                            var PurchaseOrderStatus = new PurchaseOrderStatus<Guid>();
                            var customerAddress = new CustomerAddress<Guid>();
                            var customer = new Customer<Guid>();
                            var city = new City<Guid>();
                            var supplier = new Supplier<Guid>();
                            var geographicalState = new GeographicalState<Guid>();

                            Contract.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
                            Contract.ContractCode = reader.GetSqlString(reader.GetOrdinal("ContractCode")).Value;

                            purchase.PurchaseOrderID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderID")).Value;
                            purchase.PurchaseOrderName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderName")).Value;
                            purchase.PurchaseOrderCode = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderCode")).Value;

                            // Of the status flags, only PartialSended is read in this listing. The
                            // other booleans keep their defaults.
                            PurchaseOrderStatus.PurchaseOrderStatusID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderStatusID")).Value;
                            PurchaseOrderStatus.PurchaseOrderStatusName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderStatusName")).Value;
                            PurchaseOrderStatus.PurchaseOrderStatusPartialSended = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusPartialSended")).Value;

                            purchase.PurchaseOrderStatus = PurchaseOrderStatus;

                            purchase.Contract = Contract;

                            supplier.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;

                            // Same null test as in Get: the address, city and state are filled
                            // only when CustomerName has a value. The address object is attached
                            // either way.
                            if (!reader.IsDBNull(reader.GetOrdinal("CustomerName")))
                            {
                                customer.CustomerName = reader.GetSqlString(reader.GetOrdinal("CustomerName")).Value;
                                city.CityName = reader.GetSqlString(reader.GetOrdinal("CityName")).Value;
                                geographicalState.GeographicalStateName = reader.GetSqlString(reader.GetOrdinal("GeographicalStateName")).Value;
                                city.GeographicalState = geographicalState;
                                customerAddress.AddressNumber = reader.GetSqlString(reader.GetOrdinal("AddressNumber")).Value;
                                customerAddress.City = city;
                                customerAddress.CustomerAddressID = reader.GetSqlGuid(reader.GetOrdinal("CustomerAddressID")).Value;
                             

                            }

                            purchase.Supplier = supplier;
                            purchase.CustomerAddress = customerAddress;
                            // IsAward is read with no null check, so the column must be non-null
                            // in every row.
                            purchase.IsAward = reader.GetSqlBoolean(reader.GetOrdinal("IsAward")).Value;
                               
                            if (gridOptions != null){
                                // Every row carries the same overall count from the paged
                                // procedure. The value from the last row read is what ends up in
                                // Total, for example 57 for a page of 10 out of 57 matches.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            list.Add(purchase);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = list,
                Total = total
            };
        }

        /// <summary>
        /// Despliega un listado de Ordenes de Compra
        /// </summary>
        /// <param name="id">ID de Contrato</param>
        /// <param name="gridOptions">Opciones usadas para desplegar el resultado</param>
        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            // Total stays 0 unless GridOptions are given, and the list stays empty when the
            // contract has no orders.
            var total = 0;
            var list = new List<T>();
            var param = new[]
            {
                new SqlParameter("@ContractID", id)
            };
            using (_conn)
            {
                Open();
                // The contract ID is sent as @ContractID to either the paged or the unpaged
                // procedure, chosen the same way as in the other list methods.
                var cmdText = gridOptions != null
                    ? "PurchaseOrder.prcGetPurchaseOrderbyContractPaginado"
                    : "PurchaseOrder.prcGetPurchaseOrderbyContract";
                var cmd = new SqlCommand(cmdText, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    AddFilter(gridOptions, cmd);
                }
                cmd.Parameters.AddRange(param);
                var reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();
                        while (reader.Read())
                        {
                            // Each row fills only the contract name, the order name and an
                            // optional customer address. IDs, status and supplier are not read.
                            var purchase = Activator.CreateInstance<T>();
                            var Contract = new Contract<Guid>();
                            var customerAddress = new CustomerAddress<Guid>();
                            var customer = new Customer<Guid>();
                            var city = new City<Guid>();
                            var geographicalState = new GeographicalState<Guid>();
                            Contract.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
                            purchase.PurchaseOrderName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderName")).Value;
                            purchase.Contract = Contract;

                            // Positions 2 to 7 are read by ordinal. Column 2 acts as the null
                            // marker for the address, and 3 to 7 hold the customer name, city,
                            // state, address number and address ID, in that order. A change in the
                            // procedure's column order moves these values.
                            if (!reader.IsDBNull(2))
                            {
                                customer.CustomerName = reader.GetSqlString(3).Value;
                                city.CityName = reader.GetSqlString(4).Value;
                                geographicalState.GeographicalStateName = reader.GetSqlString(5).Value;
                                city.GeographicalState = geographicalState;
                                customerAddress.AddressNumber = reader.GetSqlString(6).Value;
                                customerAddress.City = city;
                                customerAddress.CustomerAddressID = reader.GetSqlGuid(7).Value;

                            }

                            purchase.CustomerAddress = customerAddress;

                            if (gridOptions != null)
                            {
                                // As in the other paged lists, the Rows value is read on every
                                // row, and the last one read becomes Total.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            list.Add(purchase);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = list,
                Total = total
            };
        }

        /// <summary>
        /// Buscar las ordenes de Compras para el proveedor segun los estados seleccionados; del buscador de Estados de ordenes de Compras Del Modulo de Visualizacion de ordes de compras
        /// </summary>
        /// <param name="identifer">Id del Proveedor</param>
        /// <param name=" identifer3">Id del Estado de la Orden de Compra , seleccionado en los DropDow</param>
        /// <param name="identifer2">Estado de la OC seleccionado en el buscador de estado de ordenes de Compras </param>
        /// <param name="gridOptions">parametros de filtros</param>
        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = new Guid(), string identifer2 = null, GridOptions gridOptions = null)
        {
            // The method serves two lookups, chosen by identifer2. The value "Info" reads details
            // by supplier and order. "En Tramite" or an empty string lists a supplier's orders by
            // status.
            List<T> list = new List<T>();
            int total = 0;

            // A null identifer2 is turned into an empty string. The Equals calls below then work,
            // and null takes the same path as "En Tramite".
            identifer2 = identifer2 ?? string.Empty;

            // In this set identifer3 is sent as @PurchaseOrderStatusID, and identifer2 itself is
            // sent as @Tipo. An empty identifer2 therefore reaches the procedure as an empty
            // @Tipo.
            var params1 = new[]
            {
               new SqlParameter("@SupplierID",identifer),
               new SqlParameter("@PurchaseOrderStatusID",identifer3),
               new SqlParameter("@Tipo",identifer2)
            };
            // In this set the same identifer3 value is sent as @PurchaseOrderID, so its meaning
            // depends on which path is taken. By default it is Guid.Empty.
            var params2 = new[]
            {
               new SqlParameter("@SupplierID",identifer),
               new SqlParameter("@PurchaseOrderID",identifer3)
            };
            var params3 = new[]
            {
               new SqlParameter("@ContractID",identifer)
            };

            using (_conn)
            {
                Open();
                // The first choice sets the procedure for "Info", paged or not. Every other value
                // gets an empty string at this step.
                var cmdText = identifer2.Equals("Info") ?
                              (gridOptions != null
                             ? "PurchaseOrder.prcGetPurchaseOrderByPurchaseOrderandSupplierPaginado"
                             : "PurchaseOrder.prcGetPurchaseOrderByPurchaseOrderandSupplier")
                             : "";

                // The second choice overrides it for "En Tramite" or an empty string. For example,
                // identifer2 = null with gridOptions given ends at
                // prcGetPurchaseOrdersBySupplierPaginado, and "Info" without options ends at
                // prcGetPurchaseOrderByPurchaseOrderandSupplier.
                cmdText = identifer2.Equals("En Tramite")|| identifer2.Equals(string.Empty)? 
                                                               (gridOptions != null
                                                               ? "PurchaseOrder.prcGetPurchaseOrdersBySupplierPaginado"
                                                               : "PurchaseOrder.prcGetPurchaseOrdersBySupplier") : cmdText;
                var cmd = new SqlCommand(cmdText, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    AddFilter(gridOptions, cmd);
                }

                // The parameters are added after AddFilter. Only the set that matches the chosen
                // path is attached.
                if (identifer2.Equals("Info"))
                {
                    cmd.Parameters.AddRange(params2);
                }

                if (identifer2.Equals("En Tramite")|| identifer2.Equals(string.Empty))
                {
                    cmd.Parameters.AddRange(params1);
                }

                var reader = cmd.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();

                        while (reader.Read())
                        {
                            // Company is set to a new empty object before either branch runs, so
                            // every result has a non-null Company even on the "Info" path.
                            var purchase = Activator.CreateInstance<T>();
                            var supplier = new Supplier<Guid>();
                            var Contract = new Contract<Guid>();
                            var estadoOC = new PurchaseOrderStatus<Guid>();
                            var geolocation = new GeographicalState<Guid>();
                            var city = new City<Guid>();
                            var customer = new Customer<Guid>();
                            var customerAddress = new CustomerAddress<Guid>();
                            var company = new Company<Guid>();
                            string reasonStatus = string.Empty;

                            purchase.Company = new Company<Guid>();
                            // The "Info" branch maps the full order detail: supplier name and TIN,
                            // contract name and code, the date, and all eight status flags.
                            if (identifer2.Equals("Info"))
                            {
                                purchase.PurchaseOrderID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderID")).Value;
                                purchase.PurchaseOrderCode = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderCode")).Value;
                                purchase.PurchaseOrderName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderName")).Value;
                                purchase.PurchaseOrderDate = reader.GetSqlDateTime(reader.GetOrdinal("PurchaseOrderDate")).Value;
                                supplier.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
                                supplier.SupplierTIN = reader.GetSqlString(reader.GetOrdinal("SupplierTIN")).Value;
                                purchase.Supplier = supplier;
                                Contract.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
                                Contract.ContractCode = reader.GetSqlString(reader.GetOrdinal("ContractCode")).Value;
                                purchase.Contract = Contract;
                                estadoOC.PurchaseOrderStatusID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderStatusID")).Value;
                                estadoOC.PurchaseOrderStatusName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderStatusName")).Value;
                                estadoOC.PurchaseOrderStatusDefault = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusDefault")).Value;
                                estadoOC.PurchaseOrderStatusRead = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusRead")).Value;
                                estadoOC.PurchaseOrderStatusAgree = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusAgree")).Value;
                                estadoOC.PurchaseOrderStatusDisagree = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusDisagree")).Value;
                                estadoOC.PurchaseOrderStatusCancel = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusCancel")).Value;
                                estadoOC.PurchaseOrderStatusPartialSended = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusPartialSended")).Value;
                                estadoOC.PurchaseOrderStatusCompleted = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusCompleted")).Value;
                                estadoOC.PurchaseOrderStatusCreated = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusCreated")).Value;
                                purchase.PurchaseOrderStatus = estadoOC;

                                // GeographicalStateName marks whether address data exists. When it
                                // is null, CustomerAddress is left as T's constructor set it.
                                if (!reader.IsDBNull(reader.GetOrdinal("GeographicalStateName")))
                                {
                                    geolocation.GeographicalStateName = reader.GetSqlString(reader.GetOrdinal("GeographicalStateName")).Value;
                                    city.GeographicalState = geolocation;
                                    city.CityName = reader.GetSqlString(reader.GetOrdinal("CityName")).Value;
                                    customerAddress.City = city;
                                    customer.CustomerName = reader.GetSqlString(reader.GetOrdinal("CustomerName")).Value;
                                    customerAddress.Customer = customer;
                                    customerAddress.AddressNumber = reader.GetSqlString(reader.GetOrdinal("AddressNumber")).Value;
                                    purchase.CustomerAddress = customerAddress;
                                }

                                // A null status reason becomes an empty string before it is
                                // stored.
                                if (!reader.IsDBNull(reader.GetOrdinal("PurchaseOrderStatusReason")))
                                    reasonStatus = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderStatusReason")).Value;

                                purchase.PurchaseOrderStatusReason = reasonStatus;

                                // On the "Info" path Rows is never read, so Total stays 0 even
                                // when gridOptions are given.
                                list.Add(purchase);
                            }

                            // This branch reads a shorter row for listings. The status name goes
                            // into Estado as text, only the PartialSended flag is read, and the
                            // owning company's ID and name are added.
                            if (identifer2.Equals("En Tramite") || identifer2.Equals(string.Empty))
                            {
                                purchase.PurchaseOrderID = reader.GetSqlGuid(reader.GetOrdinal("PurchaseOrderID")).Value;
                                purchase.PurchaseOrderCode = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderCode")).Value;
                                purchase.PurchaseOrderName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderName")).Value;
                                purchase.PurchaseOrderDate = reader.GetSqlDateTime(reader.GetOrdinal("PurchaseOrderDate")).Value;
                                Contract.ContractName = reader.GetSqlString(reader.GetOrdinal("ContractName")).Value;
                                purchase.Contract = Contract;
                                estadoOC.PurchaseOrderStatusPartialSended = reader.GetSqlBoolean(reader.GetOrdinal("PurchaseOrderStatusPartialSended")).Value;
                                purchase.PurchaseOrderStatus = estadoOC;
                                purchase.Estado = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderStatusName")).Value;
                                company.CompanyID = reader.GetSqlGuid(reader.GetOrdinal("CompanyID")).Value;
                                company.CompanyName = reader.GetSqlString(reader.GetOrdinal("CompanyName")).Value;
                                purchase.Company = company;

                                if (gridOptions != null)
                                {
                                    // Each row carries the total from the paged procedure, and the
                                    // last one read is kept.
                                    total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                                }

                                list.Add(purchase);
                            }
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = list,
                Total = total
            };
        }

        /// <summary>
        /// Carga los datos de Ordenes de Compra desde un archivo y devuelve el resultado de cada registro
        /// </summary>
        /// <param name="xmlElements">Datos del archivo en XML</param>
        /// <param name="identifer">Id del Usuario</param>
        /// <param name="gridOptions">parametros de filtros</param>
        public GridResult<T> CargueArchivo(List<XElement> xmlElements, Guid identifer = new Guid(), GridOptions gridOptions = null)
        {
            // The file's rows come in as a list of XElement values. They are joined and sent to
            // the database, which returns one result row per loaded record.
            int total = 0;
            var list = new List<T>();

            //Datos Cargue Archivo

            var xmlstring = string.Empty;

            // The elements are joined end to end with no wrapping root element, so two elements
            // yield two top-level XML fragments in a single string. An empty list sends an empty
            // string.
            foreach (var xmlelement in xmlElements)
            {
                xmlstring += xmlelement.ToString();

            }

            var param = new[]
            {
                new SqlParameter("@xmlElements",xmlstring),
                new SqlParameter("@UserID",identifer)
            };

            // The command is built and AddFilter runs before the using block and before Open. Only
            // the two data parameters are added after the connection is opened.
            var cmdText = gridOptions != null
                         ? "PurchaseOrder.CreatePurchaseOrderXLSDataPaginado"
                         : "PurchaseOrder.CreatePurchaseOrderXLSData";

            var cmd = new SqlCommand(cmdText, _conn) { CommandType = CommandType.StoredProcedure };

            if (gridOptions != null)
            {
                AddFilter(gridOptions, cmd);
            }

            using (_conn)
            {
                Open();
                // @xmlElements carries the joined XML and @UserID the caller's identifier. By
                // default that identifier is Guid.Empty.
                cmd.Parameters.AddRange(param);
                var reader = cmd.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            var cargueAccion = Activator.CreateInstance<T>();
                            // Result columns are mapped onto existing PurchaseOrder fields rather
                            // than dedicated ones. ProductSKU goes into PurchaseOrderName and
                            // Reason goes into PurchaseOrderStatusReason.
                            cargueAccion.PurchaseOrderCode = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderCode")).Value;
                            cargueAccion.PurchaseOrderName = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value;
                            cargueAccion.PurchaseOrderStatusReason = reader.GetSqlString(reader.GetOrdinal("Reason")).Value;
                            // The supplier's email is stored in SupplierName. A NULL email becomes
                            // an empty string, so the field is never null.
                            cargueAccion.Supplier = new Supplier<Guid>
                            {
                                SupplierName = !reader.IsDBNull(reader.GetOrdinal("SupplierEmail"))?
                                               reader.GetSqlString(reader.GetOrdinal("SupplierEmail")).Value:string.Empty
                            };
                            // The Error column is stored in IsActive, so true here reports a
                            // failed record, not an active order.
                            cargueAccion.IsActive = reader.GetSqlBoolean(reader.GetOrdinal("Error")).Value;

                            if (gridOptions != null)
                            {
                                // With paging, Total takes the Rows value from the last row read.
                                // Without paging it stays 0.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            list.Add(cargueAccion);

                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = list,
                Total = total
            };
        }


        /// <summary>
        /// Confirma Ordenes de Compra y devuelve el contacto del Proveedor y el nombre de cada Orden de Compra.
        /// </summary>
        /// <param name="xmlElements">Datos de las Ordenes de Compra en XML</param>
        /// <param name="identifer">ID de la Direccion</param>
        /// <param name="ReasonID">ID del Motivo</param>
        /// <param name="Reason">Motivo</param>
        public GridResult<T> ConfirmPurchaseOrder(List<XElement> xmlElements, Guid identifer , 
                                                  Guid ReasonID,string Reason )
        {
            // Total is never changed in this method, so callers always receive 0 and should count
            // Data instead.
            var list = new List<T>();
            int total = 0;

            // Only the first XML element is sent, and any others in the list are ignored. An empty
            // list makes FirstOrDefault return null, and ToString then throws
            // NullReferenceException before any SQL runs.
            var paramSuplier = new[]{
               new SqlParameter("@xmlElements",xmlElements.FirstOrDefault().ToString()),
               new SqlParameter("@AddressID",identifer),
               new SqlParameter("@ReasonID",ReasonID),
               new SqlParameter("@Reason",Reason),

            };

            using (_conn)
            {

                Open();
                // A single non-paged procedure confirms the orders. It receives the address ID,
                // the reason ID and the reason text along with the XML.
                var cmdText = "PurchaseOrder.ConfirmPurchaseOrder";

                var cmd = new SqlCommand(cmdText, _conn) { CommandType = CommandType.StoredProcedure };

                cmd.Parameters.AddRange(paramSuplier);

                var reader = cmd.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // Each returned row produces one T that holds only two values: the
                        // supplier contact address, stored in SupplierName, and the order name.
                        while (reader.Read())
                        {
                            var purchase = Activator.CreateInstance<T>();

                            // SupplierContactAdress is read without a null check, so a NULL in
                            // that column makes .Value throw SqlNullValueException.
                            purchase.Supplier = new Supplier<Guid> { SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierContactAdress")).Value };
                            purchase.PurchaseOrderName = reader.GetSqlString(reader.GetOrdinal("PurchaseOrderName")).Value;

                            list.Add(purchase);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = list,
                Total = total
            };
        }
    }
}
