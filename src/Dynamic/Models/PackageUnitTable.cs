/*
 * Maps IFF.PackageUnit and converts a row into a detached PackageUnit<Guid> with the ID, name,
 * Identifier and IsActive.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name ="IFF.PackageUnit")]
    public class PackageUnitTable : PackageUnit<Guid>
    {
        [Column(Name = "PackageUnitID", IsPrimaryKey = true)]
        public override Guid PackageUnitID { get; set; }

        [Column(Name = "PackageUnitName")]
        public override string PackageUnitName { get; set; }

        /// <summary>
        /// Called by ProductTable.ConvertBasType on the row its PackageUnit association loaded; the
        /// returned object is not tracked by any DataContext.
        /// </summary>
        public PackageUnit<Guid> ConvertBasType()
        {
            var res = new PackageUnit<Guid>()
            {
                PackageUnitID = this.PackageUnitID,
                PackageUnitName = this.PackageUnitName,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }

    }
}
