/*
 * Checks that DAOAudit.GetPreviousValue returns the stored row of an entity by its ID, with
 * columns readable by name, for tables in two different schemas.
 */
using Galsavel.Sinapsis.Core.Audit;
using Galsavel.Sinapsis.DAO.Audit;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Audit
{
    [Collection("Database")]
    public class DAOAuditTests
    {
        [Fact]
        public void GetPreviousValueGivesTheStoredRowOfTheEntity()
        {
            var id = Guid.NewGuid();
            var name = "Project " + Guid.NewGuid();
            const string insert = "INSERT INTO dbo.ProyectoTrabajoGrado (ProyectoTrabajoGradoID, ProyectoTrabajoGradoName) VALUES (@p0, @p1)";
            Sql.Exec(insert, id, name);
            // A second row with another ID must not appear in the result, which shows the query
            // filters on the ID.
            Sql.Exec(insert, Guid.NewGuid(), "Other");

            object rows = new DAOAudit<AuditResponse<Guid>>().GetPreviousValue(Entity.ProyectoTrabajoGrado, id);

            var seguro = Guid.NewGuid();
            Sql.Exec("INSERT INTO Person.Seguro (SeguroID, SeguroName) VALUES (@p0, @p1)", seguro, "Insurance " + name);
            object insurance = new DAOAudit<AuditResponse<Guid>>().GetPreviousValue(Entity.Seguro, seguro);

            // The result is read as a sequence of dictionaries keyed by column name; Single proves
            // exactly one row came back.
            var row = (IDictionary<string, object>)((IEnumerable<object>)rows).Single();
            Assert.Equal(id, row["ProyectoTrabajoGradoID"]);
            Assert.Equal(name, row["ProyectoTrabajoGradoName"]);
            // Another entity, in another schema, through the same query.
            Assert.Equal("Insurance " + name, ((IDictionary<string, object>)((IEnumerable<object>)insurance).Single())["SeguroName"]);
        }
    }
}
