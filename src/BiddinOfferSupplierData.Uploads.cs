/*
 * Reads bidding offer data through SQL Server stored procedures and maps each result row into a
 * new T for the caller. CargueArchivo and ConflictQuantity join a list of XML elements into one
 * string parameter and send it with a token. CargueArchivo picks its procedure from whether an
 * identifier Guid is empty and whether grid options are given, then fills either a
 * bidding/supplier pair or an AwardMassive with nine supplier slots per row. GetBOSByBidding loads
 * the offers of one bidding with supplier profile data into AwardAutomatic objects, and
 * GenerateExcelUpdate only forwards to GetContractsExtraforCreate. The three methods that query
 * wrap the shared _conn field in a using block, so that connection is disposed when each of them
 * leaves the block.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;
using System.Xml.Linq;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public partial class BiddinOfferSupplierData<T, B, BS, C, PM, P, PT, PU, TST, M, Cat, AO, PuM> : Core.Data.BaseData<T, Guid> 
        where T : BiddinOfferSupplier<Guid>, new()
        where B : Bidding<Guid>
        where BS : BiddingStatus<Guid>
        where C : Currency<Guid>
        where PM : PaymentMethod<Guid>
        where P : Product<Guid>
        where PT : ProductType<Guid>
        where PU : PackageUnit<Guid>
        where TST : TypeSaleTax<Guid>
        where M : Manufacturer<Guid>
        where Cat : Category<Guid>, new()
        where AO : AwardedOption<Guid>
        where PuM : PurchaseMethod<Guid>, new()
    {

        /// <summary>
        /// Método para cargar los productos oferentes por ProveedorID o por proceso masivo.
        /// </summary>
        /// <param name="xmlElements">XML con los productos</param>
        /// <param name="identifer">Identificador ProveedorID o Token</param>
        /// <param name="gridOptions">Grilla</param>
        /// <returns></returns>
        public GridResult<T> CargueArchivo(List<XElement> xmlElements, Guid identifer= default(Guid), GridOptions gridOptions = null)
        {
            // Stays empty with Total 0 when the procedure returns no rows, because the HasRows
            // check below skips all mapping in that case.
            var list = new List<T>();
            var total = 0;
            // The using disposes the shared _conn field when the block ends, including when the
            // command, the reader or a mapping step throws.
            using (_conn)
            {
                Open();
                var xml = string.Empty;
                // Joins the elements in list order with no enclosing root element. Two elements A
                // and B reach the procedure as the text of A followed directly by the text of B,
                // in one @xmlElements string.
                foreach (var item in xmlElements)
                {
                    xml += item.ToString();
                }
                var storedprocedure = string.Empty;
                SqlParameter[] parameters;
                // An empty identifer, which is the default, selects the per-supplier upload, whose
                // token comes from the XML. Any other Guid selects the massive process and is sent
                // as @Token itself. In both modes a non-null gridOptions switches to the Paginado
                // variant of the procedure.
                if (identifer.Equals(Guid.Empty))
                {
                    storedprocedure = gridOptions != null ? "Bidding.prcBiddingOfferSupplier_INSXML_BOSPaginado" : "Bidding.prcBiddingOfferSupplier_INSXML_BOS";
                    // The token is the SupplierID attribute of the BiddinOfferBiddingSupplier
                    // child of the first element, sent as a string. An empty list, or a first
                    // element lacking that child or attribute, makes this chain throw before any
                    // command runs.
                    parameters = new SqlParameter[] {
                                new SqlParameter("@xmlElements", xml),
                                new SqlParameter("@Token", xmlElements.FirstOrDefault().Element("BiddinOfferBiddingSupplier").Attribute("SupplierID").Value)
                    };
                    parameters[0].Direction = ParameterDirection.Input;
                }
                else
                {
                    storedprocedure = gridOptions != null ? "Bidding.prcBiddingOfferSupplier_INSXML_MasivoPaginado" : "Bidding.prcBiddingOfferSupplier_INSXML_Masivo";
                    // Here @Token carries the Guid as a Guid parameter rather than a string read
                    // from the XML.
                    parameters = new SqlParameter[] {
                                new SqlParameter("@xmlElements", xml),
                                new SqlParameter("@Token", identifer)
                    };
                }
                var command = new SqlCommand(storedprocedure, _conn, null)
                {
                    CommandType = CommandType.StoredProcedure
                };
                if (gridOptions != null)
                {
                    // The command returned by AddFilter replaces the one built above, so the XML
                    // and token parameters are added to that returned command afterwards.
                    command = AddFilter(gridOptions, command);
                }
                command.Parameters.AddRange(parameters);
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();
                        while (reader.Read())
                        {
                            var item = Activator.CreateInstance<T>();
                            var biddinosupplier = new BiddingSupplier<Guid>();
                            var bidding = new Bidding<Guid>();
                            var supplier = new Supplier<Guid>();
                            // Rows are mapped by the same test that chose the procedure, so the
                            // columns read in each branch must match the result set of the
                            // procedure picked above.
                            if (identifer.Equals(Guid.Empty))
                            {
                                // Upload mode fills only the bidding and supplier ids and names.
                                // The Rows column is not read here, so Total stays 0 in this mode
                                // even with grid options.
                                bidding.BiddingID = reader.GetSqlGuid("BiddingID");
                                bidding.BiddingName = reader.GetSqlString("BiddingName");
                                supplier.SupplierID = reader.GetSqlGuid("SupplierID");
                                supplier.SupplierName = reader.GetSqlString("SupplierName");
                                biddinosupplier.Bidding = bidding;
                                biddinosupplier.Supplier = supplier;
                                item.BiddingSupplier = biddinosupplier;
                                list.Add(item);
                            }
                            else
                            {
                                var product = new Product<Guid>();
                                var supplierlist = new List<Supplier<Guid>>();
                                // Massive mode builds one AwardMassive per row, keyed by the row's
                                // BiddingID and holding the product id, nine supplier slots and
                                // the row's counters and change reason.
                                var awardmassive = new AwardMassive<Guid>()
                                {
                                    BiddingID = reader.GetSqlGuid("BiddingID")
                                };
                                product.ProductID = reader.GetSqlGuid("ProductID");
                                // The nine slots are read in a fixed order: OLD1 to OLD3, then
                                // NUEVO1 to NUEVO3, then ACTUAL1 to ACTUAL3. Each slot is paired
                                // with the IsOld, POSICION and IsExcel columns of the same running
                                // number 1 to 9, so ListSupplier index 0 holds slot 1 and index 8
                                // holds slot 9. Only names, positions and flags are set, never a
                                // SupplierID.
                                supplier.SupplierName = reader.GetSqlString("OLD1");
                                supplier.OldAward = reader.GetSqlBoolean("IsOld1");
                                supplier.Position = reader.GetSqlInt32("POSICION1");
                                supplier.isExcelMassive = reader.GetSqlBoolean("IsExcel1");
                                supplierlist.Add(supplier);
                                // A new Supplier is created for each remaining slot, so every list
                                // entry is a distinct object even though the same variable is
                                // reused.
                                supplier = new Supplier<Guid>()
                                {
                                    SupplierName = reader.GetSqlString("OLD2"),
                                    OldAward = reader.GetSqlBoolean("IsOld2"),
                                    Position = reader.GetSqlInt32("POSICION2"),
                                    isExcelMassive = reader.GetSqlBoolean("IsExcel2")
                                };
                                supplierlist.Add(supplier);
                                supplier = new Supplier<Guid>()
                                {
                                    SupplierName = reader.GetSqlString("OLD3"),
                                    OldAward = reader.GetSqlBoolean("IsOld3"),
                                    Position = reader.GetSqlInt32("POSICION3"),
                                    isExcelMassive = reader.GetSqlBoolean("IsExcel3")
                                };
                                supplierlist.Add(supplier);
                                supplier = new Supplier<Guid>()
                                {
                                    SupplierName = reader.GetSqlString("NUEVO1"),
                                    OldAward = reader.GetSqlBoolean("IsOld4"),
                                    Position = reader.GetSqlInt32("POSICION4"),
                                    isExcelMassive = reader.GetSqlBoolean("IsExcel4")
                                };
                                supplierlist.Add(supplier);
                                supplier = new Supplier<Guid>()
                                {
                                    SupplierName = reader.GetSqlString("NUEVO2"),
                                    OldAward = reader.GetSqlBoolean("IsOld5"),
                                    Position = reader.GetSqlInt32("POSICION5"),
                                    isExcelMassive = reader.GetSqlBoolean("IsExcel5")
                                };
                                supplierlist.Add(supplier);
                                supplier = new Supplier<Guid>()
                                {
                                    SupplierName = reader.GetSqlString("NUEVO3"),
                                    OldAward = reader.GetSqlBoolean("IsOld6"),
                                    Position = reader.GetSqlInt32("POSICION6"),
                                    isExcelMassive = reader.GetSqlBoolean("IsExcel6")
                                };
                                supplierlist.Add(supplier);
                                supplier = new Supplier<Guid>()
                                {
                                    SupplierName = reader.GetSqlString("ACTUAL1"), //El campo recibe tanto ganador anterior, ganador actual y nuevo ganador
                                    OldAward = reader.GetSqlBoolean("IsOld7"),
                                    Position = reader.GetSqlInt32("POSICION7"),
                                    isExcelMassive = reader.GetSqlBoolean("IsExcel7")
                                };
                                supplierlist.Add(supplier);
                                supplier = new Supplier<Guid>()
                                {
                                    SupplierName = reader.GetSqlString("ACTUAL2"),
                                    OldAward = reader.GetSqlBoolean("IsOld8"),
                                    Position = reader.GetSqlInt32("POSICION8"),
                                    isExcelMassive = reader.GetSqlBoolean("IsExcel8")
                                };
                                supplierlist.Add(supplier);
                                supplier = new Supplier<Guid>()
                                {
                                    SupplierName = reader.GetSqlString("ACTUAL3"),
                                    OldAward = reader.GetSqlBoolean("IsOld9"),
                                    Position = reader.GetSqlInt32("POSICION9"),
                                    isExcelMassive = reader.GetSqlBoolean("IsExcel9")
                                };
                                supplierlist.Add(supplier);
                                // The counts come from the totalact, totalconflictos and
                                // totalconflictoscantidaproductos columns of each row and are
                                // copied as returned.
                                awardmassive.TotalOk = reader.GetSqlInt32("totalact");
                                awardmassive.TotalFail = reader.GetSqlInt32("totalconflictos");
                                awardmassive.TotalFailQuantity = reader.GetSqlInt32("totalconflictoscantidaproductos");
                                awardmassive.IsDuplicate = reader.GetSqlBoolean("IsDuplicate");
                                awardmassive.Product = product;
                                awardmassive.ListSupplier = supplierlist;
                                // IsChangeReasonError always starts as false here, and nothing in
                                // this method sets it to true.
                                awardmassive.IsChangeReasonError = false;
                                awardmassive.AwardChangeComment = reader.GetSqlString("AwardChangeComment");
                                awardmassive.AwardChangeReasonName = reader.GetSqlString("AwardChangeReasonName");
                                item.AwardMassive = awardmassive;
                                if (gridOptions != null)
                                {
                                    // With grid options, every row carries the Rows column and
                                    // each read overwrites total, so the value from the last row
                                    // read becomes Total. For example, three rows that each report
                                    // 40 give a Total of 40.
                                    total = reader.GetSqlInt32("Rows");
                                }
                                list.Add(item);
                            }
                        }
                    }
                }
            }
            // Returns the mapped rows. Total is 0 unless the massive branch ran with grid options
            // and read Rows.
            return new GridResult<T>()
            {
                Data = list,
                Total = total
            };
        }

        /// <summary>
        /// Método para obtener los productos que aplican a cambio de cantidades sin modificar
        /// </summary>
        /// <param name="xmlElements">XML con los datos</param>
        /// <param name="identifer"></param>
        /// <param name="gridOptions"></param>
        /// <returns></returns>
        public GridResult<T> ConflictQuantity(List<XElement> xmlElements, Guid identifer = default(Guid), GridOptions gridOptions = null)
        {
            // total is never assigned in this method, so the returned Total is always 0 whatever
            // the procedure returns.
            var list = new List<T>();
            var total = 0;
            using (_conn)
            {
                Open();
                // Builds @xmlElements the same way as CargueArchivo, by joining the elements in
                // list order with no root element.
                var xml = string.Empty;
                foreach (var item in xmlElements)
                {
                    xml += item.ToString();
                }
                var storedprocedure = string.Empty;
                SqlParameter[] parameters;
                // One procedure serves every call, and identifer is passed as @Token exactly as
                // given, Guid.Empty included.
                storedprocedure = "Bidding.GetInfoChangeQuantityProductBidding";
                parameters = new SqlParameter[] {
                                new SqlParameter("@xmlElements", xml),
                                new SqlParameter("@Token", identifer)
                };
                var command = new SqlCommand(storedprocedure, _conn, null)
                {
                    CommandType = CommandType.StoredProcedure
                };
                command.Parameters.AddRange(parameters);
                using (var reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();
                        while (reader.Read())
                        {
                            var item = Activator.CreateInstance<T>();
                            var biddinosupplier = new BiddingSupplier<Guid>();
                            var biddiningproduct = new BiddingProduct<Guid>();
                            var supplier = new Supplier<Guid>();
                            var product = new Product<Guid>();
                            // Each row becomes one T holding the product SKU and name, the
                            // requested and minimum quantities, the supplier id and name, and the
                            // BiddingProductID. ProductID and BiddingSupplierID are left unset.
                            product.ProductSKU = reader.GetSqlString("ProductSKU");
                            product.ProductName = reader.GetSqlString("ProductName");
                            item.Quantity = reader.GetSqlInt32("RequestQuantity");
                            item.MinimumQuantity = reader.GetSqlInt32("MiniumQuantity");
                            supplier.SupplierID = reader.GetSqlGuid("SupplierID");
                            supplier.SupplierName = reader.GetSqlString("SupplierName");
                            biddiningproduct.BiddingProductID = reader.GetSqlGuid("BiddingProductID");
                            biddinosupplier.Supplier = supplier;
                            biddiningproduct.Product = product;
                            item.BiddingSupplier = biddinosupplier;
                            item.BiddingProduct = biddiningproduct;
                            list.Add(item);
                        }
                    }
                }
            }
            return new GridResult<T>()
            {
                Data = list,
                Total = total
            };
        }

        /// <summary>
        /// Método para generar el excel en actualización.
        /// </summary>
        /// <param name="Id">Id del proceso</param>
        /// <param name="User">id del usuario</param>
        /// <param name="param">Name del usuario</param>
        /// <param name="email">Email del usuario</param>
        /// <param name="Rehabilitate">Permitirá obtener los proveedores no elegibles.</param>
        /// <returns></returns>
        public GridResult<T> GenerateExcelUpdate(Guid Id, Guid User, string param, string email, bool Rehabilitate)
        {
            // The result comes entirely from GetContractsExtraforCreate, called with the process
            // Id, the user Guid and the name string. The GridResult it returns is passed back
            // unchanged.
            return GetContractsExtraforCreate(Id, User, param);
        }

        /// <summary>
        /// Retorna los productos oferentes posados del proceso de compra.
        /// </summary>
        /// <param name="BiddingID">Id del proceso de compra</param>
        /// <param name="Rehabilitate"></param>
        /// <returns></returns>
        public List<T> GetBOSByBidding(Guid BiddingID, bool Rehabilitate)
        {
            // Rehabilitate travels to the procedure as a boolean parameter next to the bidding id.
            var parameters = new SqlParameter[] {
                new SqlParameter("@BiddingID",BiddingID),
                new SqlParameter("@Rehabilitate",Rehabilitate)
            };
            List<T> list = new List<T>();
            SqlDataReader reader = null;
            using (_conn)
            {
                // A closed connection is recreated first. Then Open runs whenever the state is
                // anything other than Open, which also covers states other than Closed.
                if (_conn.State == ConnectionState.Closed)
                {
                    CreateConnection();
                }                
                if (!(_conn.State == ConnectionState.Open))
                {
                    Open();
                }
                var storedprocedure = string.Empty;
                storedprocedure = "Bidding.prcGetBiddinOfferSupplierByBidding";
                var command = new SqlCommand(storedprocedure, _conn, null);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                // CommandTimeout is measured in seconds, so 6000 lets the procedure run up to 100
                // minutes before the call throws a timeout.
                command.CommandTimeout = 6000;
                // The reader is created outside the using statement but wrapped in it at once, so
                // it is disposed after the loop even if mapping throws.
                reader = command.ExecuteReader();
                using (reader)
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            var item = Activator.CreateInstance<T>();
                            var awardautomatic = new AwardAutomatic<Guid>();
                            var supplier = new Supplier<Guid>();
                            var biddingproduct = new BiddingProduct<Guid>();
                            var product = new Core.Domain.Product.Product<Guid>();
                            var salesexperience = new SalesExperience<Guid>();
                            var acknowledgment = new Acknowledgment<Guid>();
                            var biddingsupplier = new BiddingSupplier<Guid>();
                            // Each row yields one T. Its AwardAutomatic carries the offer id, the
                            // bidding product with its product, the price, the quality value and
                            // the supplier. That same supplier object is shared by
                            // AwardAutomatic.Supplier and BiddingSupplier.Supplier.
                            awardautomatic.BiddinOfferSupplierID = reader.GetSqlGuid("BiddinOfferSupplierID");
                            supplier.SupplierID = reader.GetSqlGuid("SupplierID");
                            supplier.SupplierName = reader.GetSqlString("SupplierName");
                            biddingproduct.BiddingProductID = reader.GetSqlGuid("BiddingProductID");
                            product.ProductID = reader.GetSqlGuid("ProductID");
                            product.ProductSKU = reader.GetSqlString("ProductSKU");
                            product.ProductName = reader.GetSqlString("ProductName");
                            biddingproduct.Product = product;
                            awardautomatic.BiddingProduct = biddingproduct;
                            awardautomatic.Price = reader.GetSqlMoney("Price");
                            awardautomatic.ProductQuality = reader.GetSqlInt32("ProductQualityValue");
                            supplier.SupplierID = reader.GetSqlGuid("SupplierID");
                            supplier.SupplierName = reader.GetSqlString("SupplierName");
                            supplier.SupplierTIN = reader.GetSqlString("SupplierTIN");
                            // The supplier profile is filled from this row: TIN, foundation date,
                            // sales experience, acknowledgment, employee count and three
                            // flexibility flags.
                            supplier.SupplierFundationDate = reader.GetSqlDateTime("SupplierFundationDate");
                            salesexperience.SalesExperienceID = reader.GetSqlGuid("SalesExperienceID");
                            salesexperience.SalesExperienceVolume = reader.GetSqlString("SalesExperienceVolume");
                            supplier.SalesExperience = salesexperience;
                            acknowledgment.AcknowledgmentID = reader.GetSqlGuid("AcknowledgmentID");
                            acknowledgment.AcknowledgmentName = reader.GetSqlString("AcknowledgmentName");
                            supplier.Acknowledgment = acknowledgment;
                            supplier.SupplierEmployeesNumber = reader.GetSqlInt32("SupplierEmployeesNumber");
                            supplier.SupplierNegotiableRates = reader.GetSqlBoolean("SupplierNegotiableRates");
                            supplier.SupplierDeadlinesFlexibility = reader.GetSqlBoolean("SupplierDeadlinesFlexibility");
                            supplier.SupplierChangeQuantityFlexibility = reader.GetSqlBoolean("SupplierChangeQuantityFlexibility");
                            // These two lines reach the weights through supplier.SalesExperience
                            // and supplier.Acknowledgment, so they must stay after the assignments
                            // above. SEW goes to the sales experience and AW to the
                            // acknowledgment.
                            supplier.SalesExperience.Weight = reader.GetSqlDecimal("SEW");
                            supplier.Acknowledgment.Weight = reader.GetSqlDecimal("AW");
                            biddingsupplier.Supplier = supplier;
                            biddingsupplier.BiddingSupplierID = reader.GetSqlGuid("BiddingSupplierID");
                            awardautomatic.BiddingSupplier = biddingsupplier;
                            awardautomatic.Supplier = supplier;
                            // AwardScore always starts at 0; no scoring happens in this method.
                            awardautomatic.AwardScore = 0;
                            item.AwardAutomatic = awardautomatic;
                            // IsActive takes the value of the HasContract column.
                            item.IsActive = reader.GetSqlBoolean("HasContract");
                            list.Add(item);
                        }
                    }
            }
            // An empty list is returned when the procedure yields no rows for the bidding.
            return list;
        }
    }
}
