/*
 * Checks the delivery agreement data class. One test adds two rows, renames the first, and reads
 * it back both singly and in list form before deleting it. The other test sends an unknown ID to
 * Update and Delete and expects ApplicationException from each.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    [Collection("Database")]
    public class DeliveryAgreementDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var data = new DeliveryAgreementData<DeliveryAgreement<Guid>>();
            var secondName = "DeliveryAgreement " + Guid.NewGuid();
            var first = data.Add(new DeliveryAgreement<Guid> { DeliveryAgreementName = "DeliveryAgreement " + Guid.NewGuid() });
            var second = data.Add(new DeliveryAgreement<Guid> { DeliveryAgreementName = secondName });
            var name = "Renamed " + Guid.NewGuid();

            // Only the first row is renamed, so the list must show the new name for it and the
            // original name for the second.
            data.Update(new DeliveryAgreement<Guid> { DeliveryAgreementID = first.DeliveryAgreementID, DeliveryAgreementName = name });
            var read = data.Get(first.DeliveryAgreementID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // The delete runs before the asserts, so the last check sees the row already gone and
            // Get returning an entity with an empty ID.
            data.Delete(first);

            Assert.Equal(first.DeliveryAgreementID, read.DeliveryAgreementID);
            Assert.Equal(name, read.DeliveryAgreementName);
            Assert.Contains(all.Data, x => x.DeliveryAgreementID == first.DeliveryAgreementID && x.DeliveryAgreementName == name);
            Assert.Contains(all.Data, x => x.DeliveryAgreementID == second.DeliveryAgreementID && x.DeliveryAgreementName == secondName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(Guid.Empty, data.Get(first.DeliveryAgreementID).DeliveryAgreementID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // A freshly generated GUID matches no stored row.
            var unknown = new DeliveryAgreement<Guid> { DeliveryAgreementID = Guid.NewGuid(), DeliveryAgreementName = "none" };

            Assert.Throws<ApplicationException>(() => new DeliveryAgreementData<DeliveryAgreement<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new DeliveryAgreementData<DeliveryAgreement<Guid>>().Delete(unknown));
        }
    }
}
