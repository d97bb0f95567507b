/*
 * Describes a catalogue product: its identifier, SKU, name and lookup text. It holds references to
 * its type, package unit, sale tax type, manufacturer and category, plus price-control and state
 * flags.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System.Collections.Generic;

namespace Galsavel.Sinapsis.Core.Domain.Product
{
    public class Product<T> : DomainBase<T>
    {
        public virtual T ProductID { get; set; }

        public virtual string ProductSKU { get; set; }

        public virtual string ProductName { get; set; }

        public virtual string ProductLookUp { get; set; }

        public virtual ProductType<T> ProductType { get; set; }

        public virtual PackageUnit<T> PackageUnit { get; set; }

        public virtual TypeSaleTax<T> TypeSaleTax { get; set; }

        public virtual bool ProductPriceControl { get; set; }

        public virtual Manufacturer<T> Manufacturer { get; set; }

        public virtual bool ProductState { get; set; }

        public virtual Category<T> Category { get; set; }

        /// <summary>
        /// The last purchase data is kept on the product itself as a price and quantity. The last
        /// supplier and brand are plain strings rather than references.
        /// </summary>
        public virtual decimal LastPrice { get; set; }

        public virtual int LastQuantity { get; set; }

        public virtual string LastSupplier { get; set; }

        public virtual string LastBrand { get; set; }

        /// <summary>
        /// Holds this product's variable values. It has no initializer, so it is null until
        /// assigned.
        /// </summary>
        public virtual List<ProductVariable<T>> VariablesOfProduct { get; set; }
    }
}
