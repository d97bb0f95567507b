using System;

namespace Galsavel.Sinapsis.Core.Notification
{
    /// <summary>
    /// A notification template: its name and its body.
    /// </summary>
    public class Template
    {
        public Guid IdTemplate { get; set; }

        public string Name { get; set; }

        public string Body { get; set; }
    }
}
