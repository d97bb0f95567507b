/*
 * Exercises the bidding repository against the test database, building each bidding the way the
 * wizard does. AddBidding first stores the user's draft values as work-data rows, then calls Add
 * with just the user and a new default status, and the first test checks that the stored bidding
 * carries the draft's values. Further tests cover update and delete, the listing that publishes
 * biddings whose start has passed, filtering by status and category, the supplier contacts of a
 * bidding, and the rehabilitated biddings that have ended. Each test names its rows after fresh
 * Guids, so its asserts can pick out its own rows from shared tables.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Bidding
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, which matters here
    /// because the tests share one database and some compare a list's Total with counted rows.
    /// </summary>
    [Collection("Database")]
    public class BiddingDataTests
    {
        /// <summary>
        /// Each call builds a new repository, passing a fresh Guid to its constructor.
        /// </summary>
        internal static BiddingData<Bidding<Guid>, BiddingStatus<Guid>, Currency<Guid>, PaymentMethod<Guid>, PurchaseMethod<Guid>> Data()
            => new BiddingData<Bidding<Guid>, BiddingStatus<Guid>, Currency<Guid>, PaymentMethod<Guid>, PurchaseMethod<Guid>>(Guid.NewGuid());

        /// <summary>Adds one value of the user's bidding draft, named after the Bidding column it fills.</summary>
        internal static void Draft(Guid user, string entity, object value)
        {
            // value.ToString() stores every draft value as text, so Guids and flags are saved in
            // string form; a null value would throw NullReferenceException before anything is
            // added.
            new BiddingWorkDataData<BiddingWorkData<Guid>>(Guid.NewGuid()).Add(new BiddingWorkData<Guid>
            { BiddingWorkDataUserID = user, BiddingWorkDataEntity = entity, BiddingWorkDataValue = value.ToString() });
        }

        /// <summary>
        /// Makes a bidding the way the wizard does: the user's draft ("Bidding &lt;user&gt;", new currency,
        /// payment and purchase methods, a category if given), then its final step, in a new default status.
        /// </summary>
        internal static Guid AddBidding(Guid user, Guid categoryID = default(Guid), string start = "2020-01-01 08:00:00")
        {
            // The code is "B-" plus the first eight characters of the user's Guid; for example, a
            // user starting 3f2a9c10-... gets "B-3f2a9c10". The first test rebuilds it the same
            // way to check it.
            Draft(user, "BiddingCode", "B-" + user.ToString().Substring(0, 8));
            Draft(user, "BiddingName", "Bidding " + user);
            // Flags are drafted as "true" and "0", and the first test expects them back as true
            // and false, so both spellings have to be read as booleans.
            Draft(user, "BiddingIsPrivate", "true");
            Draft(user, "BiddingHasEndPrice", "0");
            Draft(user, "BiddingComment", "Comment " + user);
            // start is the only draft value a caller can change; a start far ahead keeps a bidding
            // out of the publishing list in the second test.
            Draft(user, "BiddingStartDate", start);
            Draft(user, "BiddingEndDate", "2099-12-31 18:00:00");
            // Each call makes its own currency, payment method and purchase method, named after
            // the user, so a test can tell which ones its bidding was linked to; only their IDs go
            // into the draft.
            Draft(user, "CurrencyID", new CurrencyData<Currency<Guid>>().Add(new Currency<Guid> { CurrencyCode = "C", CurrencyName = "Currency " + user }).CurrencyID);
            Draft(user, "PaymentMethodID", new PaymentMethodData<PaymentMethod<Guid>>().Add(new PaymentMethod<Guid> { PaymentMethodName = "Payment " + user, PaymentMethodWeight = 1 }).PaymentMethodID);
            Draft(user, "PurchaseMethodID", new PurchaseMethodData<PurchaseMethod<Guid>>().Add(new PurchaseMethod<Guid> { PurchaseMethodName = "Purchase " + user }).PurchaseMethodID);
            // CategoryID is drafted only when a category is given; the default Guid.Empty means
            // none.
            if (categoryID != Guid.Empty)
                Draft(user, "CategoryID", categoryID);
            // The status is flagged default and named after the user, and the tests read that name
            // back to check that the bidding got this status.
            var status = new BiddingStatusData<BiddingStatus<Guid>>().Add(new BiddingStatus<Guid> { BiddingStatusName = "Status " + user, BiddingStatusDefault = true });
            // Add receives only the user and the status, so everything else the tests check has to
            // come from the draft rows above. The new BiddingID is returned.
            return Data().Add(new Bidding<Guid> { UserID = user, BiddingStatus = status }).BiddingID;
        }

        /// <summary>
        /// Update and Get are chained so each step reads back what the previous step wrote. read is
        /// changed in place before the first Update, so its asserts cover only fields that were
        /// never changed.
        /// </summary>
        [Fact]
        public void AddMakesTheDraftABiddingThenGetUpdateAndDelete()
        {
            var user = Guid.NewGuid();
            var data = Data();
            var id = AddBidding(user);
            var read = data.Get(id);
            read.BiddingName = "Renamed " + user;
            read.BiddingRehabilitate = true;
            read.BiddingEndDate = new DateTime(2021, 5, 6, 7, 8, 9);
            data.Update(read);
            var changed = data.Get(id);
            changed.BiddingComment = null;
            data.Update(changed);
            var cleared = data.Get(id);
            // read still carries the bidding's ID, so deleting through it removes the same row
            // that changed and cleared were read from.
            data.Delete(read);

            Assert.Equal("B-" + user.ToString().Substring(0, 8), read.BiddingCode);
            Assert.True(read.BiddingIsPrivate);
            Assert.False(read.BiddingHasEndPrice);
            Assert.Equal("Comment " + user, read.BiddingComment);
            Assert.Equal(new DateTime(2020, 1, 1, 8, 0, 0), read.BiddingStartDate);
            // The third argument makes the comparison ignore case, so the creation user matches
            // the Guid's text in whatever case it is stored.
            Assert.Equal(user.ToString(), read.BiddingCreationUser, true);
            Assert.Equal("Status " + user, read.BiddingStatus.BiddingStatusName);
            Assert.Equal("Currency " + user, read.Currency.CurrencyName);
            Assert.Equal("Payment " + user, read.PaymentMethod.PaymentMethodName);
            Assert.Equal("Purchase " + user, read.PurchaseMethod.PurchaseMethodName);
            Assert.Equal("Renamed " + user, changed.BiddingName);
            Assert.True(changed.BiddingRehabilitate);
            Assert.Equal(new DateTime(2021, 5, 6, 7, 8, 9), changed.BiddingEndDate);
            // A cleared comment reads as empty, as in the lists.
            Assert.Equal("", cleared.BiddingComment);
            // After Delete, Get is expected to return an empty bidding rather than null, so its ID
            // is Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(id).BiddingID);
            // A user without a draft gets no bidding; the deleted bidding can't be updated or deleted again.
            read.UserID = Guid.NewGuid();
            Assert.Throws<ApplicationException>(() => data.Add(read));
            // read keeps the deleted ID, so Update and Delete find no row to change.
            Assert.Throws<ApplicationException>(() => data.Update(read));
            Assert.Throws<ApplicationException>(() => data.Delete(read));
        }

        /// <summary>
        /// The listing is expected to move each bidding whose start has passed into a publishing
        /// status, return it, and leave out biddings it has already moved. first appears in the
        /// first call but not in the second, where only the newly added second shows up.
        /// </summary>
        [Fact]
        public void GetListByIdOptionOnePublishesTheBiddingsWhoseStartHasCome()
        {
            var publish = new BiddingStatusData<BiddingStatus<Guid>>().Add(new BiddingStatus<Guid> { BiddingStatusName = "Published " + Guid.NewGuid() });
            // The publish flag is set directly in the table, so that a status with
            // BiddingStatusPublish on exists for the listing to move biddings into.
            Sql.Exec("UPDATE IFF.BiddingStatus SET BiddingStatusPublish = 1 WHERE BiddingStatusID = @p0", publish.BiddingStatusID);
            var first = AddBidding(Guid.NewGuid());
            // later starts far ahead, so it keeps its default status and stays out of every
            // listing.
            var later = AddBidding(Guid.NewGuid(), default(Guid), "2099-01-01 00:00:00");
            var data = Data();

            // The assert below compares Total with this page's own count, which holds only while
            // the whole listing fits in one page of 1000.
            var page = data.GetListByIdOptionOne(Guid.Empty, new GridOptions { Page = 1, PageSize = 1000 });
            // second is added after the first listing, so the plain call still finds it
            // unpublished, while first has already been moved.
            var second = AddBidding(Guid.NewGuid());
            var plain = data.GetListByIdOptionOne(Guid.Empty);

            Assert.Contains(page.Data, b => b.BiddingID == first);
            Assert.DoesNotContain(page.Data, b => b.BiddingID == later);
            Assert.Equal(page.Data.Count(), page.Total);
            // Single over first or second has to find exactly one row, and that row has to be
            // second, which shows that first is not listed again.
            Assert.Equal(second, Assert.Single(plain.Data, b => b.BiddingID == second || b.BiddingID == first).BiddingID);
            Assert.True(data.Get(first).BiddingStatus.BiddingStatusPublish);
            Assert.True(data.Get(second).BiddingStatus.BiddingStatusPublish);
            Assert.False(data.Get(later).BiddingStatus.BiddingStatusPublish);
        }

        /// <summary>
        /// A fresh category holds only this test's bidding, so filtering by the category alone
        /// yields one row. Adding its status and a page keeps that row, and an unknown status
        /// empties the list.
        /// </summary>
        [Fact]
        public void GetListByOtherValuesFiltersByStatusAndCategory()
        {
            var category = IFF.CategoryDataTests.AddCategory("Category " + Guid.NewGuid(), 1);
            var user = Guid.NewGuid();
            var data = Data();
            var id = AddBidding(user, category.CategoryID);
            // AddBidding returns only the ID, so the status ID is read back through Get.
            var status = data.Get(id).BiddingStatus.BiddingStatusID;

            // Guid.Empty in place of a status is expected to mean no status filter.
            var ofCategory = data.GetListByOtherValues(Guid.Empty, category.CategoryID);
            var page = data.GetListByOtherValues(status, category.CategoryID, null, new GridOptions { Page = 1, PageSize = 10 });
            var otherStatus = data.GetListByOtherValues(Guid.NewGuid(), category.CategoryID);

            var listed = Assert.Single(ofCategory.Data);
            Assert.Equal(id, listed.BiddingID);
            Assert.Equal("Bidding " + user, listed.BiddingName);
            Assert.Equal("Status " + user, listed.BiddingStatus.BiddingStatusName);
            Assert.Equal("Purchase " + user, listed.PurchaseMethod.PurchaseMethodName);
            Assert.Equal("Verde", listed.Semaforo);
            Assert.Equal(1, page.Total);
            Assert.Empty(otherStatus.Data);
        }

        /// <summary>
        /// The contact is tied to the supplier, and the supplier is tied to the bidding through a
        /// BiddingSupplier row. GetSuppliersByBidding follows both links and is expected to return
        /// just this contact, with the supplier loaded into its SupplierID.
        /// </summary>
        [Fact]
        public void GetSuppliersByBiddingListsTheContactsOfItsSuppliers()
        {
            var bidding = AddBidding(Guid.NewGuid());
            var supplier = Supplier.SupplierDataTests.AddSupplier();
            // Only the contact type's ID is set; that is all the contact needs in order to be
            // added.
            var type = new ContactType<Guid> { ContactTypeID = ContactTypeDataTests.AddContactType("Type " + Guid.NewGuid()) };
            new SupplierContactData<SupplierContact<Guid>, ContactType<Guid>>().Add(new SupplierContact<Guid>
            { SupplierID = supplier, ContactType = type, SupplierContactDecripcion = "Sales", SupplierContactAdress = "sales@example.com", SupplierContactNumber = "555-0100" });
            // No repository adds a bidding's suppliers.
            Sql.Exec("INSERT INTO BIDDING.BiddingSupplier (BiddingSupplierID, BiddingID, SupplierID) VALUES (NEWID(), @p0, @p1)", bidding, supplier.SupplierID);

            var contact = Assert.Single(Data().GetSuppliersByBidding(bidding));

            Assert.Equal(supplier.SupplierName, contact.SupplierID.SupplierName);
            Assert.Equal("sales@example.com", contact.SupplierContactAdress);
        }

        /// <summary>
        /// Both biddings are marked rehabilitated, but only ended gets an end date in the past;
        /// running keeps the draft's far end date, so the list should hold ended alone.
        /// </summary>
        [Fact]
        public void GetBiddingtoOffRehabilitateListsRehabilitatedBiddingsThatEnded()
        {
            var data = Data();
            var ended = data.Get(AddBidding(Guid.NewGuid()));
            var running = data.Get(AddBidding(Guid.NewGuid()));
            ended.BiddingRehabilitate = running.BiddingRehabilitate = true;
            // The end date is one day before the local clock, so the bidding counts as ended
            // whenever the test runs.
            ended.BiddingEndDate = DateTime.Now.AddDays(-1);
            data.Update(ended);
            data.Update(running);

            var list = data.GetBiddingtoOffRehabilitate();

            Assert.Contains(list.Data, b => b.BiddingID == ended.BiddingID);
            Assert.DoesNotContain(list.Data, b => b.BiddingID == running.BiddingID);
        }
    }
}
