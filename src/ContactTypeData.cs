using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Reads contact types through the IFF stored procedures on the SinapsisCnx connection. The
    /// contact repositories (supplier, customer and company contacts) load a contact's type
    /// with it.
    /// </summary>
    public class ContactTypeData<T> : BaseData<T, Guid>
        where T : ContactType<Guid>
    {
        public ContactTypeData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }

        /// <summary>
        /// Returns the contact type of the ID, or an empty instance with a default ID when no
        /// row matches. _conn is disposed at the end; Open gives it back its string on the next
        /// call.
        /// </summary>
        public override T Get(Guid identifer)
        {
            T contactType = Activator.CreateInstance<T>();

            using (_conn)
            {
                Open();
                var command = new SqlCommand("IFF.prcGetContactType", _conn) { CommandType = CommandType.StoredProcedure };
                command.Parameters.Add(new SqlParameter("@ContactTypeID", identifer));

                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        contactType.ContactTypeID = reader.GetSqlGuid(reader.GetOrdinal("ContactTypeID")).Value;
                        contactType.ContactTypeName = reader.GetSqlString(reader.GetOrdinal("ContactTypeName")).Value;
                    }
                }
            }
            return contactType;
        }
    }
}
