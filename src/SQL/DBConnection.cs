/*
 * Wraps a MySQL connection that is opened lazily. IsConnect builds a connection string from the
 * stored fields with port 3306 and opens it on first use, then reports true for as long as
 * Connection stays set. In the constructor, an empty username or password falls back to a built-in
 * default.
 */
using System;
using MySql.Data.MySqlClient;
using MiteRix.Logging;

namespace MiteRix.SQL
{
    public class DBConnection
    {
        public string url = string.Empty;
        public string databasename = string.Empty;
        public string username = string.Empty;
        public string password = string.Empty;


        public DBConnection(string url, string databasename, string username = "", string password = "")
        {
            this.url = url;
            this.databasename = databasename;
            this.username = username;
            this.password = password;

            if(username == "")
            {
                this.username = "dbuser";
            }

            if(password == "")
            {
                this.password = "DB_PASSWORD";
            }
        }

        public bool IsConnect()
        {
            // A failed open resets Connection to null, so the next call retries; once Connection
            // is set it counts as connected without its state being checked.
            if (Connection == null)
            {
                if (String.IsNullOrEmpty(databasename))
                    return false;
                string connstring = "server = " + url + "; user = " + username + "; database = " + databasename + "; port = 3306; password = " + password;
                Connection = new MySqlConnection(connstring);
                try
                {
                    Connection.Open();
                }
                catch (Exception ex)
                {
                    Log.Networking("SQL CONNECTION ERROR:    server = " + url + "; user = " + username + "; database = " + databasename + "; port = 3306\n " + ex.Message);
                    Connection = null;
                    return false;
                }
            }

            return true;
        }

        public MySqlConnection Connection { get; set; }
        /// <summary>
        /// Requires a prior successful IsConnect; with Connection null this throws
        /// NullReferenceException.
        /// </summary>
        public void Close()
        {
            Connection.Close();
        }
    }
}
