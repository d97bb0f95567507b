/*
 * Runs SQL Server stored procedures for a bidding's supplier offers: it lists offers for a
 * product, scores them against weighted criteria, runs the automatic award, clears per-user
 * temporary rows and applies bulk product-quality and rehabilitation updates. Every method works
 * on the shared _conn field inside a using block, which disposes that connection when the block
 * exits. The two row-returning award methods are iterators, so no SQL runs until the caller
 * enumerates them. Each row they read becomes a new T whose AwardAutomatic holds the supplier,
 * bidding product and scores. The remaining methods run eagerly; two of them throw when no rows
 * are affected, and the bulk methods return their rows in a GridResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Contract;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Infrastructure;
using Dapper;
using System.Transactions;
using Galsavel.Sinapsis.Core.Domain.IFF.DTO;
using System.Runtime.InteropServices;
using Galsavel.Standard.Data;
using System.Data.Common;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public partial class BiddinOfferSupplierData<T, B, BS, C, PM, P, PT, PU, TST, M, Cat, AO, PuM> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>
        where T : BiddinOfferSupplier<Guid>, new()
        where B : Bidding<Guid>
        where BS : BiddingStatus<Guid>
        where C : Currency<Guid>
        where PM : PaymentMethod<Guid>
        where P : Galsavel.Sinapsis.Core.Domain.Product.Product<Guid>
        where PT : ProductType<Guid>
        where PU : PackageUnit<Guid>
        where TST : TypeSaleTax<Guid>
        where M : Manufacturer<Guid>
        where Cat : Category<Guid>, new()
        where AO : AwardedOption<Guid>
        where PuM : PurchaseMethod<Guid>, new()
    {
        /// <summary>
        /// Builds one T per row of the procedure, filling AwardAutomatic with price, product
        /// quality and the supplier's profile: TIN, foundation date, sales experience and
        /// acknowledgment with their weights, employee count and three flexibility flags. Because
        /// this is an iterator, the connection opens only on the first MoveNext. It is disposed
        /// when enumeration ends or the enumerator is disposed; a caller that stops early without
        /// disposing the enumerator leaves the reader and connection open.
        /// </summary>
        public IEnumerable<T> GetBOSByBiddingProduct(Guid BiddingProductID)
        {
            var param = new[]{
                new SqlParameter("@BiddingProductID",BiddingProductID)};

            using (_conn)
            {
                // A closed connection first goes through CreateConnection; any state that is still
                // not Open after that then goes through Open.
                if (_conn.State == ConnectionState.Closed) CreateConnection();
                if (_conn.State != ConnectionState.Open) Open();

                String prc = String.Empty;
                prc = "Bidding.prcGetBiddinOfferSupplierByBiddingProduct";

                // The null argument means the command has no SqlTransaction attached.
                var command = new SqlCommand(prc, _conn, null);
                command.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so 6000 lets the procedure run for up to 100
                // minutes.
                command.CommandTimeout = 6000;
                command.Parameters.AddRange(param);

                SqlDataReader reader = command.ExecuteReader();

                using (reader)
                {
                    // When the procedure returns no rows, the loop is skipped and the caller gets
                    // an empty sequence.
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // The new() constraint on T guarantees the parameterless constructor
                            // that Activator.CreateInstance needs.
                            T biddinoffersupplier = Activator.CreateInstance<T>();

                            //Criteria
                            Sinapsis.Core.Domain.Bidding.AwardAutomatic<Guid> awardAutomatic = new AwardAutomatic<Guid>();
                            // Every nested object is created fresh per row, so yielded items never
                            // share supplier, product or criteria instances.
                            Sinapsis.Core.Domain.Supplier.Supplier<Guid> _supplier = new Sinapsis.Core.Domain.Supplier.Supplier<Guid>();
                            Sinapsis.Core.Domain.Bidding.BiddingProduct<Guid> _biddingproduct = new BiddingProduct<Guid>();
                            Sinapsis.Core.Domain.Product.Product<Guid> product = new Sinapsis.Core.Domain.Product.Product<Guid>();
                            Sinapsis.Core.Domain.IFF.SalesExperience<Guid> _salesexperience = new SalesExperience<Guid>();
                            Sinapsis.Core.Domain.IFF.Acknowledgment<Guid> _Acknowledgment = new Acknowledgment<Guid>();

                            //AwardAutomatic
                            awardAutomatic.BiddinOfferSupplierID = reader.GetSqlGuid("BiddinOfferSupplierID");

                            _supplier.SupplierID = reader.GetSqlGuid("SupplierID");
                            _supplier.SupplierName = reader.GetSqlString("SupplierName");

                            _biddingproduct.BiddingProductID = reader.GetSqlGuid("BiddingProductID");
                            product.ProductID = reader.GetSqlGuid("ProductID");
                            product.ProductSKU = reader.GetSqlString("ProductSKU");
                            _biddingproduct.Product = product;

                            awardAutomatic.BiddingProduct = _biddingproduct;

                            awardAutomatic.Price = reader.GetSqlMoney("Price");
                            awardAutomatic.ProductQuality = reader.GetSqlInt32("ProductQualityValue");

                            _supplier.SupplierID = reader.GetSqlGuid("SupplierID");
                            _supplier.SupplierName = reader.GetSqlString("SupplierName");
                            _supplier.SupplierTIN = reader.GetSqlString("SupplierTIN");
                            _supplier.SupplierFundationDate = reader.GetSqlDateTime("SupplierFundationDate");

                            _salesexperience.SalesExperienceID = reader.GetSqlGuid("SalesExperienceID");
                            _salesexperience.SalesExperienceVolume = reader.GetSqlString("SalesExperienceVolume");
                            _supplier.SalesExperience = _salesexperience;

                            _Acknowledgment.AcknowledgmentID = reader.GetSqlGuid("AcknowledgmentID");
                            _Acknowledgment.AcknowledgmentName = reader.GetSqlString("AcknowledgmentName");
                            _supplier.Acknowledgment = _Acknowledgment;

                            _supplier.SupplierEmployeesNumber = reader.GetSqlInt32("SupplierEmployeesNumber");

                            _supplier.SupplierNegotiableRates = reader.GetSqlBoolean("SupplierNegotiableRates");
                            _supplier.SupplierDeadlinesFlexibility = reader.GetSqlBoolean("SupplierDeadlinesFlexibility");
                            _supplier.SupplierChangeQuantityFlexibility = reader.GetSqlBoolean("SupplierChangeQuantityFlexibility");

                            // These weights are set through _supplier, so they must come after the
                            // lines above that attach the SalesExperience and Acknowledgment
                            // objects.
                            _supplier.SalesExperience.Weight = reader.GetSqlDecimal("SEW");
                            _supplier.Acknowledgment.Weight = reader.GetSqlDecimal("AW");

                            awardAutomatic.Supplier = _supplier;

                            // This query reads no score column, so AwardScore is set to zero;
                            // scored rows come from MakeAwardCalculation, which reads ScoreTotal.
                            awardAutomatic.AwardScore = 0;

                            biddinoffersupplier.AwardAutomatic = awardAutomatic;

                            // Each object is handed to the caller as soon as its row is read,
                            // while the reader is still open.
                            yield return biddinoffersupplier;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Sends the first XML element together with three criterion weights and the names of a
        /// first and a second criterion, then reads one scored row per offer. As an iterator, even
        /// the parameter building is deferred. An empty xElements therefore throws a
        /// NullReferenceException on first enumeration, not at the call. biddingPodiumCriterias
        /// must not be null.
        /// </summary>
        public IEnumerable<T> MakeAwardCalculation(List<XElement> xElements,
            List<BiddingPodiumCriteria<Guid>> biddingPodiumCriterias,
            PodiumCriteria FirstCriteria, PodiumCriteria SecondCriteria)
        {
            // Only the first element of xElements is sent; any further elements are ignored.
            var param = new[]{
                new SqlParameter("@xElements",xElements.FirstOrDefault().ToString())};

            String prc = String.Empty;

            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed) CreateConnection();
                if (_conn.State != ConnectionState.Open) Open();

                prc = "Bidding.prcMakeAwardCalculation_Bk";

                var command = new SqlCommand(prc, _conn);

                // Each weight starts at 0, so a criterion missing from biddingPodiumCriterias is
                // sent with weight 0.
                var param_price = new SqlParameter();
                param_price.ParameterName = "@Price_Criteria";
                param_price.Value = 0;

                var param_scoresupplier = new SqlParameter();
                param_scoresupplier.ParameterName = "@ScoreSupplier_Criteria";
                param_scoresupplier.Value = 0;

                var param_productquality = new SqlParameter();
                param_productquality.ParameterName = "@ProductQuality_Criteria";
                param_productquality.Value = 0;

                // Both criterion names start empty and stay empty unless the switches below match
                // one of the three handled values.
                var param_firstcriteria = new SqlParameter();
                param_firstcriteria.ParameterName = "@First_Criteria";
                param_firstcriteria.Value = string.Empty;

                var param_secondcriteria = new SqlParameter();
                param_secondcriteria.ParameterName = "@Second_Criteria";
                param_secondcriteria.Value = string.Empty;

                // Sends the enum member's name. For example, FirstCriteria =
                // PodiumCriteria.ScoreSupplier sends "ScoreSupplier"; any other value leaves the
                // empty string.
                switch (FirstCriteria)
                {
                    case PodiumCriteria.Price:
                        param_firstcriteria.Value = PodiumCriteria.Price.ToString(); break;
                    case PodiumCriteria.ScoreSupplier:
                        param_firstcriteria.Value = PodiumCriteria.ScoreSupplier.ToString(); break;
                    case PodiumCriteria.ProductQuality:
                        param_firstcriteria.Value = PodiumCriteria.ProductQuality.ToString(); break;
                }

                switch (SecondCriteria)
                {
                    case PodiumCriteria.Price:
                        param_secondcriteria.Value = PodiumCriteria.Price.ToString(); break;
                    case PodiumCriteria.ScoreSupplier:
                        param_secondcriteria.Value = PodiumCriteria.ScoreSupplier.ToString(); break;
                    case PodiumCriteria.ProductQuality:
                        param_secondcriteria.Value = PodiumCriteria.ProductQuality.ToString(); break;
                }


                // Matches each entry's PodiumCriteriaValue text, case-sensitively, to a weight
                // parameter. For example, entries ("Price", 50) and ("ProductQuality", 20) send
                // Price 50, ScoreSupplier 0 and ProductQuality 20. Unknown names are ignored, and
                // a repeated name keeps the later weight. Every entry's PodiumCriteria must be
                // non-null.
                foreach (BiddingPodiumCriteria<Guid> criteria in biddingPodiumCriterias)
                {
                    var criterian_name = criteria.PodiumCriteria.PodiumCriteriaValue;

                    switch (criterian_name)
                    {
                        case "Price":
                            param_price.Value = criteria.BiddingPodiumCriteriaWeight;
                            break;
                        case "ScoreSupplier":
                            param_scoresupplier.Value = criteria.BiddingPodiumCriteriaWeight;
                            break;
                        case "ProductQuality":
                            param_productquality.Value = criteria.BiddingPodiumCriteriaWeight;
                            break;
                    }
                }

                // None of these parameters has an explicit SqlDbType, so SqlClient infers each
                // type from its value: a default 0 goes as an int, and a weight goes as whatever
                // type BiddingPodiumCriteriaWeight has.
                command.Parameters.Add(param_price);
                command.Parameters.Add(param_scoresupplier);
                command.Parameters.Add(param_productquality);
                command.Parameters.Add(param_firstcriteria);
                command.Parameters.Add(param_secondcriteria);

                command.CommandType = CommandType.StoredProcedure;
                command.CommandTimeout = 6000;
                // The XML parameter is added last; stored-procedure parameters are bound by name,
                // so this order has no effect.
                command.Parameters.AddRange(param);

                SqlDataReader reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            T biddinoffersupplier = Activator.CreateInstance<T>();

                            //Criteria
                            Sinapsis.Core.Domain.Bidding.AwardAutomatic<Guid> awardAutomatic = new AwardAutomatic<Guid>();
                            Sinapsis.Core.Domain.Supplier.Supplier<Guid> _supplier = new Sinapsis.Core.Domain.Supplier.Supplier<Guid>();
                            Sinapsis.Core.Domain.Bidding.BiddingProduct<Guid> _biddingproduct = new BiddingProduct<Guid>();
                            Sinapsis.Core.Domain.Product.Product<Guid> product = new Sinapsis.Core.Domain.Product.Product<Guid>();

                            //AwardAutomatic
                            awardAutomatic.BiddinOfferSupplierID = reader.GetSqlGuid("BiddinOfferSupplierID");

                            _supplier.SupplierID = reader.GetSqlGuid("SupplierID");
                            _supplier.SupplierName = reader.GetSqlString("SupplierName");

                            _biddingproduct.BiddingProductID = reader.GetSqlGuid("BiddingProductID");
                            product.ProductID = reader.GetSqlGuid("ProductID");
                            product.ProductSKU = reader.GetSqlString("ProductSKU");
                            _biddingproduct.Product = product;

                            awardAutomatic.BiddingProduct = _biddingproduct;

                            // ScoreTotal is the combined score returned by the procedure; the
                            // three component scores are read next.
                            awardAutomatic.AwardScore = reader.GetSqlDecimal("ScoreTotal");

                            awardAutomatic.ProductQualityAwardScore = reader.GetSqlDecimal("ProductQualityScore");
                            awardAutomatic.PriceScoreAwardScore = reader.GetSqlDecimal("PriceScore");
                            awardAutomatic.SupplierScoreAwardScore = reader.GetSqlDecimal("SupplierScore");

                            awardAutomatic.Supplier = _supplier;

                            biddinoffersupplier.AwardAutomatic = awardAutomatic;

                            yield return biddinoffersupplier;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the award procedure with the first XML element. Unlike the iterators, it executes
        /// at once, so an empty list fails immediately.
        /// </summary>
        public void MakeAwardAutomatic(List<XElement> xElements)
        {
            var param = new[]{
                    new SqlParameter("@xElements",xElements.FirstOrDefault().ToString())

                };

            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed) CreateConnection();
                if (_conn.State != ConnectionState.Open) Open();

                String prc = String.Empty;
                prc = "Bidding.prcMakeAwardAutomatic";

                var command = new SqlCommand(prc, _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.CommandTimeout = 6000;
                command.Parameters.AddRange(param);

                // ExecuteNonQuery returns the affected-row count; a count below 1, zero or
                // negative, raises ApplicationException.
                int resultado = command.ExecuteNonQuery();
                if (resultado < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Runs Temporary.DeleteBiddingOfferSupplier for the given user Guid. It throws
        /// ApplicationException when the procedure reports no affected rows, so calling it when
        /// that user has nothing to delete also raises.
        /// </summary>
        public void DeleteTemporary(Guid User)
        {
            using (_conn)
            {
                // Calls base.Open directly, without the Closed check the award methods make first.
                base.Open();
                SqlParameter[] parameter = new SqlParameter[]{
                    new SqlParameter("@User",User)
                };
                // Input is already the default direction; setting it here does not change the
                // call.
                parameter[0].Direction = ParameterDirection.Input;
                SqlCommand cmd = new SqlCommand("Temporary.DeleteBiddingOfferSupplier", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parameter);
                int resultado = cmd.ExecuteNonQuery();
                if (resultado < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Sends the first XML element and a token to the bulk product-quality procedure. Each
        /// returned row becomes a T whose AwardMassive carries the bidding ID, the product, the
        /// Reason text and the TotalOk and TotalFail counts. All rows are copied into a list before
        /// the connection is disposed, so the result stays usable after return.
        /// </summary>
        public GridResult<T> UpdateProductQualityMassive(List<XElement> xmlElements, Guid identifer)
        {
            var entities = new List<T>();

            using (_conn)
            {
                base.Open();
                var total = 0;
                SqlDataReader reader = null;
                var Exception = string.Empty;
                var prc = string.Empty;
                prc = "Bidding.prcBiddingOfferSupplier_UpdateProductQualityMassive";

                var parameters = new[]{
                    new SqlParameter("@xmlElements",xmlElements.FirstOrDefault().ToString()),
                    new SqlParameter("@Token",identifer)};

                var command = new SqlCommand(prc, _conn, null);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                // 600 seconds is ten minutes, a tenth of the award methods' timeout.
                command.CommandTimeout = 600;

                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // When rows exist, a new empty list replaces the initial one before
                        // filling; with no rows, the initial empty list is returned, so Data is
                        // never null.
                        entities = new List<T>();
                        while (reader.Read())
                        {
                            var massiveoffer = Activator.CreateInstance<T>();

                            var billingsupplier = new BiddingSupplier<Guid>();
                            var bidding = new Sinapsis.Core.Domain.Bidding.Bidding<Guid>();
                            var supplier = new Sinapsis.Core.Domain.Supplier.Supplier<Guid>();
                            var product = new Sinapsis.Core.Domain.Product.Product<Guid>();
                            var awardmassive = new AwardMassive<Guid>();

                            awardmassive.BiddingID = reader.GetSqlGuid("BiddingID");

                            product.ProductID = reader.GetSqlGuid("ProductID");
                            product.ProductName = reader.GetSqlString("ProductName");
                            product.ProductSKU = reader.GetSqlString("ProductSKU");

                            // The procedure's Reason column is stored as AwardChangeComment.
                            awardmassive.AwardChangeComment = reader.GetSqlString("Reason");
                            awardmassive.TotalOk = reader.GetSqlInt32("TotalOk");
                            awardmassive.TotalFail = reader.GetSqlInt32("TotalFail");

                            awardmassive.Product = product;
                            massiveoffer.AwardMassive = awardmassive;
                            entities.Add(massiveoffer);
                        }
                    }
                }
            }
            // Total is always 0 regardless of how many rows were read; the row count is Data's
            // length.
            return new GridResult<T>() { Data = entities, Total = 0 };
        }

        /// <summary>
        /// Follows the same pattern as UpdateProductQualityMassive, adding the BiddingID parameter.
        /// Each returned row becomes a T holding only a BiddingSupplier with the supplier's name
        /// and one more text column.
        /// </summary>
        public GridResult<T> UpdateRehabilitateMassive(List<XElement> xmlElements, Guid identifer, Guid BiddingID)
        {
            var entities = new List<T>();

            using (_conn)
            {
                base.Open();
                var total = 0;
                SqlDataReader reader = null;
                var Exception = string.Empty;
                var prc = string.Empty;
                prc = "Bidding.prcBiddingOfferSupplier_UpdateRehabilitateMassive";

                var parameters = new[]{
                    new SqlParameter("@xmlElements",xmlElements.FirstOrDefault().ToString()),
                    new SqlParameter("@Token",identifer),
                    new SqlParameter("@BiddingID",BiddingID)};

                var command = new SqlCommand(prc, _conn, null);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                // The same ten-minute timeout as the product-quality bulk update.
                command.CommandTimeout = 600;

                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        entities = new List<T>();
                        while (reader.Read())
                        {
                            var massiveoffer = Activator.CreateInstance<T>();

                            var billingsupplier = new BiddingSupplier<Guid>();
                            var supplier = new Sinapsis.Core.Domain.Supplier.Supplier<Guid>();

                            supplier.SupplierName = reader.GetSqlString("SupplierName");
                            supplier.SupplierTrayectory = reader.GetSqlString("SupplierContactAdress");

                            // The supplier is reachable only through BiddingSupplier; no other
                            // part of T is filled from this row.
                            billingsupplier.Supplier = supplier;
                            massiveoffer.BiddingSupplier = billingsupplier;
                            entities.Add(massiveoffer);
                        }
                    }
                }
            }
            // As in the product-quality method, Total is 0 and Data is empty when no rows are
            // returned.
            return new GridResult<T>() { Data = entities, Total = 0 };
        }
    }
}
