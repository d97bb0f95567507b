/*
 * Declares the LINQ to SQL mappings for company data: companies, their contacts and addresses, and
 * the lookup tables for contact type, company type and corporate sector. Each class derives from a
 * domain type and overrides its properties so the Column attributes can sit on them. Foreign keys
 * are kept as plain Guid columns beside EntityRef-backed association properties. When a row is
 * read through a DataContext, LINQ to SQL fills the columns and resolves each association by
 * matching ThisKey against OtherKey. ConvertBasType methods then copy rows into fresh domain
 * objects, and several of them call ConvertBasType on associated rows, so those rows must be
 * reachable when they run.
 */
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Data.Linq.Mapping;
using System.Data;
using System.Data.Linq;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    /// <summary>
    /// The table name carries the schema prefix, so this class reads COMPANY.CompanyContact rather
    /// than a table in the default schema.
    /// </summary>
    [Table(Name = "COMPANY.CompanyContact")]
    public
    class CompanyContactTable : CompanyContact<Guid>
    {
        /// <summary>
        /// Primary key; within one DataContext, LINQ to SQL uses it for identity tracking, so two
        /// reads of the same ID return the same object.
        /// </summary>
        [Column(Name = "CompanyContactID", IsPrimaryKey = true)]
        public override Guid CompanyContactID
        {
            get;
            set;
        }


        /// <summary>
        /// Foreign key read by the Company association below; it must hold a CompanyID that exists
        /// in COMPANY.Company for that association to find a row.
        /// </summary>
        [Column(Name = "CompanyID")]
        public override Guid CompanyID
        {
            get;
            set;
        }

        /// <summary>
        /// LINQ to SQL writes the loaded company into the _company field named by Storage, matching
        /// this row's CompanyID to CompanyTable.CompanyID; the getter returns null when no row
        /// matches.
        /// </summary>
        [Association(Storage = "_company", ThisKey = "CompanyID", OtherKey = "CompanyID")]
        public CompanyTable Company
        {
            get { return this._company.Entity; }
            set { this._company.Entity = value; }
        }

        [Column(Name = "CompanyContactDecripcion")]
        public override string CompanyContactDecripcion
        {
            get;
            set;
        }


        /// <summary>
        /// This column is declared only in this class and overrides nothing in the domain type, so
        /// the domain object receives the contact type through ContactType instead of through this
        /// key.
        /// </summary>
        [Column(Name = "ContactTypeID")]
        public Guid ContactTypeID
        {
            get;
            set;
        }


        /// <summary>
        /// Resolved by matching ContactTypeID to ContactTypeTable.ContactTypeID; ConvertBasType
        /// dereferences this property, so a contact whose type row is missing makes that method
        /// throw.
        /// </summary>
        [Association(Storage = "_contactType", ThisKey = "ContactTypeID", OtherKey = "ContactTypeID")]
        public ContactTypeTable ContactType
        {
            get { return this._contactType.Entity; }
            set { this._contactType.Entity = value; }
        }

        [Column(Name = "CompanyContactAdress")]
        public override string CompanyContactAdress
        {
            get;
            set;
        }

        [Column(Name = "CompanyContactNumber")]
        public override string CompanyContactNumber
        {
            get;
            set;
        }

        [Column(Name = "CompanyContactPrincipal")]
        public override bool CompanyContactPrincipal
        {
            get;
            set;
        }

        #region "Relations"
        /// <summary>
        /// Backing store for the Company association; as an EntityRef it defers the lookup until
        /// Company is first read, when the row came from a DataContext with deferred loading
        /// enabled.
        /// </summary>
        private EntityRef<CompanyTable> _company;

        /// <summary>
        /// Backing store for ContactType, loaded the same way as _company.
        /// </summary>
        private EntityRef<ContactTypeTable> _contactType;
        #endregion

        #region "Methods"
        /// <summary>
        /// Builds a detached CompanyContact&lt;Guid&gt; by copying each scalar, converting the
        /// contact type through ContactTypeTable.ConvertBasType and carrying over the inherited
        /// Identifier and IsActive; the Company association is not followed, and only CompanyID is
        /// copied.
        /// </summary>
        public CompanyContact<Guid> ConvertBasType()
        {
            // The braces that follow form a plain statement block, not an object initializer, so
            // the assignments run one by one after the object is constructed.
            var res = new CompanyContact<Guid>();
            {
                res.CompanyContactAdress = this.CompanyContactAdress;
                res.CompanyContactDecripcion = this.CompanyContactDecripcion;
                res.CompanyContactID = this.CompanyContactID;
                res.CompanyContactNumber = this.CompanyContactNumber;
                res.CompanyContactPrincipal = this.CompanyContactPrincipal;
                res.CompanyID = this.CompanyID;
                // Throws if ContactType resolves to null, before the remaining fields are set and
                // before anything is returned.
                res.ContactType = this.ContactType.ConvertBasType();
                res.Identifier = this.Identifier;
                res.IsActive = this.IsActive;
            }
            ;
            return res;
        }
        #endregion
    }

    /// <summary>
    /// Maps COMPANY.Company; its CompanyID key is the OtherKey that contact and address rows join
    /// on.
    /// </summary>
    [Table(Name = "COMPANY.Company")]
    public class CompanyTable : Core.Domain.Company.Company<Guid>
    {
        #region "Properties"
        [Column(Name = "CompanyName")]
        public override string CompanyName
        {
            get;
            set;
        }

        [Column(Name = "CompanyID", IsPrimaryKey = true)]
        public override Guid CompanyID
        {
            get;
            set;
        }


        [Column(Name = "CompanyTINNumber")]
        public override string CompanyTINNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable int, so a NULL employee count in the database reads as null.
        /// </summary>
        [Column(Name = "CompanyQuantityEmployees")]
        public override int? CompanyQuantityEmployees
        {
            get;
            set;
        }


        #region "Navigation Properties"

        /// <summary>
        /// Key for the CorporateSector association below.
        /// </summary>
        [Column(Name = "CorporateSectorID")]
        public Guid CorporateSectorID
        {
            get;
            set;
        }

        /// <summary>
        /// Matches CorporateSectorID against CorporateSectorTable.CorporateSectorID and loads the
        /// row through the _corporateSector field.
        /// </summary>
        [Association(Storage = "_corporateSector", ThisKey = "CorporateSectorID", OtherKey = "CorporateSectorID")]
        public CorporateSectorTable CorporateSector
        {
            get { return this._corporateSector.Entity; }
            set { this._corporateSector.Entity = value; }
        }

        [Column(Name = "CompanyTypeID")]
        public Guid CompanyTypeID
        {
            get;
            set;
        }

        /// <summary>
        /// Loaded through _companyType; ConvertBasType reads neither this property nor
        /// CompanyTypeID.
        /// </summary>
        [Association(Storage = "_companyType", ThisKey = "CompanyTypeID", OtherKey = "CompanyTypeID")]
        public CompanyTypeTable CompanyType
        {
            get { return this._companyType.Entity; }
            set { this._companyType.Entity = value; }
        }
        #endregion
        #endregion

        #region "Methods"
        /// <summary>
        /// Copies the name, key, TIN number and employee count, and assigns the associated
        /// CorporateSectorTable directly rather than through its ConvertBasType; a null sector is
        /// passed on as null instead of throwing.
        /// </summary>
        public Core.Domain.Company.Company<Guid> ConvertBasType()
        {
            var res = new Core.Domain.Company.Company<Guid>
            {
                CompanyName = this.CompanyName,
                CompanyID = this.CompanyID,
                CompanyTINNumber = this.CompanyTINNumber,
                CompanyQuantityEmployees = this.CompanyQuantityEmployees,
                CorporateSector=this.CorporateSector

            };
            return res;
        }
        #endregion

        #region "Relations"
        /// <summary>
        /// Backing store for CorporateSector, filled on first access as with the other EntityRef
        /// fields.
        /// </summary>
        private EntityRef<CorporateSectorTable> _corporateSector;

        /// <summary>
        /// Backing store for CompanyType.
        /// </summary>
        private EntityRef<CompanyTypeTable> _companyType;
        #endregion
    }

    /// <summary>
    /// Lookup table of contact types in IFF.ContactType, and the target of
    /// CompanyContactTable.ContactType.
    /// </summary>
    [Table(Name = "IFF.ContactType")]
    public
    class ContactTypeTable : ContactType<Guid>
    {
        [Column(Name = "ContactTypeID", IsPrimaryKey = true)]

        public override Guid ContactTypeID
        {
            get;
            set;
        }

        [Column(Name = "ContactTypeName")]

        public override string ContactTypeName
        {
            get;
            set;
        }



        #region "Methods"
        /// <summary>
        /// Returns a detached ContactType&lt;Guid&gt; with the ID, name and inherited Identifier
        /// and IsActive; CompanyContactTable.ConvertBasType calls it for each contact.
        /// </summary>
        public ContactType<Guid> ConvertBasType()
        {
            var res = new ContactType<Guid>()
            {
                ContactTypeID = this.ContactTypeID,
                ContactTypeName = this.ContactTypeName,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }
        #endregion
    }

    /// <summary>
    /// Maps COMPANY.CompanyAddress; each address row points to one company and one city through
    /// Guid keys.
    /// </summary>
    [Table(Name = "COMPANY.CompanyAddress")]
    public class CompanyAddressTable : CompanyAddress<Guid>
    {

        [Column(Name = "CompanyAddressID", IsPrimaryKey = true)]
        public override Guid CompanyAddressID
        {
            get;
            set;
        }

        [Column(Name = "CompanyID")]
        public override Guid CompanyID
        {
            get;
            set;
        }

        /// <summary>
        /// Joins CompanyID to CompanyTable.CompanyID through _company; ConvertBasType copies only
        /// the key, not this entity.
        /// </summary>
        [Association(Storage = "_company", ThisKey = "CompanyID", OtherKey = "CompanyID")]
        public CompanyTable Company
        {
            get { return this._company.Entity; }
            set { this._company.Entity = value; }
        }

        [Column(Name = "CityID")]

        public Guid CityID
        {
            get;
            set;
        }

        /// <summary>
        /// The domain base type already exposes City, which ConvertBasType fills, so the mapped
        /// association uses the separate name CityEntity; it joins CityID to CityTable.CityID.
        /// </summary>
        [Association(Storage = "_city", ThisKey = "CityID", OtherKey = "CityID")]
        public CityTable CityEntity
        {
            get { return this._city.Entity; }
            set { this._city.Entity = value; }
        }

        [Column(Name = "CompanyAddressDescription")]
        public override string CompanyAddressDescription
        {
            get;
            set;
        }

        [Column(Name = "AddressNumber")]
        public override string AddressNumber
        {
            get;
            set;
        }

        [Column(Name = "CompanyAddressPrincipal")]
        public override bool CompanyAddressPrincipal
        {
            get;
            set;
        }

        [Column(Name = "PrincipalForContry")]
        public override bool PrincipalForContry
        {
            get;
            set;
        }

        [Column(Name = "PostalCode")]
        public override string PostalCode
        {
            get;
            set;
        }

        #region "Relations"

        private EntityRef<CompanyTable> _company;

        private EntityRef<CityTable> _city;

        #endregion

        /// <summary>
        /// Copies the scalar columns and converts the city through CityTable.ConvertBasType, which
        /// throws a NullReferenceException if CityEntity is null.
        /// </summary>
        public CompanyAddress<Guid> ConvertBasType()
        {
            var res = new CompanyAddress<Guid>()
            {
                CompanyAddressID = this.CompanyAddressID,
                CompanyID = this.CompanyID,
                CompanyAddressDescription = this.CompanyAddressDescription,
                AddressNumber = this.AddressNumber,
                CompanyAddressPrincipal = this.CompanyAddressPrincipal,
                PrincipalForContry = this.PrincipalForContry,
                City = this.CityEntity.ConvertBasType(),
                PostalCode = this.PostalCode
            };
            return res;
        }
    }

    /// <summary>
    /// Lookup mapping for IFF.CompanyType with only a key and a name; it has no ConvertBasType, so
    /// CompanyTable.CompanyType stays as this mapped type.
    /// </summary>
    [Table(Name = "IFF.CompanyType")]
    public class CompanyTypeTable : CompanyType<Guid>
    {

        [Column(Name = "CompanyTypeID", IsPrimaryKey = true)]
        public override Guid CompanyTypeID
        {
            get;
            set;
        }

        [Column(Name = "CompanyTypeName")]
        public override string CompanyTypeName
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Lookup mapping for IFF.CorporateSector, the target of both the CompanyTable and the
    /// CustomerTable associations.
    /// </summary>
    [Table(Name = "IFF.CorporateSector")]
    public class CorporateSectorTable : CorporateSector<Guid>
    {
        [Column(Name = "CorporateSectorID", IsPrimaryKey = true)]
        public override Guid CorporateSectorID
        {
            get;
            set;
        }


        /// <summary>
        /// DbType gives the column's SQL type, nvarchar(150), which LINQ to SQL uses when it
        /// describes the column, for instance when creating the database.
        /// </summary>
        [Column(Name = "CorporateSectorName", DbType = "nvarchar(150)")]
        public override string CorporateSectorName
        {
            get;
            set;
        }

        #region "Methods"
        /// <summary>
        /// Returns a detached CorporateSector&lt;Guid&gt;; CustomerTable calls it, while
        /// CompanyTable passes its associated row on without it.
        /// </summary>
        public CorporateSector<Guid> ConvertBasType()
        {
            var res = new CorporateSector<Guid>()
            {
                CorporateSectorID = this.CorporateSectorID,
                CorporateSectorName = this.CorporateSectorName,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };
            return res;
        }
        #endregion
    }
}
