/*
 * Maps CUSTOMER.Customer rows, holding the city, corporate sector and integration mode as Guid
 * keys that are resolved through EntityRef-backed associations. ConvertBasType turns a row into a
 * Customer<Guid> by copying scalars and converting the sector and integration mode through their
 * own ConvertBasType methods, so those two related rows must exist for the call to succeed.
 */
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name = "CUSTOMER.Customer")]
    public class CustomerTable : Customer<Guid>
    {

        [Column(Name = "CustomerID", IsPrimaryKey = true)]
        public override Guid CustomerID { get; set; }

        [Column(Name = "CustomerName")]
        public override string CustomerName { get; set; }

        [Column(Name = "CustomerTINNumber")]
        public override string CustomerTINNumber { get; set; }



        #region Navigation
        /// <summary>
        /// Key for the City association; ConvertBasType neither copies it nor reads City.
        /// </summary>
        [Column(Name = "CityID")]
        public Guid CityID { get; set; }
        /// <summary>
        /// Storage field named in the association attribute below; the name must match exactly,
        /// since LINQ to SQL finds the field by that string.
        /// </summary>
        private EntityRef<CityTable> _City;

        [Association(Storage = "_City", ThisKey = "CityID", OtherKey = "CityID")]
        public CityTable City
        {
            get
            {
                return this._City.Entity;
            }

            set
            {
                this._City.Entity = value;
            }
        }

        [Column(Name = "CorporateSectorID")]
        public Guid CorporateSectorID { get; set; }
        private EntityRef<CorporateSectorTable> _CorporateSector;

        [Association(Storage = "_CorporateSector", ThisKey = "CorporateSectorID", OtherKey = "CorporateSectorID")]
        public CorporateSectorTable CorporateSector
        {
            get
            {
                return this._CorporateSector.Entity;
            }

            set
            {
                this._CorporateSector.Entity = value;
            }
        }

        [Column(Name = "IntegrationModeID")]
        public Guid IntegrationModeID { get; set; }
        private EntityRef<IntegrationModeTable> _IntegrationMode;

        [Association(Storage = "_IntegrationMode", ThisKey = "IntegrationModeID", OtherKey = "IntegrationModeID")]
        public IntegrationModeTable IntegrationMode
        {
            get
            {
                return this._IntegrationMode.Entity;
            }

            set
            {
                this._IntegrationMode.Entity = value;
            }
        }
        #endregion

        /// <summary>
        /// Dereferences CorporateSector and IntegrationMode without a null check, so a customer
        /// whose sector or mode row is absent makes this throw a NullReferenceException instead of
        /// returning.
        /// </summary>
        public Core.Domain.Customer.Customer<Guid> ConvertBasType()
        {
            var res = new Core.Domain.Customer.Customer<Guid>()
            {
                CustomerID = this.CustomerID,
                CustomerName = this.CustomerName,
                CustomerTINNumber = this.CustomerTINNumber,
                CorporateSector = this.CorporateSector.ConvertBasType(),
                IntegrationMode = this.IntegrationMode.ConvertBasType(),
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }


    }
}
