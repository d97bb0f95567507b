/*
 * Checks ConfigurationTableData.GetListByOtherValues, which lists the entries that share the
 * ConfigurationTableName passed as identifer2, both with and without paging. The rows are inserted
 * through raw SQL: two under a fresh name, plus one under another name that the list must leave
 * out.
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
    public class ConfigurationTableDataTests
    {
        // The repository has no Add, so the rows are inserted here.
        static Guid Insert(string name, string description, string value)
        {
            var id = Guid.NewGuid();
            Sql.Exec("INSERT INTO IFF.ConfigurationTable (ConfigurationTableID, ConfigurationTableName, ConfigurationTableDescription, ConfigurationTableValue) VALUES (@p0, @p1, @p2, @p3)",
                id, name, description, value);
            return id;
        }

        [Fact]
        public void GetListByOtherValuesListsTheEntriesOfAName()
        {
            var name = "Setting " + Guid.NewGuid();
            var first = Insert(name, "A first", "10");
            var second = Insert(name, "B second", "20");
            Insert("Setting " + Guid.NewGuid(), "Other", "30");

            // Guid.Empty is passed as the first identifier; the test expects the name alone to
            // pick the rows.
            var result = new ConfigurationTableData<ConfigurationTable<Guid>>().GetListByOtherValues(Guid.Empty, identifer2: name);
            var page = new ConfigurationTableData<ConfigurationTable<Guid>>().GetListByOtherValues(Guid.Empty, identifer2: name, gridOptions: new GridOptions { Page = 2, PageSize = 1 });

            // The entries must come back in this order, with each description and value as
            // inserted.
            Assert.Equal(new[] { first, second }, result.Data.Select(c => c.ConfigurationTableID));
            Assert.Equal(new[] { "A first", "B second" }, result.Data.Select(c => c.ConfigurationTableDescription));
            Assert.Equal(new[] { "10", "20" }, result.Data.Select(c => c.ConfigurationTableValue));
            Assert.All(result.Data, c => Assert.Equal(name, c.ConfigurationTableName));
            // Without grid options Total stays 0, while the paged call below reports the two
            // entries.
            Assert.Equal(0, result.Total);
            // Page 2 of size 1 holds only the second entry.
            Assert.Equal(second, Assert.Single(page.Data).ConfigurationTableID);
            Assert.Equal(2, page.Total);
        }
    }
}
