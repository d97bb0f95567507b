/*
 * Maps the PRODUCT.View_ProductGrid view to a LINQ to SQL entity and exposes it through a small
 * DataContext. The entity overrides domain Product properties to attach columns and adds flat name
 * columns for related records. ConvertBasType turns a row into a domain Product, wrapping those
 * names in new related objects.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    /// <summary>
    /// Holds a single query root; the DataContext base constructor creates the View_ProductGrid
    /// field, and queries go through the supplied connection.
    /// </summary>
    public class ProductProductContext : System.Data.Linq.DataContext
    {
        public System.Data.Linq.Table<View_ProductGrid> View_ProductGrid;

        public ProductProductContext(System.Data.IDbConnection connection) : 
                base(connection)
        {
        }
    }

    /// <summary>
    /// Row type for the grid view, keyed by ProductID; the five name columns are declared here
    /// rather than overridden.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="PRODUCT.View_ProductGrid")]
    public class View_ProductGrid : Galsavel.Sinapsis.Core.Domain.Product.Product<Guid>
    {
        [Column(Name = "ProductSKU")]
        public override string ProductSKU { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="ProductID", IsPrimaryKey=true)]
        public override Guid ProductID { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="ProductName")]
        public override string ProductName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="ProductLookUp")]
        public override string ProductLookUp { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "ProductPriceControl")]
        public override bool ProductPriceControl { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="ProductState")]
        public override bool ProductState { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="ProductTypeName")]
        public string ProductTypeName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="PackageUnitName")]
        public string PackageUnitName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="ManufacturerName")]
        public string ManufacturerName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="CategoryName")]
        public string CategoryName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="TypeSaleTaxName")]
        public string TypeSaleTaxName { get; set; }

        /// <summary>
        /// Builds a domain Product from the row. Manufacturer, type, package unit, category and
        /// sale tax each become a new object with only its name set, since the view supplies just
        /// the names. For example, a row with CategoryName "Tools" gives a Category whose
        /// CategoryName is "Tools", with nothing else set from the row.
        /// </summary>
        public Galsavel.Sinapsis.Core.Domain.Product.Product<Guid> ConvertBasType()
        {
            Galsavel.Sinapsis.Core.Domain.Product.Product<Guid> product = new Galsavel.Sinapsis.Core.Domain.Product.Product<Guid>()
            {
                ProductID = this.ProductID,
                ProductSKU = this.ProductSKU,
                ProductName = this.ProductName,
                ProductLookUp = this.ProductLookUp,
                ProductPriceControl = this.ProductPriceControl,
                ProductState = this.ProductState,
                Manufacturer = new Manufacturer<Guid> { ManufacturerName = this.ManufacturerName },                
                ProductType = new ProductType<Guid> { ProductTypeName = this.ProductTypeName },
                PackageUnit = new PackageUnit<Guid> { PackageUnitName = this.PackageUnitName },
                Category = new Category<Guid> { CategoryName = this.CategoryName },
                TypeSaleTax = new TypeSaleTax<Guid> { TypeSaleTaxName = this.TypeSaleTaxName }
            };

            return product;
        }
    }
}
