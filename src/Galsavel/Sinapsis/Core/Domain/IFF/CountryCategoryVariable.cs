/*
 * Links a country, a category and a variable in one record, so each combination carries its own T
 * identifier.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class CountryCategoryVariable<T> : DomainBase<T>
    {
        public virtual T CountryCategoryVariableID { get; set; }

        public virtual Country<T> Country { get; set; }

        public virtual Category<T> Category { get; set; }

        public virtual Variable<T> Variable { get; set; }
    }
}
