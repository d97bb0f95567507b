/*
 * A type of company, held as a key and a name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Company
{
    public class CompanyType<T> : DomainBase<T>
    {
        public virtual T CompanyTypeID { get; set; }

        public virtual string CompanyTypeName { get; set; }
    }
}
