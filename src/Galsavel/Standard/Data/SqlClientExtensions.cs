// Several repositories call these extensions without importing this namespace, so the project
// imports it everywhere.
global using Galsavel.Standard.Data;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;

namespace Galsavel.Standard.Data
{
    /// <summary>
    /// Reads a column of the current row by its name as a plain value; a NULL gives the type's
    /// default (null for a string).
    /// </summary>
    public static class SqlClientExtensions
    {
        public static string GetSqlString(this SqlDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static Guid GetSqlGuid(this SqlDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            if (value == null)
                return Guid.Empty;
            return value is Guid guid ? guid : Guid.Parse(value.ToString());
        }

        public static int GetSqlInt32(this SqlDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static bool GetSqlBoolean(this SqlDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public static decimal GetSqlDecimal(this SqlDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            return value == null ? 0m : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        public static decimal GetSqlMoney(this SqlDataReader reader, string column)
        {
            return reader.GetSqlDecimal(column);
        }

        public static DateTime GetSqlDateTime(this SqlDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            return value == null ? default(DateTime) : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turns a variable's list of values, kept as JSON (an array of values or of objects), into
        /// its values separated by commas, in their order. Null stays null and text that is not
        /// JSON comes back as it is.
        /// </summary>
        public static string GetValueFromOwnJson(this string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return json;
            JToken token;
            try
            {
                token = JToken.Parse(json);
            }
            catch (JsonReaderException)
            {
                return json;
            }
            var values = token is JContainer container
                ? container.Descendants().OfType<JValue>()
                : new[] { (JValue)token };
            return string.Join(",", values.Select(v => Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
        }

        private static object GetValue(SqlDataReader reader, string column)
        {
            int ordinal = reader.GetOrdinal(column);
            return reader.IsDBNull(ordinal) ? null : reader.GetValue(ordinal);
        }
    }
}
