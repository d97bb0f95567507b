namespace Galsavel.Sinapsis.Core.Domain.Dashboard
{
    /// <summary>
    /// The graphics of the administrator's dashboard.
    /// </summary>
    public enum GraficaDashboardAdmin
    {
        LicitacionCategoria,
        LicitacionEstado,
        ProveedorCategoria,
        OrdenCompraProveedor
    }
}
