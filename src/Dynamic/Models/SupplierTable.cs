/*
 * Maps SUPPLIER.Supplier and copies a row into a Supplier<Guid> with the key, name, TIN,
 * foundation date, Identifier and IsActive; the class has no associations, so conversion never
 * touches other tables.
 */
using Galsavel.Sinapsis.Core.Domain.Supplier;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name ="SUPPLIER.Supplier")]
    public class SupplierTable : Supplier<Guid>
    {
        [Column(Name ="SupplierID", IsPrimaryKey =true)]
        public override Guid SupplierID { get; set; }


        [Column(Name ="SupplierName")]
        public override string SupplierName { get; set; }

        [Column(Name ="SupplierTIN")]
        public override string SupplierTIN { get; set; }


        /// <summary>
        /// Nullable DateTime, so a NULL foundation date reads as null; ConvertBasType passes the
        /// value through unchanged.
        /// </summary>
        [Column(Name ="SupplierFundationDate")]
        public override DateTime? SupplierFundationDate { get; set; }


        public Core.Domain.Supplier.Supplier<Guid> ConvertBasType()
        {
            var res = new Core.Domain.Supplier.Supplier<Guid>()
            {
                SupplierID = this.SupplierID,
                SupplierName = this.SupplierName,
                SupplierTIN = this.SupplierTIN,
                SupplierFundationDate = this.SupplierFundationDate,
                Identifier = this.Identifier,
                 IsActive = this.IsActive

            };
            return res;

        }
    }
}
