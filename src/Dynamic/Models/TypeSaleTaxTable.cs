/*
 * Maps IFF.TypeSaleTax, the sale tax lookup that ProductTable joins on TypeSaleTaxID, and copies a
 * row into a TypeSaleTax<Guid> for the domain layer.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name ="IFF.TypeSaleTax")]
    public class TypeSaleTaxTable : TypeSaleTax<Guid>
    {

        [Column(Name = "TypeSaleTaxID", IsPrimaryKey = true)]
        public override Guid TypeSaleTaxID { get; set; }


        [Column(Name = "TypeSaleTaxName")]
        public override string TypeSaleTaxName { get; set; }


        /// <summary>
        /// Nullable decimal, so a NULL percentage stays null instead of becoming zero; nothing here
        /// computes with it or checks its range.
        /// </summary>
        [Column(Name = "TypeSaleTaxPercent")]
        public override decimal? TypeSaleTaxPercent { get; set; }

        [Column(Name = "TypeSaleTaxState")]
        public override bool TypeSaleTaxState { get; set; }


        /// <summary>
        /// Copies all four mapped columns plus Identifier and IsActive into a new object that is
        /// not tracked by the DataContext.
        /// </summary>
        public TypeSaleTax<Guid> ConvertBasType()
        {
            var res = new TypeSaleTax<Guid>()
            {
                TypeSaleTaxID = this.TypeSaleTaxID,
                TypeSaleTaxName = this.TypeSaleTaxName,
                TypeSaleTaxPercent = this.TypeSaleTaxPercent,
                TypeSaleTaxState = this.TypeSaleTaxState,
                Identifier = this.Identifier,
                IsActive = this.IsActive

            };
            return res;
        }
    }
}
