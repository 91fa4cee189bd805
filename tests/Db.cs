using System;
using System.Data;
using System.Data.SqlClient;
using DanaToAmoozyar2DAL;
using PajooheshConvert;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Points the DAL at the SQL Server stand-in as a host does, and gives the tests a new school
    /// database, made by PreJobs from Req Files.
    /// </summary>
    public static class Db
    {
        public const int SchoolCode = 9101;

        static Db()
        {
            Connect(SchoolCode);
            PreJobs.DropDana();
            PreJobs.CreateDataBase(AppDomain.CurrentDomain.BaseDirectory);
        }

        public static void Ready() { }

        public static void Connect(int schoolCode, string server = "localhost")
        {
            PreJobs.ServerName = server;
            PreJobs.Username = "sa";
            PreJobs.Password = "secret";
            Global.SchoolCodes = new[] { schoolCode };
            GeneralDAL.UpdateConnection();
        }

        /// <summary>Parameterised text, the parameters given as name, value pairs.</summary>
        public static SqlCommand Command(string sql, params object[] parameters)
        {
            var cmd = new SqlCommand(sql);
            for (int i = 0; i < parameters.Length; i += 2)
                cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
            return cmd;
        }

        public static object Scalar(string sql, params object[] parameters)
        {
            Ready();
            return GeneralDAL.ExecuteCommand(Command(sql, parameters), ExecutionType.Scalar);
        }

        public static void Run(string sql, params object[] parameters)
        {
            Ready();
            GeneralDAL.ExecuteCommand(Command(sql, parameters), ExecutionType.NonQuery);
        }
    }
}
