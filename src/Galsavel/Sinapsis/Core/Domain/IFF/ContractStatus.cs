/*
 * Describes one contract status with its identifier, name and integer order, plus flags for
 * default, read, agree, disagree, closed and cancel.
 */
using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.IFF
{
    public class ContractStatus<T> : DomainBase<T>
    {
        public virtual T ContractStatusID { get; set; }

        public virtual string ContractStatusName { get; set; }

        /// <summary>
        /// The flags below are independent booleans, so more than one can be true at once. Nothing
        /// here keeps this order unique.
        /// </summary>
        public virtual int ContractStatusOrder { get; set; }

        public virtual bool ContractStatusDefault { get; set; }

        public virtual bool ContractStatusRead { get; set; }

        public virtual bool ContractStatusAgree { get; set; }

        public virtual bool ContractStatusDisagree { get; set; }

        public virtual bool ContractStatusClosed { get; set; }

        public virtual bool ContractStatusCancel { get; set; }
    }
}
