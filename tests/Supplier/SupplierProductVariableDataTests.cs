/*
 * Runs SupplierProductVariableData, which stores a value of one variable for one supplier product.
 * The test builds its product through SupplierProductDataTests.AddSupplierProduct and its
 * variables through VariableDataTests. It stores "Red" under one variable, then moves the same row
 * to a second variable of the same type with "Blue", and deletes it. A second test expects Update
 * and Delete of an unknown ID to throw ApplicationException.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Supplier
{
    [Collection("Database")]
    public class SupplierProductVariableDataTests
    {
        [Fact]
        public void AddGetListUpdateAndDelete()
        {
            var product = SupplierProductDataTests.AddSupplierProduct(CategoryDataTests.AddCategory("Category " + Guid.NewGuid(), 1));
            var variables = new VariableData<Variable<Guid>>();
            var type = VariableDataTests.AddVariableType("Type " + Guid.NewGuid());
            var variable = variables.Add(VariableDataTests.NewVariable(type, "[]"));
            // A second variable of the same type gives Update a different VariableID to move the
            // row to.
            var other = variables.Add(VariableDataTests.NewVariable(type, "[]"));
            var value = new SupplierProductVariable<Guid> { SupplierProduct = product, Variable = variable, VariableValue = "Red" };
            var data = new SupplierProductVariableData<SupplierProductVariable<Guid>>();
            // The ID returned by Add is copied onto the local value, so Get, Update and Delete
            // address the stored row.
            value.SupplierProductVariableID = data.Add(value).SupplierProductVariableID;

            var read = data.Get(value.SupplierProductVariableID);
            // Both listings are read before the update, so they must still show "Red".
            var all = data.GetList(null);
            // A one-row page whose Total equals the unpaged count shows that paging cuts Data but
            // not Total.
            var page = data.GetList(new GridOptions { PageSize = 1 });
            // Update changes both the variable reference and the text value of the same row. The
            // read afterwards checks both.
            value.Variable = other;
            value.VariableValue = "Blue";
            data.Update(value);
            var updated = data.Get(value.SupplierProductVariableID);
            data.Delete(value);

            Assert.Equal(product.SupplierProductID, read.SupplierProduct.SupplierProductID);
            Assert.Equal(variable.VariableID, read.Variable.VariableID);
            Assert.Equal("Red", read.VariableValue);
            Assert.Contains(all.Data, v => v.SupplierProductVariableID == value.SupplierProductVariableID && v.VariableValue == "Red");
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            Assert.Equal(other.VariableID, updated.Variable.VariableID);
            Assert.Equal("Blue", updated.VariableValue);
            // A deleted row reads back as an object whose ID is Guid.Empty, not as null.
            Assert.Equal(Guid.Empty, data.Get(value.SupplierProductVariableID).SupplierProductVariableID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            // Empty product and variable objects fill the references. Only the random row ID is
            // unknown to the database.
            var unknown = new SupplierProductVariable<Guid> { SupplierProductVariableID = Guid.NewGuid(), SupplierProduct = new SupplierProduct<Guid>(), Variable = new Variable<Guid>(), VariableValue = "none" };

            Assert.Throws<ApplicationException>(() => new SupplierProductVariableData<SupplierProductVariable<Guid>>().Update(unknown));
            Assert.Throws<ApplicationException>(() => new SupplierProductVariableData<SupplierProductVariable<Guid>>().Delete(unknown));
        }
    }
}
