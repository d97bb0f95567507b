/*
 * The text value of one Variable<T> for a supplier product. It points both to the
 * SupplierProduct<T> and to that product's ProductSupplierProduct<T> link, and carries two bool
 * flags, IsUpdateSPV and IsUpdateSPVBos.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;

namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    public class SupplierProductVariable<T> : DomainBase<T>
    {
        public virtual T SupplierProductVariableID { get; set; }

        public virtual SupplierProduct<T> SupplierProduct { get; set; }

        public virtual ProductSupplierProduct<T> ProductSupplierProduct { get; set; }

        public virtual Variable<T> Variable { get; set; }

        public virtual string VariableValue { get; set; }

        public virtual bool IsUpdateSPV { get; set; }

        public virtual bool IsUpdateSPVBos { get; set; }
    }
}
