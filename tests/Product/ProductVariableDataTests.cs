/*
 * Tests the data class for the value a product holds for a variable, in one full cycle against the
 * shared database. First it creates a variable type, a variable with two allowed values and a
 * product. A value is then added, read, listed, paged, fetched for its product, changed and
 * deleted, and the asserts follow all of these calls. Data() builds the data class for a new
 * random company ID on each call.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.Tests.IFF;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Product
{
    [Collection("Database")]
    public class ProductVariableDataTests
    {
        static ProductVariableData<ProductVariable<Guid>> Data() => new ProductVariableData<ProductVariable<Guid>>(Guid.NewGuid());

        [Fact]
        public void AddGetListUpdateDeleteAndTheVariablesOfAProduct()
        {
            var typeName = "Type " + Guid.NewGuid();
            var type = VariableDataTests.AddVariableType(typeName);
            // The allowed values are given as a JSON array. The per-product list is expected to
            // show them joined by commas as "Low,High".
            var variable = VariableDataTests.NewVariable(type, "[\"Low\",\"High\"]");
            variable.VariableID = new VariableData<Variable<Guid>>().Add(variable).VariableID;
            var product = ProductDataTests.AddProduct(Guid.NewGuid().ToString());
            var data = Data();
            var input = new ProductVariable<Guid> { Product = product, Variable = variable, VariableValue = "Low" };
            // Keeps the ID assigned by Add, so the later calls address the stored row.
            input.ProductVariableID = data.Add(input).ProductVariableID;

            var read = data.Get(input.ProductVariableID);
            var all = data.GetList(null);
            // Page 1 of size 1 should hold a single row. Total is expected to equal the length of
            // the whole list, so it counts every row, not just the page.
            var page = data.GetList(new GridOptions { Page = 1, PageSize = 1 });
            // Fetches by product ID. Exactly one row is expected, with the variable's name, type
            // name, values, required flag and the product's category filled in.
            var ofProduct = data.GetVariablesOfProducts(product.ProductID);
            input.VariableValue = "High";
            data.Update(input);
            var changed = data.Get(input.ProductVariableID);
            data.Delete(input);

            Assert.Equal(product.ProductID, read.Product.ProductID);
            Assert.Equal(variable.VariableID, read.Variable.VariableID);
            Assert.Equal("Low", read.VariableValue);
            Assert.Contains(all.Data, v => v.ProductVariableID == input.ProductVariableID && v.VariableValue == "Low");
            Assert.Single(page.Data);
            Assert.Equal(all.Data.Count(), page.Total);
            var listed = Assert.Single(ofProduct);
            Assert.Equal(variable.VariableName, listed.Variable.VariableName);
            Assert.Equal(typeName, listed.Variable.VariableType.VariableTypeName);
            Assert.Equal("Low,High", listed.Variable.VariableValuesDelimited);
            Assert.True(listed.Variable.VariableIsRequired);
            Assert.Equal(product.Category.CategoryID, listed.Product.Category.CategoryID);
            Assert.Equal("High", changed.VariableValue);
            // Get on a deleted ID gives an entity with an empty ID instead of null.
            Assert.Equal(Guid.Empty, data.Get(input.ProductVariableID).ProductVariableID);
            // The row is gone, so updating or deleting it again changes no row.
            Assert.Throws<ApplicationException>(() => data.Update(input));
            Assert.Throws<ApplicationException>(() => data.Delete(input));
        }
    }
}
