/*
 * A product as one supplier lists it: SKU, name, lookup text, a state flag, its ProductType<T> and
 * Category<T>. Its variable values sit in ListSupplierProductVariable, whose items point back to a
 * SupplierProduct<T>; no initializer sets that list, so it starts null.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System.Collections.Generic;

namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    public class SupplierProduct<T> : DomainBase<T>
    {
        public virtual T SupplierProductID { get; set; }

        public virtual Supplier<T> Supplier { get; set; }

        public virtual string SupplierProductSKU { get; set; }

        public virtual string SupplierProductName { get; set; }

        public virtual string SupplierProductLookUp { get; set; }

        public virtual bool SupplierProductState { get; set; }

        public virtual ProductType<T> ProductType { get; set; }

        public virtual Category<T> Category { get; set; }

        public virtual List<SupplierProductVariable<T>> ListSupplierProductVariable { get; set; }
    }
}
