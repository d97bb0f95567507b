/*
 * Describes a variable type by a T identifier and its name.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class VariableType<T> : DomainBase<T>
    {
        public virtual T VariableTypeID { get; set; }

        public virtual string VariableTypeName { get; set; }
    }
}
