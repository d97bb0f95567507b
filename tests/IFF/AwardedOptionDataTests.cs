/*
 * Tests the awarded option repository step by step: Add, Get, full and paged lists, Update and
 * Delete, each through a new repository from Data(). It also expects ApplicationException for
 * update or delete of an id never added. The list check also confirms that an option added with
 * only a name reads back with default position and extra flag. Names carry a new Guid to single
 * out these rows.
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
    public class AwardedOptionDataTests
    {
        static AwardedOptionData<AwardedOption<Guid>> Data() => new AwardedOptionData<AwardedOption<Guid>>();

        /// <summary>
        /// Stores an option with only a name and returns what Add gives back, which carries the
        /// stored id.
        /// </summary>
        static AwardedOption<Guid> Add(string name) => Data().Add(new AwardedOption<Guid> { AwardedOptionName = name });

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var name = "Awarded option " + Guid.NewGuid();
            var first = Add(name);
            var second = Add("Awarded option " + Guid.NewGuid());

            Assert.Equal(name, Data().Get(first.AwardedOptionID).AwardedOptionName);

            var data = Data();
            // This overload takes no options, and the asserts below expect it to list both added
            // rows.
            var all = data.GetList();
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // The option was added without position or extra flag: the list reads them as 0 and false.
            var listed = all.Data.Single(x => x.AwardedOptionID == first.AwardedOptionID);
            Assert.Equal(name, listed.AwardedOptionName);
            Assert.Equal(0, listed.AwardedOptionPosition);
            Assert.False(listed.AwardedOptionExtra);
            Assert.Contains(all.Data, x => x.AwardedOptionID == second.AwardedOptionID);
            Assert.Single(page.Data);
            // Total on the single-row page must equal the full list's length.
            Assert.Equal(all.Data.Count(), page.Total);

            // A new object that carries the first id and a new name is enough for Update.
            Data().Update(new AwardedOption<Guid> { AwardedOptionID = first.AwardedOptionID, AwardedOptionName = "Renamed " + name });
            Assert.Equal("Renamed " + name, Data().Get(first.AwardedOptionID).AwardedOptionName);

            Data().Delete(first);
            // Get after Delete is expected to return an object with an empty id rather than null.
            Assert.Equal(Guid.Empty, Data().Get(first.AwardedOptionID).AwardedOptionID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // A random id that was never added.
            var unknown = new AwardedOption<Guid> { AwardedOptionID = Guid.NewGuid(), AwardedOptionName = "none" };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
