/*
 * Stores and reads customers through Customer schema stored procedures, and resolves each
 * customer's corporate sector and integration mode through the two helper data objects it owns.
 * Writes send only the IDs of the nested sector and mode. Reads take those IDs from each row and
 * ask the helpers for the full objects while this class's reader is still open on _conn. Each
 * helper lookup is followed by a CreateConnection call on that helper, and the sector helper's Get
 * disposes its own connection as it returns. Every method opens _conn through the base Open and
 * disposes it through using.
 */
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class CustomerData<T, CS, IM> : Core.Data.BaseData<T, Guid> where T : Core.Domain.Customer.Customer<Guid>
        where CS : Core.Domain.IFF.CorporateSector<Guid>
        where IM : Core.Domain.IFF.IntegrationMode<Guid>

    {
        #region Miembros privados
        /// <summary>
        /// The sector helper has its own SqlConnection from the configuration, so its queries do
        /// not share _conn with the open customer reader.
        /// </summary>
        private readonly CorporateSectorData<CS> _corporateSector = new CorporateSectorData<CS>();
        /// <summary>
        /// Created with the instance and reused for every integration mode lookup this object
        /// makes.
        /// </summary>
        private readonly IntegrationModeData<IM> _integrationMode = new IntegrationModeData<IM>();       
        #endregion

        #region Constructores

        /// <summary>
        /// Builds no connection itself, unlike the sector helper; CompanyID is handed to the base
        /// constructor.
        /// </summary>
        public CustomerData(Guid CompanyID) : base(CompanyID) { } 

        #endregion

        #region Métodos

        public override T Add(T data)
        {
            using (_conn)
            {
                this.Open();

                // CorporateSector and IntegrationMode must both be non-null, since their IDs are
                // read here. A missing one throws NullReferenceException before the command
                // executes.
                var parms = new SqlParameter[]
                 {        
                        new SqlParameter("@CustomerID", data.CustomerID ),
                        new SqlParameter("@CustomerTINNumber", data.CustomerTINNumber ),
                        new SqlParameter("@CustomerName", data.CustomerName),
                        new SqlParameter("@CorporateSectorID", data.CorporateSector.CorporateSectorID),
                        new SqlParameter("@CustomerState", data.CustomerState),
                        new SqlParameter("@IntegrationModeID", data.IntegrationMode.IntegrationModeID),
                        new SqlParameter("@CustomerViePlatformIntegrationURI", data.CustomerViePlatformIntegrationURI)
                 };
                // The procedure writes the stored customer key back into @CustomerID, the only
                // InputOutput parameter.
                parms[0].Direction = ParameterDirection.InputOutput;

                var cmd = new SqlCommand("Customer.prcCustomer_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                // Nothing from data is copied onto this new instance; it receives only the parsed
                // CustomerID.
                T returnOBjet = Activator.CreateInstance<T>();

                // A result of 0 or -1 from ExecuteNonQuery throws, so a procedure that does not
                // count rows cannot report success here.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    returnOBjet.CustomerID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return returnOBjet;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                this.Open();

                var parms = new SqlParameter[]
                 {
                        new SqlParameter("@CustomerID", data.CustomerID)
                 };

                var cmd = new SqlCommand("Customer.prcCustomer_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                var regs = cmd.ExecuteNonQuery();

                // Fewer than one reported row is treated as a failed delete.
                if (regs < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                this.Open();

                // Same parameters as Add, all plain inputs, and CorporateSector and
                // IntegrationMode must likewise be non-null.
                var parms = new SqlParameter[]
                 {        
                        new SqlParameter("@CustomerID", data.CustomerID ),
                        new SqlParameter("@CustomerTINNumber", data.CustomerTINNumber ),
                        new SqlParameter("@CustomerName", data.CustomerName),
                        new SqlParameter("@CorporateSectorID", data.CorporateSector.CorporateSectorID),
                        new SqlParameter("@CustomerState", data.CustomerState),
                        new SqlParameter("@IntegrationModeID", data.IntegrationMode.IntegrationModeID),
                        new SqlParameter("@CustomerViePlatformIntegrationURI", data.CustomerViePlatformIntegrationURI)
                 };

                var cmd = new SqlCommand("Customer.prcCustomer_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                var regs = cmd.ExecuteNonQuery();

                if (regs < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        /// <summary>
        /// Reads only the first row, by position: ordinals 0 to 6 must be ID, TIN number, name,
        /// sector ID, state, mode ID and URI. Without a row, the method returns a new T with
        /// CustomerID Guid.Empty.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var parms = new SqlParameter("@CustomerID", identifer);

            SqlDataReader dataReader = null;

            var returnObjet = Activator.CreateInstance<T>();

            using (_conn)
            {
                this.Open();

                var cmd = new SqlCommand("Customer.prcGetCustomer", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parms);

                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            string CustomerViePlatformIntegrationURI = string.Empty;
                            // Only the URI column is checked for NULL, and a NULL URI becomes an
                            // empty string. NULL in any other column makes its Value call throw
                            // SqlNullValueException.
                            if (!dataReader.IsDBNull(6))
                                CustomerViePlatformIntegrationURI = dataReader.GetSqlString(6).Value;

                            // Recorrer el datareader
                            returnObjet.CustomerID = dataReader.GetSqlGuid(0).Value;
                            returnObjet.CustomerTINNumber = dataReader.GetSqlString(1).Value;
                            returnObjet.CustomerName = dataReader.GetSqlString(2).Value;
                            // This Get runs a separate query for the sector while the customer
                            // reader is still open, which works because the helper does not use
                            // _conn.
                            returnObjet.CorporateSector = _corporateSector.Get(dataReader.GetSqlGuid(3).Value);
                            // Called after each sector lookup: the helper's Get has just disposed
                            // its connection through its using block, and the next lookup uses the
                            // same helper.
                            _corporateSector.CreateConnection();
                            returnObjet.CustomerState = dataReader.GetSqlBoolean(4).Value;
                            returnObjet.IntegrationMode = _integrationMode.Get(dataReader.GetSqlGuid(5).Value);
                            _integrationMode.CreateConnection();
                            returnObjet.CustomerViePlatformIntegrationURI = CustomerViePlatformIntegrationURI;
                            return returnObjet;
                        }

                    }
                }
            }

            return returnObjet;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            var listOfCustomer = new List<T>();
            var rows = 0;

            SqlDataReader dataReader = null;

            // A non-null gridOptions picks the paged procedure and runs AddFilter on the command.
            // Null picks the full list and leaves Total at 0.
            var name = (gridOptions != null) ? "Customer.prcGetCustomerPaginado" : "Customer.prcGetCustomerList";

            using (_conn)
            {
                //Invocamos el mï¿½todo base Open()
                this.Open();
                var cmd = new SqlCommand(name, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }

                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {

                            T returnObjet = Activator.CreateInstance<T>();
                            string CustomerViePlatformIntegrationURI = string.Empty;
                            // As in Get, only the URI is checked for NULL.
                            if (!dataReader.IsDBNull(dataReader.GetOrdinal("CustomerViePlatformIntegrationURI")))
                                CustomerViePlatformIntegrationURI = dataReader.GetSqlString(dataReader.GetOrdinal("CustomerViePlatformIntegrationURI")).Value;

                            // Recorrer el datareader
                            returnObjet.CustomerID = dataReader.GetSqlGuid(dataReader.GetOrdinal("CustomerID")).Value;
                            returnObjet.CustomerTINNumber = dataReader.GetSqlString(dataReader.GetOrdinal("CustomerTINNumber")).Value;
                            returnObjet.CustomerName = dataReader.GetSqlString(dataReader.GetOrdinal("CustomerName")).Value;
                            // Each row triggers one sector lookup and one mode lookup through the
                            // helpers, so a page of 20 customers means 20 calls to each helper
                            // besides the list query.
                            returnObjet.CorporateSector = _corporateSector.Get(dataReader.GetSqlGuid(dataReader.GetOrdinal("CorporateSectorID")).Value);
                            _corporateSector.CreateConnection();
                            returnObjet.CustomerState = dataReader.GetSqlBoolean(dataReader.GetOrdinal("CustomerState")).Value;
                            returnObjet.IntegrationMode = _integrationMode.Get(dataReader.GetSqlGuid(dataReader.GetOrdinal("IntegrationModeID")).Value);
                            _integrationMode.CreateConnection();
                            returnObjet.CustomerViePlatformIntegrationURI = CustomerViePlatformIntegrationURI;
                            if (gridOptions != null)
                            {
                                // The last row's Rows value becomes Total, and it is read only on
                                // the paged path.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }
                            listOfCustomer.Add(returnObjet);
                        }
                    }
                }
            }

            // An empty result leaves Data as the empty list created at the start and Total at 0.
            return new GridResult<T>()
            {
                Data = listOfCustomer,
                Total = rows,
            };
        }        
        #endregion
    }
}
