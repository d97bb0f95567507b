/*
 * Maps SQL Server tables and one view of the BIDDING and IFF schemas to LINQ to SQL entity classes
 * and exposes them through one DataContext. Each entity derives from a domain type and overrides
 * its properties to attach Column attributes. Foreign keys are held as Guid columns paired with
 * EntityRef-backed association properties, which LINQ to SQL resolves by key. Each class's
 * ConvertBasType copies the row into a new plain domain object and calls ConvertBasType on its
 * associations in turn. Converting one row can therefore read related rows through the context
 * that loaded it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    /// <summary>
    /// Gives one query root per mapped type; the DataContext base constructor creates each public
    /// Table&lt;T&gt; field, so they are ready to query once the constructor returns.
    /// </summary>
    public class BiddingBiddingContext : System.Data.Linq.DataContext
    {
        public System.Data.Linq.Table<BiddingTable> Bidding;

        /// <summary>
        /// Rows come from the view named on View_BiddingGrid, not from a base table.
        /// </summary>
        public System.Data.Linq.Table<View_BiddingGrid> View_BiddingGrid;

        public System.Data.Linq.Table<BiddingCategoryTable> BiddingCategory;

        public System.Data.Linq.Table<BiddingCustomerTable> BiddingCustomer;

        public System.Data.Linq.Table<BiddingProductTable> BiddingProduct;

        public System.Data.Linq.Table<BiddingSupplierTable> BiddingSupplier;

        /// <summary>
        /// The field and entity type keep the spelling BiddinOfferSupplier, while the mapped table
        /// is BIDDING.BiddingOfferSupplier.
        /// </summary>
        public System.Data.Linq.Table<BiddinOfferSupplierTable> BiddinOfferSupplier;

        /// <summary>
        /// The caller supplies the connection, and every query on these tables goes through it.
        /// </summary>
        public BiddingBiddingContext(System.Data.IDbConnection connection) : 
                base(connection)
        {
        }

    }

    /// <summary>
    /// Maps the grid view: the bidding's own columns plus the status name, status order and
    /// purchase method name, read as flat columns so a page needs no association loading.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="BIDDING.View_BiddingGrid")]
    public class View_BiddingGrid : Galsavel.Sinapsis.Core.Domain.Bidding.Bidding<Guid>
    {
        /// <summary>
        /// [Column] and the fully qualified ColumnAttribute are the same attribute; only Name is
        /// set here, so this column is not part of the key.
        /// </summary>
        [Column(Name = "BiddingCode")]
        public override string BiddingCode { get; set; }

        [Column(Name = "BiddingEndDate")]
        public override DateTime? BiddingEndDate { get; set; }

        /// <summary>
        /// BiddingID is the only key column, so LINQ to SQL identifies and tracks grid rows by it.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingID", IsPrimaryKey=true)]
        public override Guid BiddingID { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingName")]
        public override string BiddingName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingIsPrivate")]
        public override bool BiddingIsPrivate { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingComment")]
        public override string BiddingComment { get; set; }

        /// <summary>
        /// These three columns are declared here rather than overridden, and they feed the nested
        /// objects built in ConvertBasType.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingStatusName")]
        public string BiddingStatusName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="PurchaseMethodName")]
        public string PurchaseMethodName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingStatusOrder")]
        public int BiddingStatusOrder { get; set; }

        /// <summary>
        /// Builds a domain Bidding from the view row. Status and purchase method become new objects
        /// that hold only the name and order the view supplies. For example, a row with status
        /// order 2 yields a BiddingStatus whose BiddingStatusOrder is 2, with its other members
        /// left as the new object starts. Columns absent from the view, such as the start date, are
        /// not set.
        /// </summary>
        public Galsavel.Sinapsis.Core.Domain.Bidding.Bidding<Guid> ConvertBasType()
        {
            Galsavel.Sinapsis.Core.Domain.Bidding.Bidding<Guid> bidding = new Galsavel.Sinapsis.Core.Domain.Bidding.Bidding<Guid>()
            {
                BiddingID = this.BiddingID,
                BiddingName = this.BiddingName,
                BiddingIsPrivate = this.BiddingIsPrivate,
                BiddingComment = this.BiddingComment,
                BiddingCode = this.BiddingCode,
                BiddingEndDate = this.BiddingEndDate,
                BiddingStatus = new BiddingStatus<Guid> {  BiddingStatusName = this.BiddingStatusName, BiddingStatusOrder = this.BiddingStatusOrder },
                PurchaseMethod = new PurchaseMethod<Guid> { PurchaseMethodName = this.PurchaseMethodName }                
            };

            return bidding;
        }
    }

    /// <summary>
    /// Maps BIDDING.Bidding with its three lookup references: status, currency and payment method.
    /// Each is stored as a Guid column plus an association resolved from it.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="BIDDING.Bidding")]
    public class BiddingTable : Galsavel.Sinapsis.Core.Domain.Bidding.Bidding<Guid>
    {
        /// <summary>
        /// EntityRef holders named by the Storage settings below; LINQ to SQL fills them through
        /// these fields instead of through the property setters.
        /// </summary>
        private EntityRef<BiddingStatusTable> _BiddingStatus;

        private EntityRef<CurrencyTable> _Currency;

        private EntityRef<PaymentMethodTable> _PaymentMethod;
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingID", IsPrimaryKey=true)]
        public override Guid BiddingID { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingCode")]
        public override string BiddingCode { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingName")]
        public override string BiddingName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingIsPrivate")]
        public override bool BiddingIsPrivate { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingHasEndPrice")]
        public override bool BiddingHasEndPrice { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingComment")]
        public override string BiddingComment { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingStartDate")]
        public override DateTime? BiddingStartDate { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingEndDate")]
        public override DateTime? BiddingEndDate { get; set; }

        /// <summary>
        /// Foreign key used as ThisKey by the BiddingStatus association and matched against
        /// BiddingStatusTable.BiddingStatusID.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingStatusID")]
        public Guid BiddingStatusID { get; set; }

        /// <summary>
        /// The getter returns the EntityRef's entity, which LINQ to SQL can load on first access
        /// when deferred loading is on. The setter only replaces the referenced entity and does not
        /// write BiddingStatusID.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_BiddingStatus", ThisKey="BiddingStatusID", OtherKey="BiddingStatusID")]
        public BiddingStatusTable BiddingStatus
        {
            get
            {
                return this._BiddingStatus.Entity;
            }
            set
            {
                this._BiddingStatus.Entity = value;
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="CurrencyID")]
        public Guid CurrencyID { get; set; }

        /// <summary>
        /// Same pattern for currency: CurrencyID is matched against CurrencyTable.CurrencyID.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_Currency", ThisKey="CurrencyID", OtherKey="CurrencyID")]
        public CurrencyTable Currency
        {
            get
            {
                return this._Currency.Entity;
            }
            set
            {
                this._Currency.Entity = value;
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="PaymentMethodID")]
        public Guid PaymentMethodID { get; set; }

        /// <summary>
        /// Same pattern for payment method, joined on PaymentMethodID.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_PaymentMethod", ThisKey="PaymentMethodID", OtherKey="PaymentMethodID")]
        public PaymentMethodTable PaymentMethod
        {
            get
            {
                return this._PaymentMethod.Entity;
            }
            set
            {
                this._PaymentMethod.Entity = value;
            }
        }

        /// <summary>
        /// Creation date and user are mapped alongside the business columns, so they load with
        /// every row.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingCreationDate")]
        public override DateTime? BiddingCreationDate { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingCreationUser")]
        public override string BiddingCreationUser { get; set; }

        /// <summary>
        /// Copies every mapped column into a new domain Bidding and converts the three associations
        /// by calling their ConvertBasType, which reads each related row through its EntityRef.
        /// BiddingItemsQuantity, Identifier, UserID and IsActive have no column mapping in this
        /// class and are copied as the object holds them.
        /// </summary>
        public Galsavel.Sinapsis.Core.Domain.Bidding.Bidding<Guid> ConvertBasType()
        {
            Galsavel.Sinapsis.Core.Domain.Bidding.Bidding<Guid> bidding = new Galsavel.Sinapsis.Core.Domain.Bidding.Bidding<Guid>()
            {
                BiddingID = this.BiddingID,
                BiddingCode = this.BiddingCode,
                BiddingName = this.BiddingName,
                BiddingIsPrivate = this.BiddingIsPrivate,
                BiddingHasEndPrice = this.BiddingHasEndPrice,
                BiddingComment = this.BiddingComment,
                BiddingItemsQuantity =this.BiddingItemsQuantity,
                BiddingStartDate = this.BiddingStartDate,
                BiddingEndDate = this.BiddingEndDate,
                BiddingStatus = this.BiddingStatus.ConvertBasType(),
                Currency = this.Currency.ConvertBasType(),
                PaymentMethod = this.PaymentMethod.ConvertBasType(),
                BiddingCreationDate = this.BiddingCreationDate,
                BiddingCreationUser = this.BiddingCreationUser,
                Identifier = this.Identifier,
                UserID = this.UserID,
                IsActive = this.IsActive
            };

            return bidding;
        }
    }

    /// <summary>
    /// Link table pairing one bidding with one category; BiddingID and CategoryID are the two
    /// foreign keys, each backing an association.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="BIDDING.BiddingCategory")]
    public class BiddingCategoryTable : Galsavel.Sinapsis.Core.Domain.Bidding.BiddingCategory<Guid>
    {
        /// <summary>
        /// Storage fields for the two associations below, one per foreign key.
        /// </summary>
        private EntityRef<BiddingTable> _Bidding;
        private EntityRef<CategoryTable> _Category;

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingCategoryID", IsPrimaryKey=true)]
        public override Guid BiddingCategoryID { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingID")]
        public Guid BiddingID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_Bidding", ThisKey="BiddingID", OtherKey="BiddingID")]
        public BiddingTable Bidding
        {
            get
            {
                return this._Bidding.Entity;
            }
            set
            {
                this._Bidding.Entity = value;
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="CategoryID")]
        public Guid CategoryID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_Category", ThisKey="CategoryID", OtherKey="CategoryID")]
        public CategoryTable Category
        {
            get
            {
                return this._Category.Entity;
            }
            set
            {
                this._Category.Entity = value;
            }
        }

        /// <summary>
        /// Builds a domain BiddingCategory whose Bidding and Category are full conversions. One
        /// link row therefore leads to converting the bidding and, through it, its status, currency
        /// and payment method.
        /// </summary>
        public Galsavel.Sinapsis.Core.Domain.Bidding.BiddingCategory<Guid> ConvertBasType()
        {
            Galsavel.Sinapsis.Core.Domain.Bidding.BiddingCategory<Guid> bidding = new Galsavel.Sinapsis.Core.Domain.Bidding.BiddingCategory<Guid>()
            {
                BiddingCategoryID = this.BiddingCategoryID,
                Bidding = this.Bidding.ConvertBasType(),
                Category = this.Category.ConvertBasType(),
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };

            return bidding;
        }
    }

    /// <summary>
    /// Link table pairing a bidding with a customer, keyed by BiddingCustomerID and shaped like the
    /// category link.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="BIDDING.BiddingCustomer")]
    public class BiddingCustomerTable : Galsavel.Sinapsis.Core.Domain.Bidding.BiddingCustomer<Guid>
    {
        private EntityRef<BiddingTable> _Bidding;
        private EntityRef<CustomerTable> _Customer;

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingCustomerID", IsPrimaryKey=true)]
        public override Guid BiddingCustomerID { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingID")]
        public Guid BiddingID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_Bidding", ThisKey="BiddingID", OtherKey="BiddingID")]
        public BiddingTable Bidding
        {
            get
            {
                return this._Bidding.Entity;
            }
            set
            {
                this._Bidding.Entity = value;
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="CustomerID")]
        public Guid CustomerID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_Customer", ThisKey="CustomerID", OtherKey="CustomerID")]
        public CustomerTable Customer
        {
            get
            {
                return this._Customer.Entity;
            }
            set
            {
                this._Customer.Entity = value;
            }
        }

        /// <summary>
        /// Converts the link, its bidding and its customer; as with the category link, the bidding
        /// conversion also reaches status, currency and payment method.
        /// </summary>
        public Galsavel.Sinapsis.Core.Domain.Bidding.BiddingCustomer<Guid> ConvertBasType()
        {
            Galsavel.Sinapsis.Core.Domain.Bidding.BiddingCustomer<Guid> bidding = new Galsavel.Sinapsis.Core.Domain.Bidding.BiddingCustomer<Guid>()
            {
                BiddingCustomerID = this.BiddingCustomerID,
                Bidding = this.Bidding.ConvertBasType(),
                Customer = this.Customer.ConvertBasType(),
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };

            return bidding;
        }
    }

    /// <summary>
    /// Link table for a product in a bidding, carrying a quantity, a comment and an optional
    /// delivery date besides the two foreign keys.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="BIDDING.BiddingProduct")]
    public class BiddingProductTable : Galsavel.Sinapsis.Core.Domain.Bidding.BiddingProduct<Guid>
    {
        private EntityRef<BiddingTable> _Bidding;
        private EntityRef<ProductTable> _Product;

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingProductID", IsPrimaryKey=true)]
        public override Guid BiddingProductID { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingID")]
        public Guid BiddingID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_Bidding", ThisKey="BiddingID", OtherKey="BiddingID")]
        public BiddingTable Bidding
        {
            get
            {
                return this._Bidding.Entity;
            }
            set
            {
                this._Bidding.Entity = value;
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="ProductID")]
        public Guid ProductID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_Product", ThisKey="ProductID", OtherKey="ProductID")]
        public ProductTable Product
        {
            get
            {
                return this._Product.Entity;
            }
            set
            {
                this._Product.Entity = value;
            }
        }

        /// <summary>
        /// Quantity is a non-nullable int column, while the delivery date is DateTime? and may be
        /// null.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingProductQuantity")]
        public override int BiddingProductQuantity { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingProductComment")]
        public override string BiddingProductComment { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingProductDeliveryDate")]
        public override DateTime? BiddingProductDeliveryDate { get; set; }

        /// <summary>
        /// Copies the three own columns and converts both the product and the bidding; ProductID
        /// and BiddingID themselves are reached only through those converted objects.
        /// </summary>
        public Galsavel.Sinapsis.Core.Domain.Bidding.BiddingProduct<Guid> ConvertBasType()
        {
            Galsavel.Sinapsis.Core.Domain.Bidding.BiddingProduct<Guid> bidding = new Galsavel.Sinapsis.Core.Domain.Bidding.BiddingProduct<Guid>()
            {
                BiddingProductID = this.BiddingProductID,
                BiddingProductComment = this.BiddingProductComment,
                BiddingProductDeliveryDate = this.BiddingProductDeliveryDate,
                BiddingProductQuantity = this.BiddingProductQuantity,
                Product = this.Product.ConvertBasType(),
                Bidding = this.Bidding.ConvertBasType(),
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };

            return bidding;
        }
    }

    /// <summary>
    /// Link table pairing a bidding with a supplier; BiddinOfferSupplierTable refers to its rows by
    /// BiddingSupplierID.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="BIDDING.BiddingSupplier")]
    public class BiddingSupplierTable : Galsavel.Sinapsis.Core.Domain.Bidding.BiddingSupplier<Guid>
    {
        private EntityRef<BiddingTable> _Bidding;
        private EntityRef<SupplierTable> _Supplier;

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingSupplierID", IsPrimaryKey=true)]
        public override Guid BiddingSupplierID { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingID")]
        public Guid BiddingID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_Bidding", ThisKey="BiddingID", OtherKey="BiddingID")]
        public BiddingTable Bidding
        {
            get
            {
                return this._Bidding.Entity;
            }
            set
            {
                this._Bidding.Entity = value;
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="SupplierID")]
        public Guid SupplierID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_Supplier", ThisKey="SupplierID", OtherKey="SupplierID")]
        public SupplierTable Supplier
        {
            get
            {
                return this._Supplier.Entity;
            }
            set
            {
                this._Supplier.Entity = value;
            }
        }

        /// <summary>
        /// Converts the supplier and the bidding this link belongs to, plus the link's own key,
        /// Identifier and IsActive.
        /// </summary>
        public Galsavel.Sinapsis.Core.Domain.Bidding.BiddingSupplier<Guid> ConvertBasType()
        {
            Galsavel.Sinapsis.Core.Domain.Bidding.BiddingSupplier<Guid> bidding = new Galsavel.Sinapsis.Core.Domain.Bidding.BiddingSupplier<Guid>()
            {
                BiddingSupplierID = this.BiddingSupplierID,
                Supplier = this.Supplier.ConvertBasType(),
                Bidding = this.Bidding.ConvertBasType(),
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };

            return bidding;
        }
    }

    /// <summary>
    /// Maps one supplier offer. It points at a BiddingSupplier link row rather than straight at a
    /// bidding, and it also references a product and an awarded option.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="BIDDING.BiddingOfferSupplier")]
    public class BiddinOfferSupplierTable : Galsavel.Sinapsis.Core.Domain.Bidding.BiddinOfferSupplier<Guid>
    {
        private EntityRef<BiddingSupplierTable> _BiddingSupplier;
        private EntityRef<ProductTable> _Product;
        private EntityRef<AwardedOptionTable> _AwardedOption;

        /// <summary>
        /// The property keeps the BiddinOfferSupplierID spelling of the domain type, while the
        /// column is BiddingOfferSupplierID; the Name setting bridges the two.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingOfferSupplierID", IsPrimaryKey=true)]
        public override Guid BiddinOfferSupplierID { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingSupplierID")]
        public Guid BiddingSupplierID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_BiddingSupplier", ThisKey="BiddingSupplierID", OtherKey="BiddingSupplierID")]
        public BiddingSupplierTable BiddingSupplier
        {
            get
            {
                return this._BiddingSupplier.Entity;
            }
            set
            {
                this._BiddingSupplier.Entity = value;
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="ProductID")]
        public Guid ProductID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_Product", ThisKey="ProductID", OtherKey="ProductID")]
        public ProductTable Product
        {
            get
            {
                return this._Product.Entity;
            }
            set
            {
                this._Product.Entity = value;
            }
        }

        /// <summary>
        /// Quantity and Discount are nullable columns, so an offer may leave either empty.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="Quantity")]
        public override int? Quantity { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="Discount")]
        public override decimal? Discount { get; set; }
        
        /// <summary>
        /// AwardedOptionID is a non-nullable Guid, so each offer row carries an awarded option key.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="AwardedOptionID")]
        public Guid AwardedOptionID { get; set; }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Storage="_AwardedOption", ThisKey="AwardedOptionID", OtherKey="AwardedOptionID")]
        public AwardedOptionTable AwardedOption
        {
            get
            {
                return this._AwardedOption.Entity;
            }
            set
            {
                this._AwardedOption.Entity = value;
            }
        }

        /// <summary>
        /// Converts the offer with its supplier link and awarded option; the supplier link's own
        /// conversion then brings in the supplier and the bidding.
        /// </summary>
        public Galsavel.Sinapsis.Core.Domain.Bidding.BiddinOfferSupplier<Guid> ConvertBasType()
        {
            Galsavel.Sinapsis.Core.Domain.Bidding.BiddinOfferSupplier<Guid> bidding = new Galsavel.Sinapsis.Core.Domain.Bidding.BiddinOfferSupplier<Guid>()
            {
                BiddinOfferSupplierID = this.BiddinOfferSupplierID,
                BiddingSupplier = this.BiddingSupplier.ConvertBasType(),
                Quantity = this.Quantity,
                Discount = this.Discount,
                AwardedOption = this.AwardedOption.ConvertBasType(),
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };

            return bidding;
        }
    }

    /// <summary>
    /// Maps the IFF.BiddingStatus lookup table, which BiddingTable.BiddingStatus resolves by
    /// BiddingStatusID.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="IFF.BiddingStatus")]
    public class BiddingStatusTable : Galsavel.Sinapsis.Core.Domain.IFF.BiddingStatus<Guid>
    {
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingStatusID", IsPrimaryKey=true)]
        public override Guid BiddingStatusID { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingStatusName")]
        public override string BiddingStatusName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingStatusDefault")]
        public override bool BiddingStatusDefault { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingStatusPublish")]
        public override bool BiddingStatusPublish { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="BiddingStatusOrder")]
        public override int BiddingStatusOrder { get; set; }

        /// <summary>
        /// Copies all five mapped columns plus Identifier and IsActive; this class has no
        /// associations, so conversion reads no further rows.
        /// </summary>
        public Galsavel.Sinapsis.Core.Domain.IFF.BiddingStatus<Guid> ConvertBasType()
        {
            Galsavel.Sinapsis.Core.Domain.IFF.BiddingStatus<Guid> item = new Galsavel.Sinapsis.Core.Domain.IFF.BiddingStatus<Guid>()
            {
                BiddingStatusID = this.BiddingStatusID,
                BiddingStatusName = this.BiddingStatusName,
                BiddingStatusDefault = this.BiddingStatusDefault,
                BiddingStatusPublish = this.BiddingStatusPublish,
                BiddingStatusOrder = this.BiddingStatusOrder,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };

            return item;
        }
    }

    /// <summary>
    /// Maps the IFF.Currency lookup table, joined from BiddingTable by CurrencyID.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="IFF.Currency")]
    public class CurrencyTable : Galsavel.Sinapsis.Core.Domain.IFF.Currency<Guid>
    {
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="CurrencyID", IsPrimaryKey=true)]
        public override Guid CurrencyID { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="CurrencyName")]
        public override string CurrencyName { get; set; }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="CurrencyCode")]
        public override string CurrencyCode { get; set; }

        /// <summary>
        /// Copies ID, name and code plus Identifier and IsActive into a new domain Currency,
        /// reading no other rows.
        /// </summary>
        public Galsavel.Sinapsis.Core.Domain.IFF.Currency<Guid> ConvertBasType()
        {
            Galsavel.Sinapsis.Core.Domain.IFF.Currency<Guid> currency = new Galsavel.Sinapsis.Core.Domain.IFF.Currency<Guid>()
            {
                CurrencyID = this.CurrencyID,
                CurrencyName =this.CurrencyName,
                CurrencyCode = this.CurrencyCode,
                Identifier = this.Identifier,
                IsActive = this.IsActive
            };

            return currency;
        }
    }
}
