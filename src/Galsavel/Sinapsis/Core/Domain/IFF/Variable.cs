/*
 * Describes a variable with a name, description, alias, format and VariableType<T>. It also
 * carries flags for being required and for VariableToSupplier.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class Variable<T> : DomainBase<T>
    {
        public virtual T VariableID { get; set; }

        public virtual string VariableName { get; set; }

        public virtual string VariableDescription { get; set; }

        public virtual string VariableAlias { get; set; }

        public virtual string VariableFormat { get; set; }

        public virtual bool VariableIsRequired { get; set; }

        public virtual bool VariableToSupplier { get; set; }

        /// <summary>
        /// Allowed values are held as plain strings, one plain and one delimited. No parsing or
        /// separator is defined in this class.
        /// </summary>
        public virtual string VariableValues { get; set; }

        public virtual string VariableValuesDelimited { get; set; }

        public virtual VariableType<T> VariableType { get; set; }
    }
}
