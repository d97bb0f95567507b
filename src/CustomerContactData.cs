/*
 * Maps customer contact records between the domain type T and stored procedures in the Customer
 * schema of SQL Server. Each public method opens the inherited _conn inside a using block, so the
 * connection is disposed when the method returns or throws. It then builds a stored-procedure
 * SqlCommand and either checks the affected-row count (Add, Update, Delete) or reads rows into new
 * T instances created through Activator. Get and GetList resolve contact types through a separate
 * ContactTypeData object, while GetListPaginadoById fills only names from the result set. The list
 * methods pick a paged or an unpaged procedure depending on whether grid options are supplied.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Class for Manage CustomerContact Information
    /// </summary>
    public class CustomerContactData<T, CT> : BaseData<T, Guid>
        where T : CustomerContact<Guid>
        where CT : ContactType<Guid>
    {
        /// <summary>
        /// Separate data object that looks up a full contact type by its Guid while rows are being
        /// read. Get calls it once, and GetList calls it once per row.
        /// </summary>
        private ContactTypeData<CT> _ContactType = new ContactTypeData<CT>();
        /// <summary>
        /// Passes the company id straight to BaseData; any connection setup happens there.
        /// </summary>
        public CustomerContactData(Guid CompanyID) : base(CompanyID) { }
        /// <summary>
        /// Adding a CustomerContact to the database.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override T Add(T data)
        {
            // The using block disposes _conn on every exit path, including the exception thrown
            // below.
            using (_conn)
            {
                base.Open();

                // Index 0 must stay the id, because that entry is switched to InputOutput and read
                // back by position after execution.
                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@CustomerContactID",data.CustomerContactID),
                    new SqlParameter("@CustomerID",data.CustomerID.CustomerID),
                    new SqlParameter("@CustomerContactDecripcion",data.CustomerContactDecripcion),
                    new SqlParameter("@ContactTypeID",data.ContactType.ContactTypeID),
                    new SqlParameter("@CustomerContactAdress",data.CustomerContactAdress),
                    new SqlParameter("@CustomerContactNumber",data.CustomerContactNumber),
                    new SqlParameter("@CustomerContactPrincipal",data.CustomerContactPrincipal)
                };

                // InputOutput sends the caller's id and lets the procedure overwrite it with the
                // id it stored.
                parameters[0].Direction = ParameterDirection.InputOutput;

                SqlCommand commander = new SqlCommand("Customer.prcCustomerContact_ADD", _conn);
                commander.CommandType = CommandType.StoredProcedure;
                commander.Parameters.AddRange(parameters);

                // T has no new() constraint, so this depends on T having a public parameterless
                // constructor; without one, Activator throws at run time.
                T newCustomerContact = Activator.CreateInstance<T>();

                int result = commander.ExecuteNonQuery();

                // ExecuteNonQuery returns the affected-row count, or -1 when the procedure runs
                // with NOCOUNT on. Both 0 and -1 take the throw branch.
                if (result < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                else
                {
                    // Only the id is copied into the returned object and every other property
                    // keeps its default. A caller that needs the full record must keep its input
                    // or call Get. A DBNull output turns into an empty string here, which
                    // Guid.Parse rejects with a FormatException.
                    newCustomerContact.CustomerContactID = Guid.Parse(commander.Parameters[0].Value.ToString());
                }

                return newCustomerContact;

            }
        }

        /// <summary>
        /// Deleting a CustomerContact to the database.
        /// </summary>
        /// <param name="data"></param>
        public override void Delete(T data)
        {
            using (_conn)
            {
                base.Open();

                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@CustomerContactID",data.CustomerContactID)
                };

                // Only the id is sent; the other properties of data play no part in the delete.
                SqlCommand commander = new SqlCommand("Customer.prcCustomerContact_DEL", _conn);
                commander.CommandType = CommandType.StoredProcedure;
                commander.Parameters.AddRange(parameters);

                int result = commander.ExecuteNonQuery();

                // Same row-count rule as Add: an id that matches nothing, or a procedure with
                // NOCOUNT on, raises the exception.
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }

        }

        /// <summary>
        /// Updating a CustomerContact to the database.
        /// </summary>
        /// <param name="data"></param>
        public override void Update(T data)
        {
            using (_conn)
            {
                base.Open();

                // Same seven parameters as Add, but all of them are input-only. The id selects the
                // row to change and nothing is read back.
                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@CustomerContactID",data.CustomerContactID),
                    new SqlParameter("@CustomerID",data.CustomerID.CustomerID),
                    new SqlParameter("@CustomerContactDecripcion",data.CustomerContactDecripcion),
                    new SqlParameter("@ContactTypeID",data.ContactType.ContactTypeID),
                    new SqlParameter("@CustomerContactAdress",data.CustomerContactAdress),
                    new SqlParameter("@CustomerContactNumber",data.CustomerContactNumber),
                    new SqlParameter("@CustomerContactPrincipal",data.CustomerContactPrincipal)
                };

                SqlCommand commander = new SqlCommand("Customer.prcCustomerContact_UPD", _conn);
                commander.CommandType = CommandType.StoredProcedure;
                commander.Parameters.AddRange(parameters);

                int result = commander.ExecuteNonQuery();

                // Zero or -1 affected rows raise the same exception as Add.
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");


            }
        }
        /// <summary>
        /// Get CustomerContact Information from database.
        /// </summary>
        /// <param name="identifer">identifer for identify the CustomerContact to show.</param>
        /// <returns></returns>
        public override T Get(Guid identifer)
        {
            SqlParameter pIdentifer = new SqlParameter("@CustomerContactID", identifer);
            SqlDataReader reader = null;

            // Created before querying, so an id with no match returns this default-constructed
            // object instead of null.
            T customerContact = Activator.CreateInstance<T>();

            using (_conn)
            {
                this.Open();
                SqlCommand commander = new SqlCommand("Customer.prcGetCustomerContact", _conn);
                commander.CommandType = CommandType.StoredProcedure;
                commander.Parameters.Add(pIdentifer);

                reader = commander.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // The return inside the loop means only the first row is used, even if the
                        // procedure yields several.
                        while (reader.Read())
                        {
                            // Columns are read by position: 0 is the id, 2 the description, 3 the
                            // contact type id, 4 the address, 5 the number and 6 the principal
                            // flag. Column 1 is skipped, so CustomerID stays unset. The Value of a
                            // SqlGuid, SqlString or SqlBoolean throws SqlNullValueException when
                            // the column is NULL.
                            customerContact.CustomerContactID = reader.GetSqlGuid(0).Value;
                            customerContact.CustomerContactDecripcion = reader.GetSqlString(2).Value;
                            // Nested lookup through the contact-type data object, made while this
                            // reader is still open.
                            customerContact.ContactType = _ContactType.Get(reader.GetSqlGuid(3).Value);
                            customerContact.CustomerContactAdress = reader.GetSqlString(4).Value;
                            customerContact.CustomerContactNumber = reader.GetSqlString(5).Value;
                            customerContact.CustomerContactPrincipal = reader.GetSqlBoolean(6).Value;

                            return customerContact;
                        }
                    }
                }
            }
            // Reached only when the procedure returned no row.
            return customerContact;
        }
        /// <summary>
        /// Get all CustomerContact Information from database.
        /// </summary>
        /// <param name="gridOptions"></param>
        /// <returns></returns>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int rows = 0;

            List<T> listCustomerContact = new List<T>();

            // With grid options the paged procedure runs with the parameters AddFilter adds.
            // Without them the list procedure runs with no parameters at all.
            string script = (gridOptions != null) ? "Customer.prcGetCustomerContactPaginado" : "Customer.prcGetCustomerContactList";

            using (_conn)
            {
                Open();
                SqlCommand commander = new SqlCommand(script, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    // The command AddFilter returns is discarded here, so only the changes it
                    // makes to commander itself take effect.
                    AddFilter(gridOptions, commander);
                }

                SqlDataReader reader = commander.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // A fresh T for each row, so the entries in the list share no state.
                            T customerContact = Activator.CreateInstance<T>();
                            customerContact.CustomerContactID = reader.GetSqlGuid(reader.GetOrdinal("CustomerContactID")).Value;
                            customerContact.CustomerContactDecripcion = reader.GetSqlString(reader.GetOrdinal("CustomerContactDecripcion")).Value;
                            // The column named ContactTypeName is read as a Guid and passed to the
                            // contact-type lookup, so each row costs one extra query.
                            customerContact.ContactType  = _ContactType.Get(reader.GetSqlGuid(reader.GetOrdinal("ContactTypeName")).Value);
                            // Each lookup is followed by CreateConnection on the contact-type
                            // object, so every Get after the first comes after a CreateConnection
                            // call.
                            _ContactType.CreateConnection();
                            customerContact.CustomerContactAdress = reader.GetSqlString(reader.GetOrdinal("CustomerContactAdress")).Value;
                            customerContact.CustomerContactNumber = reader.GetSqlString(reader.GetOrdinal("CustomerContactNumber")).Value;
                            customerContact.CustomerContactPrincipal = reader.GetSqlBoolean(reader.GetOrdinal("CustomerContactPrincipal")).Value;
                            if (gridOptions != null)
                            {
                                // Every row carries the Rows column, and the last row read sets
                                // Total. Without grid options Total stays 0 even when Data has
                                // items; for example, three contacts give Data.Count 3 and Total
                                // 0.
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            listCustomerContact.Add(customerContact);
                        }
                    }
                }

            }
            // An empty result gives an empty list, never null, with Total 0.
            return new GridResult<T>()
            {
                Data = listCustomerContact,
                Total = rows
            };
        }

        /// <summary>
        /// Get all CustomerContact by Customer Id Information from database.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="gridOptions"></param>
        /// <returns></returns>
        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            int rows = 0;

            List<T> listCustomerContact = new List<T>();

            // The customer id filter is sent to both the paged and the unpaged procedure.
            SqlParameter[] parameters = new SqlParameter[1] {
                new SqlParameter("@CustomerId",id)
            };
            string script = (gridOptions != null) ? "Customer.prcGetCustomerContactPaginado" : "Customer.prcGetCustomerContactList";

            using (_conn)
            {
                Open();
                SqlCommand commander = new SqlCommand(script, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    AddFilter(gridOptions, commander);
                }
                // Added after AddFilter, so the filter parameters and @CustomerId end up on the
                // same command.
                commander.Parameters.AddRange(parameters);
                SqlDataReader reader = commander.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // Replaces the list created above; when there are no rows, the empty list
                        // from the start is returned.
                        listCustomerContact = new List<T>();
                        while (reader.Read())
                        {

                            T contact = Activator.CreateInstance<T>();
                            // Unlike GetList, no per-row lookup is made. The contact type and the
                            // customer are built only from their name columns, so their ids and
                            // other fields stay at their defaults.
                            ContactType<Guid> contactType = new ContactType<Guid>();
                            Galsavel.Sinapsis.Core.Domain.Customer.Customer<Guid> customer = new Core.Domain.Customer.Customer<Guid>();
                            contact.CustomerContactID = reader.GetSqlGuid(reader.GetOrdinal("CustomerContactID")).Value;
                            contact.CustomerContactDecripcion = reader.GetSqlString(reader.GetOrdinal("CustomerContactDecripcion")).Value;
                            contactType.ContactTypeName = reader.GetSqlString(reader.GetOrdinal("ContactTypeName")).Value;
                            contact.ContactType = contactType;
                            contact.CustomerContactAdress = reader.GetSqlString(reader.GetOrdinal("CustomerContactAdress")).Value;
                            contact.CustomerContactNumber = reader.GetSqlString(reader.GetOrdinal("CustomerContactNumber")).Value;
                            contact.CustomerContactPrincipal = reader.GetSqlBoolean(reader.GetOrdinal("CustomerContactPrincipal")).Value;
                            customer.CustomerName = reader.GetSqlString(reader.GetOrdinal("CustomerName")).Value;
                            contact.CustomerID = customer;
                            if (gridOptions != null)
                            {
                                // As in GetList, Total ends as the Rows value of the last row, or
                                // 0 without grid options.
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            listCustomerContact.Add(contact);
                        }
                    }
                }

            }
            return new GridResult<T>()
            {
                Data = listCustomerContact,
                Total = rows
            };
        }
    }
}
