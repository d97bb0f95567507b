/*
 * Reads and updates each company's values for feature configurations through SQL Server stored
 * procedures. GetList picks a paged or a full-list procedure by whether grid options are given and
 * maps each row into a T with a nested FeatureConfiguration and Company, taking the paged total
 * from a Rows column. Update writes one entry's value and throws when no row is reported as
 * changed. GetListByOtherValues sends a configuration name and returns each configuration with the
 * company's stored value, leaving Total at 0. Each method disposes the inherited connection
 * through a using block when it ends.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.Feature;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SqlServer
{
    /// <summary>
    /// Data access for T, a company feature-configuration entry keyed by Guid, built on BaseData
    /// with the current company ID.
    /// </summary>
    public class FeatureConfigurationCompanyData<T> : BaseData<T, Guid> where T : FeatureConfigurationCompany<Guid>, new()
    {
        public FeatureConfigurationCompanyData(Guid CompanyID) : base(CompanyID) { }
        /// <summary>
        /// Metodo para consultar las configuraciones de las compañías
        /// </summary>
        /// <returns></returns>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            // Stays empty when the reader returns no rows, so the caller gets no items and Total 0
            // rather than null.
            List<T> list = new List<T>();
            int total = 0;
            SqlDataReader reader = null;
            string spName = string.Empty;
            // Non-null grid options select the paged procedure, whose rows carry the Rows count;
            // null selects the full list.
            if (gridOptions != null)
            {
                spName = "Feature.prcGetFeatureConfigurationCompanyPaginado";
            }
            else
            {
                spName = "Feature.prcGetFeatureConfigurationCompanyList";
            }
            using (_conn)
            {
                Open();
                var command = new SqlCommand(spName, _conn);
                command.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // AddFilter returns the command to use, so its result replaces the local one.
                    command = AddFilter(gridOptions, command);
                }
                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();
                        while (reader.Read())
                        {
                            T item = new T();
                            FeatureConfiguration<Guid> featureConfiguration = new FeatureConfiguration<Guid>();
                            Company<Guid> company = new Company<Guid>();
                            // The entry ID is read from a column named CurrencyID, so the
                            // procedure's result must contain a column with that name.
                            item.FeatureConfigurationCompanyID = reader.GetSqlGuid(reader.GetOrdinal("CurrencyID")).Value;
                            featureConfiguration.FeatureConfigurationDescription = reader.GetSqlString(reader.GetOrdinal("FeatureConfigurationDescription")).Value;
                            featureConfiguration.FeatureConfigurationName = reader.GetSqlString(reader.GetOrdinal("FeatureConfigurationName")).Value;
                            company.CompanyID = reader.GetSqlGuid(reader.GetOrdinal("CompanyID")).Value;
                            company.CompanyName = reader.GetSqlString(reader.GetOrdinal("CompanyName")).Value;
                            item.FeatureConfiguration = featureConfiguration;
                            item.Company = company;
                            if (gridOptions != null)
                            {
                                // Read on every row, so the last row's Rows value becomes Total;
                                // with no rows it stays 0.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            list.Add(item);
                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = list,
                Total = total
            };
        }

        /// <summary>
        /// Sends only the entry ID and its value, so the FeatureConfiguration and Company on data
        /// are not written.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                //Se crean los parametros de la operacion update
                SqlParameter[] parameters = new SqlParameter[]{
                    new SqlParameter("@FeatureConfigurationCompanyID",data.FeatureConfigurationCompanyID),
                    new SqlParameter("@FeatureConfigurationCompanyValue",data.FeatureConfigurationCompanyValue),
                    };
                //Se crea el comando para invocar el procedimiento almacenado
                SqlCommand command = new SqlCommand("Feature.prcFeatureConfigurationCompany_UPD", _conn);
                //Se especifica que es un procedimiento almacenado
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                int r = command.ExecuteNonQuery();
                // A count below 1 affected row raises ApplicationException inside the using block,
                // so the connection is still disposed.
                if (r < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Metodo para consultar los otros valores de validacion
        /// </summary>
        /// <returns></returns>
        public GridResult<T> GetListByOtherValues(Guid proveedor, Guid BiddingID = default(Guid), string FeatureConfigurationName = null, GridOptions gridOptions = null)
        {
            int total = 0;
            List<T> list = new List<T>();
            SqlParameter[] parameters = new SqlParameter[]{
                    new SqlParameter("@FeatureConfigurationName",FeatureConfigurationName)
                    };
            var spName = "Feature.prcGetFeatureConfigurationCompany";
            using (_conn)
            {
                Open();
                SqlCommand command = new SqlCommand(spName, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }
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
                            var featureConfiguration = new FeatureConfiguration<Guid>();
                            // Any NULL in these four columns makes .Value throw
                            // SqlNullValueException.
                            featureConfiguration.FeatureConfigurationID = reader.GetSqlGuid(reader.GetOrdinal("FeatureConfigurationID")).Value;
                            featureConfiguration.FeatureConfigurationName = reader.GetSqlString(reader.GetOrdinal("FeatureConfigurationName")).Value;
                            featureConfiguration.FeatureConfigurationDescription = reader.GetSqlString(reader.GetOrdinal("FeatureConfigurationDescription")).Value;
                            // The company's value is held as text on the entry, separate from the
                            // configuration's own name and description.
                            item.FeatureConfigurationCompanyValue = reader.GetSqlString(reader.GetOrdinal("FeatureConfigurationCompanyValue")).Value;
                            item.FeatureConfiguration = featureConfiguration;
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
    }
}
