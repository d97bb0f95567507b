using Galsavel.Sinapsis.Core.Domain.Base;

namespace Galsavel.Sinapsis.Core.Domain.Dashboard
{
    /// <summary>
    /// One point of a dashboard graphic: its label and its value.
    /// </summary>
    public class Dashboard<T> : DomainBase<T>
    {
        public virtual string DashboardProperty { get; set; }

        public virtual double DashboardValue { get; set; }
    }
}
