/*
 * Exercises the variable repository end to end. A variable type row is inserted with plain SQL,
 * and two variables pointing at it are added through the repository. One variable is then read,
 * both list forms are taken, the second is overwritten, and the first is deleted. The asserts show
 * that Get and GetList fill in the nested type's name, and that the array text in VariableValues
 * comes back unchanged. The second test checks that update and delete of an unknown id throw
 * ApplicationException.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    /// <summary>
    /// Shares the Database collection, so it never runs in parallel with other classes that write
    /// the same tables.
    /// </summary>
    [Collection("Database")]
    public class VariableDataTests
    {
        /// <summary>
        /// No repository writes variable types, so the test adds its type row with plain SQL.
        /// </summary>
        internal static VariableType<Guid> AddVariableType(string name)
        {
            // The id is made here because no repository call assigns one for this row.
            var type = new VariableType<Guid> { VariableTypeID = Guid.NewGuid(), VariableTypeName = name };
            Sql.Exec("INSERT INTO IFF.VariableType (VariableTypeID, VariableTypeName) VALUES (@p0, @p1)", type.VariableTypeID, name);
            return type;
        }

        internal static Variable<Guid> NewVariable(VariableType<Guid> type, string values)
        {
            // Every call gets a fresh name, so several variables of one type stay distinguishable.
            // Only the type and the values text vary between callers.
            return new Variable<Guid> { VariableName = "Variable " + Guid.NewGuid(), VariableDescription = "Description", VariableType = type, VariableIsRequired = true, VariableFormat = "list", VariableToSupplier = false, VariableValues = values };
        }

        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var typeName = "Type " + Guid.NewGuid();
            var type = AddVariableType(typeName);
            var data = new VariableData<Variable<Guid>>();
            // The values text is kept as a literal, and the read below asserts the very same
            // string.
            var input = NewVariable(type, "[\"Low\",\"High\"]");
            var first = data.Add(input);
            var second = data.Add(NewVariable(type, "[]"));

            var read = data.Get(first.VariableID);
            var all = data.GetList(null);
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // The overwrite is built from a fresh variable, so the update also changes the name.
            // The id and the supplier flag are set by hand.
            var change = NewVariable(type, "[\"Yes\"]");
            change.VariableID = second.VariableID;
            change.VariableToSupplier = true;
            data.Update(change);
            var changed = data.Get(second.VariableID);
            // The first variable is deleted only after the reads and the update, so all and page
            // still hold it.
            data.Delete(first);

            Assert.Equal(input.VariableName, read.VariableName);
            Assert.Equal("Description", read.VariableDescription);
            // The type name exists only in the row inserted by plain SQL, so these asserts show
            // that Get reads it from that table.
            Assert.Equal(type.VariableTypeID, read.VariableType.VariableTypeID);
            Assert.Equal(typeName, read.VariableType.VariableTypeName);
            Assert.True(read.VariableIsRequired);
            Assert.Equal("list", read.VariableFormat);
            Assert.False(read.VariableToSupplier);
            Assert.Equal("[\"Low\",\"High\"]", read.VariableValues);
            Assert.Contains(all.Data, v => v.VariableID == first.VariableID && v.VariableType.VariableTypeName == typeName);
            Assert.Contains(all.Data, v => v.VariableID == second.VariableID);
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(change.VariableName, changed.VariableName);
            Assert.True(changed.VariableToSupplier);
            Assert.Equal("[\"Yes\"]", changed.VariableValues);
            // After the delete, Get gives an object whose id is the empty Guid.
            Assert.Equal(Guid.Empty, data.Get(first.VariableID).VariableID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // The nested type is a bare object; the test relies only on the random id matching no
            // row.
            var unknown = NewVariable(new VariableType<Guid>(), "[]");
            unknown.VariableID = Guid.NewGuid();

            Assert.Throws<ApplicationException>(() => new VariableData<Variable<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new VariableData<Variable<Guid>>().Delete(unknown));
        }
    }
}
