namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// The views of the PowerBI schema; each member's name is its view's name.
    /// </summary>
    public enum PowerBIViews
    {
        View_Bidding
    }
}
