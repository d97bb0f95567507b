/*
 * Stores and reads company contacts in SQL Server through Company-schema stored procedures, and
 * maps their rows to the generic contact type T. Add, Update and Delete each open the inherited
 * connection inside a using block, run one procedure, and throw ApplicationException when no
 * affected row is reported. Reads fill ContactType through the held contact-type data object for
 * every row, and that helper gets a new connection before each lookup. List reads add the base
 * AddFilter parameters and read the total from a Rows column when grid options are given.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Keys are Guid. The type parameters pick the concrete contact, company, contact type, sector,
    /// company type and license types used here and by the company data object.
    /// </summary>
    public class CompanyContactData<T, C, CT, S,CoT, LT> : BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>
        where T : CompanyContact<Guid>
        where C : Core.Domain.Company.Company<Guid>
        where CT : ContactType<Guid>
        where S : CorporateSector<Guid>
        where CoT : CompanyType<Guid>
        where LT : CompanyTypeLicense<Guid>
    {
        /// <summary>
        /// Built in the constructor rather than at declaration, because it takes the same CompanyID
        /// that goes to BaseData.
        /// </summary>
        private CompanyData<C,S,CoT,LT> _Company;
        /// <summary>
        /// Helper that turns each row's ContactTypeID into a ContactType object. It is created once
        /// and reused across every read.
        /// </summary>
        private ContactTypeData<CT> _ContactType = new ContactTypeData<CT>();

        public CompanyContactData(Guid CompanyID) : base(CompanyID)
        {
            _Company = new CompanyData<C, S,CoT,LT>(CompanyID);
        }

        public override T Add(T data)
        {

            // The using block disposes the shared _conn at the end of the call, so each method
            // calls base.Open() first.
            using (_conn)
            {
                base.Open();
                SqlParameter[] sqlParameters = new SqlParameter[]
                {
                        new SqlParameter("@CompanyContactID", data.CompanyContactID),
                        new SqlParameter("@CompanyID", data.CompanyID),
                        new SqlParameter("@CompanyContactDecripcion",data.CompanyContactDecripcion),
                        new SqlParameter("@ContactTypeID", data.ContactType.ContactTypeID),
                        new SqlParameter("@CompanyContactAdress", data.CompanyContactAdress),
                        new SqlParameter("@CompanyContactNumber", data.CompanyContactNumber),
                        new SqlParameter("@CompanyContactPrincipal", data.CompanyContactPrincipal)

                };
                // InputOutput on the first parameter lets the procedure return the stored key,
                // which is read back from Parameters[0] after execution.
                sqlParameters[0].Direction = System.Data.ParameterDirection.InputOutput;
                SqlCommand sqlCommand = new SqlCommand("Company.prcCompanyContact_ADD", _conn);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(sqlParameters);
                // The returned object is a new T with only CompanyContactID set. The caller's
                // instance is not updated.
                var Entidad = Activator.CreateInstance<T>();
                // A count of 0, or -1 when the procedure reports no count, takes the throw branch.
                if (sqlCommand.ExecuteNonQuery() >= 1)
                {
                    Entidad.CompanyContactID = Guid.Parse(sqlCommand.Parameters[0].Value.ToString());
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
                    new SqlParameter("@CompanyContactID", data.CompanyContactID)
                };
                SqlCommand sqlCommand = new SqlCommand("Company.prcCompanyContact_DEL", _conn);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(sqlParameters);
                // Only the key is sent. If no row is affected, for example because the id is
                // unknown, the method throws.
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
                // Same seven parameters as Add, all as plain input. ContactType must be non-null,
                // because its id is read here.
                SqlParameter[] sqlParameters = new SqlParameter[]
                {
                        new SqlParameter("@CompanyContactID", data.CompanyContactID),
                        new SqlParameter("@CompanyID", data.CompanyID),
                        new SqlParameter("@CompanyContactDecripcion",data.CompanyContactDecripcion),
                        new SqlParameter("@ContactTypeID", data.ContactType.ContactTypeID),
                        new SqlParameter("@CompanyContactAdress", data.CompanyContactAdress),
                        new SqlParameter("@CompanyContactNumber", data.CompanyContactNumber),
                        new SqlParameter("@CompanyContactPrincipal", data.CompanyContactPrincipal)

                };
                SqlCommand sqlCommand = new SqlCommand("Company.prcCompanyContact_UPD", _conn);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddRange(sqlParameters);
                int num = sqlCommand.ExecuteNonQuery();
                // Fewer than one affected row is reported as an ApplicationException.
                if (num < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        public override T Get(Guid identifer)
        {
            SqlParameter sqlParameter = new SqlParameter("@CompanyContactID", identifer);
            SqlDataReader sqlDataReader = null;
            // T is constrained to a class, so default(T) is null. A missing id returns null,
            // unlike the address Get, which returns an empty object.
            var Entity = default(T);
            using (_conn)
            {
                base.Open();
                SqlCommand sqlCommand = new SqlCommand("Company.prcGetCompanyContact", _conn);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.Add(sqlParameter);
                sqlDataReader = sqlCommand.ExecuteReader();
                using (sqlDataReader)
                {
                    if (sqlDataReader.HasRows)
                    {
                        Entity = Activator.CreateInstance<T>();
                        while (sqlDataReader.Read())
                        {
                            // Positional columns: 0 key, 1 company id, 2 description, 3 contact
                            // type id, 4 address, 5 number, 6 principal flag. There are no NULL
                            // checks and no catch, so a NULL string throws straight to the caller.
                            Entity.CompanyContactID = sqlDataReader.GetSqlGuid(0).Value;
                            Entity.CompanyContactDecripcion = sqlDataReader.GetSqlString(2).Value;
                            Entity.ContactType = _ContactType.Get(sqlDataReader.GetSqlGuid(3).Value);
                            Entity.CompanyContactAdress = sqlDataReader.GetSqlString(4).Value;
                            Entity.CompanyContactNumber = sqlDataReader.GetSqlString(5).Value;
                            Entity.CompanyContactPrincipal = sqlDataReader.GetSqlBoolean(6).Value;
                            Entity.CompanyID = sqlDataReader.GetSqlGuid(1).Value;
                            // Only the first row is mapped, and the method returns immediately.
                            return Entity;
                        }
                    }
                }
            }
            return Entity;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> list = new List<T>();
            int rows = 0;
            SqlDataReader dataReader = null;
            string StrSQLQuery = string.Empty;

            // Grid options select the paged procedure. Otherwise the full list procedure runs
            // without parameters.
            if (gridOptions != null)
            {
                StrSQLQuery = "Company.prcGetcompanycontactPaginado";
            }
            else
            {
                StrSQLQuery = "Company.prcGetcompanycontactList";

            }
            
            using (_conn)
            {
                base.Open();
                SqlCommand sqlCommand = new SqlCommand(StrSQLQuery, _conn);
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                
                if (gridOptions != null)
                {
                    // The base AddFilter returns the command that is used from here on.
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
                            var item = Activator.CreateInstance<T>();
                            // The contact-type helper gets a new connection before each row's
                            // lookup, the reverse of the order the address lists use for their
                            // purpose helper.
                            _ContactType.CreateConnection();
                            // Columns are read by name here, so their order does not matter, but
                            // each named column must exist or GetOrdinal throws.
                            item.CompanyContactID = dataReader.GetSqlGuid(dataReader.GetOrdinal("CompanyContactID")).Value;
                            item.CompanyContactDecripcion = dataReader.GetSqlString(dataReader.GetOrdinal("CompanyContactDecripcion")).Value;
                            item.ContactType = _ContactType.Get(dataReader.GetSqlGuid(dataReader.GetOrdinal("ContactTypeID")).Value);
                            item.CompanyContactAdress = dataReader.GetSqlString(dataReader.GetOrdinal("CompanyContactAdress")).Value;
                            item.CompanyContactNumber = dataReader.GetSqlString(dataReader.GetOrdinal("CompanyContactNumber")).Value;
                            item.CompanyContactPrincipal = dataReader.GetSqlBoolean(dataReader.GetOrdinal("CompanyContactPrincipal")).Value;
                            item.CompanyID= dataReader.GetSqlGuid(dataReader.GetOrdinal("CompanyID")).Value;
                            if (gridOptions != null)
                            {
                                // Rows is read only for paged calls, and the last row's value
                                // becomes Total.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }
                            list.Add(item);
                        }
                    }
                }
                // Unpaged calls, or calls with no rows, return Total 0 with a non-null, possibly
                // empty list.
                GridResult<T> gridResult = new GridResult<T>
                {
                    Data = list,
                    Total = rows
                };
                return gridResult;
            }
        }

        public GridResult<T> GetListByIdOptionOne(Guid identifer, GridOptions gridOptions = null)
        {
            // Not supported for contacts; any call throws NotSupportedException.
            throw new NotSupportedException();
        }

        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            // Lista de variables de trabajo
            int rows = 0;
            List<T> list = new List<T>();
            // The @CompanyID parameter is appended after AddFilter has run, so it follows any
            // filter parameters.
            SqlParameter[] sqlParametersBuscarcontratoid = new SqlParameter[]
			{
                    new SqlParameter("@CompanyID", identifer)
            };
            SqlDataReader dataReader = null;
            string StrSQLQuery = string.Empty;

            if (gridOptions != null)
            {
                StrSQLQuery = "Company.prcGetCompanyContactListByCompanyPaginado";
            }
            else
            {
                StrSQLQuery = "Company.prcGetCompanyContactListByCompany";
            }
           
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
                            var item = Activator.CreateInstance<T>();
                            _ContactType.CreateConnection();
                            // Positional columns differ from Get: 0 key, 1 description, 2 contact
                            // type, 3 address, 4 number, 5 principal flag, 6 company id.
                            item.CompanyContactID = dataReader.GetSqlGuid(0).Value;
                            item.CompanyContactDecripcion = dataReader.GetSqlString(1).Value;
                            item.ContactType = _ContactType.Get(dataReader.GetSqlGuid(2).Value);
                            item.CompanyContactAdress = dataReader.GetSqlString(3).Value;
                            item.CompanyContactNumber = dataReader.GetSqlString(4).Value;
                            item.CompanyContactPrincipal = dataReader.GetSqlBoolean(5).Value;
                            item.CompanyID = dataReader.GetSqlGuid(6).Value;
                            if (gridOptions != null)
                            {
                                // For paged calls the Rows column gives the total, and the last
                                // row read sets it.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }
                            list.Add(item);
                        }
                    }
                }
            }
            // The result is built after the using block has disposed the connection. The items are
            // already fully mapped, so nothing more is read.
            var gridResult = new GridResult<T>
            {
                Data = list,
                Total = rows
            };
            return gridResult;
        }

        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
        {
            // Not supported for contacts; any call throws NotSupportedException.
            throw new NotSupportedException();
        }

        public GridResult<T> GetListAprobacion(bool identifer)
        {
            // Not supported for contacts; any call throws NotSupportedException.
            throw new NotSupportedException();
        }
        public GridResult<T> GetListPaginadoById(Guid Id)
        {
            // Not supported for contacts; any call throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
