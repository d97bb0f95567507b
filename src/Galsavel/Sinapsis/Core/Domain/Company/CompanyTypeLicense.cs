/*
 * Adds nothing to DomainBase; it carries only Identifier and IsActive.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Company
{
    public class CompanyTypeLicense<T> : DomainBase<T>
    {
    }
}
