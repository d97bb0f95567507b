/*
 * Checks that the domain entity repository's Get and both GetList forms read back every column of
 * an entity inserted with Db.Entity under a parent entity. A top-level parent entity is inserted
 * first for that purpose.
 */
using Galsavel.Sinapsis.Core.Domain.Membership;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Membership
{
    [Collection("Database")]
    public class DomainEntityDataTests
    {
        [Fact]
        public void GetAndTheListsReadTheEntity()
        {
            var parent = Db.Entity("Entity " + Guid.NewGuid(), null, "Licitacion");
            var name = "Entity " + Guid.NewGuid();
            // Inserted as a child of parent, so Get must return that parent's id.
            var id = Db.Entity(name, parent, "Licitacion");
            var data = new DomainEntityData<DomainEntity<Guid>>();

            var entity = data.Get(id);
            var all = data.GetList(null);
            // A page of size 1 must still report in Total the count of the unpaged list.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });

            Assert.Equal(id, entity.DomainEntityID);
            Assert.Equal(name, entity.DomainEntityName);
            Assert.Equal("Description of " + name, entity.DomainEntityDescription);
            Assert.Equal(parent, entity.DomainEntityParentID);
            Assert.Equal("Alias of " + name, entity.DomainEntityAlias);
            Assert.Equal("Licitacion", entity.Modulo);
            // Single also proves the entity appears exactly once in the list.
            var listed = all.Data.Single(e => e.DomainEntityID == id);
            Assert.Equal("Alias of " + name, listed.DomainEntityAlias);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            // An entity at the top of the tree reads the empty Guid as its parent.
            Assert.Equal(Guid.Empty, data.Get(parent).DomainEntityParentID);
        }
    }
}
