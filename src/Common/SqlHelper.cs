/*
 * Runs parameterised SQL against the PostgreSQL database named by the Connection connection
 * string. Command builds an opened command, and each public method disposes both that command and
 * its connection when done.
 */
using System.Configuration;
using System.Data;
using Npgsql;

namespace EvreTix.Common
{
    /// <summary>
    /// Runs SQL on the shop's PostgreSQL database; the values are passed as @p0, @p1, ...
    /// </summary>
    public static class SqlHelper
    {
        private static NpgsqlCommand Command(string sql, object[] values)
        {
            NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["Connection"].ConnectionString);
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
            {
                // Names each value p plus its index, so values[0] binds to @p0, values[1] to @p1,
                // and so on.
                cmd.Parameters.AddWithValue("p" + i, values[i]);
            }
            conn.Open();
            return cmd;
        }

        public static DataTable ExecuteTable(string sql, params object[] values)
        {
            DataTable dt = new DataTable();
            using (NpgsqlCommand cmd = Command(sql, values))
            using (cmd.Connection)
            {
                // Fill leaves an already opened connection open, so the using on cmd.Connection is
                // what closes it.
                new NpgsqlDataAdapter(cmd).Fill(dt);
            }
            return dt;
        }

        public static int ExecuteNonQuery(string sql, params object[] values)
        {
            using (NpgsqlCommand cmd = Command(sql, values))
            using (cmd.Connection)
            {
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
