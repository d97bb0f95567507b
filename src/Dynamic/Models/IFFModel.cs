/*
 * Holds LINQ to SQL mappings for three IFF lookup tables: payment methods, categories and awarded
 * options. Each class overrides the domain type's properties so they can carry Column attributes.
 * Each also offers ConvertBasType, which copies a row into a new domain object, free of any
 * context, together with the inherited Identifier and IsActive.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    [Table(Name ="IFF.PaymentMethod")]
    public class PaymentMethodTable : PaymentMethod<Guid>
    {
        /// <summary>
        /// Primary key that LINQ to SQL uses for identity tracking and for the WHERE clause of
        /// updates and deletes.
        /// </summary>
        [Column(Name="PaymentMethodID",IsPrimaryKey =true)]
        public override Guid PaymentMethodID { get; set; }


        [Column(Name ="PaymentMethodName")]
        public override string PaymentMethodName { get; set; }



        public PaymentMethod<Guid> ConvertBasType()
        {
            var res = new PaymentMethod<Guid>()
            {
                PaymentMethodID = this.PaymentMethodID,
                PaymentMethodName = this.PaymentMethodName,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }
    }
    [Table(Name = "IFF.Category")]
    public class CategoryTable : Category<Guid>
    {

        [Column(Name = "CategoryID", IsPrimaryKey = true)]
        public override Guid CategoryID { get; set; }

        [Column(Name = "CategoryName")]
        public override string CategoryName { get; set; }


        /// <summary>
        /// Parent key declared only on this mapping class; ConvertBasType copies the ID, name,
        /// Identifier and IsActive, so the domain Category never receives it.
        /// </summary>
        [Column(Name = "CategoryParent")]
        public Guid CategoryParent { get; set; }


        public Category<Guid> ConvertBasType()
        {
            var res = new Category<Guid>()
            {
                CategoryID = this.CategoryID,
                CategoryName = this.CategoryName,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }
    }

    [Table(Name = "IFF.AwardedOption")]
    public class AwardedOptionTable : AwardedOption<Guid>
    {
        [Column(Name ="AwardedOptionID", IsPrimaryKey =true)]
        public override Guid AwardedOptionID { get; set; }


        [Column(Name = "AwardedOptionName")]
        public override string AwardedOptionName { get; set; }

        /// <summary>
        /// The icon value is copied exactly as stored; nothing here interprets it.
        /// </summary>
        [Column(Name ="AwardedOptionIcon")]
        public override string AwardedOptionIcon{ get; set; }


        public AwardedOption<Guid> ConvertBasType()
        {
            var res = new AwardedOption<Guid>()
            {
                AwardedOptionID = this.AwardedOptionID,
                AwardedOptionName = this.AwardedOptionName,
                AwardedOptionIcon = this.AwardedOptionIcon,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }
    }

}
