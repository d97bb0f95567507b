/*
 * Describes a document with an identifier, a name, a HasTemplate flag, a template path and a file
 * name. Nothing in the class ties TemplatePath to HasTemplate.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class Document<T> : DomainBase<T>
    {
        public virtual T DocumentID { get; set; }

        public virtual string DocumentName { get; set; }

        public virtual bool HasTemplate { get; set; }

        public virtual string TemplatePath { get; set; }

        public virtual string FileName { get; set; }
    }
}
