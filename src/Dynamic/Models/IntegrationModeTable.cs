/*
 * Maps IFF.IntegrationMode and converts a row into a detached IntegrationMode<Guid> with the ID,
 * name, Identifier and IsActive.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name ="IFF.IntegrationMode")]
    public class IntegrationModeTable : IntegrationMode<Guid>
    {

        [Column(Name = "IntegrationModeID", IsPrimaryKey = true)]
        public override Guid IntegrationModeID { get; set; }


        [Column(Name = "IntegrationModeName")]
        public override string IntegrationModeName { get; set; }


        /// <summary>
        /// CustomerTable.ConvertBasType calls this for each customer's mode, so it runs on whatever
        /// row the IntegrationMode association loaded.
        /// </summary>
        public IntegrationMode<Guid> ConvertBasType()
        {
            var res = new IntegrationMode<Guid>()
            {
                IntegrationModeID = this.IntegrationModeID,
                IntegrationModeName = this.IntegrationModeName,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }

    }
}
