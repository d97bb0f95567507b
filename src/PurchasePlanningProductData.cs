/*
 * Loads and saves purchase-planning product lines in SQL Server through stored procedures of the
 * PurchasePlanning schema, plus one inline count query. The three list methods map each row by
 * column name into a T. Each T gets a Product carrying its category, product type and package unit
 * names, so the result is a flat list ready for a grid. GetList and GetListByIdOptionTwo take the
 * grid total from a Rows column returned by the paged procedures. GetListPagingQuery builds a LIKE
 * filter text from a QueryDefinition, sends it to the paged procedure and appends it to a COUNT(*)
 * query run afterwards on the same connection. QuoteIdentifier brackets each dotted part of a
 * field name before that name enters the filter text.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.PurchasePlanning;
using Galsavel.Sinapsis.Core.Domain.Product;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Infrastructure;
using System.Collections.Generic;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// The constructor passes the company ID straight to the base class, and every method here
    /// works through the inherited _conn, disposing it in a using block when the method ends.
    /// </summary>
    public class PurchasePlanningProductData<T, P> : BaseData<T, System.Guid>
        where T : PurchasePlanningProduct<System.Guid>, new()
        where P : T
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public PurchasePlanningProductData(System.Guid CompanyID)
            : base(CompanyID)
        {
        }

        /// <summary>
        /// Metodo para agregar
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override T Add(T data)
        {
            using (_conn)
            {
                // These two checks run before Open: a closed connection goes through
                // CreateConnection first, and a connection that is open at this point is closed,
                // so Open is not reached with _conn still open.
                if (_conn.State == System.Data.ConnectionState.Closed) CreateConnection();
                if (_conn.State == System.Data.ConnectionState.Open) Close();

                Open();

                SqlParameter[] _params = new SqlParameter[]
                {
                   new SqlParameter("@DataValue", data)
                 };

                // The whole entity is sent as the single input @DataValue; SqlClient infers the
                // SQL type from the runtime value, and ExecuteNonQuery throws if it has no mapping
                // for T's type.
                _params[0].Direction = System.Data.ParameterDirection.Input;

                SqlCommand cmd = new SqlCommand("PurchasePlanning.prcCreatePurchasePlanning", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_params);

                // The returned model is a new, empty T; nothing from the insert is read back into
                // it or into data.
                T model = new T();

                // One or more affected rows counts as success; zero or a negative count falls
                // through to the exception.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                }
                else
                {
                    throw new System.ApplicationException("The command for adding purchase planning doesn't work");
                }
                return model;
            }
        }

        /// <summary>
        /// Eliminar purchase planning product
        /// </summary>
        /// <param name="data"></param>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();

                // Deletes a single line by its PurchasePlanningProductID, not by the plan ID.
                SqlParameter[] _params = new SqlParameter[]
                {
                   new SqlParameter("@PurchasePlanningProductID", data.PurchasePlanningProductID)
                 };

                SqlCommand cmd = new SqlCommand("PurchasePlanning.prcPurchasePlanningProduct_DEL", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_params);

                int result = cmd.ExecuteNonQuery();
                // When no row is affected, for example because the ID does not exist,
                // ApplicationException is raised.
                if (result < 1) throw new System.ApplicationException("The command for deleting purchase planning product doesn't work");
            }

        }

        /// <summary>
        /// Metodo para actualizar
        /// </summary>
        /// <param name="data"></param>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] _params = new SqlParameter[]
                {
                 };

                SqlCommand cmd = new SqlCommand("PurchasePlanning.prcPurchasePlanning_UPD", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddRange(_params);

                int result = cmd.ExecuteNonQuery();
                // Zero or a negative affected-row count raises ApplicationException.
                if (result < 1) throw new System.ApplicationException("The command for updating purchase planning doesn't work");
            }
        }

        /// <summary>
        /// Metodo para seleccionar uno
        /// </summary>
        /// <param name="identifer"></param>
        /// <returns></returns>
        public override T Get(System.Guid identifer)
        {
            // The identifier is bound as @PurchasePlanningID for the single-plan procedure.
            SqlParameter parameter = new SqlParameter("@PurchasePlanningID", identifer);

            SqlDataReader reader = null;
            T model = new T();

            using (_conn)
            {
                Open();

                SqlCommand cmd = new SqlCommand("PurchasePlanning.prcGetPurchasePlanning", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(parameter);

                // The inner using disposes the reader and the outer one disposes _conn, including
                // on the early return from inside the loop.
                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            return model;
                        }
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Metodo para traer una lista
        /// </summary>
        /// <returns></returns>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {

            int recordCount = 0;
            // Starts empty, so when the procedure returns no rows the result has an empty Data
            // list and Total 0.
            List<T> _list = new List<T>();

            // A non-null gridOptions selects the paged procedure; null selects the full list.
            string cmdproc = (gridOptions != null) ? "PurchasePlanning.prcGetPurchasePlanningProductPaginado" : "PurchasePlanning.prcGetPurchasePlanningProductList";

            using (_conn)
            {
                Open();

                SqlCommand cmd = new SqlCommand(cmdproc, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    // The return value of AddFilter is not assigned back here, so only changes it
                    // makes to cmd itself reach the query.
                    AddFilter(gridOptions, cmd);
                }

                SqlDataReader reader = cmd.ExecuteReader();
                using (reader)
                {

                    if (reader.HasRows)
                    {
                        _list = new List<T>();
                        while (reader.Read())
                        {
                            T _entity = new T();

                            // Columns are found by name, so their order in the result set does not
                            // matter. Each listed column must be present, or GetOrdinal throws
                            // IndexOutOfRangeException, and must be non-NULL, or .Value throws
                            // SqlNullValueException.
                            _entity.PurchasePlanningProductID = reader.GetSqlGuid(reader.GetOrdinal("PurchasePlanningProductID")).Value;
                            _entity.PurchasePlanningID = reader.GetSqlGuid(reader.GetOrdinal("PurchasePlanningID")).Value;
                            _entity.ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value;
                            _entity.PurchasePlanningProductConsumption = reader.GetSqlDecimal(reader.GetOrdinal("PurchasePlanningProductConsumption")).Value;
                            _entity.PurchasePlanningProductQuantityToBuy = reader.GetSqlDecimal(reader.GetOrdinal("PurchasePlanningProductQuantityToBuy")).Value;
                            _entity.PurchasePlanningProductQuantityAvailable = reader.GetSqlDecimal(reader.GetOrdinal("PurchasePlanningProductQuantityAvailable")).Value;

                            // A new Product is built for every row and holds only name, SKU and
                            // ID; ProductID is read twice, so the line and its product carry the
                            // same key.
                            Product<System.Guid> _objectProduct = new Product<System.Guid>
                            {
                                ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value,
                                ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value,
                                ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value
                            };
                            // Category, product type and package unit are filled with their names
                            // only, taken from the joined columns of the same row.
                            Category<System.Guid> _objectCategory = new Category<System.Guid>
                            {
                                CategoryName = reader.GetSqlString(reader.GetOrdinal("CategoryName")).Value
                            };
                            ProductType<System.Guid> _objectProductType = new ProductType<System.Guid>
                            {
                                ProductTypeName = reader.GetSqlString(reader.GetOrdinal("ProductTypeName")).Value
                            };
                            PackageUnit<System.Guid> _objectPackageUnit = new PackageUnit<System.Guid>()
                            {
                                PackageUnitName = reader.GetSqlString(reader.GetOrdinal("PackageUnitName")).Value
                            };
                            _objectProduct.PackageUnit = _objectPackageUnit;
                            _objectProduct.Category = _objectCategory;
                            _objectProduct.ProductType = _objectProductType;

                            _entity.Product = _objectProduct;

                            // AlertType is copied as a plain int from the row.
                            _entity.AlertType = reader.GetSqlInt32(reader.GetOrdinal("AlertType")).Value;

                            if (gridOptions != null)
                            {
                                // Every paged row repeats the total match count in Rows, so the
                                // last row read sets Total; a 20-row page with Rows = 135 yields
                                // Total 135. Unpaged calls leave Total at 0.
                                recordCount = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            _list.Add(_entity);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = _list,
                Total = recordCount
            };
        }

        public GridResult<T> GetListByIdOptionTwo(System.Guid identifer, GridOptions gridOptions = null)
        {
            int recordCount = 0;
            List<T> _list = new List<T>();

            SqlParameter[] _params = new SqlParameter[]
            {
                new SqlParameter("@PurchasePlanningID",identifer)
            };

            using (_conn)
            {
                Open();

                string cmdproc = (gridOptions != null) ? "PurchasePlanning.prcGetPurchasePlanningProductFilterPaginado" : "PurchasePlanning.prcGetPurchasePlanningProductListFilter";

                SqlCommand cmd = new SqlCommand(cmdproc, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                    AddFilter(gridOptions, cmd);
                // The plan parameter is appended after any grid parameters; stored-procedure
                // parameters bind by name, so their order in the collection does not matter.
                cmd.Parameters.AddRange(_params);

                SqlDataReader reader = cmd.ExecuteReader();
                using (reader)
                {

                    if (reader.HasRows)
                    {
                        _list = new List<T>();
                        while (reader.Read())
                        {
                            T _entity = new T();

                            _entity.PurchasePlanningProductID = reader.GetSqlGuid(reader.GetOrdinal("PurchasePlanningProductID")).Value;
                            _entity.PurchasePlanningID = reader.GetSqlGuid(reader.GetOrdinal("PurchasePlanningID")).Value;
                            _entity.ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value;
                            _entity.PurchasePlanningProductConsumption = reader.GetSqlDecimal(reader.GetOrdinal("PurchasePlanningProductConsumption")).Value;
                            _entity.PurchasePlanningProductQuantityToBuy = reader.GetSqlDecimal(reader.GetOrdinal("PurchasePlanningProductQuantityToBuy")).Value;
                            _entity.PurchasePlanningProductQuantityAvailable = reader.GetSqlDecimal(reader.GetOrdinal("PurchasePlanningProductQuantityAvailable")).Value;

                            Product<System.Guid> _objectProduct = new Product<System.Guid>
                            {
                                ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value,
                                ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value,
                                ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value
                            };
                            Category<System.Guid> _objectCategory = new Category<System.Guid>
                            {
                                CategoryName = reader.GetSqlString(reader.GetOrdinal("CategoryName")).Value
                            };
                            ProductType<System.Guid> _objectProductType = new ProductType<System.Guid>
                            {
                                ProductTypeName = reader.GetSqlString(reader.GetOrdinal("ProductTypeName")).Value
                            };
                            PackageUnit<System.Guid> _objectPackageUnit = new PackageUnit<System.Guid>()
                            {
                                PackageUnitName = reader.GetSqlString(reader.GetOrdinal("PackageUnitName")).Value
                            };
                            _objectProduct.PackageUnit = _objectPackageUnit;
                            _objectProduct.Category = _objectCategory;
                            _objectProduct.ProductType = _objectProductType;

                            _entity.Product = _objectProduct;

                            _entity.AlertType = reader.GetSqlInt32(reader.GetOrdinal("AlertType")).Value;

                            if (gridOptions != null)
                            {
                                // As in GetList, Total takes the Rows value of the last row read
                                // and stays 0 when gridOptions is null.
                                recordCount = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }

                            _list.Add(_entity);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = _list,
                Total = recordCount
            };
        }

        #region Query
        /// <summary>
        /// Metodo paginado para traer una lista
        /// </summary>
        /// <param name="gridOptions"></param>
        /// <returns></returns>
        public GridResult<T> GetListPagingQuery(QueryDefinition definition,GridOptions gridOptions = null)
        {
            // recordCount gets its value only from the count query at the end, which runs on both
            // the paged and the unpaged path.
            int recordCount;
            List<T> _list = new List<T>();

            #region Query
            // The loop turns the query items into one WHERE clause joined by AND. The counter
            // marks the first item, which adds Where, and the last, which adds no trailing AND.
            // Items Name = ab and SKU = c give " Where [Name] like '%ab%' AND [SKU] like '%c%' ".
            // With no items the text stays empty and no WHERE clause is added.
            string filtro = "";

            int filasresultado = 1;
            foreach (var item in definition.QueryData)
            {
                if (filasresultado == 1)
                {
                    filtro = " Where ";
                }
                // Single quotes are doubled so a value such as it's stays inside the SQL string
                // literal. A null value concatenates as nothing, giving like '%%', which matches
                // every non-NULL value.
                string value = (item.Value == null) ? null : item.Value.Replace("'", "''");
                // The field name passes through QuoteIdentifier, so Product.ProductName becomes
                // [Product].[ProductName].
                string field = QuoteIdentifier(item.Field);
                if (filasresultado == definition.QueryData.Count)
                {
                    filtro = filtro + field + " like '%" + value + "%' ";
                }
                else
                {
                    filtro = filtro + field + " like '%" + value + "%' AND ";
                }
                filasresultado = filasresultado + 1;
            }

            // The finished filter text is sent to the procedure as @filters.
            SqlParameter[] _params = new SqlParameter[]
                 {
                     new SqlParameter("@filters",filtro)
                 };
            #endregion

            // A non-null gridOptions picks the paged products procedure; null picks the plain list
            // procedure.
            string cmdproc = (gridOptions != null) ? "PurchasePlanning.prcGetPurchasePlanningProductsPaginado" : "PurchasePlanning.prcGetPurchasePlanningProductList";

            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(cmdproc, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    AddFilter(gridOptions, cmd);
                    // @filters and the grid parameters are added only on the paged path, so the
                    // unpaged procedure is called with no parameters.
                    cmd.Parameters.AddRange(_params);
                }

                SqlDataReader reader = cmd.ExecuteReader();
                using (reader)
                {

                    if (reader.HasRows)
                    {
                        // Unlike GetList, this loop reads no Rows column, because Total comes from
                        // the separate count query below.
                        while (reader.Read())
                        {
                            T _entity = new T();

                            _entity.PurchasePlanningProductID = reader.GetSqlGuid(reader.GetOrdinal("PurchasePlanningProductID")).Value;
                            _entity.PurchasePlanningID = reader.GetSqlGuid(reader.GetOrdinal("PurchasePlanningID")).Value;
                            _entity.ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value;
                            _entity.PurchasePlanningProductConsumption = reader.GetSqlDecimal(reader.GetOrdinal("PurchasePlanningProductConsumption")).Value;
                            _entity.PurchasePlanningProductQuantityToBuy = reader.GetSqlDecimal(reader.GetOrdinal("PurchasePlanningProductQuantityToBuy")).Value;
                            _entity.PurchasePlanningProductQuantityAvailable = reader.GetSqlDecimal(reader.GetOrdinal("PurchasePlanningProductQuantityAvailable")).Value;

                            Product<System.Guid> _objectProduct = new Product<System.Guid>
                            {
                                ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value,
                                ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value,
                                ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value
                            };
                            Category<System.Guid> _objectCategory = new Category<System.Guid>
                            {
                                CategoryName = reader.GetSqlString(reader.GetOrdinal("CategoryName")).Value
                            };
                            ProductType<System.Guid> _objectProductType = new ProductType<System.Guid>
                            {
                                ProductTypeName = reader.GetSqlString(reader.GetOrdinal("ProductTypeName")).Value
                            };
                            PackageUnit<System.Guid> _objectPackageUnit = new PackageUnit<System.Guid>
                            {
                                PackageUnitName = reader.GetSqlString(reader.GetOrdinal("PackageUnitname")).Value
                            };

                            _objectProduct.PackageUnit = _objectPackageUnit;
                            _objectProduct.Category = _objectCategory;
                            _objectProduct.ProductType = _objectProductType;

                            _entity.Product = _objectProduct;

                            _entity.AlertType = reader.GetSqlInt32(reader.GetOrdinal("AlertType")).Value;

                            _list.Add(_entity);
                        }
                    }
                }

                #region contar open rows
                //contar rows
                string rows = "Select COUNT(*) from [PurchasePlanning].[PurchasePlanningProduct] " +
                " INNER JOIN PRODUCT.Product Product ON Product.ProductID = PurchasePlanningProduct.ProductID " +
                 "INNER JOIN IFF.Category Category ON Category.CategoryID = Product.CategoryID " +
                  "INNER JOIN IFF.ProductType ProductType ON ProductType.ProductTypeID = Product.ProductTypeID " +
                   "INNER JOIN IFF.PackageUnit PackageUnit ON PackageUnit.PackageUnitID = Product.PackageUnitID" + filtro;

                // The count joins the same tables as the product lookups and appends filtro, so
                // field names in the query items must use these table names or aliases. With no
                // items it counts every purchase-planning product that has all four joins.
                SqlCommand cmd2 = new SqlCommand(rows, _conn) { CommandType = CommandType.Text };
                // Runs only after the reader's using block has closed it, since one connection
                // serves a single open reader unless multiple active result sets are enabled.
                // COUNT(*) returns int, so the cast from the object returned by ExecuteScalar
                // holds.
                recordCount = (int)cmd2.ExecuteScalar();
                #endregion
            }

            return new GridResult<T>
            {
                Data = _list,
                Total = recordCount
            };
        }

        /// <summary>
        /// Delimita cada parte de un nombre de columna (p. ej. Tabla.Columna) entre corchetes
        /// </summary>
        private static string QuoteIdentifier(string field)
        {
            // The name is split on every dot, and each part is quoted on its own.
            string[] parts = (field ?? string.Empty).Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                // Whitespace around a part is trimmed, so " Product . Name " becomes
                // [Product].[Name].
                string part = parts[i].Trim();
                // A part already in brackets is unwrapped and its doubled ]] turned back into ]
                // first, so quoting is not applied twice. For example [a]]b] becomes a]b, then
                // [a]]b] again.
                if (part.Length > 1 && part[0] == '[' && part[part.Length - 1] == ']')
                {
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                }
                // Each remaining ] is doubled so it cannot close the bracketed name early; x]y
                // becomes [x]]y].
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }
        #endregion
    }
}
