/*
 * Describes a contact type as a T identifier and a name, built on DomainBase<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class ContactType<T> : DomainBase<T>
    {
        public virtual T ContactTypeID { get; set; }

        public virtual string ContactTypeName { get; set; }
    }
}
