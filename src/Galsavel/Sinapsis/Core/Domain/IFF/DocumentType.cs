/*
 * Describes a document type with an identifier, a name and a module string. Its parent, master and
 * detail are plain strings rather than typed references, so they are not checked here.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class DocumentType<T> : DomainBase<T>
    {
        public virtual T DocumentTypeID { get; set; }

        public virtual string DocumentTypeName { get; set; }

        public virtual string DocumentTypeModule { get; set; }

        public virtual string DocumentParent { get; set; }

        public virtual string DocumentMaster { get; set; }

        public virtual string DocumentDetail { get; set; }
    }
}
