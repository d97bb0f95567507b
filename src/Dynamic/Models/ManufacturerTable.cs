/*
 * Maps IFF.Manufacturer and converts a row into a detached Manufacturer<Guid> with the ID, name,
 * Identifier and IsActive.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name ="IFF.Manufacturer")]
    public class ManufacturerTable : Manufacturer<Guid>
    {
        [Column(Name = "ManufacturerID", IsPrimaryKey = true)]
        public override Guid ManufacturerID { get; set; }

        [Column(Name ="ManufacturerName")]
        public override string ManufacturerName { get; set; }

        /// <summary>
        /// Called by ProductTable.ConvertBasType on the row its Manufacturer association loaded;
        /// the returned object is not tracked by the DataContext.
        /// </summary>
        public Manufacturer<Guid> ConvertBasType()
        {
            var res = new Manufacturer<Guid>()
            {
                ManufacturerID = this.ManufacturerID,
                ManufacturerName = this.ManufacturerName,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }
    }
}
