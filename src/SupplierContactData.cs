/*
 * Maps supplier contact records between the domain type T and stored procedures in the Supplier
 * schema, over a connection built from the SBSSupplier connection string. Every public method
 * wraps the inherited _conn in a using block, so each call disposes it when it ends. Add, Update
 * and Delete run non-query procedures and treat fewer than one affected row as failure. The read
 * methods create T instances through Activator and fill them column by column. Get and GetList
 * resolve contact types through a separate ContactTypeData object; GetListPaginadoById builds
 * lightweight contact type and supplier objects from name columns instead.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Class for Manage SupplierContact Information
    /// </summary>
    public class SupplierContactData<T, CT> : BaseData<T, Guid>
        where T : SupplierContact<Guid>
        where CT : ContactType<Guid>
    {
        /// <summary>
        /// Contact-type data object used for per-row lookups by Guid in Get and GetList.
        /// </summary>
        private ContactTypeData<CT> _ContactType = new ContactTypeData<CT>();
        /// <summary>
        /// Reads the SBSSupplier entry from application configuration. If that entry is missing,
        /// the indexer returns null and reading ConnectionString throws NullReferenceException
        /// while the object is being constructed.
        /// </summary>
        public SupplierContactData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SBSSupplier"].ConnectionString)) { }
        /// <summary>
        /// Adding a SupplierContact to the database.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override T Add(T data)
        {
            // Disposing _conn at the end of this block also covers the exception path below.
            using (_conn)
            {
                base.Open();

                // The id must stay at index 0: that entry becomes InputOutput and is read back by
                // position after execution.
                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@SupplierContactID",data.SupplierContactID),
                    new SqlParameter("@SupplierID",data.SupplierID.SupplierID),
                    new SqlParameter("@SupplierContactDecripcion",data.SupplierContactDecripcion),
                    new SqlParameter("@ContactTypeID",data.ContactType.ContactTypeID),
                    new SqlParameter("@SupplierContactAdress",data.SupplierContactAdress),
                    new SqlParameter("@SupplierContactNumber",data.SupplierContactNumber),
                    new SqlParameter("@SupplierContactPrincipal",data.SupplierContactPrincipal)
                };

                // The caller's id goes in, and the procedure can replace it with the id it
                // actually stored.
                parameters[0].Direction = ParameterDirection.InputOutput;

                SqlCommand commander = new SqlCommand("Supplier.prcSupplierContact_ADD", _conn);
                commander.CommandType = CommandType.StoredProcedure;
                commander.Parameters.AddRange(parameters);

                // Needs a public parameterless constructor on T, because the class constraint has
                // no new(); Activator throws at run time if there is none.
                T newSupplierContact = Activator.CreateInstance<T>();

                int result = commander.ExecuteNonQuery();

                // ExecuteNonQuery gives the affected-row count, or -1 when NOCOUNT is on; either 0
                // or -1 leads to the exception.
                if (result < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                else
                {
                    // The returned object carries only the new id; description, type, address,
                    // number and principal flag stay at their defaults. A DBNull output becomes an
                    // empty string, and Guid.Parse throws FormatException on it.
                    newSupplierContact.SupplierContactID = Guid.Parse(commander.Parameters[0].Value.ToString());
                }

                return newSupplierContact;

            }
        }

        /// <summary>
        /// Deleting a SupplierContact to the database.
        /// </summary>
        /// <param name="data"></param>
        public override void Delete(T data)
        {
            using (_conn)
            {
                base.Open();

                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@SupplierContactID",data.SupplierContactID)
                };

                // Only SupplierContactID is sent; nothing else on data affects which row is
                // removed.
                SqlCommand commander = new SqlCommand("Supplier.prcSupplierContact_DEL", _conn);
                commander.CommandType = CommandType.StoredProcedure;
                commander.Parameters.AddRange(parameters);

                int result = commander.ExecuteNonQuery();

                // An id that matches no row, or -1 from a procedure with NOCOUNT on, raises this
                // exception.
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }

        }
        /// <summary>
        /// Updating a SupplierContact to the database.
        /// </summary>
        /// <param name="data"></param>
        public override void Update(T data)
        {
            using (_conn)
            {
                base.Open();

                // Same parameter set as Add, but all input-only: the id picks the row to change
                // and no value comes back.
                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@SupplierContactID",data.SupplierContactID),
                    new SqlParameter("@SupplierID",data.SupplierID.SupplierID),
                    new SqlParameter("@SupplierContactDecripcion",data.SupplierContactDecripcion),
                    new SqlParameter("@ContactTypeID",data.ContactType.ContactTypeID),
                    new SqlParameter("@SupplierContactAdress",data.SupplierContactAdress),
                    new SqlParameter("@SupplierContactNumber",data.SupplierContactNumber),
                    new SqlParameter("@SupplierContactPrincipal",data.SupplierContactPrincipal)
                };

                SqlCommand commander = new SqlCommand("Supplier.prcSupplierContact_UPD", _conn);
                commander.CommandType = CommandType.StoredProcedure;
                commander.Parameters.AddRange(parameters);

                int result = commander.ExecuteNonQuery();

                // Zero or -1 affected rows raise the same exception as Add.
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");


            }

        }
        /// <summary>
        /// Get SupplierContact Information from database.
        /// </summary>
        /// <param name="identifer">identifer for identify the SupplierContact to show.</param>
        /// <returns></returns>
        public override T Get(Guid identifer)
        {
            SqlParameter pIdentifer = new SqlParameter("@SupplierContactID", identifer); //Load Parameters of storeProcedure
            SqlDataReader reader = null;

            // Built before the query, so when no row matches, the caller gets this
            // default-constructed object rather than null.
            T supplierContact = Activator.CreateInstance<T>();

            using (_conn)
            {
                this.Open();
                SqlCommand commander = new SqlCommand("Supplier.prcGetSupplierContact", _conn); //Call StoreProcedure
                commander.CommandType = CommandType.StoredProcedure;
                commander.Parameters.Add(pIdentifer);

                reader = commander.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // Returning inside the loop means only the first row counts if the
                        // procedure returns more than one.
                        while (reader.Read())
                        {
                            // Supplier object that receives only its id from column 1; its name
                            // and other fields stay unset.
                            Galsavel.Sinapsis.Core.Domain.Supplier.Supplier<Guid> supplier = new Core.Domain.Supplier.Supplier<Guid>();
                            // Positional reads: 0 is the contact id, 1 the supplier id, 2 the
                            // description, 3 the contact type id, 4 the address, 5 the number and
                            // 6 the principal flag. A NULL in any of them makes Value throw
                            // SqlNullValueException.
                            supplierContact.SupplierContactID = reader.GetSqlGuid(0).Value;
                            supplier.SupplierID = reader.GetSqlGuid(1).Value;
                            supplierContact.SupplierID = supplier;
                            supplierContact.SupplierContactDecripcion = reader.GetSqlString(2).Value;
                            // Nested query through the contact-type data object while this reader
                            // is still open.
                            supplierContact.ContactType = _ContactType.Get(reader.GetSqlGuid(3).Value);
                            supplierContact.SupplierContactAdress = reader.GetSqlString(4).Value;
                            supplierContact.SupplierContactNumber = reader.GetSqlString(5).Value;
                            supplierContact.SupplierContactPrincipal = reader.GetSqlBoolean(6).Value;

                            return supplierContact;
                        }
                    }
                }
            }
            // Reached only when the procedure returned no rows.
            return supplierContact;
        }
        /// <summary>
        /// Get all SupplierContact Information from database.
        /// </summary>
        /// <param name="gridOptions"></param>
        /// <returns></returns>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int rows = 0;

            List<T> listSupplierContact = new List<T>();

            // Grid options select the paged procedure, filled by AddFilter. A null argument
            // selects the list procedure, which gets no parameters.
            string script = (gridOptions != null) ? "Supplier.prcGetSupplierContactPaginado" : "Supplier.prcGetSupplierContactList";

            using (_conn)
            {
                Open();
                SqlCommand commander = new SqlCommand(script, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    // Here the command AddFilter returns replaces commander, so whichever command
                    // it hands back is the one executed.
                    commander = AddFilter(gridOptions, commander);
                }

                SqlDataReader reader = commander.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // A new T for each row keeps list entries independent of one another.
                            T supplierContact = Activator.CreateInstance<T>();
                            supplierContact.SupplierContactID = reader.GetSqlGuid(reader.GetOrdinal("SupplierContactID")).Value;
                            supplierContact.SupplierContactDecripcion = reader.GetSqlString(reader.GetOrdinal("SupplierContactDecripcion")).Value;
                            // The column named ContactTypeName is read as a Guid and used for a
                            // contact-type lookup, one extra query per row.
                            supplierContact.ContactType = _ContactType.Get(reader.GetSqlGuid(reader.GetOrdinal("ContactTypeName")).Value);
                            // CreateConnection runs after every lookup, so each Get after the
                            // first comes after a CreateConnection call.
                            _ContactType.CreateConnection();
                            supplierContact.SupplierContactAdress = reader.GetSqlString(reader.GetOrdinal("SupplierContactAdress")).Value;
                            supplierContact.SupplierContactNumber = reader.GetSqlString(reader.GetOrdinal("SupplierContactNumber")).Value;
                            supplierContact.SupplierContactPrincipal = reader.GetSqlBoolean(reader.GetOrdinal("SupplierContactPrincipal")).Value;
                            if (gridOptions != null)
                            {
                                // Each row repeats the Rows value, and the last one read becomes
                                // Total. Without grid options Total stays 0, so a result of five
                                // contacts gives Data.Count 5 and Total 0.
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            listSupplierContact.Add(supplierContact);
                        }
                    }
                }

            }
            // With no rows the result holds an empty list, not null, and Total 0.
            return new GridResult<T>()
            {
                Data = listSupplierContact,
                Total = rows
            };
        }

        /// <summary>
        /// Lists the contacts of one supplier, paged when grid options are given. Each row gets a
        /// contact type and a supplier carrying only their names, and Total comes from the Rows
        /// column of the last row read.
        /// </summary>
        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            int rows = 0;

            List<T> listSupplierContact = new List<T>();

            // The supplier id filter is sent whichever procedure is chosen below.
            SqlParameter[] parameters = new SqlParameter[1] {
                new SqlParameter("@SupplierId",id)
            };
            string script = (gridOptions != null) ? "Supplier.prcGetSupplierContactPaginado" : "Supplier.prcGetSupplierContactList";

            using (_conn)
            {
                Open();
                SqlCommand commander = new SqlCommand(script, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    commander = AddFilter(gridOptions, commander);
                }
                // Appended after AddFilter's parameters, so both the filter values and @SupplierId
                // travel on the same command.
                commander.Parameters.AddRange(parameters);
                SqlDataReader reader = commander.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        // Swaps in a new empty list; with no rows, the list created at the top is
                        // returned instead, so the result is never null.
                        listSupplierContact = new List<T>();
                        while (reader.Read())
                        {

                            T contact = Activator.CreateInstance<T>();
                            // No lookup query per row here: the contact type gets only
                            // ContactTypeName and the supplier only SupplierName, so their ids
                            // remain unset.
                            ContactType<Guid> contactType = new ContactType<Guid>();
                            Galsavel.Sinapsis.Core.Domain.Supplier.Supplier<Guid> supplier = new Core.Domain.Supplier.Supplier<Guid>();
                            contact.SupplierContactID = reader.GetSqlGuid(reader.GetOrdinal("SupplierContactID")).Value;
                            contact.SupplierContactDecripcion = reader.GetSqlString(reader.GetOrdinal("SupplierContactDecripcion")).Value;
                            contactType.ContactTypeName = reader.GetSqlString(reader.GetOrdinal("ContactTypeName")).Value;
                            contact.ContactType = contactType;
                            contact.SupplierContactAdress = reader.GetSqlString(reader.GetOrdinal("SupplierContactAdress")).Value;
                            contact.SupplierContactNumber = reader.GetSqlString(reader.GetOrdinal("SupplierContactNumber")).Value;
                            contact.SupplierContactPrincipal = reader.GetSqlBoolean(reader.GetOrdinal("SupplierContactPrincipal")).Value;
                            supplier.SupplierName = reader.GetSqlString(reader.GetOrdinal("SupplierName")).Value;
                            contact.SupplierID = supplier;
                            if (gridOptions != null)
                            {
                                // Total ends as the Rows value of the last row, or 0 when no grid
                                // options were given.
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            listSupplierContact.Add(contact);
                        }
                    }
                }

            }
            return new GridResult<T>()
            {
                Data = listSupplierContact,
                Total = rows
            };
        }
    }
}
