using Galsavel.Sinapsis.Core.Notification;
using Galsavel.Sinapsis.Data.SqlServer;
using Galsavel.Sinapsis.Data.Tests.Membership;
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
            Db.Exec("INSERT INTO Notifications.Template (IdTemplate, Name, Body, Value) VALUES (@id, @n, @b, @v)",
                "@id", id, "@n", name, "@b", "Body of " + name, "@v", NotificationTemplate.NewBidding.ToString());

            var byId = new TemplateData<Template>(company).Get(id);
            var byValue = new TemplateData<Template>(company).GetTemplate(NotificationTemplate.NewBidding);

            Assert.Equal(name, byId.Name);
            Assert.Equal("Body of " + name, byId.Body);
            Assert.Equal(id, byValue.IdTemplate);
            Assert.Equal(name, byValue.Name);
            Assert.Null(new TemplateData<Template>(company).Get(Guid.NewGuid()));
        }
    }
}
