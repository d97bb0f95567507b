/*
 * Inserts a notification template row with plain SQL and checks that the template repository reads
 * it both by id and by a NotificationTemplate value. Get of an unknown id returns null rather than
 * an empty object.
 */
using Galsavel.Sinapsis.Core.Notification;
using Galsavel.Sinapsis.Data.SqlServer;
using System;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.Notification
{
    [Collection("Database")]
    public class TemplateDataTests
    {
        [Fact]
        public void GetAndGetTemplateReadTheTemplateAndAnUnknownIdGivesNull()
        {
            var company = Guid.NewGuid();
            var id = Guid.NewGuid();
            var name = "Template " + Guid.NewGuid();
            // The Value column holds the enum value's name as text, taken from the same
            // NotificationTemplate value GetTemplate is called with.
            Sql.Exec("INSERT INTO Notifications.Template (IdTemplate, Name, Body, Value) VALUES (@p0, @p1, @p2, @p3)",
                id, name, "Body of " + name, NotificationTemplate.NewBidding.ToString());

            var byId = new TemplateData<Template>(company).Get(id);
            var byValue = new TemplateData<Template>(company).GetTemplate(NotificationTemplate.NewBidding);

            Assert.Equal(name, byId.Name);
            Assert.Equal("Body of " + name, byId.Body);
            // The assert on IdTemplate holds only if this row is the one GetTemplate picks for
            // NewBidding.
            Assert.Equal(id, byValue.IdTemplate);
            Assert.Equal(name, byValue.Name);
            Assert.Null(new TemplateData<Template>(company).Get(Guid.NewGuid()));
        }
    }
}
