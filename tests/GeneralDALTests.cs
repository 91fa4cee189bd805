/*
 * Exercises GeneralDAL and PreJobs on the live server through the static settings Db sets. Several
 * tests change shared static state (UseMasterDB, IsFirstTime, server, school code) and restore it
 * in finally blocks. This works only because Db's assembly attribute turns off test
 * parallelization. PreJobsTests create and drop a separate school database, leaving the one the
 * other tests use in place.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using DanaToAmoozyar2DAL;
using Xunit;

namespace Tests
{
    public class GeneralDALTests
    {
        public GeneralDALTests() { Db.Ready(); }

        [Fact]
        public void TableWithTheColumnTypesThatGeneralDALMaps()
        {
            // Each column is cast to one SQL type so the test can check which .NET type GeneralDAL
            // gives each DataTable column. The NULL int keeps an Int32 column and comes back as
            // DBNull.Value.
            DataTable table = GeneralDAL.ExecuteCommand(Db.Command("SELECT 1 AS i, 2::smallint AS s, 3::bigint AS l, true AS b, " +
                "2.5::float8 AS f, 'x'::text AS t, timestamp '2020-01-02 03:04:05' AS d, NULL::int AS n, 'd5f0c1a2-0b3c-4d5e-8f70-112233445566'::uuid AS g"));
            Assert.Equal(new[] { typeof(int), typeof(short), typeof(long), typeof(bool), typeof(double), typeof(string), typeof(DateTime), typeof(int), typeof(Guid) },
                new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }.Select(i => table.Columns[i].DataType));
            Assert.Equal(new object[] { 1, (short)2, 3L, true, 2.5, "x", new DateTime(2020, 1, 2, 3, 4, 5), DBNull.Value,
                new Guid("d5f0c1a2-0b3c-4d5e-8f70-112233445566") }, table.Rows[0].ItemArray);
        }

        [Fact]
        public void NVarCharIsCorrectedOnTheWayInAndBack()
        {
            // The server compares the parameter it received with text built from character codes,
            // showing the value was rewritten before sending. The returned column and the
            // parameter's own Value both hold the restored form without the leading space, so
            // ExecuteCommand changes the caller's parameter.
            var cmd = new SqlCommand("SELECT @t AS t, @t = 'a' || chr(1970) || chr(1741) || chr(1740) AS stored");
            cmd.Parameters.Add("@t", SqlDbType.NVarChar, 50).Value = " a \u064A";
            DataTable table = GeneralDAL.ExecuteCommand(cmd);
            Assert.Equal("a \u06CC", table.Rows[0]["t"]);
            Assert.Equal(true, table.Rows[0]["stored"]);
            Assert.Equal("a \u06CC", cmd.Parameters["@t"].Value);
        }

        [Fact]
        public void ScalarAndNonQueryOnTheSchoolDatabaseAndOnMaster()
        {
            Assert.Equal("Dana_" + Db.SchoolCode, Db.Scalar("SELECT current_database()"));
            // NonQuery returns rows affected: the two inserted rows give 2 and CREATE adds
            // nothing. ON COMMIT DROP removes the table at commit.
            Assert.Equal(2, GeneralDAL.ExecuteCommand(Db.Command("CREATE TEMP TABLE probe(a text) ON COMMIT DROP; " +
                "INSERT INTO probe VALUES (@a), (@a)", "@a", "x"), ExecutionType.NonQuery));
            // UseMasterDB is static and sends every later command to the server's default
            // database, so finally resets it whatever happens.
            GeneralDAL.UseMasterDB = true;
            try
            {
                Assert.Equal("postgres", Db.Scalar("SELECT current_database()"));
                // Only the one-row INSERT counts, so the result is 1.
                Assert.Equal(1, GeneralDAL.ExecuteCommand(Db.Command("CREATE TEMP TABLE probe(a int); " +
                    "INSERT INTO probe VALUES (1); DROP TABLE probe"), ExecutionType.NonQuery));
            }
            finally { GeneralDAL.UseMasterDB = false; }
        }

        [Fact]
        public void AnSqlErrorReachesTheCaller()
        {
            var ex = Assert.Throws<SqlException>(() => GeneralDAL.ExecuteCommand(Db.Command("SELECT * FROM no_such_table")));
            Assert.Contains("no_such_table", ex.Message);
            // The failed command does not stop later commands from working.
            Assert.Equal(1, Db.Scalar("SELECT 1"));
        }

        [Fact]
        public void IsFirstTimeWithAServerThatDoesNotAnswer()
        {
            // Port 1 with a one-second timeout gives a server that does not answer.
            Db.Connect(Db.SchoolCode, "localhost,1;Connect Timeout=1");
            GeneralDAL.IsFirstTime = true;
            try
            {
                // With IsFirstTime set, the failed Scalar returns true instead of throwing and
                // leaves the error text in Exeption.
                Assert.Equal(true, Db.Scalar("SELECT 1"));
                Assert.NotEmpty(GeneralDAL.Exeption);
            }
            finally
            {
                GeneralDAL.IsFirstTime = false;
                Db.Connect(Db.SchoolCode);
            }
        }

        [Fact]
        public void UpdateConnectionStringReachesTheLocalDefaultInstance()
        {
            // UpdateConnectionSTring builds its own connection to the local default instance and
            // still reaches the school database.
            GeneralDAL.UpdateConnectionSTring();
            try { Assert.Equal("Dana_" + Db.SchoolCode, Db.Scalar("SELECT current_database()")); }
            finally { Db.Connect(Db.SchoolCode); }
        }

        [Fact]
        public void DanaToAmoozyarConnOpensTheConfiguredConnection()
        {
            using (SqlConnection connection = GeneralDAL.DanaToAmoozyarConn())
            {
                connection.Open();
                // This connection opens on master, not on the school database.
                Assert.Equal("master", connection.Database);
            }
        }
    }

    public class PreJobsTests
    {
        [Fact]
        public void FindDataBasesPath()
        {
            Db.Ready();
            string path = PreJobs.FindDataBasesPath();
            Assert.EndsWith("/", path);
            Assert.True(Directory.Exists(path));
        }

        [Fact]
        public void CreateThenDropADatabase()
        {
            // Code 9102 keeps this create and drop away from the 9101 database the other tests
            // use. The first DropDana clears anything a previous run left.
            Db.Connect(Db.SchoolCode + 1);
            try
            {
                PreJobs.DropDana();
                Assert.False(PreJobs.ExistDB("Dana_9102"));
                Assert.True(PreJobs.CreateDataBase(AppDomain.CurrentDomain.BaseDirectory));
                Assert.True(PreJobs.ExistDB("Dana_9102"));
                Assert.Equal("Dana_9102", Db.Scalar("SELECT current_database()"));
                Assert.True(PreJobs.DropDana());
                Assert.False(PreJobs.ExistDB("Dana_9102"));
                // Dropping a database that is already gone still returns true.
                Assert.True(PreJobs.DropDana());
                // Once the school database is gone, the school connection fails.
                Assert.Throws<SqlException>(() => Db.Scalar("SELECT 1"));
            }
            finally { Db.Connect(Db.SchoolCode); }
        }

        [Fact]
        public void AFailedMasterJobLeavesTheSchoolConnection()
        {
            Db.Ready();
            // A missing script folder throws an IOException, and UseMasterDB is off again
            // afterwards. The same holds when ExistDB cannot reach the server.
            Assert.ThrowsAny<IOException>(() => PreJobs.CreateDataBase("/no/such/folder"));
            Assert.False(GeneralDAL.UseMasterDB);
            Db.Connect(Db.SchoolCode, "localhost,1;Connect Timeout=1");
            try { Assert.Throws<SqlException>(() => PreJobs.ExistDB("Dana_" + Db.SchoolCode)); }
            finally { Db.Connect(Db.SchoolCode); }
            Assert.False(GeneralDAL.UseMasterDB);
        }
    }
}
