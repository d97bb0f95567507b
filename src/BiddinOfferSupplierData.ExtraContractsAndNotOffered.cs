/*
 * Reads and deletes supplier offers for a bidding through SQL Server stored procedures, and the
 * two read methods map each result row into a new T with its product, supplier and bidding-product
 * parts filled in. Each method opens the shared connection inside a using block, so the connection
 * is disposed when that block ends. When grid options are given, AddFilter adds paging and
 * filtering, and the total count comes from a Rows column in the result. Deleting an offer takes
 * two steps: the first procedure returns the supplier product and offer date, and those values
 * drive a second procedure on a separate supplier database.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public partial class BiddinOfferSupplierData<T, B, BS, C, PM, P, PT, PU, TST, M, Cat, AO, PuM> : BaseData<T, Guid> where T : BiddinOfferSupplier<Guid>, new() where B : Core.Domain.Bidding.Bidding<Guid> where BS : BiddingStatus<Guid> where C : Currency<Guid> where PM : PaymentMethod<Guid> where P : Core.Domain.Product.Product<Guid> where PT : ProductType<Guid> where PU : PackageUnit<Guid> where TST : TypeSaleTax<Guid> where M : Manufacturer<Guid> where Cat : Category<Guid>, new() where AO : AwardedOption<Guid> where PuM : PurchaseMethod<Guid>, new()
    {

        public GridResult<T> GetContractsExtraforCreate(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
        {
            int count = 0;
            List<T> List = new List<T>();

            var xParam = new SqlParameter[]{
                   new SqlParameter("@BiddingID", identifer),
                   new SqlParameter("@ProductID", identifer3),
                    new SqlParameter("@TipoConsulta", (object)identifer2 ?? DBNull.Value)
                };

            string query = "[Contract].[prcGetContractsExtraforCreate]";

            using (_conn)
            {

                Open();

                SqlCommand command = new SqlCommand(query, _conn, null) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                // The parameters go onto the command that AddFilter returned, so they reach the
                // command that is actually executed.
                command.Parameters.AddRange(xParam);

                SqlDataReader reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Every row gets fresh Supplier, Product and bidding objects, so no
                            // two models share instances.
                            var Model = new T();

                            var Supplier = new Core.Domain.Supplier.Supplier<Guid>();
                            var Product = new Core.Domain.Product.Product<Guid>();

                            var BiddingProduct = new BiddingProduct<Guid>();
                            var BiddingSupplier = new BiddingSupplier<Guid>();

                            Model.BiddingProduct = new BiddingProduct<Guid>() { Product = Product};

                            Supplier.SupplierID = reader.GetSqlGuid("SupplierID");
                            Supplier.SupplierName = reader.GetSqlString("SupplierName");
                            Supplier.SupplierTIN = reader.GetSqlString("SupplierTIN");
                            Supplier.SupplierFundationDate = reader.GetSqlDateTime("SupplierFundationDate");

                            BiddingSupplier.Supplier = Supplier;

                            Product.ProductID = reader.GetSqlGuid("ProductID");
                            Product.ProductSKU = reader.GetSqlString("ProductSKU");
                            Product.ProductName = reader.GetSqlString("ProductName");
                            Product.ProductLookUp = reader.GetSqlString("ProductLookUp");

                            BiddingProduct.BiddingProductID = reader.GetSqlGuid("BiddingProductID");
                            BiddingProduct.Product = Product;

                            Model.BiddingSupplier = BiddingSupplier;
                            // This replaces the BiddingProduct set a few lines above, so the model
                            // ends up with the one carrying BiddingProductID and the same Product.
                            Model.BiddingProduct = BiddingProduct;

                            if (gridOptions != null)
                            {
                                // This is overwritten on each row, so the Rows value from the last
                                // row read becomes Total; with no rows it stays 0.
                                count = reader.GetSqlInt32("Rows");
                            }

                            List.Add(Model);
                        }
                    }
                }
            }

            return new GridResult<T>
            {
                Data = List,
                Total = count
            };
        }

        /// <summary>
        /// Este Metodo elimina una oferta de un proveedor. 
        /// </summary>
        public void DeleteOfferSupplier(string Id)
        {
            var xparam = new SqlParameter[]{
                 new SqlParameter("@BiddinOfferSupplierID", Id)
            };

            // These are filled from the first procedure's result. Guid.Empty after reading means
            // no row came back, and the check below turns that into an exception before the
            // supplier database is touched.
            Guid SupplierProductID = Guid.Empty;
            DateTime? OfferDate = null;

            using (_conn)
            {
                Open();

                string xquery = string.Empty;

                xquery = "Bidding.prcDeleteSupplierOffer";

                SqlCommand command = new SqlCommand(xquery, _conn);

                command.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so the delete may run for up to 6000 seconds.
                command.CommandTimeout = 6000;

                command.Parameters.AddRange(xparam);

                SqlDataReader reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // If several rows come back, the values from the last one are kept.
                        while (reader.Read())
                        {
                            SupplierProductID = (Guid)reader.GetSqlGuid("SupplierProductID");

                            // The NULL check comes first because converting a null SqlDateTime to
                            // DateTime throws. When the column is NULL, OfferDate stays null and
                            // is later sent as DBNull.
                            if (!(reader.IsDBNull(reader.GetOrdinal("OfferDate"))))
                                OfferDate = (DateTime)reader.GetSqlDateTime(reader.GetOrdinal("OfferDate"));

                        }
                    }
                }

                if (SupplierProductID == Guid.Empty)
                    throw new ApplicationException("The command of add contract doesn't work");

            }

            // The second step runs on its own connection, taken from the SBSSupplier entry, and no
            // transaction spans both calls. Nothing in this method reverses the first procedure if
            // this step fails.
            var xnameString = ConfigurationManager.ConnectionStrings["SBSSupplier"].ConnectionString;

            using (SqlConnection SupplierConnection = new SqlConnection(xnameString))
            {
                SupplierConnection.Open();

                SqlCommand SupplierCommand = new SqlCommand("[SUPPLIER].[prcDeleteSupplierData]", SupplierConnection, null) { CommandType = CommandType.StoredProcedure };

                var xParam = new SqlParameter[]{
                 new SqlParameter("@SupplierProductID", SupplierProductID),
                 new SqlParameter("@OfferDate", (object)OfferDate ?? DBNull.Value)
                };

                SupplierCommand.Parameters.AddRange(xParam);

                // ExecuteNonQuery returns the affected row count, or -1 when the procedure turns
                // counts off. Both zero and -1 lead to the exception.
                var xresult = SupplierCommand.ExecuteNonQuery();

                // Check Error
                if (xresult < 1)
                {
                    throw new System.ApplicationException("The command of add contract doesn't work");
                }
            }

        }

        /// <summary>
        /// Este Metodo Obtiene los productos no ofertad aun en una lic seleccionada de acuerdo at identificador del proveedor
        /// </summary>

        public GridResult<T> GetProductsNotOfferByBiddingSupplier(Guid BiddingSupplierID, GridOptions gridOptions = null, List<CountryCategoryVariable<Guid>> variablesGroup = null)
        {
            // Each row's supplier product receives a copy of variablesGroup as variable entries
            // carrying only alias, name and description. A null variablesGroup gives each row an
            // empty list.
            List<T> List = new List<T>();
            var totalrows = 0;
            var xquery = string.Empty;

            var xParam = new SqlParameter[]{
                   new SqlParameter("@BiddingSupplierID", BiddingSupplierID)
                };

            // Grid options select the paginated procedure; without them the plain procedure runs
            // and no filter is added.
            xquery = gridOptions != null ? "Bidding.prc_GetProductsNotOfferPaginado" : "Bidding.prc_GetProductsNotOffer";

            using (_conn)
            {
                Open();

                SqlDataReader reader = null;

                SqlCommand command = new SqlCommand(xquery, _conn, null) { CommandType = CommandType.StoredProcedure };

                command.Parameters.AddRange(xParam);

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                // This read may run for up to 600 seconds.
                command.CommandTimeout = 600;

                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {

                        List = new List<T>();
                        while (reader.Read())
                        {
                            var Model = new T();
                            var BiddingProduct = new BiddingProduct<Guid>();
                            var ProductSupplierProduct = new ProductSupplierProduct<Guid>();
                            var SupplierProduct = new SupplierProduct<Guid>();
                            List<SupplierProductVariable<Guid>> ListVariables = new List<SupplierProductVariable<Guid>>();
                            var product = new Core.Domain.Product.Product<Guid>();

                            product.ProductID = reader.GetSqlGuid("ProductID");
                            product.ProductSKU = reader.GetSqlString("ProductSKU");
                            product.ProductName = reader.GetSqlString("ProductName");
                            product.ProductLookUp = reader.GetSqlString("ProductLookUp");

                            BiddingProduct.BiddingProductQuantity = reader.GetSqlInt32("BiddingProductQuantity");

                            BiddingProduct.Product = product;

                            // The supplier side gets empty strings rather than null for SKU and
                            // name.
                            SupplierProduct.SupplierProductSKU = "";
                            SupplierProduct.SupplierProductName = "";

                            // Each row builds its own copies of the variables, so changing one
                            // row's list does not affect another. For example, three category
                            // variables and five rows create fifteen SupplierProductVariable
                            // objects, three per row.
                            foreach (var variable in variablesGroup ?? new List<CountryCategoryVariable<Guid>>())
                            {
                                SupplierProductVariable<Guid> var = new SupplierProductVariable<Guid>();
                                Variable<Guid> varia = new Variable<Guid>();
                                varia.VariableAlias = variable.Variable.VariableAlias.ToString();
                                varia.VariableName = variable.Variable.VariableName.ToString();
                                varia.VariableDescription = variable.Variable.VariableDescription.ToString();
                                var.Variable = varia;
                                ListVariables.Add(var);
                            }


                            SupplierProduct.ListSupplierProductVariable = ListVariables;
                            ProductSupplierProduct.SupplierProduct = SupplierProduct;
                            Model.ProductSupplierProduct = ProductSupplierProduct;
                            Model.BiddingProduct = BiddingProduct;


                            if (gridOptions != null)
                            {
                                totalrows = (int)reader.GetSqlInt32(reader.GetOrdinal("Rows"));
                            }

                            List.Add(Model);
                        }
                    }
                }
            }

            // Without grid options the Rows column is never read, so Total is the number of rows
            // collected; four rows read give Total 4.
            if (gridOptions == null)
            {
                totalrows = List.Count;
            }

            return new GridResult<T>
            {
                Data = List,
                Total = totalrows
            };
        }
    }
}
