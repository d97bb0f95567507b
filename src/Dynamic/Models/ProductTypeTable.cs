/*
 * Maps IFF.ProductType and converts a row into a detached ProductType<Guid> with the ID, name,
 * Identifier and IsActive.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name ="IFF.ProductType")]
    public class ProductTypeTable : ProductType<Guid>
    {
        [Column(Name = "ProductTypeID", IsPrimaryKey = true)]
        public override Guid ProductTypeID { get; set; }

        [Column(Name = "ProductTypeName")]
        public override string ProductTypeName { get; set; }

        /// <summary>
        /// Called by ProductTable.ConvertBasType on the row its ProductType association loaded; the
        /// result is not tracked by any DataContext.
        /// </summary>
        public ProductType<Guid> ConvertBasType()
        {
            var res = new ProductType<Guid>()
            {
                ProductTypeID = this.ProductTypeID,
                ProductTypeName = this.ProductTypeName,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }
    }
}
