/*
 * Maps PRODUCT.Product for LINQ to SQL, keeping five lookups (product type, package unit, sale tax
 * type, manufacturer and category) as Guid foreign-key columns paired with EntityRef associations.
 * When a product is read, each association loads its row by matching the key to the lookup's
 * primary key, deferred until first access when the context allows it. ConvertBasType then builds
 * a Product<Guid> by copying the scalar columns and calling ConvertBasType on each of the five
 * lookups, so every one of those rows must resolve.
 */
using Galsavel.Sinapsis.Core.Domain.Product;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name = "PRODUCT.Product")]
    public class ProductTable: Product<Guid>
    {

        [Column(Name = "ProductID", IsPrimaryKey = true)]
        public override Guid ProductID { get; set; }

        [Column(Name = "ProductName")]
        public override string ProductName { get; set; }

        [Column(Name = "ProductSKU")]
        public override string ProductSKU { get; set; }

        [Column(Name = "ProductLookUp")]
        public override string ProductLookUp { get; set; }

        #region Navigation
        /// <summary>
        /// The Guid keys are columns on this class, not on the domain type, which instead receives
        /// the converted lookup objects.
        /// </summary>
        [Column(Name = "ProductTypeID")]
        public Guid  ProductTypeID { get; set; }
        /// <summary>
        /// Storage field for ProductType; its name must equal the Storage string in the association
        /// attribute, since LINQ to SQL sets it by that name.
        /// </summary>
        private EntityRef<ProductTypeTable> _ProductType;

        [Association(Storage = "_ProductType", ThisKey = "ProductTypeID", OtherKey = "ProductTypeID")]
        public ProductTypeTable ProductType
        {
            get
            {
                return this._ProductType.Entity;
            }

            set
            {
                this._ProductType.Entity = value;
            }
        }

        [Column(Name = "PackageUnitID")]
        public Guid PackageUnitID { get; set; }
        private EntityRef<PackageUnitTable> _PackageUnit;

        [Association(Storage ="_PackageUnit",ThisKey ="PackageUnitID",OtherKey ="PackageUnitID")]
        public PackageUnitTable PackageUnit
        {
            get
            {
                return this._PackageUnit.Entity;
            }
            set
            {
                this._PackageUnit.Entity = value;
            }
        }

        [Column(Name = "TypeSaleTaxID")]
        public Guid TypeSaleTaxID { get; set; }
        private EntityRef<TypeSaleTaxTable> _TypeSaleTax;

        [Association(Storage = "_TypeSaleTax", ThisKey = "TypeSaleTaxID", OtherKey = "TypeSaleTaxID")]
        public TypeSaleTaxTable TypeSaleTax
        {
            get
            {
                return this._TypeSaleTax.Entity;
            }

            set
            {
                this._TypeSaleTax.Entity = value;
            }
        }

        [Column(Name = "ProductPriceControl")]
        public override bool ProductPriceControl { get; set; }

        [Column(Name = "ManufacturerID")]
        public Guid ManufacturerID { get; set; }
        private EntityRef<ManufacturerTable> _Manufacturer;

        [Association(Storage = "_Manufacturer", ThisKey = "ManufacturerID", OtherKey = "ManufacturerID")]
        public ManufacturerTable Manufacturer
        {
            get
            {
                return this._Manufacturer.Entity;
            }

            set
            {
                this._Manufacturer.Entity = value;
            }
        }

        [Column(Name = "ProductState")]
        public override bool ProductState { get; set; }

        [Column(Name = "CategoryID")]
        public Guid CategoryID { get; set; }
        private EntityRef<CategoryTable> _Category;

        [Association(Storage = "_Category", ThisKey = "CategoryID", OtherKey = "CategoryID")]
        public CategoryTable Category
        {
            get
            {
                return this._Category.Entity;
            }

            set
            {
                this._Category.Entity = value;
            }
        }
        #endregion

        /// <summary>
        /// Each of the five lookup conversions dereferences its association. For example, a product
        /// whose TypeSaleTaxID matches no IFF.TypeSaleTax row yields a null TypeSaleTax, and the
        /// call throws a NullReferenceException there before any object is returned. Associations
        /// not yet loaded are fetched here one by one, so converting many products can issue
        /// several queries per product.
        /// </summary>
        public Core.Domain.Product.Product<Guid> ConvertBasType()
        {
            var res = new Core.Domain.Product.Product<Guid>
            {
                ProductID = this.ProductID,
                ProductName = this.ProductName,
                ProductSKU = this.ProductSKU,
                ProductLookUp = this.ProductLookUp,
                ProductType = this.ProductType.ConvertBasType(),
                PackageUnit = this.PackageUnit.ConvertBasType(),
                TypeSaleTax = this.TypeSaleTax.ConvertBasType(),
                ProductPriceControl = this.ProductPriceControl,
                Manufacturer = this.Manufacturer.ConvertBasType(),
                ProductState = this.ProductState,
                Category = this.Category.ConvertBasType(),
                Identifier = this.Identifier,
                IsActive = this.IsActive

            };
            return res;

        }

    }
}
