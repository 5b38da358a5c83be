/*
 * Opens MySQL connections from the POSMySQL connection string in the application config, and runs
 * SQL text on a caller's open connection, either filling a table or returning a row count.
 */
using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        public MySqlConnection EstablishConnection()
        {
            // The caller owns the open connection that is returned and must close it.
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POSMySQL"].ConnectionString);
            conn.Open();
            return conn;
        }

        public DataTable List(string sqlCmd, MySqlConnection conn)
        {
            DataTable dt = new DataTable();
            // A connection that is already open stays open after Fill.
            new MySqlDataAdapter(sqlCmd, conn).Fill(dt);
            return dt;
        }

        public int sqlExecute(string sqlCmd, MySqlConnection conn)
        {
            return new MySqlCommand(sqlCmd, conn).ExecuteNonQuery();
        }
    }
}
