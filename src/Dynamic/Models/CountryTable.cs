/*
 * Maps IFF.Country for LINQ to SQL reads and copies a row into a detached Country<Guid> holding
 * the ID, name, Identifier and IsActive.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name ="IFF.Country")]
    public class CountryTable : Country<Guid>
    {

        /// <summary>
        /// Primary key; LINQ to SQL keys its identity cache on it within one DataContext.
        /// </summary>
        [Column(Name = "CountryID", IsPrimaryKey = true)]
        public override Guid CountryID { get; set; }


        [Column(Name = "CountryName")]
        public override string CountryName { get; set; }


        public Country<Guid> ConvertBasType()
        {
            var res = new Country<Guid>()
            {
                CountryID = this.CountryID,
                CountryName = this.CountryName,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }
    }
}
