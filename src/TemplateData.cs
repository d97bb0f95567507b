/*
 * Loads notification templates from SQL Server, either by their Guid through Get or by the text
 * form of a NotificationTemplate value through GetTemplate. Both methods call a stored procedure,
 * map the first row's first three columns into a T, and return null when no row comes back.
 */
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Core.Notification;
using Galsavel.Sinapsis.Core.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SqlServer
{
    public class TemplateData<T> :
       BaseData<T, Guid> where T : Template, new()
    {
        /// <summary>
        /// constructor with company id
        /// </summary>
        /// <param name="companyId">id de la compañía actual</param>
        public TemplateData(Guid CompanyID) : base(CompanyID) { }

        /// <summary>
        /// Columns are read by position, with 0 as the ID, 1 as the name and 2 as the body, so the
        /// procedure's column order must match; only the first row is used.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter parameter = new SqlParameter("@IdTemplate", identifer);
            SqlDataReader reader = null;

            T template = new T();

            using (_conn)
            {
                Open();
                var command = new SqlCommand("Notifications.prcGetTemplate", _conn);
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.Add(parameter);

                reader = command.ExecuteReader();
                using (reader)
                {

                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // A NULL in any of the three columns makes these typed getters throw.
                            template.IdTemplate = reader.GetGuid(0);
                            template.Name = reader.GetString(1);
                            template.Body = reader.GetString(2);
                            return template;
                        }
                    }
                }
            }
            return null;
        }

        public T GetTemplate(NotificationTemplate NotificationTemplate)
        {
            SqlParameter parameter = new SqlParameter("@Value", NotificationTemplate.ToString());
            SqlDataReader reader = null;

            T template = new T();

            using (_conn)
            {
                Open();
                var command = new SqlCommand("Notifications.prcGetTemplateByValue", _conn);
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.Add(parameter);

                reader = command.ExecuteReader();
                using (reader)
                {

                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Same positional mapping as Get, so the two procedures must return
                            // their columns in the same order.
                            template.IdTemplate = reader.GetGuid(0);
                            template.Name = reader.GetString(1);
                            template.Body = reader.GetString(2);
                            return template;
                        }
                    }
                }
            }
            return null;
        }

    }
}
