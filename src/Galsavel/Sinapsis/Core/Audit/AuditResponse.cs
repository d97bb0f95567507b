using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Audit
{
    /// <summary>
    /// The type an audit reader works on; the previous values themselves come back as dynamic rows.
    /// </summary>
    public class AuditResponse<T> : DomainBase<T>
    {
    }
}
