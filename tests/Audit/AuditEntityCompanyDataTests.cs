/*
 * Integration tests in the shared "Database" collection that seed a company, two audit entities
 * and two settings with raw SQL, then read, page and update the settings through
 * AuditEntityCompanyData built for that company. Each run uses new GUIDs and unique names, so rows
 * left by earlier runs cannot match the lookups.
 */
using Galsavel.Sinapsis.Core.Domain.Audit;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SqlServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Audit
{
    [Collection("Database")]
    public class AuditEntityCompanyDataTests
    {
        /// <summary>
        /// Inserts one setting under a new ID with AuditEntityAdvance fixed at 0, so the later
        /// update can be seen turning it to true; the ID is returned so the test can find this row
        /// in the lists.
        /// </summary>
        static Guid AddSetting(Guid company, Guid entity, bool on)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO Membership.AuditEntityCompany (AuditCompanyID, AuditEntityID, CompanyID, AuditEntityON, AuditEntityAdvance) VALUES (@p0, @p1, @p2, @p3, 0)",
                id, entity, company, on);
            return id;
        }

        [Fact]
        public void GetListReadsTheSettingsWithTheirEntityAndCompanyAndUpdateChangesThem()
        {
            var company = Guid.NewGuid();
            var companyName = "Company " + Guid.NewGuid();
            Sql.Exec("INSERT INTO COMPANY.Company (CompanyID, CompanyName) VALUES (@p0, @p1)", company, companyName);
            var entityName = "Entity " + Guid.NewGuid();
            var id = AddSetting(company, AuditEntityDataTests.AddEntity(entityName, true), true);
            // A second setting, switched off, on another entity, so the list and the paging have
            // more than one row for the company.
            AddSetting(company, AuditEntityDataTests.AddEntity("Entity " + Guid.NewGuid(), false), false);
            var data = new AuditEntityCompanyData<AuditEntityCompany<Guid>>(company);

            // Null options give the unpaged list, used as the reference count for the page below.
            var all = data.GetList(null);
            // Page 1 of size 1 must hold one row while its Total still counts every row that the
            // unpaged list returns.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            data.Update(new AuditEntityCompany<Guid> { AuditCompanyID = id, AuditEntityON = false, AuditEntityAdvance = true });
            // A new instance reads the setting back after Update, so the checks see what was
            // written to the database.
            var updated = new AuditEntityCompanyData<AuditEntityCompany<Guid>>(company).GetList(null).Data.Single(s => s.AuditCompanyID == id);

            var setting = all.Data.Single(s => s.AuditCompanyID == id);
            Assert.True(setting.AuditEntityON);
            Assert.False(setting.AuditEntityAdvance);
            Assert.Equal(entityName, setting.AuditEntity.AuditEntityName);
            Assert.Equal("Value of " + entityName, setting.AuditEntity.AuditEntityValue);
            Assert.True(setting.AuditEntity.AuditEntityApply);
            Assert.Equal(company, setting.Company.CompanyID);
            Assert.Equal(companyName, setting.Company.CompanyName);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.False(updated.AuditEntityON);
            Assert.True(updated.AuditEntityAdvance);
            // An ID that matches no stored row makes Update throw ApplicationException.
            Assert.Throws<ApplicationException>(() => new AuditEntityCompanyData<AuditEntityCompany<Guid>>(company).Update(
                new AuditEntityCompany<Guid> { AuditCompanyID = Guid.NewGuid() }));
        }
    }
}
