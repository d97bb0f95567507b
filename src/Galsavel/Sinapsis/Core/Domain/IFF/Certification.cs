/*
 * Describes a certification as a T identifier, a name and an integer weight, built on
 * DomainBase<T>.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class Certification<T> : DomainBase<T>
    {
        public virtual T CertificationID { get; set; }

        public virtual string CertificationName { get; set; }

        public virtual int CertificationWeight { get; set; }
    }
}
