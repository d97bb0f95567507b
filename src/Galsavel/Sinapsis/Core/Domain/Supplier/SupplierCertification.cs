/*
 * Links a Supplier<T> to a Certification<T> with its validity date, a non-nullable DateTime, so
 * every record carries a date.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;

namespace Galsavel.Sinapsis.Core.Domain.Supplier
{
    public class SupplierCertification<T> : DomainBase<T>
    {
        public virtual T SupplierCertificationID { get; set; }

        public virtual Supplier<T> Supplier { get; set; }

        public virtual Certification<T> Certification { get; set; }

        public virtual DateTime SupplierCertificationValidity { get; set; }
    }
}
