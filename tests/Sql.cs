using System;
using System.Configuration;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.Tests
{
    /// <summary>
    /// Runs statements straight on the stand-in, for rows the library has no procedure to write or read.
    /// </summary>
    static class Sql
    {
        /// <summary>Runs text with the values bound in order as @p0, @p1, … (null as DBNull).</summary>
        public static void Exec(string text, params object[] values) => Run(text, values, cmd => cmd.ExecuteNonQuery());

        /// <summary>Runs text like Exec and returns the first column of its first row.</summary>
        public static object Scalar(string text, params object[] values) => Run(text, values, cmd => cmd.ExecuteScalar());

        static object Run(string text, object[] values, Func<SqlCommand, object> execute)
        {
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
            {
                conn.Open();
                var cmd = new SqlCommand(text, conn);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                return execute(cmd);
            }
        }
    }
}
