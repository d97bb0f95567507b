/*
 * Manages the links between a company and its suppliers through SQL Server stored procedures. Add
 * and Update send a few key fields and throw when the procedure reports no affected row. Get maps
 * the first matching row into a T with a nested Supplier, its SalesExperience and Acknowledgment,
 * plus a years-in-business text built by GetTrayectory. GetSupplierActiveByCategory and
 * GetCompanySupplierByState return grid results, switching procedures and parameters on whether
 * grid options are present. Every query method wraps the inherited connection in a using block, so
 * that connection is disposed at the end of each call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Data;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Core.Data;
using System.Data.Linq;
using Galsavel.Sinapsis.Core.Domain.IFF;

namespace Galsavel.Sinapsis.Data.SqlServer
{
    /// <summary>
    /// Data access for T, a company-supplier link keyed by Guid, built on BaseData with the current
    /// company ID.
    /// </summary>
    public class CompanySupplierData<T> :
       BaseData<T, Guid> where T : Core.Domain.Company.CompanySupplier<Guid>, new()
    {
        /// <summary>
        /// constructor with company id
        /// </summary>
        /// <param name="companyId">id de la compañía actual</param>
        public CompanySupplierData(Guid CompanyID) : base(CompanyID) { }

        /// <summary>
        /// Metodo para agregar las relaciones de empresa proveedor
        /// </summary>
        /// <param name="data">Objeto a guardar</param>
        /// <returns></returns>
        public override T Add(T data)
        {
            // Only CompanySupplierID and Supplier.SupplierID are sent, so data.Supplier must be
            // set or reading SupplierID throws NullReferenceException.
            using (_conn)
            {
                Open();
                //Se crean los parametros de la operacion add
                SqlParameter[] parameters = new SqlParameter[]{
                    new SqlParameter("@CompanySupplierID", data.CompanySupplierID),
                    new SqlParameter("@SupplierID",data.Supplier.SupplierID)
                    };
                //Se crea el comando para invocar el procedimiento almacenado
                SqlCommand command = new SqlCommand("[COMPANY].[prcCompanySupplier_ADD]", _conn);
                //Se especifica que es un procedimiento almacenado
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);
                // The method returns this fresh T, not data, and no field of it is filled from the
                // insert.
                T item = new T();

                // Fewer than one affected row throws ApplicationException before anything is
                // returned.
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return (item);
            }
        }
        /// <summary>
        /// Metodo para consultar la compañia proveedor por codigo
        /// </summary>
        /// <param name="identifer">Id de relacion buscada</param>
        /// <returns></returns>
        public override T Get(Guid identifer)
        {
            SqlParameter parameter = new SqlParameter("@CompanySupplierID", identifer);
            SqlDataReader reader = null;

            // All four objects exist before the query runs, so when no row matches, the caller
            // gets a T as its parameterless constructor left it rather than null.
            T companySupllier = new T();
            var supplier = new Core.Domain.Supplier.Supplier<Guid>();
            var salesExperience = new Core.Domain.IFF.SalesExperience<Guid>();
            var acknowledgment = new Acknowledgment<Guid>();

            using (_conn)
            {
                Open();
                var command = new SqlCommand("Company.prcGetCompanySupplier", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(parameter);
                reader = command.ExecuteReader();
                using (reader)
                {

                    if (reader.HasRows)
                    {
                        // Only the first row is mapped, because the return inside the loop stops
                        // reading after it.
                        while (reader.Read())
                        {
                            companySupllier.CompanySupplierID = reader.GetSqlGuid(reader.GetOrdinal("CompanySupplierID")).Value;
                            supplier.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
                            supplier.SupplierTIN = reader.GetSqlString(reader.GetOrdinal("SupplierTIN")).Value;
                            // The founding date is read twice: here as the stored value, and again
                            // below as the input for the years-in-business text.
                            supplier.SupplierFundationDate = reader.GetSqlDateTime(reader.GetOrdinal("SupplierFundationDate")).Value;
                            supplier.SupplierEmployeesNumber = reader.GetSqlInt32(reader.GetOrdinal("SupplierEmployeesNumber")).Value;
                            supplier.SupplierNegotiableRates = reader.GetSqlBoolean(reader.GetOrdinal("SupplierNegotiableRates")).Value;
                            supplier.SupplierDeadlinesFlexibility = reader.GetSqlBoolean(reader.GetOrdinal("SupplierDeadlinesFlexibility")).Value;
                            supplier.SupplierChangeQuantityFlexibility = reader.GetSqlBoolean(reader.GetOrdinal("SupplierChangeQuantityFlexibility")).Value;
                            // GetDateTime throws on a NULL founding date, as .Value on the line
                            // above already does.
                            supplier.SupplierTrayectory = GetTrayectory(reader.GetDateTime(reader.GetOrdinal("SupplierFundationDate")));

                            acknowledgment.AcknowledgmentID = reader.GetSqlGuid(reader.GetOrdinal("AcknowledgmentID")).Value;
                            acknowledgment.AcknowledgmentName = reader.GetSqlString(reader.GetOrdinal("AcknowledgmentName")).Value;
                            salesExperience.SalesExperienceID = reader.GetSqlGuid(reader.GetOrdinal("SalesExperienceID")).Value;
                            salesExperience.SalesExperienceVolume = reader.GetSqlString(reader.GetOrdinal("SalesExperienceVolume")).Value;
                            companySupllier.CompanySupplierState = reader.GetSqlBoolean(reader.GetOrdinal("CompanySupplierState")).Value;
                            // SalesExperience and Acknowledgment hang off the Supplier, not off
                            // the company-supplier entry itself.
                            companySupllier.Supplier = supplier;
                            companySupllier.Supplier.SalesExperience = salesExperience;
                            companySupllier.Supplier.Acknowledgment = acknowledgment;
                            return companySupllier;
                        }
                    }
                }
                return (companySupllier);
            }
        }
        /// <summary>
        /// Metodo para actualizar las relaciones de las empresas proveedor
        /// </summary>
        /// <param name="data">Objeto a actualizar</param>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                //Se crean los parametros de la operacion update
                SqlParameter[] parameters = new SqlParameter[]{
                    new SqlParameter("@CompanySupplierID",data.CompanySupplierID),
                    new SqlParameter("@CompanySupplierState",data.CompanySupplierState)
                    };
                //Se crea el comando para invocar el procedimiento almacenado
                SqlCommand command = new SqlCommand("Company.prcCompanySupplier_UPD", _conn);
                //Se especifica que es un procedimiento almacenado
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                // Only the link ID and its state are written; a result below 1 affected row throws
                // ApplicationException.
                int r = command.ExecuteNonQuery();
                if (r < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }


        /// <summary>
        /// Lists suppliers for a user, an optional bidding and an optional entity name, where each
        /// T carries only a Supplier with its ID and name. Total in the returned result stays 0 in
        /// every case, with or without grid options.
        /// </summary>
        public GridResult<T> GetSupplierActiveByCategory(Guid usuario, Guid BiddingID = default(Guid), string CompanyName = null, GridOptions gridOptions = null)
        {
            List<T> list = new List<T>();
            int total = 0;
            SqlParameter[] parameters = new SqlParameter[]{
                    new SqlParameter("@Usuario",usuario),
                    new SqlParameter("@Entidad", CompanyName),
                    new SqlParameter("@BiddingID", BiddingID)
                };
            var spName = "[Company].[prcGetSupplierActiveByCategory]";
            using (_conn)
            {
                Open();
                SqlCommand command = new SqlCommand(spName, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }
                // These parameters are appended after AddFilter has run, so the filter parameters
                // and these three end up on the same command.
                command.Parameters.AddRange(parameters);
                SqlDataReader reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();
                        while (reader.Read())
                        {
                            var item = new T();
                            var supplier = new Core.Domain.Supplier.Supplier<Guid>();
                            var company = new Core.Domain.Company.Company<Guid>();
                            // A missing column makes GetOrdinal throw, and a NULL ID or name makes
                            // .Value throw SqlNullValueException.
                            supplier.SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value;
                            supplier.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
                            item.Supplier = supplier;
                            list.Add(item);
                        }
                    }
                }
            }
            GridResult<T> response = new GridResult<T>()
            {
                Data = list,
                Total = total
            };
            return (response);
        }

        /// <summary>
        /// Lists company-supplier links in the given state. With grid options it calls the paged
        /// procedure and sends a search type, the delete flag and a BCSupplier marker; without them
        /// it calls the list procedure with no search type.
        /// </summary>
        public GridResult<T> GetCompanySupplierByState(bool State, GridOptions gridOptions = null, Boolean DeleteSupplier = false)
        {
            
            List<T> list = new List<T>();
            int total = 0;
            string field = string.Empty;
            string typeFilter = "name";
            string BCSupplier = string.Empty;
            if (gridOptions != null)
            { 
                   // BCSupplier gets that literal text only when exactly three grid columns are
                   // configured; in every other case an empty string is sent.
                   if (gridOptions.GridColumns.Count == 3)
                {
                    BCSupplier = "BCSupplier";
                }
            }
            var parameters = new List<SqlParameter>();
            if (gridOptions != null)
            {
                if (gridOptions.Filters != null)
                { 
                // Walks every grid column and keeps the field of the last column that has a
                // matching filter; for example, columns SupplierName and SupplierTIN with a filter
                // on SupplierTIN leave field as SupplierTIN.
                foreach (var _columna in gridOptions.GridColumns)
                {
                    Filter result = null;
                    result = gridOptions.Filters.Where(ft => ft.FilterDetail.Field.Equals(_columna)).FirstOrDefault();
                    if (result != null)
                    {
                        field = result.FilterDetail.Field.ToString();
                    }
                }
                // A filter on SupplierTIN switches the search type to nit, and any other field, or
                // no match, gives name; when Filters is null the initial name is kept.
                typeFilter = field == "SupplierTIN" ? "nit" : "name";
                }
                parameters = new List<SqlParameter>(){
                new SqlParameter("@CompanySupplierState",State),
                new SqlParameter("@TypeFilter",typeFilter),
                new SqlParameter("@DeleteSupplier",DeleteSupplier),
                new SqlParameter("@BCSupplier",BCSupplier)
                     };
            }
            else
            {
                 // The list procedure gets no @TypeFilter, only the state, the delete flag and the
                 // BCSupplier value, which is empty here because no grid options exist.
                 parameters = new List<SqlParameter>(){
                new SqlParameter("@CompanySupplierState",State),
                new SqlParameter("@DeleteSupplier",DeleteSupplier),
                new SqlParameter("@BCSupplier",BCSupplier)
                     };
            }
            using (_conn)
            {
                Open();
                string spName = string.Empty;
                // Paged and list procedures are named in different letter case; SQL Server
                // resolves them by its own collation rules.
                spName = gridOptions != null ? "COMPANY.prcGetCompanySupplierByStatePaginado" : "Company.prcGetCompanySupplierByStateList";
                var command = new SqlCommand(spName, _conn);
                command.CommandType = CommandType.StoredProcedure;
                SqlDataReader reader = null;
                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }
                command.Parameters.AddRange(parameters.ToArray());
                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            T item = new T();
                            var supplier = new Core.Domain.Supplier.Supplier<Guid>();
                            item.CompanySupplierID = reader.GetSqlGuid(reader.GetOrdinal("CompanySupplierID")).Value;
                            item.CompanySupplierState = reader.GetSqlBoolean(reader.GetOrdinal("CompanySupplierState")).Value;
                            supplier.SupplierID = reader.GetSqlGuid(reader.GetOrdinal("SupplierID")).Value;
                            supplier.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
                            supplier.SupplierTIN = reader.GetSqlString(reader.GetOrdinal("SupplierTIN")).Value;
                            // The supplier's IsActive copies the link state read above; no
                            // separate supplier column is read for it.
                            supplier.IsActive = item.CompanySupplierState;
                            item.Supplier = supplier;
                            if (gridOptions != null)
                            {
                                // Read on every row, so the last row's Rows value becomes Total;
                                // without grid options, or with no rows, Total stays 0.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            list.Add(item);
                        }
                    }
                }

            }
            var response = new GridResult<T>()
            {
                Data = list,
                Total = total
            };

            return (response);
        }
        /// <summary>
        /// Turns a founding date into a text count of whole years up to today.
        /// </summary>
        public string GetTrayectory(DateTime? FundationDate)
        {
            // FundationDate must have a value, or .Value throws InvalidOperationException; a date
            // after today gives a negative span, and adding that to DateTime.MinValue throws
            // ArgumentOutOfRangeException.
            TimeSpan dif = DateTime.Today - FundationDate.Value;
            // Adding the span to the first day of year 1 turns it into a calendar date whose Year
            // minus 1 counts completed years; for example, a span of about 10.5 years lands in
            // year 11, so 10 is returned, and leap days can move the boundary by a day.
            DateTime age = DateTime.MinValue + dif;
            // The text starts with a run of spaces, then the year count, then the Spanish unit
            // Año(s).
            return $"                 { age.Year - 1} Año(s)";

        }

    }
}
