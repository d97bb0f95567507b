namespace Galsavel.Sinapsis.Core.Domain.Membership
{
    /// <summary>
    /// The view whose permissions are asked for; its name is what the procedures receive.
    /// </summary>
    public enum Vistas
    {
        Listado
    }
}
