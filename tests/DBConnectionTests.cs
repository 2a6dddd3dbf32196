/*
 * Needs a MySQL server on localhost with a programtest database. Checks that a connection opens
 * with default credentials, and that bad credentials or no database report false without throwing.
 */
using MiteRix.SQL;
using MySql.Data.MySqlClient;
using Xunit;

namespace MiteRix.Tests
{
    public class DBConnectionTests
    {
        [Fact]
        public void ConnectsWithDefaultsAndRunsQuery()
        {
            var db = new DBConnection("localhost", "programtest");

            Assert.True(db.IsConnect());
            Assert.Equal(1L, System.Convert.ToInt64(new MySqlCommand("SELECT 1", db.Connection).ExecuteScalar()));
            db.Close();
        }

        [Fact]
        public void WrongPasswordOrNoDatabaseFails()
        {
            var db = new DBConnection("localhost", "programtest", "dbuser", "wrong");

            Assert.False(db.IsConnect());
            // Called twice, to show that a failed attempt keeps reporting false.
            Assert.False(db.IsConnect());
            Assert.False(new DBConnection("localhost", "").IsConnect());
        }
    }
}
