/*
 * Declares a class holding one SQL Server connection with no connection string.
 */
using System.Data.SqlClient;

namespace MiteRix.SQL
{
    public class Deleteme
    {
        SqlConnection con = new SqlConnection();
    }
}
