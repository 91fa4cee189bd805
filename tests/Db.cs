using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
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

        /// <summary>Inserts one row, as a host's data would already be there; columns and values in pairs.</summary>
        public static void Insert(string table, params object[] columnsAndValues)
        {
            var columns = new List<string>();
            var parameters = new List<object>();
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                columns.Add((string)columnsAndValues[i]);
                parameters.Add("@" + columnsAndValues[i]);
                parameters.Add(columnsAndValues[i + 1]);
            }
            Run($"INSERT INTO {table} ({string.Join(", ", columns)}) VALUES (@{string.Join(", @", columns)})", parameters.ToArray());
        }

        /// <summary>One column of a list, as text.</summary>
        public static string[] Values(DataTable table, string column)
        {
            return table.Rows.Cast<DataRow>().Select(row => Convert.ToString(row[column])).ToArray();
        }
    }
}
