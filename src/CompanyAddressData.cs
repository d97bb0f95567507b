/*
 * Stores and reads company addresses in SQL Server through stored procedures in the Company
 * schema, and maps their rows to the generic address type T. Add, Update and Delete each open the
 * inherited connection inside a using block, run one procedure, and throw ApplicationException
 * when it reports no affected rows. Reads build T with Activator and fill Purpose and City by
 * calling the held purpose and city data objects for each row while the outer reader is still
 * open. List reads run a paged procedure, with parameters added by the base AddFilter, when grid
 * options are given, and a plain procedure otherwise.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;


namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Keys are Guid throughout. The type parameters pick the concrete address, purpose, country,
    /// city and state types, and P and CI carry new(), so they need public parameterless
    /// constructors.
    /// </summary>
    public class CompanyAddressData<T, P, CO, CI, GS>: BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>
        where T : CompanyAddress<Guid>
        where P : AdressPurpose<Guid>, new()
        where CO : Country<Guid>
        where CI : City<Guid>, new()
        where GS : GeographicalState<Guid>
    {
        /// <summary>
        /// Helper that turns each row's PurposeID into a purpose object. The list methods call
        /// CreateConnection on it after every lookup.
        /// </summary>
        private AdressPurposeData<P> _AdressPurpose = new AdressPurposeData<P>();
        /// <summary>
        /// Helper that turns a CityID into a city. GetList replaces it with a new instance for each
        /// row, while GetListByIdOptionTwo keeps it and calls CreateConnection after each lookup.
        /// </summary>
        private CityData<CI,GS,CO> _City = new CityData<CI,GS,CO>();

        /// <summary>
        /// The company id goes straight to BaseData. The two helper fields above are already built,
        /// because field initializers run before the base constructor.
        /// </summary>
        public CompanyAddressData(Guid CompanyID) : base(CompanyID)
        {
        }

        public override T Add(T data)
        {

            // The using block disposes the shared _conn when the call ends, which is why every
            // method calls base.Open() at its own start.
            using (_conn)
            {
                base.Open();
                SqlParameter[] sqlParameters = new SqlParameter[]
                {
                        new SqlParameter("@CompanyAddressID", data.CompanyAddressID),
                        new SqlParameter("@CompanyID", data.CompanyID),
                        new SqlParameter("@CompanyAddressDescription",data.CompanyAddressDescription),
                        new SqlParameter("@PurposeID", data.Purpose.PurposeID),
                        new SqlParameter("@AddressNumber", data.AddressNumber),
                        new SqlParameter("@CityID", data.City.CityID),
                        new SqlParameter("@PostalCode", data.PostalCode),
                        new SqlParameter("@CompanyAddressPrincipal", data.CompanyAddressPrincipal),
                        new SqlParameter("@PrincipalForContry", data.PrincipalForContry)

                };
                // Making the first parameter InputOutput lets the procedure write the stored key
                // back. After execution it is read from Parameters[0] and parsed into the returned
                // entity.
                sqlParameters[0].Direction = System.Data.ParameterDirection.InputOutput;
                SqlCommand sqlCommand = new SqlCommand("Company.prcCompanyAddress_ADD", _conn);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(sqlParameters);
                // The result is a new T, not the input object. Only CompanyAddressID is filled, so
                // a caller needing the other fields must keep its own instance or call Get.
                var Entidad = Activator.CreateInstance<T>();
                // ExecuteNonQuery returns the affected row count, or -1 when the procedure reports
                // none, so both 0 and -1 lead to the throw branch.
                if (sqlCommand.ExecuteNonQuery() >= 1)
                {
                    // The output value goes through ToString and Guid.Parse, so a null or non-Guid
                    // value here throws rather than yielding an empty key.
                    Entidad.CompanyAddressID = Guid.Parse(sqlCommand.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return Entidad;
            }
        }

        public override void Delete(T data)
        {

            using (_conn)
            {
                base.Open();
                SqlParameter[] sqlParameters = new SqlParameter[]
                {
                    new SqlParameter("@CompanyAddressID", data.CompanyAddressID)
                };
                SqlCommand sqlCommand = new SqlCommand("Company.prcCompanyAddress_DEL", _conn);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(sqlParameters);
                // Only the key is sent. A key that matches no row gives a count below 1 and the
                // ApplicationException below.
                int num = sqlCommand.ExecuteNonQuery();
                if (num < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        public override void Update(T data)
        {

            using (_conn)
            {
                base.Open();
                // Sends the same nine parameters as Add, all as plain input, so the key must
                // already exist. Purpose and City must be non-null, because their ids are read
                // here.
                SqlParameter[] sqlParameters = new SqlParameter[]
                {
                        new SqlParameter("@CompanyAddressID", data.CompanyAddressID),
                        new SqlParameter("@CompanyID", data.CompanyID),
                        new SqlParameter("@CompanyAddressDescription",data.CompanyAddressDescription),
                        new SqlParameter("@PurposeID", data.Purpose.PurposeID),
                        new SqlParameter("@AddressNumber", data.AddressNumber),
                        new SqlParameter("@CityID", data.City.CityID),
                        new SqlParameter("@PostalCode", data.PostalCode),
                        new SqlParameter("@CompanyAddressPrincipal", data.CompanyAddressPrincipal),
                        new SqlParameter("@PrincipalForContry", data.PrincipalForContry)

                };
                SqlCommand sqlCommand = new SqlCommand("Company.prcCompanyAddress_UPD", _conn);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(sqlParameters);
                // Fewer than one affected row, for example an unknown CompanyAddressID, is
                // reported as an ApplicationException.
                int num = sqlCommand.ExecuteNonQuery();
                if (num < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter sqlParameter = new SqlParameter("@CompanyAddressID", identifer);
            SqlDataReader sqlDataReader = null;
            // The entity is created before the query runs, so an id with no matching row returns a
            // T with default fields rather than null.
            var Entity = Activator.CreateInstance<T>();
            try
            {
                using (_conn)
                {
                    base.Open();
                    SqlCommand sqlCommand = new SqlCommand("Company.prcGetCompanyAddress", _conn);
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    sqlCommand.Parameters.Add(sqlParameter);
                    sqlDataReader = sqlCommand.ExecuteReader();
                    using (sqlDataReader)
                    {
                        if (sqlDataReader.HasRows)
                        {
                            // Columns are read by position: 0 key, 2 description, 3 purpose id, 4
                            // number, 5 city id, 6 and 7 the two flags, 8 postal code. Column 1 is
                            // skipped, so CompanyID stays at its default.
                            while (sqlDataReader.Read())
                            {
                                Entity.CompanyAddressID = sqlDataReader.GetSqlGuid(0).Value;
                                // SqlString.Value throws on a database NULL, so a NULL
                                // description, number or postal code fails the whole Get through
                                // the catch below.
                                Entity.CompanyAddressDescription = sqlDataReader.GetSqlString(2).Value;
                                // The purpose and city lookups go through the helper objects while
                                // this reader is still open.
                                Entity.Purpose = _AdressPurpose.Get(sqlDataReader.GetSqlGuid(3).Value);
                                Entity.AddressNumber = sqlDataReader.GetSqlString(4).Value;
                                Entity.City = _City.Get(sqlDataReader.GetSqlGuid(5).Value);
                                Entity.PostalCode = sqlDataReader.GetSqlString(8).Value;
                                Entity.CompanyAddressPrincipal = sqlDataReader.GetSqlBoolean(6).Value;
                                Entity.PrincipalForContry = sqlDataReader.GetSqlBoolean(7).Value;
                                // Returns on the first row, so any further rows from the procedure
                                // are ignored.
                                return Entity;
                            }
                        }
                    }
                }
                return Entity;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the nested purpose or city lookups, is wrapped
                // in an ApplicationException that keeps the original as inner exception.
                throw new ApplicationException("Problems with get address", ex);
            }
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            try
            {
                List<T> list = new List<T>();
                int rows = 0;
                SqlDataReader dataReader = null;
                 string StrSQLQuery = string.Empty;

                // Grid options choose the paged procedure. Without them, the whole-list procedure
                // runs with no parameters.
                if (gridOptions != null)
                {
                    StrSQLQuery = "Company.prcGetcompanyaddressPaginado";
                }
                else
                {
                    StrSQLQuery = "Company.prcGetcompanyaddressList";

                }
                
                using (_conn)
                {
                    base.Open();
                    SqlCommand sqlCommand = new SqlCommand(StrSQLQuery, _conn);
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                  

                    if (gridOptions != null)
                    {
                        // The command returned by AddFilter replaces the local one, so every later
                        // step uses whatever command the base hands back.
                        sqlCommand = base.AddFilter(gridOptions, sqlCommand);
                    }

                    dataReader = sqlCommand.ExecuteReader();
                    using (dataReader)
                    {
                        if (dataReader.HasRows)
                        {
                            list = new List<T>();
                            while (dataReader.Read())
                            {
                                //Se valida que el campo postalcode que esta bd es null no daña el proceso
                                string CodigoPostal = string.Empty;
                                // PostalCode is the only column checked for NULL here, and a NULL
                                // becomes an empty string. A NULL in any other string column still
                                // throws on .Value.
                                if (!dataReader.IsDBNull(dataReader.GetOrdinal("PostalCode")))
                                    CodigoPostal = dataReader.GetSqlString(dataReader.GetOrdinal("PostalCode")).Value;

                                var item = Activator.CreateInstance<T>();
                                item.CompanyAddressID = dataReader.GetSqlGuid(dataReader.GetOrdinal("CompanyAddressID")).Value;
                                item.CompanyAddressDescription = dataReader.GetSqlString(dataReader.GetOrdinal("CompanyAddressDescription")).Value;
                                item.Purpose = _AdressPurpose.Get(dataReader.GetSqlGuid(dataReader.GetOrdinal("PurposeID")).Value);
                                // CreateConnection follows each purpose lookup, so the helper has
                                // a connection set up before the next row's lookup.
                                _AdressPurpose.CreateConnection();
                                item.AddressNumber = dataReader.GetSqlString(dataReader.GetOrdinal("AddressNumber")).Value;
                                // A new city helper is built for each row before its lookup,
                                // unlike the purpose helper, which is kept and given a new
                                // connection.
                                _City = new CityData<CI,GS, CO>();
                                item.City = _City.Get(dataReader.GetSqlGuid(dataReader.GetOrdinal("CityID")).Value);
                                item.PostalCode = CodigoPostal;
                                item.CompanyAddressPrincipal = dataReader.GetSqlBoolean(dataReader.GetOrdinal("CompanyAddressPrincipal")).Value;
                                item.PrincipalForContry = dataReader.GetSqlBoolean(dataReader.GetOrdinal("PrincipalForContry")).Value;
                                item.CompanyID = dataReader.GetSqlGuid(dataReader.GetOrdinal("CompanyID")).Value;
                                if (gridOptions != null)
                                {
                                    // The paged procedure carries the total in a Rows column on
                                    // every row, and the value from the last row read is kept.
                                    // Example: three rows each holding Rows = 42 give Total 42.
                                    rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                                }
                                list.Add(item);
                            }
                        }
                    }
                    // Without grid options, or when no rows come back, Total stays 0. Data is the
                    // list, possibly empty but never null.
                    GridResult<T> gridResult = new GridResult<T>
                    {
                        Data = list,
                        Total = rows
                    };
                    return gridResult;
                }
            }
            catch (Exception innerException)
            {
                throw new ApplicationException("The system didn´t get data", innerException);
            }
        }

        public GridResult<T> GetListByIdOptionOne(Guid identifer, GridOptions gridOptions = null)
        {
            // Not supported for addresses; any call throws NotSupportedException.
            throw new NotSupportedException();
        }

        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {

            // Lista de variables de trabajo
            List<T> list = new List<T>();
            int rows = 0;
            // @CompanyID is this method's only own parameter. It is added after AddFilter, so the
            // filter parameters come first in the collection.
            SqlParameter[] sqlParametersBuscarcontratoid = new SqlParameter[]
            {
                new SqlParameter("@CompanyID", identifer)
            };
            SqlDataReader dataReader = null;
            string StrSQLQuery = string.Empty;

            if (gridOptions != null)
            {
                StrSQLQuery = "Company.prcGetCompanyAddressListByCompanyPaginado";
            }
            else
            {
                StrSQLQuery = "Company.prcGetCompanyAddressListByCompany";
            }
            
            // Unlike GetList, this method has no catch, so SQL and mapping exceptions reach the
            // caller unwrapped.
            using (_conn)
            {
                base.Open();
                SqlCommand sqlCommand = new SqlCommand(StrSQLQuery, _conn);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    sqlCommand = base.AddFilter(gridOptions, sqlCommand);
                }
              
                sqlCommand.Parameters.AddRange(sqlParametersBuscarcontratoid);
                dataReader = sqlCommand.ExecuteReader();
                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        list = new List<T>();
                        while (dataReader.Read())
                        {
                            /// <summary>
						    ///		Se valida que el campo postalcode que esta bd es null no daña el proceso
						    /// </summary>

						    string CodigoPostal = string.Empty;
						    // Column 5, the postal code, may be NULL and becomes an empty string.
						    // The other string columns are read without that check.
						    if (!dataReader.IsDBNull(5))
							    CodigoPostal = dataReader.GetSqlString(5).Value;
						    // Columns are read by position in an order different from Get: 0 key,
						    // 1 description, 2 purpose, 3 number, 4 city, 5 postal code, 6 and 7
						    // flags, 8 company id. Reordering the procedure's output breaks this
						    // mapping.
						    var item = Activator.CreateInstance<T>();
                            item.CompanyAddressID= dataReader.GetSqlGuid(0).Value;
                            item.CompanyAddressDescription = dataReader.GetSqlString(1).Value;
                            item.Purpose = _AdressPurpose.Get(dataReader.GetSqlGuid(2).Value);
                            _AdressPurpose.CreateConnection();
                            item.AddressNumber = dataReader.GetSqlString(3).Value;
                            item.City= _City.Get(dataReader.GetSqlGuid(4).Value);
                            // Here the city helper is kept and given a new connection after each
                            // lookup, instead of being rebuilt as GetList does.
                            _City.CreateConnection();
                            item.PostalCode = CodigoPostal;
                            item.CompanyAddressPrincipal = dataReader.GetSqlBoolean(6).Value;
						    item.PrincipalForContry = dataReader.GetSqlBoolean(7).Value;
						    item.CompanyID = dataReader.GetSqlGuid(8).Value;

                            if (gridOptions != null)
                            {
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value; //Se toma el valor de la ultima columna que son las filas totales
                            }

                            list.Add(item);
                        }
                    }
                }
                GridResult<T> gridResult = new GridResult<T>
                {
                    Data = list,
                    Total = rows
                };
                return gridResult;
            }
        }

        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
        {
            // Not supported for addresses; any call throws NotSupportedException.
            throw new NotSupportedException();
        }

        public GridResult<T> GetListAprobacion(bool identifer)
        {
            // Not supported for addresses; any call throws NotSupportedException.
            throw new NotSupportedException();
        }
        public GridResult<T> GetListPaginadoById(Guid Id)
        {
            // Not supported for addresses; any call throws NotSupportedException.
            throw new NotSupportedException();
        }

    }
}
