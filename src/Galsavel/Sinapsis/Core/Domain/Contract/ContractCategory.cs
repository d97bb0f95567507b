/*
 * Links one contract to one category under its own key, ContractCategoryID.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Core.Domain.Contract
{
    public class ContractCategory<T> : DomainBase<T>
    {
        public virtual T ContractCategoryID { get; set; }

        public virtual Category<T> Category { get; set; }

        public virtual Contract<T> Contract { get; set; }
    }
}
