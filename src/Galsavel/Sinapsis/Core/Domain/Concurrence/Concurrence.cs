/*
 * Records whether a user holds a lock on a document, with the document's key and type, the
 * Documento text and the date.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;

namespace Galsavel.Sinapsis.Core.Domain.Concurrence
{
    public class Concurrence<T> : DomainBase<T>
    {
        public virtual T ConcurrenceID { get; set; }

        public virtual ConcurrenceUser<T> ConcurrenceUser { get; set; }

        public virtual bool ConcurrenceLock { get; set; }

        public virtual T ConcurrenceDocumentID { get; set; }

        /// <summary>
        /// Not nullable, so it holds DateTime.MinValue until it is set.
        /// </summary>
        public virtual DateTime ConcurrenceDate { get; set; }

        public virtual DocumentType<T> DocumentType { get; set; }

        public virtual string Documento { get; set; }
    }
}
