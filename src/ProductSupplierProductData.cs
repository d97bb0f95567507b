/*
 * Reads and writes records linking a product, a supplier product and a product quality through SQL
 * Server stored procedures. Each method opens the inherited _conn with base.Open inside a using
 * block that disposes it, runs one command, and maps the output parameter or the rows onto a newly
 * created T. Add, Delete and Get call procedures in the IFF schema, while Update and GetList call
 * the Product schema. The write methods treat fewer than one affected row as a failure and throw
 * ApplicationException.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class ProductSupplierProductData<T> : BaseData<T, Guid> where T : ProductSupplierProduct<Guid>
    {
        public ProductSupplierProductData(Guid CompanyID) : base(CompanyID)
        {
        }

        public override T Add(T data)
        {
            using (_conn)
            {
                base.Open();
                // data.Product, SupplierProduct and ProductQuality must be non-null, or building
                // this array throws NullReferenceException before anything is sent.
                var objParameters = new SqlParameter[]
                {
                    new SqlParameter("@ProductSupplierProductID",data.ProductSupplierProductID),
                    new SqlParameter("@ProductID",data.Product.ProductID),
                    new SqlParameter("@SupplierProductID",data.SupplierProduct.SupplierProductID),
                    new SqlParameter("@ProductQualityID",data.ProductQuality.ProductQualityID),
                    new SqlParameter("@Price",data.Price)
                };
                // The id parameter is InputOutput so the procedure can hand back the stored key,
                // while the caller's id is still sent as its input value.
                objParameters[0].Direction = ParameterDirection.InputOutput;
                var cmd = new SqlCommand("IFF.prcProductSupplierProduct_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(objParameters);
                // The returned entity is a new instance, not data: only its id is filled, and
                // every other property keeps its default.
                T entity = Activator.CreateInstance<T>();
                // ExecuteNonQuery returns the rows affected, and both 0 and -1 (reported when the
                // procedure suppresses row counts) go to the exception branch.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    entity.ProductSupplierProductID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return entity;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                base.Open();
                var objParameters = new SqlParameter[]
                {
                    new SqlParameter("@ProductSupplierProductID",data.ProductSupplierProductID)
                };
                var cmd = new SqlCommand("IFF.prcProductSupplierProduct_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(objParameters);
                // A delete that matches no row returns 0, and this is raised as an exception
                // rather than ignored.
                int retVal = cmd.ExecuteNonQuery();
                if (retVal < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                base.Open();
                // Only the id and quality are sent, so this call cannot change the price, the
                // product or the supplier product.
                var objParameters = new SqlParameter[]
                {
                    new SqlParameter("@ProductSupplierProductID",data.ProductSupplierProductID),
                    new SqlParameter("@ProductQualityID",data.ProductQuality.ProductQualityID)
                };
                var cmd = new SqlCommand("Product.prcProductSupplierProduct_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(objParameters);
                int retVal = cmd.ExecuteNonQuery();
                if (retVal < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter par = new SqlParameter("@ProductSupplierProductID", identifer);
            SqlDataReader reader = null;
            // T is created before the query so that an id with no row returns a T with default
            // properties rather than null.
            T data = Activator.CreateInstance<T>();
            using (_conn)
            {
                base.Open();

                var cmd = new SqlCommand("IFF.prcGetProductSupplierProduct", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(par);
                reader = cmd.ExecuteReader();
                using (reader)
                {
                    // Only the first row is mapped, because the return inside the loop stops
                    // reading. Related objects carry just their ids, and a NULL in any column read
                    // here throws SqlNullValueException from .Value.
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            data.ProductSupplierProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductSupplierProductID")).Value;
                            data.Product = new Product<Guid>() { ProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductID")).Value };
                            data.SupplierProduct = new SupplierProduct<Guid>() { SupplierProductID = reader.GetSqlGuid(reader.GetOrdinal("SupplierProductID")).Value };
                            data.ProductQuality = new ProductQuality<Guid>() { ProductQualityID = reader.GetSqlGuid(reader.GetOrdinal("ProductQualityID")).Value };
                            // Price is read as SqlDecimal here but as SqlMoney in GetList, so each
                            // reader call must match the column type its own procedure returns.
                            data.Price = reader.GetSqlDecimal(reader.GetOrdinal("Price")).Value;
                            return data;
                        }
                    }
                }
            }
            return data;
        }

        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            // A result with no rows returns an empty list and Total 0, never a null Data.
            List<T> lista = new List<T>();
            int rows = 0;
            SqlDataReader reader = null;
            string store = string.Empty;

            // A non-null gridOptions selects the paged procedure and adds its filter; null selects
            // the full list procedure.
            if (gridOptions != null)
            {
                store = "Product.prcGetProductSupplierProductPaginado";
            }
            else
            {
                store = "Product.prcGetProductSupplierProductList";
            }

            using (_conn)
            {
                base.Open();
                var cmd = new SqlCommand(store, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // base.AddFilter returns the command to run, so cmd is reassigned from its
                    // result.
                    cmd = base.AddFilter(gridOptions, cmd);
                }
                reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        lista = new List<T>();
                        while (reader.Read())
                        {
                            // Every column read in this loop must exist in both procedures'
                            // results, because GetOrdinal throws IndexOutOfRangeException for a
                            // missing name.
                            T data = Activator.CreateInstance<T>();
                            Product<Guid> prod = new Product<Guid>();
                            Supplier<Guid> supp = new Supplier<Guid>();
                            TypeSaleTax<Guid> typeSaleTax = new TypeSaleTax<Guid>();
                            BiddinOfferSupplier<Guid> biddinOffer = new BiddinOfferSupplier<Guid>();
                            data.SupplierProduct = new SupplierProduct<Guid>();
                            data.SupplierProduct.Supplier = new Supplier<Guid>();
                            data.ProductSupplierProductID = reader.GetSqlGuid(reader.GetOrdinal("ProductSupplierProductID")).Value;
                            data.Price = reader.GetSqlMoney(reader.GetOrdinal("Price")).Value;
                            prod.ProductName = reader.GetSqlString(reader.GetOrdinal("ProductName")).Value;
                            prod.ProductSKU = reader.GetSqlString(reader.GetOrdinal("ProductSKU")).Value;
                            supp.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
                            typeSaleTax.TypeSaleTaxName = reader.GetSqlString(reader.GetOrdinal("TypeSaleTaxName")).Value;
                            biddinOffer.Quantity = reader.GetSqlInt32(reader.GetOrdinal("Quantity")).Value;
                            data.Product = prod;
                            // This replaces the empty Supplier set when SupplierProduct was
                            // created, so SupplierProduct ends up holding only the supplier's name
                            // and no ids.
                            data.SupplierProduct.Supplier = supp;
                            data.TypeSaleTax = typeSaleTax;
                            if(gridOptions!=null)
                            {
                                // Every paged row carries Rows, and the last row read wins: three
                                // rows that each report 42 give Total 42. Unpaged calls leave
                                // Total at 0 whatever the row count.
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            lista.Add(data);
                        }

                    }
                }
                                
            }
            return new GridResult<T> { Data = lista, Total = rows };
        }
    }
}
