/*
 * Maps bidding records between domain objects and stored procedures in the Bidding schema, one
 * command per public method. Every method runs inside a using block on the inherited _conn field,
 * so the shared connection is disposed when the method ends and the next call must reopen it.
 * Update, Get and GetBiddingtoOffRehabilitate check for a closed state and call CreateConnection
 * first; the other methods go straight to Open. Rows become T instances through
 * Activator.CreateInstance, with related status, currency, payment and purchase objects built from
 * the same row, except Get, which looks up the status through a separate BiddingStatusData helper.
 */
using System;
using System.Collections.Generic;
using Galsavel.Standard.Data;
using System.Data.SqlClient;
using System.Data;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    using Galsavel.Sinapsis.Core.Domain.Bidding;
    using Galsavel.Sinapsis.Core.Domain.IFF;
    using Galsavel.Sinapsis.Core.Data;
    using Galsavel.Sinapsis.Core.Infrastructure;
    using Galsavel.Sinapsis.Core.Domain.Supplier;

    /// <summary>
    /// T is the bidding type that is created and returned. BS and PuM type the helper data objects,
    /// and PuM must have a parameterless constructor.
    /// </summary>
    public class BiddingData<T, BS, C, PM, PuM> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>
        where T : Bidding<Guid>
        where BS : BiddingStatus<Guid>
        where C : Currency<Guid>
        where PM : PaymentMethod<Guid>
        where PuM : PurchaseMethod<Guid>, new()
    {



        /// <summary>
        /// Get looks up the full status through this helper instead of reading the status from the
        /// bidding row.
        /// </summary>
        BiddingStatusData<BS> _BiddingStatus;
        CurrencyData<C> _Currency = new CurrencyData<C>();
        PaymentMethodData<PM> _PaymentMethod = new PaymentMethodData<PM>();
        PurchaseMethodData<PuM> _PurchaseMethod = new PurchaseMethodData<PuM>();
        /// <summary>
        /// CompanyID is only handed to the base constructor.
        /// </summary>
        public BiddingData(Guid CompanyID)
            : base(CompanyID)
        {
            this._BiddingStatus = new BiddingStatusData<BS>();
        }

        public override T Add(T data)
        {
            using (_conn)
            {
                base.Open();
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@Usuario",data.UserID),
                    new SqlParameter("@BiddingStatusID",data.BiddingStatus.BiddingStatusID),
                    new SqlParameter("@BiddingIDOut",Guid.Empty)
                };
                SqlCommand command = new SqlCommand("Bidding.prcBiddingPasoFinalWizardOferta", _conn);
                // This must be marked Output before execution so ADO.NET copies the procedure's
                // value back into param[2]. Guid.Empty is only the initial value sent.
                param[2].Direction = ParameterDirection.Output;
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(param);
                T Result = Activator.CreateInstance<T>();
                // ExecuteNonQuery returns the affected row count. Any count below 1, including the
                // -1 that SQL Server reports when row counts are switched off, is treated as
                // failure.
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                else
                {
                    // If the output comes back as DBNull, its ToString is an empty string and
                    // Guid.Parse throws FormatException.
                    Result.BiddingID = Guid.Parse(command.Parameters[2].Value.ToString());
                }
                return Result;
            }
        }

        /// <summary>
        /// Removes a bidding by ID only, ignoring the other properties of data. A zero row count,
        /// such as for an ID that matches no row, raises ApplicationException with the same message
        /// text that Add and Update use.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                base.Open();

                SqlParameter[] param = new SqlParameter[] {
                        new SqlParameter("@BiddingID", data.BiddingID) };

                SqlCommand command = new SqlCommand("Bidding.prcBidding_DEL", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(param);

                int result = command.ExecuteNonQuery();

                if (result < 1)
                    throw new System.ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Writes every editable column of data through prcBidding_UPD. BiddingStatus, Currency,
        /// PaymentMethod and PurchaseMethod must all be non-null. Their IDs are read while the
        /// parameter array is built, so a null one throws NullReferenceException before any
        /// database call.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                // A connection disposed by an earlier method's using block reports Closed, so it
                // is rebuilt before being opened. An already open connection is used as is.
                if (_conn.State == ConnectionState.Closed)
                    base.CreateConnection();
                if (_conn.State != ConnectionState.Open)
                    base.Open();

                SqlParameter[] param = new SqlParameter[] {
                        new SqlParameter("@BiddingID", data.BiddingID),
                        new SqlParameter("@BiddingCode", data.BiddingCode),
                        new SqlParameter("@BiddingName", data.BiddingName),
                        new SqlParameter("@BiddingIsPrivate", data.BiddingIsPrivate),
                        new SqlParameter("@BiddingHasEndPrice", data.BiddingHasEndPrice),
                        new SqlParameter("@BiddingComment", data.BiddingComment),
                        new SqlParameter("@BiddingStartDate", data.BiddingStartDate),
                        new SqlParameter("@BiddingEndDate", data.BiddingEndDate),
                        new SqlParameter("@BiddingStatusID", data.BiddingStatus.BiddingStatusID),
                        new SqlParameter("@CurrencyID", data.Currency.CurrencyID),
                        new SqlParameter("@PaymentMethodID", data.PaymentMethod.PaymentMethodID),
                        new SqlParameter("@BiddingCreationDate", data.BiddingCreationDate),
                        new SqlParameter("@BiddingCreationUser", data.BiddingCreationUser),
                        new SqlParameter("@PurchaseMethodID", data.PurchaseMethod.PurchaseMethodID),
                        new SqlParameter("@BiddingRehabilitate", data.BiddingRehabilitate)
                    };

                SqlCommand command = new SqlCommand("Bidding.prcBidding_UPD", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(param);

                int result = command.ExecuteNonQuery();

                // A zero count, for example when BiddingID matches no row, raises
                // ApplicationException.
                if (result < 1)
                    throw new System.ApplicationException("The command of add contract doesn't work");

            }
        }

        /// <summary>
        /// Loads one bidding by ID from prcGetBidding, reading columns by fixed position, so the
        /// procedure's column order must match the indexes below. If no row comes back, the result
        /// is a new T with default values, not null. If several rows come back, only the first is
        /// mapped.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@BiddingID", identifer);
            SqlDataReader reader = null;
            T bidding = Activator.CreateInstance<T>();
            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed)
                    base.CreateConnection();
                if (_conn.State != ConnectionState.Open)
                    base.Open();

                SqlCommand command = new SqlCommand("Bidding.prcGetBidding", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(param);
                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            bool BiddingRehabilitate = false;
                            DateTime? BiddingEndDate = null;
                            DateTime? BiddingCreationDate = null;
                            string BiddingCreationUser = null;
                            // Only columns 5, 7, 11, 12 and 21 are checked for NULL. A NULL in any
                            // other column read below makes .Value throw SqlNullValueException.
                            if (!reader.IsDBNull(7))
                                BiddingEndDate = reader.GetSqlDateTime(7).Value;
                            if (!reader.IsDBNull(11))
                                BiddingCreationDate = reader.GetSqlDateTime(11).Value;
                            if (!reader.IsDBNull(21))
                                BiddingRehabilitate = reader.GetSqlBoolean(21).Value;
                            if (!reader.IsDBNull(12))
                                BiddingCreationUser = reader.GetSqlString(12).Value;

                            BiddingStatus<Guid> biddingStatus = new BiddingStatus<Guid>();
                            Currency<Guid> currency = new Currency<Guid>();
                            PaymentMethod<Guid> paymentMethod = new PaymentMethod<Guid>();
                            PurchaseMethod<Guid> purchaseMethod = new PurchaseMethod<Guid>();

                            // The status is fetched by a second query on the separate helper while
                            // this reader is still open, and CreateConnection is then called on
                            // that helper. Currency and payment method are instead filled from
                            // columns 9/15 and 10/16 of this row.
                            biddingStatus = (BiddingStatus<Guid>)_BiddingStatus.Get(reader.GetSqlGuid(8).Value);
                            _BiddingStatus.CreateConnection();
                            currency.CurrencyID = reader.GetSqlGuid(9).Value;
                            currency.CurrencyName = reader.GetSqlString(15).Value;
                            paymentMethod.PaymentMethodID = reader.GetSqlGuid(10).Value;
                            paymentMethod.PaymentMethodName = reader.GetSqlString(16).Value;

                            bidding.BiddingID = reader.GetSqlGuid(0).Value;
                            bidding.BiddingCode = reader.GetSqlString(1).Value;
                            bidding.BiddingName = reader.GetSqlString(2).Value;
                            bidding.BiddingIsPrivate = reader.GetSqlBoolean(3).Value;
                            bidding.BiddingHasEndPrice = reader.GetSqlBoolean(4).Value;
                            bidding.BiddingComment = reader.IsDBNull(5) ? "" : reader.GetSqlString(5).Value;
                            bidding.BiddingStartDate = reader.GetSqlDateTime(6).Value;
                            bidding.BiddingEndDate = BiddingEndDate;
                            bidding.BiddingStatus = biddingStatus;
                            bidding.Currency = currency;
                            bidding.PaymentMethod = paymentMethod;
                            bidding.BiddingCreationDate = BiddingCreationDate;
                            bidding.BiddingCreationUser = BiddingCreationUser;
                            purchaseMethod.PurchaseMethodID = reader.GetSqlGuid(18).Value;
                            purchaseMethod.PurchaseMethodName = reader.GetSqlString(19).Value;
                            bidding.PurchaseMethod = purchaseMethod;
                            bidding.BiddingRehabilitate = BiddingRehabilitate;
                            // Returning inside the loop stops after the first row.
                            return bidding;
                        }
                    }
                }
            }
            // Reached only when the reader yields no row.
            return bidding;
        }

        /// <summary>
        /// The procedure receives no parameters apart from whatever AddFilter puts on the command.
        /// Each row becomes a T holding only BiddingID, plus a status holding only BiddingStatusID.
        /// </summary>
        public GridResult<T> GetListByIdOptionOne(Guid identifer, GridOptions gridOptions = null)
        {
            var result = new List<T>();
            int total = 0;

            using (_conn)
            {
                base.Open();

                // Without gridOptions the unpaged procedure runs and Total stays 0. With
                // gridOptions the paged procedure runs, AddFilter is applied to it, and the
                // command AddFilter returns is the one executed.
                var prc = gridOptions is null ? "Bidding.Prc_ActualizaEstadoPublicada" : "Bidding.Prc_ActualizaEstadoPublicadaPaginado";
                var command = new SqlCommand(prc, _conn) { CommandType = CommandType.StoredProcedure };

                if (!(gridOptions is null))
                {
                    command = AddFilter(gridOptions, command);
                }

                SqlDataReader reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {

                            var bidding = Activator.CreateInstance<T>();
                            var biddingStatus = new BiddingStatus<Guid>();

                            bidding.BiddingID = reader.GetSqlGuid(reader.GetOrdinal("BiddingID")).Value;
                            biddingStatus.BiddingStatusID = reader.GetSqlGuid(reader.GetOrdinal("BiddingStatusID")).Value;
                            bidding.BiddingStatus = biddingStatus;

                            if (!(gridOptions is null))
                            {
                                // Each row carries the total in its Rows column, so the last row
                                // read sets Total. For example, a page of 10 rows that each have
                                // Rows = 57 yields 10 items and Total 57.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            result.Add(bidding);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = result,
                Total = total
            };
        }

        /// <summary>
        /// Lists biddings filtered by status ID (identifer) and category ID (identifer3, which is
        /// Guid.Empty when omitted). Columns are read by name, so their order does not matter, but
        /// every name read below must exist in the result set.
        /// </summary>
        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
        {
            var result = new List<T>();
            int total = 0;

            SqlParameter[] param = new SqlParameter[] {
                   new SqlParameter("@BiddingStatusID",identifer),
                   new SqlParameter("@CategoryID",identifer3)
            };

            using (_conn)
            {
                base.Open();
                var prc = gridOptions is null ? "Bidding.prcGetbiddingListFilter" : "Bidding.prcGetbiddingFilterPaginado";
                var command = new SqlCommand(prc, _conn) { CommandType = CommandType.StoredProcedure };
                if (!(gridOptions is null))
                {
                    command = AddFilter(gridOptions, command);
                }
                // The two filter parameters are added after AddFilter, so they sit alongside any
                // parameters AddFilter placed on the command.
                command.Parameters.AddRange(param);
                SqlDataReader reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        result = new List<T>();
                        while (reader.Read())
                        {
                            var bidding = Activator.CreateInstance<T>();
                            DateTime? BiddingEndDate = null;
                            DateTime? BiddingCreationDate = null;
                            string BiddingCreationUser = null;
                            string BiddingComment = "";

                            // The nullable columns default to null, except BiddingComment, which
                            // defaults to an empty string. The other columns read below throw
                            // SqlNullValueException on NULL.
                            if (!reader.IsDBNull(reader.GetOrdinal("BiddingEndDate")))
                                BiddingEndDate = reader.GetSqlDateTime(reader.GetOrdinal("BiddingEndDate")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("BiddingCreationDate")))
                                BiddingCreationDate = reader.GetSqlDateTime(reader.GetOrdinal("BiddingCreationDate")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("BiddingCreationUser")))
                                BiddingCreationUser = reader.GetSqlString(reader.GetOrdinal("BiddingCreationUser")).Value;
                            if (!reader.IsDBNull(reader.GetOrdinal("BiddingComment")))
                                BiddingComment = reader.GetSqlString(reader.GetOrdinal("BiddingComment")).Value;

                            PurchaseMethod<Guid> PurchaseMethod = new PurchaseMethod<Guid>();
                            BiddingStatus<Guid> bidStatus = new BiddingStatus<Guid>();
                            Currency<Guid> curren = new Currency<Guid>();
                            PaymentMethod<Guid> PayMethod = new PaymentMethod<Guid>();

                            // The related objects get only names and the publish flag from this
                            // row, and their IDs stay at default values.
                            bidStatus.BiddingStatusPublish = reader.GetSqlBoolean(reader.GetOrdinal("BiddingStatusPublish")).Value;
                            bidStatus.BiddingStatusName = reader.GetSqlString(reader.GetOrdinal("BiddingStatusName")).Value;
                            curren.CurrencyName = reader.GetSqlString(reader.GetOrdinal("CurrencyName")).Value;
                            PayMethod.PaymentMethodName = reader.GetSqlString(reader.GetOrdinal("PaymentMethodName")).Value;
                            bidding.BiddingID = reader.GetSqlGuid(reader.GetOrdinal("BiddingID")).Value;
                            bidding.BiddingCode = reader.GetSqlString(reader.GetOrdinal("BiddingCode")).Value;
                            bidding.BiddingName = reader.GetSqlString(reader.GetOrdinal("BiddingName")).Value;
                            bidding.BiddingIsPrivate = reader.GetSqlBoolean(reader.GetOrdinal("BiddingIsPrivate")).Value;
                            bidding.BiddingHasEndPrice = reader.GetSqlBoolean(reader.GetOrdinal("BiddingHasEndPrice")).Value;
                            bidding.BiddingComment = BiddingComment;
                            bidding.BiddingStartDate = reader.GetSqlDateTime(reader.GetOrdinal("BiddingStartDate")).Value;
                            bidding.BiddingEndDate = BiddingEndDate;
                            bidding.BiddingStatus = bidStatus;
                            bidding.Currency = curren;
                            bidding.PaymentMethod = PayMethod;
                            bidding.BiddingCreationDate = BiddingCreationDate;
                            bidding.BiddingCreationUser = BiddingCreationUser;
                            PurchaseMethod.PurchaseMethodName = reader.GetSqlString(reader.GetOrdinal("PurchaseMethodName")).Value;
                            bidding.PurchaseMethod = PurchaseMethod;
                            // Semaforo is read without a NULL check, so the procedure must always
                            // supply it.
                            bidding.Semaforo = reader.GetSqlString(reader.GetOrdinal("Semaforo")).Value;
                            if (!(gridOptions is null))
                            {
                                // As in GetListByIdOptionOne, the last row's Rows value becomes
                                // Total, and Total stays 0 when no paging options are given.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            result.Add(bidding);
                        }

                    }
                }
            }
            return new GridResult<T>
            {
                Data = result,
                Total = total
            };
        }

        /// <summary>
        /// An iterator: nothing runs, not even building the parameter or opening the connection,
        /// until the result is enumerated. The connection and reader stay open until enumeration
        /// finishes or the enumerator is disposed. Each row gives the supplier name from column 0
        /// and the contact address from column 1, wrapped in a contact whose SupplierID holds the
        /// supplier.
        /// </summary>
        public IEnumerable<SupplierContact<Guid>> GetSuppliersByBidding(Guid BiddingID)
        {
            SqlParameter[] param = new SqlParameter[] {
                        new SqlParameter("@BiddingID", BiddingID)
            };
            string prc = string.Empty;

            prc = "Bidding.prcGetSuppliersByBidding";

            using (_conn)
            {

                // Closing first means Open is always called on a closed connection.
                if (_conn.State == ConnectionState.Open)
                {
                    base.Close();
                }

                base.Open();

                SqlCommand command = new SqlCommand(prc, _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(param);
                SqlDataReader reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            SupplierContact<Guid> suppliercontact = new SupplierContact<Guid>();
                            Supplier<Guid> supplier = new Supplier<Guid>();
                            suppliercontact.SupplierContactAdress = reader.GetSqlString(1).Value;
                            supplier.SupplierName = reader.GetSqlString(0).Value;
                            suppliercontact.SupplierID = supplier;
                            // Rows are handed out one at a time while the reader is still open, so
                            // a caller that stops early still releases the reader and connection
                            // when it disposes the enumerator.
                            yield return suppliercontact;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns the biddings chosen by the GetBiddingtoOffRehabilitate procedure, each as a T
        /// with only BiddingID set. Total is always 0, so the Data count is the only size
        /// available.
        /// </summary>
        public GridResult<T> GetBiddingtoOffRehabilitate()
        {

            var result = new List<T>();

            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed)
                    base.CreateConnection();
                if (_conn.State != ConnectionState.Open)
                    base.Open();

                SqlDataReader reader = null;

                string prc = string.Empty;

                prc = "[Bidding].[GetBiddingtoOffRehabilitate]";

                SqlCommand command = new SqlCommand(prc, _conn);
                command.CommandType = CommandType.StoredProcedure;
                reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // Replacing the list here has no visible effect, because the list created
                        // above is still empty at this point.
                        result = new List<T>();
                        while (reader.Read())
                        {
                            var bidding = Activator.CreateInstance<T>();
                            bidding.BiddingID = reader.GetSqlGuid(reader.GetOrdinal("BiddingID")).Value;
                            result.Add(bidding);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = result,
                Total = 0
            };
        }
    }
}
