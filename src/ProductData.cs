/*
 * Maps product records between the generic domain types and SQL Server stored procedures, with one
 * procedure call per method. Each method opens the inherited connection inside a using block and
 * sends its values as SqlParameters. Write methods check the affected-row count. Read methods copy
 * each reader row into a new T created with Activator. Get fills related lookups through the
 * helper data objects in the fields, while the list methods fill only name or ID fields on new
 * stub objects. When GridOptions is given, list methods call the paged procedure variant and take
 * the total from its Rows column.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer 
{
    /// <summary>
    /// T is the product type that methods return, and the other five type arguments set the lookup
    /// types for the helper data objects. Reads still cast those lookups to their Guid-keyed base
    /// types before assigning them to the product.
    /// </summary>
    public class ProductData<T, PT, PU, TST, M, Cat> : Galsavel.Sinapsis.Core.Data.BaseData<T, System.Guid>
        where T : Product<Guid>
        where PT : ProductType<Guid>
        where PU : PackageUnit<Guid>
        where TST : TypeSaleTax<Guid>
        where M : Manufacturer<Guid>
        where Cat : Category<Guid>, new()
    {   
        //Objetos Necesarios
        private ProductTypeData< PT > _ProductType = new ProductTypeData<PT>();
        /// <summary>
        /// Together with _ProductType above, these helpers are used only by Get, which calls each
        /// one's Get to load the full related record for a product row.
        /// </summary>
        private PackageUnitData<PU> _PackageUnit = new PackageUnitData<PU>();
        private TypeSaleTaxData<TST> _TypeSaleTax = new TypeSaleTaxData<TST>();
        private ManufacturerData<M> _Manufacturer = new ManufacturerData<M>();
        private CategoryData<Cat> _Category = new CategoryData<Cat>();

        /// <summary>
        /// Passes the company ID through to the base data class; every helper above is created with
        /// its own parameterless constructor.
        /// </summary>
        public ProductData(Guid CompanyID) : base (CompanyID) { }

        /// <summary>
        /// Inserts a product through Product.prcProduct_ADD and returns a new T that carries only
        /// the product ID from the output parameter, not a copy of the other fields.
        /// </summary>
        public override T Add(T data)
        {
            // The using block disposes the shared _conn field when the method exits, including
            // when an exception is thrown.
            using (_conn)
            {
                Open();
                // ProductType, PackageUnit, TypeSaleTax, Manufacturer and Category must all be
                // non-null here, because their ID properties are read while the array is built.
                // VariablesOfProduct goes to the procedure as a JSON string made by Newtonsoft.
                SqlParameter[] sqlParameters = new SqlParameter[] {
                    new SqlParameter("@ProductID", data.ProductID),
                    new SqlParameter("@ProductSKU", data.ProductSKU),
                    new SqlParameter("@ProductName", data.ProductName),
                    new SqlParameter("@ProductLookUp", data.ProductLookUp),
                    new SqlParameter("@ProductTypeID", data.ProductType.ProductTypeID),
                    new SqlParameter("@PackageUnitID", data.PackageUnit.PackageUnitID),
                    new SqlParameter("@TypeSaleTaxID", data.TypeSaleTax.TypeSaleTaxID),
                    new SqlParameter("@ProductPriceControl", data.ProductPriceControl),
                    new SqlParameter("@ManufacturerID", data.Manufacturer.ManufacturerID),
                    new SqlParameter("@ProductState", data.ProductState),
                    new SqlParameter("@CategoryID", data.Category.CategoryID),
                    new SqlParameter("@LastPrice", data.LastPrice),                    
                    new SqlParameter("@LastQuantity", data.LastQuantity),
                    new SqlParameter("@VariablesOfProduct",Newtonsoft.Json.JsonConvert.SerializeObject(data.VariablesOfProduct))
                };
                // Index 0 is @ProductID, made InputOutput so that the procedure can write back the
                // ID it stores, which is then read back after execution.
                sqlParameters[0].Direction = ParameterDirection.InputOutput;
                // Index 11 is @LastPrice, sent as Currency (SQL money). Reordering the array above
                // would move this type onto the wrong parameter.
                sqlParameters[11].DbType = DbType.Currency;
                SqlCommand cmd = new SqlCommand("Product.prcProduct_ADD", _conn, null);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParameters);

                // If no rows are reported affected, the caller gets this fresh instance with its
                // ID left as the constructor set it, and no exception is raised.
                var result = Activator.CreateInstance<T>();

                // ExecuteNonQuery returns -1 when the procedure suppresses row counts. In that
                // case the output ID is not read.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    result.ProductID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                return result;
            }
        }

        /// <summary>
        /// Deletes by ProductID alone; every other field of data is ignored.
        /// </summary>
        public override void Delete(T data)
        {
            using( _conn)
            {
                Open();
                SqlParameter[] sqlParameters = new SqlParameter[]
                {
                    new SqlParameter("@ProductID", data.ProductID)
                };

                SqlCommand cmd = new SqlCommand("Product.prcProduct_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParameters);
                int rowsAffected = cmd.ExecuteNonQuery();

                // A count of zero, or -1 when row counting is suppressed, is reported as an
                // ApplicationException.
                if (rowsAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            try
            {

                using (_conn)
                {
                    Open();
                    SqlParameter[] sqlParameters = new SqlParameter[] {
                    new SqlParameter("@ProductID", data.ProductID),
                    new SqlParameter("@ProductSKU",data.ProductSKU),
                    new SqlParameter("@ProductName",data.ProductName),
                    new SqlParameter("@ProductLookUp",data.ProductLookUp),
                    new SqlParameter("@ProductTypeID",data.ProductType.ProductTypeID),
                    new SqlParameter("@PackageUnitID", data.PackageUnit.PackageUnitID),
                    new SqlParameter("@TypeSaleTaxID", data.TypeSaleTax.TypeSaleTaxID),
                    new SqlParameter("@ProductPriceControl", data.ProductPriceControl),
                    new SqlParameter("@ManufacturerID", data.Manufacturer.ManufacturerID),
                    new SqlParameter("@ProductState", data.ProductState),
                    new SqlParameter("@CategoryID", data.Category.CategoryID),
                    new SqlParameter("@LastPrice", data.LastPrice),
                    new SqlParameter("@LastQuantity",data.LastQuantity),
                    new SqlParameter("@VariablesOfProduct",Newtonsoft.Json.JsonConvert.SerializeObject(data.VariablesOfProduct)) };

                    // Index 11 is @LastPrice again, so the money type must follow that position in
                    // the array.
                    sqlParameters[11].DbType = DbType.Currency;
                    SqlCommand cmd = new SqlCommand("[PRODUCT].[prcProduct_UPD]", _conn, null);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddRange(sqlParameters);
                    int rowsAffected = cmd.ExecuteNonQuery();

                    // This ApplicationException is not a SqlException, so the catch below lets it
                    // pass through unchanged to the caller.
                    if (rowsAffected < 1)
                        throw new ApplicationException("The command of add contract doesn't work");
                }
            }
            catch (SqlException ex)
            {
                // Database errors are rewrapped with the original SqlException kept as the inner
                // exception.
                throw new ApplicationException("Error in Database", ex);
            }
        }

        /// <summary>
        /// Loads one product by ID and resolves its lookups through the helper data objects, so one
        /// call can issue several further queries.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter sqlParameters = new SqlParameter("@ProductID", identifer);
            SqlDataReader rdr = null;
            // With no matching row, the caller gets this empty instance rather than null.
            var result = Activator.CreateInstance<T>();
            using ( _conn)
            {
                Open();
                SqlCommand Comand = new SqlCommand("Product.prcGetProduct", _conn, null);
                Comand.CommandType = CommandType.StoredProcedure;
                Comand.Parameters.Add(sqlParameters);

                rdr = Comand.ExecuteReader();

                using (rdr)
                {
                    // Only the first row is used, because the loop body returns on its first pass.
                    if (rdr.HasRows )
                    {
                        while (rdr.Read())
                        {
                            var category = new Category<Guid>();
                            string clookup = string.Empty;
                            // Column 3 (lookup text) may be NULL and then becomes an empty string.
                            // Calling .Value on a null SqlString would throw
                            // SqlNullValueException.
                            if (!rdr.IsDBNull(3))
                                clookup = rdr.GetSqlString(3).Value;

                            // Column 10 (category ID) may be NULL. The category then stays a new
                            // empty Category rather than null.
                            if (!rdr.IsDBNull(10))
                                category = (Category<Guid>)_Category.Get(rdr.GetSqlGuid(10).Value);
                            
                            // Columns are read by position: 0 ID, 1 SKU, 2 name, 4 type, 5 package
                            // unit, 6 sale tax, 7 price control, 8 manufacturer, 9 state, 11 last
                            // price, 12 last quantity. Apart from columns 3 and 10, a NULL in any
                            // of these makes .Value throw.
                            result.ProductID = rdr.GetSqlGuid(0).Value;
                            result.ProductSKU = rdr.GetSqlString(1).Value;
                            result.ProductName = rdr.GetSqlString(2).Value;
                            result.ProductLookUp = clookup;
                            result.ProductType = (ProductType<Guid>)_ProductType.Get(rdr.GetSqlGuid(4).Value);
                            // After each helper's Get, CreateConnection is called on that same
                            // helper before the next lookup; the category helper above is not
                            // followed by this call.
                            _ProductType.CreateConnection();
                            result.PackageUnit = (PackageUnit<Guid>)_PackageUnit.Get(rdr.GetSqlGuid(5).Value);
                            _PackageUnit.CreateConnection();
                            result.TypeSaleTax = (TypeSaleTax<Guid>)_TypeSaleTax.Get(rdr.GetSqlGuid(6).Value);
                            _TypeSaleTax.CreateConnection();
                            result.ProductPriceControl = rdr.GetSqlBoolean(7).Value;
                            result.Manufacturer = (Manufacturer<Guid>)_Manufacturer.Get(rdr.GetSqlGuid(8).Value);
                            _Manufacturer.CreateConnection();
                            result.ProductState = rdr.GetSqlBoolean(9).Value;
                            result.Category = category;
                            result.LastPrice = rdr.GetSqlMoney(11).Value;
                            result.LastQuantity = rdr.GetSqlInt32(12).Value;
                            // Returning from inside the using blocks still disposes the reader and
                            // the connection.
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Lists products with lookups filled by name only. Lookup IDs and LastPrice/LastQuantity
        /// are not set on the returned items.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var result = new List<T>();
            var count = 0;
            // A null gridOptions selects the unpaged list procedure and leaves Total at 0.
            string prcName = gridOptions != null ? "Product.prcGetProductPaginado" : "Product.prcGetProductList_2";
            using (_conn)
            {
                Open();
                SqlCommand Comand = new SqlCommand(prcName, _conn);
                Comand.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    // AddFilter returns the command to use, and that return value replaces Comand.
                    Comand = AddFilter(gridOptions, Comand);
                }

                SqlDataReader rdr = Comand.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            var item = Activator.CreateInstance<T>();
                            var clookup = string.Empty;
                            var PT = new ProductType<Guid>();
                            var PU = new PackageUnit<Guid>();
                            var TST = new TypeSaleTax<Guid>();
                            var M = new Manufacturer<Guid>();
                            var C = new Category<Guid>();
                            // Only ProductLookUp is checked for NULL in this method; each other
                            // column read with .Value throws if it is NULL.
                            if(!rdr.IsDBNull(rdr.GetOrdinal("ProductLookUp")))
                                clookup = rdr.GetSqlString(rdr.GetOrdinal("ProductLookUp")).Value;                            

                            item.ProductID = rdr.GetSqlGuid(rdr.GetOrdinal("ProductID")).Value;
                            item.ProductSKU = rdr.GetSqlString(rdr.GetOrdinal("ProductSKU")).Value;
                            item.ProductName = rdr.GetSqlString(rdr.GetOrdinal("ProductName")).Value;
                            item.ProductLookUp = clookup;                           
                            // Each row gets its own new lookup objects, so items never share
                            // ProductType or other lookup instances.
                            PT.ProductTypeName = rdr.GetSqlString(rdr.GetOrdinal("ProductTypeName")).Value;
                            item.ProductType = PT;
                            PU.PackageUnitName = rdr.GetSqlString(rdr.GetOrdinal("PackageUnitname")).Value;
                            item.PackageUnit = PU;
                            TST.TypeSaleTaxName = rdr.GetSqlString(rdr.GetOrdinal("TypeSaleTaxName")).Value;
                            item.TypeSaleTax = TST;
                            item.ProductPriceControl = rdr.GetSqlBoolean(rdr.GetOrdinal("ProductPriceControl")).Value;
                            M.ManufacturerName = rdr.GetSqlString(rdr.GetOrdinal("ManufacturerName")).Value;
                            item.Manufacturer = M;
                            item.ProductState = rdr.GetSqlBoolean(rdr.GetOrdinal("ProductState")).Value;
                            C.CategoryName = rdr.GetSqlString(rdr.GetOrdinal("CategoryName")).Value;
                            item.Category = C;

                            if (gridOptions != null)
                            {
                                // Rows is read on every row and the last value read is kept. For
                                // example, a page of 10 from 57 matches gives Total 57, provided
                                // each row carries that same Rows value.
                                count = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }

                            result.Add(item);
                        }
                    }
                }
            }
            // With no rows, Data is an empty list and Total is 0.
            return new GridResult<T>()
            {
                Data = result,
                Total = count
            };
        }

        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            int count = 0;
            List<T> result = new List<T>();
            SqlParameter[] sqlParameters = new SqlParameter[]
            {
                new SqlParameter("@ProductTypeID",identifer)
            };
            string prcName = gridOptions != null ? "Product.prcGetProductListByProductTypePaginado" : "Product.prcGetProductListByProductType";
            using (_conn)
            {
                Open();
                SqlCommand Comand = new SqlCommand(prcName, _conn);
                Comand.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    Comand = AddFilter(gridOptions, Comand);
                }

                // The type ID parameter is added after AddFilter has returned its command, so it
                // lands on the command that runs.
                Comand.Parameters.AddRange(sqlParameters);
                SqlDataReader rdr = Comand.ExecuteReader();
                using ( rdr)
                {
                    if (rdr.HasRows)
                    {
                        // The list from the declaration is replaced here, so either way an empty
                        // list is returned when there are no rows.
                        result = new List<T>();
                        
                        while (rdr.Read())
                        {
                            T Item = Activator.CreateInstance<T>();
                            string clookup = string.Empty;
                            TypeSaleTax<Guid> typesaletax = new TypeSaleTax<Guid>();
                            Category<Guid> category = new Category<Guid>();
                            ProductType<Guid> productType = new ProductType<Guid>();
                            PackageUnit<Guid> packageUnit = new PackageUnit<Guid>();
                            Manufacturer<Guid> manufacturer = new Manufacturer<Guid>();
                            if (!rdr.IsDBNull(rdr.GetOrdinal("ProductLookUp")))
                                clookup = rdr.GetSqlString(rdr.GetOrdinal("ProductLookUp")).Value;

                            // Unlike GetList, CategoryName may be NULL here and then stays unset
                            // on the new Category.
                            if (!rdr.IsDBNull(rdr.GetOrdinal("CategoryName")))
                                category.CategoryName = rdr.GetSqlString(rdr.GetOrdinal("CategoryName")).Value;
                            
                            Item.ProductID = rdr.GetSqlGuid(rdr.GetOrdinal("ProductID")).Value;
                            Item.ProductSKU = rdr.GetSqlString(rdr.GetOrdinal("ProductSKU")).Value;
                            Item.ProductName = rdr.GetSqlString(rdr.GetOrdinal("ProductName")).Value;
                            Item.ProductLookUp = clookup;

                            productType.ProductTypeName = rdr.GetSqlString(rdr.GetOrdinal("ProductTypeName")).Value;
                            Item.ProductType = productType;
                            packageUnit.PackageUnitName = rdr.GetSqlString(rdr.GetOrdinal("PackageUnitname")).Value;
                            Item.PackageUnit = packageUnit;
                            // TypeSaleTax is left as an empty object because this result set is
                            // not read for a tax name.
                            Item.TypeSaleTax = typesaletax;
                            Item.ProductPriceControl = rdr.GetSqlBoolean(rdr.GetOrdinal("ProductPriceControl")).Value;
                            manufacturer.ManufacturerName = rdr.GetSqlString(rdr.GetOrdinal("ManufacturerName")).Value;
                            Item.Manufacturer = manufacturer;
                            Item.ProductState = rdr.GetSqlBoolean(rdr.GetOrdinal("ProductState")).Value;
                            Item.Category = category;

                            if (gridOptions != null)
                            {
                                // Total follows the same last-row rule as GetList and stays 0
                                // without gridOptions.
                                count = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            result.Add(Item);
                        }
                    }
                }
            }
            return new GridResult<T>()
            {
                Data = result,
                Total = count
            };
        }

        /// <summary>
        /// Sends each XML element as a string, with the same Token, to one of two import
        /// procedures, one call per element on the same open connection.
        /// </summary>
        public void CargueArchivo(List<System.Xml.Linq.XElement> xmlElements, Guid Token)
        {
            using (_conn)
            {
                Open();
                var rowsAffected = 0;
                string Procedure = string.Empty;

                foreach (var item in xmlElements)
                {
                    SqlParameter[] sqlParameters = new SqlParameter[] {
                        new SqlParameter("@xmlElements", item.ToString()),
                        new SqlParameter("@Token", Token)
                    };
                    // Elements named ProductUpdate go to the update-import procedure, and any
                    // other element name goes to the insert-import procedure.
                    if (item.Name == "ProductUpdate")
                    {
                        Procedure = "PRODUCT.prcProduct_INSXMLUpdate";
                    }
                    else
                    {
                        Procedure = "PRODUCT.prcProduct_INSXML";
                    }
                    SqlCommand cmd = new SqlCommand(Procedure, _conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddRange(sqlParameters);
                    // rowsAffected is overwritten on each pass, so the check below sees only the
                    // count from the last element.
                    rowsAffected = cmd.ExecuteNonQuery();
                }

                // Example: elements returning 3, 2 then 0 rows throw, while 0, 0 then 1 pass. An
                // empty list makes no calls and throws, since the count stays at 0.
                if (rowsAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// This procedure return the products for bidding closeout
        /// </summary>
        /// <param name="identifer">This parameter is the biddingID</param>
        public GridResult<T> GetListByIdOptionOne(Guid identifer, GridOptions gridOptions = null)
        {
            // Returns only ID, name, SKU and manufacturer ID per product, plus the Rows total when
            // paged.
            int count = 0;
            List<T> result = new List<T>();
            SqlParameter[] sqlParameters = new SqlParameter[]
            {
                new SqlParameter("@BiddingID",identifer)
            };
            string prcName = gridOptions != null ? "bidding.prcGetProductsByCategoryPaginado" : "bidding.prcGetProductsByCategory";
            using (_conn)
            {
                Open();
                SqlCommand Comand = new SqlCommand(prcName, _conn);
                Comand.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    Comand = AddFilter(gridOptions, Comand);
                }

                // @BiddingID is added after AddFilter, on the command AddFilter returned.
                Comand.Parameters.AddRange(sqlParameters);
                SqlDataReader rdr = Comand.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        result = new List<T>();
                        
                        while (rdr.Read())
                        {
                            Manufacturer<Guid> manufacturer = new Manufacturer<Guid>();
                            T Item = Activator.CreateInstance<T>();
                            Item.ProductID = rdr.GetSqlGuid(rdr.GetOrdinal("ProductID")).Value;
                            Item.ProductName = rdr.GetSqlString(rdr.GetOrdinal("ProductName")).Value;
                            Item.ProductSKU = rdr.GetSqlString(rdr.GetOrdinal("ProductSKU")).Value;
                            // A NULL ManufacturerID leaves a Manufacturer object with its ID unset
                            // rather than a null Manufacturer.
                            if (!rdr.IsDBNull(rdr.GetOrdinal("ManufacturerID")))
                                manufacturer.ManufacturerID = rdr.GetSqlGuid(rdr.GetOrdinal("ManufacturerID")).Value;
                            Item.Manufacturer = manufacturer;
                            if (gridOptions != null)
                            {
                                count = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            result.Add(Item);
                        }
                    }
                }
            }
            return new GridResult<T>()
            {
                Data = result,
                Total = count
            };
        }

        /// <summary>
        /// This procedure get the products with some SQL relative to other tables
        /// </summary>
        /// <param name="identifer">this parameter is the BiddingWorkDataUserID</param>
        /// <param name="identifer2">this parameter is the ProductSKU</param>
        public GridResult<T> GetListByOtherValues(Guid identifer,Guid identifer3 = new Guid(), string identifer2 = null, GridOptions gridOptions = null)
        {
            int count = 0;
            List<T> result = new List<T>();
            SqlParameter[] sqlParameters = new SqlParameter[]
            {
                new SqlParameter("@BiddingWorkDataUserID",identifer)
            };
            SqlParameter[] sqlParameters2 = new SqlParameter[]
            {
                new SqlParameter("@ProductSKU",identifer2)
            };
            string prcName = string.Empty;
            // SKU mode applies only when identifer2 has text and both Guid arguments are
            // Guid.Empty. For example, Empty, Empty, "X1" searches by SKU, while any non-empty
            // identifer or identifer3 selects the bidding procedures. identifer3 only affects this
            // choice and is never sent as a parameter.
            if (!string.IsNullOrEmpty(identifer2) && Guid.Empty == identifer && Guid.Empty == identifer3)
            {
                prcName = gridOptions != null ? "Product.prcGetProductsBySKUPaginado" : "Product.prcGetProductsBySKU";
            }
            else
            {
                prcName = gridOptions != null ? "Bidding.prcGetProductsforBiddingCreatePaginado" : "Bidding.prcGetProductsforBiddingCreate";
            }
            
            using (_conn)
            {
                Open();
                SqlCommand Comand = new SqlCommand(prcName, _conn);
                Comand.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    Comand = AddFilter(gridOptions, Comand);
                }

                // This repeats the mode test from above, so exactly one of the two parameter
                // arrays is attached to the command.
                if (!string.IsNullOrEmpty(identifer2) && Guid.Empty == identifer && Guid.Empty == identifer3)
                {
                    Comand.Parameters.AddRange(sqlParameters2);
                }
                else
                {
                    Comand.Parameters.AddRange(sqlParameters);
                }
                // The timeout is raised to 600 seconds for this query only; the other methods keep
                // the command default.
                Comand.CommandTimeout = 600;
                SqlDataReader rdr = Comand.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            T Item = Activator.CreateInstance<T>();
                            Manufacturer<Guid> manufacturer = new Manufacturer<Guid>();
                            // SKU mode fills only name and ID and never reads Rows, so Total stays
                            // 0 here even when gridOptions is given.
                            if (!string.IsNullOrEmpty(identifer2) && Guid.Empty == identifer && Guid.Empty == identifer3)
                            {
                                Item.ProductName = rdr.GetSqlString(rdr.GetOrdinal("ProductName")).Value;
                                Item.ProductID = rdr.GetSqlGuid(rdr.GetOrdinal("ProductID")).Value;
                                result.Add(Item);
                            }
                            else
                            {
                                Item.ProductID = rdr.GetSqlGuid(rdr.GetOrdinal("ProductID")).Value;
                                Item.ProductName = rdr.GetSqlString(rdr.GetOrdinal("ProductName")).Value;
                                Item.ProductSKU = rdr.GetSqlString(rdr.GetOrdinal("ProductSKU")).Value;
                                // In bidding mode a NULL ManufacturerID leaves the manufacturer ID
                                // unset, as in GetListByIdOptionOne.
                                if (!rdr.IsDBNull(rdr.GetOrdinal("ManufacturerID")))
                                    manufacturer.ManufacturerID = rdr.GetSqlGuid(rdr.GetOrdinal("ManufacturerID")).Value;
                                Item.Manufacturer = manufacturer;
                                if (gridOptions != null)
                                {
                                    count = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                                }
                                result.Add(Item);
                            }
                        }
                    }
                }
            }
            return new GridResult<T>()
            {
                Data = result,
                Total = count
            };
        }

        /// <summary>
        /// This procedure insert the products with all the field.
        /// </summary>
        public void CreateMasive(Product<Guid> data)
        {
            // The bulk insert sends lookup names instead of IDs, plus LastSupplier.
            using (_conn)
            {
                Open();
                // As in Add, every lookup object on data must be non-null because its name
                // property is read here.
                SqlParameter[] sqlParameters = new SqlParameter[] {
                    new SqlParameter("@ProductID", data.ProductID),
                    new SqlParameter("@ProductSKU", data.ProductSKU),
                    new SqlParameter("@ProductName", data.ProductName),
                    new SqlParameter("@ProductLookUp", data.ProductLookUp),
                    new SqlParameter("@ProductTypeName", data.ProductType.ProductTypeName),
                    new SqlParameter("@PackageUnitName", data.PackageUnit.PackageUnitName),
                    new SqlParameter("@TypeSaleTaxName", data.TypeSaleTax.TypeSaleTaxName),
                    new SqlParameter("@ProductPriceControl", data.ProductPriceControl),
                    new SqlParameter("@ManufacturerName", data.Manufacturer.ManufacturerName),
                    new SqlParameter("@ProductState", data.ProductState),
                    new SqlParameter("@CategoryName", data.Category.CategoryName),
                    new SqlParameter("@LastPrice", data.LastPrice),
                    new SqlParameter("@LastQuantity", data.LastQuantity),
                    new SqlParameter("@LastSupplier", data.LastSupplier),
                    new SqlParameter("@VariablesOfProduct",Newtonsoft.Json.JsonConvert.SerializeObject(data.VariablesOfProduct))
                };
                // Index 0 is @ProductID as InputOutput and index 11 is @LastPrice as Currency, the
                // same positions as in Add.
                sqlParameters[0].Direction = ParameterDirection.InputOutput;
                sqlParameters[11].DbType = DbType.Currency;
                SqlCommand cmd = new SqlCommand("Product.prcProduct_ADD_Masive", _conn, null);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParameters);

                var result = Activator.CreateInstance<T>();

                // The product ID returned by the procedure is parsed, but it is not handed back to
                // the caller, since this method returns void.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    result.ProductID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    // Unlike Add, zero affected rows here raise an exception.
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        /// <summary>
        /// Sends only SKU, name and state, so this update carries no product ID.
        /// </summary>
        public void UpdateMasive(Product<Guid> product)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] sqlParameters = new SqlParameter[] {
                    new SqlParameter("@ProductSKU",product.ProductSKU),
                    new SqlParameter("@ProductName",product.ProductName),
                    new SqlParameter("@ProductState", product.ProductState),
                };

                SqlCommand cmd = new SqlCommand("[PRODUCT].[prcProduct_UPD_Masive]", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParameters);
                int rowsAffected = cmd.ExecuteNonQuery();

                // Zero affected rows, or -1 when counting is suppressed, raise an
                // ApplicationException.
                if (rowsAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");           

            }
        }

        /// <summary>
        /// Updates only the last supplier, price, quantity and brand fields for the product with
        /// the given ID.
        /// </summary>
        public void UpdateLastInfo(T data)
        {
            var clastbrand = "";
            // A null LastBrand becomes an empty string, because ADO.NET treats a parameter whose
            // value is null as having no value.
            if (data.LastBrand!=null)
            {
                clastbrand = data.LastBrand;
            }

            using (_conn)
            {
                Open();
                SqlParameter[] sqlParameters = new SqlParameter[] {
                    new SqlParameter("@ProductID", data.ProductID),
                    new SqlParameter("@LastSupplier",data.LastSupplier),
                    new SqlParameter("@LastPrice",data.LastPrice),
                    new SqlParameter("@LastQuantity", data.LastQuantity),
                    new SqlParameter("@LastBrand",clastbrand), };

                // Index 2 is @LastPrice, so it gets the Currency type as in the other writes.
                sqlParameters[2].DbType = DbType.Currency;
                SqlCommand cmd = new SqlCommand("[PRODUCT].[prcProduct_UPD_LastInfo]", _conn, null);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(sqlParameters);
                int rowsAffected = cmd.ExecuteNonQuery();

                // Zero affected rows, for example an unknown ProductID, raise an
                // ApplicationException after the update has run.
                if (rowsAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }
    }
}
