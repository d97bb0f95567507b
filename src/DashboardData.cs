/*
 * Loads admin dashboard chart data by mapping a GraficaDashboardAdmin value to a DashBoard stored
 * procedure and turning each result row into a label and value pair. The procedure runs with no
 * parameters, and the company ID is used only to construct the base class.
 */
namespace Galsavel.Sinapsis.Data.SQLServer
{
    using Galsavel.Sinapsis.Core.Infrastructure;
    using System;
    using Galsavel.Sinapsis.Core.Data;
    using System.Data.SqlClient;
    using System.Data;
    using System.Collections.Generic;
    using Galsavel.Sinapsis.Core.Domain.Dashboard;

    /// <summary>
    /// Permite consultar acceder a los datos de tipo Dashboard
    /// </summary>
    public class DashboardData<T> : BaseData<T, Guid>
        where T : Dashboard<Guid>
    {
        /// <summary>
        /// Contructor the la clase
        /// </summary>
        /// <param name="CompanyID">Id de la compañia</param>
        public DashboardData(Guid CompanyID) : base(CompanyID) { }

        /// <summary>
        /// Returns one T per result row in reader order. Only Data is set on the GridResult.
        /// </summary>
        public GridResult<T> GetGraphic(GraficaDashboardAdmin grafica)
        {
            var dashboardLst = new List<T>();
            string spName = string.Empty;
            
            // Each of the four handled values selects its own procedure, and any other value
            // leaves spName empty.
            switch (grafica)
	        {
                case GraficaDashboardAdmin.LicitacionCategoria:
                    spName = "DashBoard.getGraphBiddingByCategory";
                    break;
                case GraficaDashboardAdmin.LicitacionEstado:
                    spName = "DashBoard.getGraphBiddingByState";
                    break;
                case GraficaDashboardAdmin.ProveedorCategoria:
                    spName = "DashBoard.getGraphSupplierByCategory";
                    break;
                case GraficaDashboardAdmin.OrdenCompraProveedor:
                    spName = "DashBoard.getGraphPurchaseOrderBySupplier";
                    break;
	        }
                
            using (_conn)
            {
                Open();
      
                SqlCommand Command = new SqlCommand(spName, _conn);
                Command.CommandType = CommandType.StoredProcedure;
                // The reader is disposed by the inner using block before the connection is
                // disposed by the outer one.
                SqlDataReader reader = Command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            T dashboard = Activator.CreateInstance<T>();
                            // Column 1 holds the label and column 0 an integer that is widened to
                            // double. For example, a row (12, "X") gives DashboardProperty "X" and
                            // DashboardValue 12.0. Neither column is checked for NULL.
                            dashboard.DashboardProperty = reader.GetSqlString(1).Value;
                            dashboard.DashboardValue = Convert.ToDouble(reader.GetSqlInt32(0).Value);
                            dashboardLst.Add(dashboard);
                        }
                    }
                }
            }
            return new GridResult<T>()
            {
                Data = dashboardLst
            };
        }
    }
}
