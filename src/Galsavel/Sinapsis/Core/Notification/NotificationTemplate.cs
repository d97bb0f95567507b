namespace Galsavel.Sinapsis.Core.Notification
{
    /// <summary>
    /// The templates looked up by value; the member's name is the template's value.
    /// </summary>
    public enum NotificationTemplate
    {
        NewBidding
    }
}
