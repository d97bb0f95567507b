/*
 * Runs SupplierCertificationData through add, read, list, update and delete for one supplier
 * holding one certification with a validity date. It then checks that an unknown ID makes Update
 * and Delete throw. The certification is made through CertificationData with a fresh name, so the
 * reads can be matched by that name.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Supplier
{
    [Collection("Database")]
    public class SupplierCertificationDataTests
    {
        static SupplierCertificationData<SupplierCertification<Guid>, Supplier<Guid>, Certification<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>> Data()
            => new SupplierCertificationData<SupplierCertification<Guid>, Supplier<Guid>, Certification<Guid>, City<Guid>, GeographicalState<Guid>, Country<Guid>>();

        /// <summary>
        /// Adds a certification with the given name and a weight of 3 and returns what Add gives
        /// back, which the link then refers to.
        /// </summary>
        static Certification<Guid> AddCertification(string name)
            => new CertificationData<Certification<Guid>>().Add(new Certification<Guid> { CertificationName = name, CertificationWeight = 3 });

        [Fact]
        public void AddGetListsUpdateAndDelete()
        {
            var supplier = SupplierDataTests.AddSupplier();
            var name = "Certification " + Guid.NewGuid();
            var link = new SupplierCertification<Guid> { Supplier = supplier, Certification = AddCertification(name), SupplierCertificationValidity = new DateTime(2030, 6, 30) };
            var data = Data();
            // The ID from Add's result is kept on the link, so Update and Delete act on the same
            // row.
            link.SupplierCertificationID = data.Add(link).SupplierCertificationID;

            var read = data.Get(link.SupplierCertificationID);
            var all = data.GetList();
            var page = data.GetList(new GridOptions { PageSize = 1 });
            // Here the grid options go to GetListByIdOptionTwo and none go to GetListPaginadoById,
            // the reverse of the category tests.
            var bySupplier = data.GetListByIdOptionTwo(supplier.SupplierID, new GridOptions());
            var named = data.GetListPaginadoById(supplier.SupplierID);
            // Only the validity date changes, moving later, and the update is checked by that date
            // coming back from Get.
            link.SupplierCertificationValidity = new DateTime(2031, 1, 15);
            data.Update(link);
            var updated = data.Get(link.SupplierCertificationID);
            data.Delete(link);

            Assert.Equal(supplier.SupplierName, read.Supplier.SupplierName);
            Assert.Equal(name, read.Certification.CertificationName);
            Assert.Equal(new DateTime(2030, 6, 30), read.SupplierCertificationValidity);
            Assert.Contains(all.Data, c => c.SupplierCertificationID == link.SupplierCertificationID && c.Supplier.SupplierID == supplier.SupplierID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(name, Assert.Single(bySupplier.Data).Certification.CertificationName);
            Assert.Equal(1, bySupplier.Total);
            Assert.Equal(name, Assert.Single(named.Data).Certification.CertificationName);
            Assert.Equal(new DateTime(2031, 1, 15), updated.SupplierCertificationValidity);
            // A deleted certification link reads back with Guid.Empty as its ID, not as null.
            Assert.Equal(Guid.Empty, data.Get(link.SupplierCertificationID).SupplierCertificationID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // Everything but the new ID is empty or today's date; no row has that ID, so both
            // calls throw ApplicationException.
            var unknown = new SupplierCertification<Guid> { SupplierCertificationID = Guid.NewGuid(), Supplier = new Supplier<Guid>(), Certification = new Certification<Guid>(), SupplierCertificationValidity = DateTime.Today };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
