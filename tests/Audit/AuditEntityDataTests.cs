/*
 * Checks the SQL Server audit entity repository against real rows. A helper inserts an entity
 * directly with SQL. One test reads it back with Get, and another changes it with Update and reads
 * the result through GetListforAuditComponent.
 */
using Galsavel.Sinapsis.Core.Domain.Audit;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Audit
{
    [Collection("Database")]
    public class AuditEntityDataTests
    {
        internal static Guid AddEntity(string name, bool apply)
        {
            var id = Guid.NewGuid();
            // AuditEntityAdvanceApply is always stored as 1, and the value is derived from the
            // name, so the name "Entity x" gives the value "Value of Entity x". The arguments fill
            // @p0 to @p3 in the order they are passed.
            Sql.Exec("INSERT INTO Membership.AuditEntity (AuditEntityID, AuditEntityName, AuditEntityValue, AuditEntityAdvanceApply, AuditEntityApply) VALUES (@p0, @p1, @p2, 1, @p3)",
                id, name, "Value of " + name, apply);
            return id;
        }

        [Fact]
        public void GetReadsTheEntity()
        {
            var name = "Entity " + Guid.NewGuid();
            var id = AddEntity(name, false);

            var entity = new AuditEntityData<AuditEntity<Guid>>().Get(id);

            Assert.Equal(id, entity.AuditEntityID);
            Assert.Equal(name, entity.AuditEntityName);
        }

        [Fact]
        public void UpdateStoresTheEntityAsTheComponentListShows()
        {
            var name = "Entity " + Guid.NewGuid();
            var id = AddEntity(name, false);
            // Both before and after are found by id in the component list, so the update is
            // checked through the same read path. Find returns null if the id is missing, which
            // would fail at the next line.
            var before = new AuditEntityData<AuditEntity<Guid>>().GetListforAuditComponent().Find(e => e.AuditEntity.AuditEntityID == id);

            var changed = before.AuditEntity;
            changed.AuditEntityApply = true;
            changed.AuditEntityAdvanceApply = false;
            changed.AuditEntityValue = "Changed";
            new AuditEntityData<AuditEntity<Guid>>().Update(changed);

            var after = new AuditEntityData<AuditEntity<Guid>>().GetListforAuditComponent().Find(e => e.AuditEntity.AuditEntityID == id);
            Assert.True(after.AuditEntity.AuditEntityApply);
            Assert.False(after.AuditEntity.AuditEntityAdvanceApply);
            // The name is sent to Update unchanged, so it must come back exactly as inserted while
            // the three changed fields differ.
            Assert.Equal(name, after.AuditEntity.AuditEntityName);
            Assert.Equal("Changed", after.AuditEntity.AuditEntityValue);
            // Update of an id with no stored row must raise ApplicationException.
            Assert.Throws<ApplicationException>(() =>
                new AuditEntityData<AuditEntity<Guid>>().Update(new AuditEntity<Guid> { AuditEntityID = Guid.NewGuid() }));
        }
    }
}
