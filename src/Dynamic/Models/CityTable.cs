/*
 * Maps rows of the IFF.City table through LINQ to SQL attributes and can copy a loaded row into a
 * plain City<Guid> domain object.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name ="IFF.City")]
    public class CityTable : City<Guid>
    {

        [Column(Name = "CityID", IsPrimaryKey = true)]
        public override Guid CityID { get; set; }


        [Column(Name = "CityName")]
        public override string CityName { get; set; }


        #region Navigation
        [Column(Name = "GeographicalStateID")]
        public Guid GeographicalStateID { get; set; }
        #endregion

        /// <summary>
        /// The result is a new object, detached from any DataContext, that holds only the city's ID
        /// and name.
        /// </summary>
        public City<Guid> ConvertBasType()
        {
            var res = new City<Guid>()
            {
                CityID = this.CityID,
                CityName = this.CityName,

            };
            return res;
        }
    }
}
