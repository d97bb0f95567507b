/*
 * Checks EvaluationData, which reads one evaluation configuration, one evaluation formula and the
 * list of evaluation parameters, and rewrites the formula. No repository adds these rows, so each
 * test writes them with Sql.Exec. Where the data class reads a single row, the test clears the
 * table first.
 */
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Supplier
{
    [Collection("Database")]
    public class EvaluationDataTests
    {
        static EvaluationData<EvaluationConfiguration, Formula, Parameter> Data() => new EvaluationData<EvaluationConfiguration, Formula, Parameter>();

        /// <summary>
        /// The configuration, the formula and the parameters have no add procedure, so the tests write
        /// the one configuration and the one formula there are.
        /// </summary>
        [Fact]
        public void GetReadsTheConfigurationAndUpdateFormulaRewritesTheFormula()
        {
            var configurationId = Guid.NewGuid();
            var formulaId = Guid.NewGuid();
            // Values follow the table's column order: the ID, then three rates that Get maps to
            // SupplierNegotiableRates, SupplierDeadlinesFlexibility and
            // SupplierChangeQuantityFlexibility.
            Sql.Exec("DELETE FROM IFF.EvaluationConfiguration; INSERT INTO IFF.EvaluationConfiguration VALUES (@p0, 0.25, 0.5, 0.75)", configurationId);
            Sql.Exec("DELETE FROM Supplier.EvaluationFormula; INSERT INTO Supplier.EvaluationFormula VALUES (@p0, 'A + B')", formulaId);
            var data = Data();

            // Guid.Empty still finds the configuration written above, since the table holds only
            // that row.
            var configuration = data.Get(Guid.Empty);
            var formula = data.GetFormula();
            // No IdFormula is given, yet the next read shows the new text on the one formula row.
            data.UpdateFormula(new Formula { Formulation = "A * 2" });
            var updated = data.GetFormula();

            Assert.Equal(configurationId, configuration.IdConfiguration);
            Assert.Equal(0.25m, configuration.SupplierNegotiableRates);
            Assert.Equal(0.5m, configuration.SupplierDeadlinesFlexibility);
            Assert.Equal(0.75m, configuration.SupplierChangeQuantityFlexibility);
            Assert.Equal(formulaId, formula.IdFormula);
            Assert.Equal("A + B", formula.Formulation);
            Assert.Equal("A * 2", updated.Formulation);
        }

        [Fact]
        public void GetParametersListsTheParameters()
        {
            var name = "P" + Guid.NewGuid();
            // The unique name lets Single pick this row among parameters that other runs left
            // behind.
            Sql.Exec("INSERT INTO Supplier.EvaluationParameter VALUES (@p0, 'Supplier', 'SupplierEmployeesNumber')", name);

            var parameter = Data().GetParameters().Single(p => p.ParameterName == name);

            Assert.Equal("Supplier", parameter.ObjectName);
            Assert.Equal("SupplierEmployeesNumber", parameter.ObjectParameter);
        }

        [Fact]
        public void GetWithoutAConfigurationGivesNull()
        {
            // Emptying the table shows that Get gives null, not an empty object, when there is no
            // configuration.
            Sql.Exec("DELETE FROM IFF.EvaluationConfiguration");

            Assert.Null(Data().Get(Guid.Empty));
        }
    }
}
