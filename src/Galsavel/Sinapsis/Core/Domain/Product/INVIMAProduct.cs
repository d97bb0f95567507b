/*
 * Links an INVIMA<T> record to a Product<T>, giving each pairing its own identifier.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Product
{
    public class INVIMAProduct<T> : DomainBase<T>
    {
        public virtual T INVIMAProductID { get; set; }

        public virtual INVIMA<T> INVIMA { get; set; }

        public virtual Product<T> Product { get; set; }
    }
}
