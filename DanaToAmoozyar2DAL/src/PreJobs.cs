/*
 * Holds SQL Server login details set at runtime and runs setup tasks against master: finding the
 * server's data directory, attaching a school database from template files, checking whether a
 * database exists, and dropping the school database. GeneralDAL.UpdateConnection reads ServerName,
 * Username and Password from here. Each task except FindDataBasesPath sets GeneralDAL.UseMasterDB
 * for its command and clears it afterwards. Because that flag is shared static state, other DAL
 * calls made meanwhile also go to master.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using PajooheshConvert;

namespace DanaToAmoozyar2DAL
{
    public static class PreJobs
    {
        private static string ssServerName;
        private static string ssUserName;
        private static string ssPassword;
        private static string ssDestinationDB;

        public static string ServerName
        {
            get { return ssServerName; }
            set { ssServerName = value; }
        }
        public static string Username
        {
            get { return ssUserName; }
            set { ssUserName = value; }
        }
        public static string Password
        {
            get { return ssPassword; }
            set { ssPassword = value; }
        }
        public static string DestinationDB
        {
            get { return ssDestinationDB; }
            set { ssDestinationDB = value; }
        }

        //Methods
        public static string FindDataBasesPath()
        {
            // Cuts master's primary file path at "master.mdf", so for example C:\Data\master.mdf
            // gives C:\Data\ with a trailing backslash. The three-part name lets the query run
            // from either database.
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"declare @Path nvarchar(256) " +
                               @" SET @Path = (SELECT SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1)" +
                               @" FROM master.sys.master_files WHERE database_id = 1 AND file_id = 1) select @Path";
            return GeneralDAL.ExecuteCommand(cmd, ExecutionType.Scalar).ToString();
        }

        public static bool CreateDataBase(string startupPath)
        {
            // Set before FindDataBasesPath, so its query also runs on master.
            GeneralDAL.UseMasterDB = true;
            try
            {
                string path = FindDataBasesPath();

                // Copies the two template files into the data directory as Dana_<first school
                // code>.mdf and _log.ldf, overwriting any existing files with those names.
                File.Copy(startupPath + "\\Req Files\\Initiate DB", path + "Dana_"+
                    Global.SchoolCodes[0].ToString() + ".mdf", true);

                File.Copy(startupPath + "\\Req Files\\Initiate DB2", path + "Dana_" +
                    Global.SchoolCodes[0].ToString() + "_log.ldf", true);

                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.Text;
                // Attaches the copied files as database Dana_<code>. If the current login then
                // owns it, the owner is changed to sa. This runs on the master path of
                // NonQueryExecute, outside any transaction.
                cmd.CommandText = @"CREATE DATABASE [Dana_" + Global.SchoolCodes[0].ToString() + @"] ON " +
                                   @"( FILENAME = '" + path + @"Dana_" + Global.SchoolCodes[0].ToString() + @".mdf')," +
                                   @"( FILENAME = '" + path + @"Dana_" + Global.SchoolCodes[0].ToString() + @"_log.ldf')" +
                                   @"FOR ATTACH " +
                                   @"if exists (select name from master.sys.databases sd where name = N'Dana_" + Global.SchoolCodes[0].ToString() + @"' and SUSER_SNAME(sd.owner_sid) = SUSER_SNAME() ) " +
                                   @"EXEC [Dana_" + Global.SchoolCodes[0].ToString() + @"].dbo.sp_changedbowner @loginame=N'sa', @map=false";
                GeneralDAL.ExecuteCommand(cmd, ExecutionType.NonQuery);
            }
            finally
            {
                // Also after a failure, so later commands go to the school database again.
                GeneralDAL.UseMasterDB = false;
            }

            // Any failure surfaces as an exception after the finally block, so a returned value is
            // always true.
            return true;
        }

        public static bool ExistDB(string sDatabaseName)
        {
            GeneralDAL.UseMasterDB = true;
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "declare @Count int set @count = 0 set @count = (select count(name) from master.sys.databases where name = @DatabaseName) select @count";
            // A null name becomes empty. Because the parameter is NVarChar, its value passes
            // through CorrectChars before the comparison.
            cmd.Parameters.Add("@DatabaseName", SqlDbType.NVarChar).Value = sDatabaseName ?? string.Empty;
            bool exists;
            try
            {
                // Converts the count: 0 gives false, any other number gives true.
                exists = Convert.ToBoolean(GeneralDAL.ExecuteCommand(cmd, ExecutionType.Scalar));
            }
            finally
            {
                GeneralDAL.UseMasterDB = false;
            }
            return exists;
        }

        public static bool DropDana()
        {
            GeneralDAL.UseMasterDB = true;
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            // Drops Dana_<first school code> only if it exists, so a missing database still
            // returns true.
            cmd.CommandText = "IF  EXISTS (SELECT name FROM master.sys.databases WHERE name = 'Dana_" + Global.SchoolCodes[0].ToString() +
                "')" + "DROP DATABASE [Dana_" + Global.SchoolCodes[0].ToString() + "]";
            try
            {
                GeneralDAL.ExecuteCommand(cmd, ExecutionType.NonQuery);
            }
            catch (Exception)
            {
                // Any exception is reported as false, and the flag is cleared on both paths.
                GeneralDAL.UseMasterDB = false;
                return false;
            }

            GeneralDAL.UseMasterDB = false;
            return true;
        }

    }
}
