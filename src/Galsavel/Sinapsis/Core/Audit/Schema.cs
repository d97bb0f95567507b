namespace Galsavel.Sinapsis.Core.Audit
{
    /// <summary>
    /// The database schemas of the audited entities' tables.
    /// </summary>
    public enum Schema
    {
        dbo,
        Storage,
        Base,
        Forms,
        Person,
        Sport,
        People,
        Contact
    }
}
