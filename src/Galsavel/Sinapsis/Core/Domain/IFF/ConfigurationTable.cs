/*
 * Holds one named configuration entry with a description and a value. The value is a string, so
 * any number or flag must be parsed from text.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class ConfigurationTable<T> : DomainBase<T>
    {
        public virtual T ConfigurationTableID { get; set; }

        public virtual string ConfigurationTableName { get; set; }

        public virtual string ConfigurationTableDescription { get; set; }

        public virtual string ConfigurationTableValue { get; set; }
    }
}
