/*
 * Carries one mass award for a bidding's product: the suppliers in ListSupplier, the change
 * reason's name and comment, flags for a duplicate or a reason error, and the TotalOk, TotalFail
 * and TotalFailQuantity counts.
 */
using Galsavel.Sinapsis.Core.Domain.Base;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using System.Collections.Generic;

namespace Galsavel.Sinapsis.Core.Domain.Bidding
{
    public class AwardMassive<T> : DomainBase<T>
    {
        public virtual string AwardChangeComment { get; set; }

        public virtual string AwardChangeReasonName { get; set; }

        public virtual T BiddingID { get; set; }

        public virtual bool IsChangeReasonError { get; set; }

        public virtual bool IsDuplicate { get; set; }

        public virtual List<Supplier<T>> ListSupplier { get; set; }

        public virtual Product<T> Product { get; set; }

        public virtual int TotalFail { get; set; }

        public virtual int TotalFailQuantity { get; set; }

        public virtual int TotalOk { get; set; }
    }
}
