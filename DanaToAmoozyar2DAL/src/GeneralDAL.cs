/*
 * Runs SqlCommands against either a school database or master, chosen by the shared UseMasterDB
 * flag. The static constructor decrypts both connection strings from settings, with a built-in
 * fallback, and keeps them as templates. UpdateConnection and UpdateConnectionSTring then fill in
 * the templates with server, login and a school-specific database name. ExecuteCommand dispatches
 * by ExecutionType to a table, scalar or non-query runner. Each runner passes Unicode string
 * parameters through CorrectChars, opens a fresh connection, and converts the parameters back with
 * RecorrectChars once execution succeeds. LogErr appends failed commands to a text file under
 * LogPath.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using DanaToAmoozyar2DAL.Encryption;
using StringCorrection;
using PajooheshConvert;

namespace DanaToAmoozyar2DAL
{
    public static partial class GeneralDAL
    {
        /// <summary>
        /// Active school connection string, rebuilt from sDefaultConn by each call to
        /// UpdateConnection or UpdateConnectionSTring.
        /// </summary>
        private static string m_strConnectionString;
        /// <summary>
        /// Master connection string. If the settings branch fails early this can be null or still
        /// hold the raw setting, which is why the rewrites use ?. on its template.
        /// </summary>
        private static string m_strMasterCtr;
        /// <summary>
        /// Templates captured once in the constructor and never overwritten, so every rewrite
        /// starts again from the unreplaced placeholders.
        /// </summary>
        private static string sDefaultMsterConn;
        private static string sDefaultConn;
        private static string m_strErrorLogPath;
        /// <summary>
        /// Holds the message of the last connection-open failure swallowed by ScalarExecute while
        /// IsFirstTime is set.
        /// </summary>
        private static string sExeption = "";
        /// <summary>
        /// Read on every Connection access and also in NonQueryExecute, so flipping it affects the
        /// very next command. The flag is shared process-wide.
        /// </summary>
        private static bool bUseMaster = false;
        /// <summary>
        /// When true, ScalarExecute reports an open failure through Exeption and a true result
        /// instead of throwing.
        /// </summary>
        private static bool bIsFirstTime = false;

        static GeneralDAL()
        {
            // Runs before UpdateConnection below, which reads Global.SchoolCodes[0].
            Global.AppInitialize();
            try
            {
                DanaToAmoozyar2DAL.Properties.Settings setts = new DanaToAmoozyar2DAL.Properties.Settings();
                m_strConnectionString = setts.ConnectionSt;
                m_strMasterCtr = setts.MasterCn;

                // Each setting is DES-encrypted with its own fixed Base64 vector, the form that
                // StringEncryption.Encrypt returns.
                m_strMasterCtr = StringEncryption.Decrypt(m_strMasterCtr, "<private-key>", "11uQaTkFuxs=",
                    EncryptionAlgorithm.DES);
                m_strConnectionString = StringEncryption.Decrypt(m_strConnectionString, "<private-key>", "/scEX7z6plc=",
                    EncryptionAlgorithm.DES);
            }
            catch (Exception)
            {
                // Fallback for any failure in the settings branch. Only the school string is
                // replaced here; m_strMasterCtr keeps whatever it held.
                m_strConnectionString = "<encrypted-connection-string>";
                m_strConnectionString = StringEncryption.Decrypt(m_strConnectionString, "<private-key>", "/+m9/RBfMXxI=",
                    EncryptionAlgorithm.DES);
            }

            // Snapshots the decrypted strings before UpdateConnection overwrites
            // m_strConnectionString with substituted values.
            sDefaultConn = m_strConnectionString;
            sDefaultMsterConn = m_strMasterCtr;
            UpdateConnection();
            // Root of drive D. LogPath creates it on first use if it is missing.
            m_strErrorLogPath = "D:";            
        }

        public static string Exeption
        {
            get { return sExeption; }
            set { sExeption = value; }
        }

        public static bool UseMasterDB
        {
            get
            {
                return bUseMaster;
            }
            set
            {
                bUseMaster = value;
            }
        }

        public static bool IsFirstTime
        {
            get { return bIsFirstTime; }
            set { bIsFirstTime = value; }
        }

        private static string LogPath
        {
            get
            {
                // Checked on every read, so a missing directory is recreated before each log
                // write.
                if (!Directory.Exists(m_strErrorLogPath))
                    Directory.CreateDirectory(m_strErrorLogPath);
                return m_strErrorLogPath;
            }
        }

        private static string ConnectionString
        {
            get
            {
                // Resolved at call time, so the same command goes to master or to the school
                // database depending on the flag at that moment.
                return ((bUseMaster == false) ? m_strConnectionString : m_strMasterCtr);
            }
        }

        private static SqlConnection Connection
        {
            get
            {
                // A new connection on every access; the runners dispose it through using.
                return new SqlConnection(ConnectionString);
            }
        }
                
        #region "Table Execute"
        /// <summary>
        /// Builds columns from the reader's schema so string values can pass through
        /// RecorrectChars. SQL types missing from the switch take the type that the reader gives
        /// for the column.
        /// </summary>
        private static DataTable TableExecute(SqlCommand sqlCmd)
        {
            // Parameters are rewritten before execution and restored near the end of this method.
            CorrectSQLParameters(sqlCmd);
            // Counts columns while the schema is read. It then serves as the ordinal for
            // GetFieldType and as the column count in the row loop.
            int i = 0;
            using (SqlConnection Cn = Connection)
            {
                using (DataTable dtTable = new DataTable( ))
                {
                    sqlCmd.Connection = Cn;
                    Cn.Open();
                    SqlDataReader dataReader = sqlCmd.ExecuteReader();

                    // The schema table has one row per result column, in ordinal order, so row
                    // position matches reader ordinal i.
                    DataTable SchemaTable = dataReader.GetSchemaTable();
                    DataColumn dtColumn;
                    DataRow sqlRow;

                    foreach (DataRow schemaRow in SchemaTable.Rows)
                    {
                        dtColumn = new DataColumn();
                        dtColumn.ColumnName = schemaRow["ColumnName"].ToString();

                        // For example, a decimal column is not listed, so it takes the default
                        // branch and the reader reports System.Decimal. Real is listed and is
                        // stored as double, not the reader's Single.
                        switch ((SqlDbType)schemaRow["ProviderType"])
                        {
                            case SqlDbType.BigInt:
                                dtColumn.DataType = typeof(long);
                                break;
                            case SqlDbType.Bit:
                                dtColumn.DataType = typeof(bool);
                                break;
                            case SqlDbType.Char:
                                dtColumn.DataType = typeof(string);
                                break;
                            case SqlDbType.DateTime:
                                dtColumn.DataType = typeof(DateTime);
                                break;
                            case SqlDbType.Float:
                                dtColumn.DataType = typeof(double);
                                break;
                            case SqlDbType.Int:
                                dtColumn.DataType = typeof(int);
                                break;
                            case SqlDbType.NChar:
                                dtColumn.DataType = typeof(string);
                                break;
                            case SqlDbType.NText:
                                dtColumn.DataType = typeof(string);
                                break;
                            case SqlDbType.NVarChar:
                                dtColumn.DataType = typeof(string);
                                break;
                            case SqlDbType.Real:
                                dtColumn.DataType = typeof(double);
                                break;
                            case SqlDbType.SmallDateTime:
                                dtColumn.DataType = typeof(DateTime);
                                break;
                            case SqlDbType.SmallInt:
                                dtColumn.DataType = typeof(Int16);
                                break;
                            case SqlDbType.Text:
                                dtColumn.DataType = typeof(string);
                                break;
                            case SqlDbType.Timestamp:
                                dtColumn.DataType = typeof(byte[]);
                                break;
                            case SqlDbType.TinyInt:
                                dtColumn.DataType = typeof(byte);
                                break;
                            case SqlDbType.VarChar:
                                dtColumn.DataType = typeof(string);
                                break;
                            default:
                                dtColumn.DataType = dataReader.GetFieldType(i);
                                break;
                        }

                        dtTable.Columns.Add(dtColumn);
                        ++i;
                    }

                    // Copies every reader row. Non-null values in string-typed columns are read
                    // with GetString and passed through RecorrectChars; nulls are stored as DBNull
                    // explicitly.
                    while (dataReader.Read())
                    {
                        sqlRow = dtTable.NewRow();
                        for (int j = 0; j < i; ++j)
                        {
                            if (!dataReader.IsDBNull(j))
                            {
                                // Decided by the column type built above, so Char, VarChar, Text
                                // and the N types all get RecorrectChars.
                                if (dtTable.Columns[j].DataType == typeof(string))
                                    sqlRow[j] = StringCorrection.TextTools.RecorrectChars(dataReader.GetString(j));
                                else
                                    sqlRow[j] = dataReader[j];
                            }
                            else
                            {
                                sqlRow[j] = DBNull.Value;
                            }
                        }
                        dtTable.Rows.Add(sqlRow);
                    }

                    // Reached only when execution succeeds; if an exception escapes earlier, the
                    // command's parameters keep their CorrectChars values.
                    dataReader.Close();
                    Cn.Close();
                    ReCorrectSQLParameters(sqlCmd);
                    return dtTable;
                }
            }
        }
        #endregion

        #region "Scalar Execute"
        /// <summary>
        /// Returns the first column of the first row from a committed transaction. ExecuteScalar
        /// gives null when there are no rows, and DBNull when that column is null.
        /// </summary>
        private static object ScalarExecute(SqlCommand sqlCmd)
        {
            CorrectSQLParameters(sqlCmd);

            using (SqlConnection Cn = Connection)
            {
                // Outside first-time mode an open failure throws normally. In first-time mode the
                // message goes to Exeption and the boxed value true is returned without running
                // the command or restoring parameters.
                if (!bIsFirstTime)
                {
                    Cn.Open();
                }
                else
                {
                    try
                    {
                        Cn.Open();
                    }
                    catch (Exception ex)
                    {
                        sExeption = ex.Message;
                        return true;
                    }
                }

                // If ExecuteScalar throws, the transaction is disposed without Commit, which rolls
                // it back.
                using (SqlTransaction tran = Cn.BeginTransaction())
                {
                    sqlCmd.Connection = Cn;
                    sqlCmd.Transaction = tran;
                    object obj = sqlCmd.ExecuteScalar();
                    tran.Commit();

                    ReCorrectSQLParameters(sqlCmd);
                    Cn.Close();
                    return obj;
                }
            }
        }
        #endregion

        #region "NonQuery Execute"
        private static int NonQueryExecute(SqlCommand sqlCmd)
        {
            CorrectSQLParameters(sqlCmd);
            using (SqlConnection Cn = Connection)
            {
             
                    Cn.Open();
                    // School commands run in a committed transaction. Master commands, such as the
                    // CREATE DATABASE and DROP DATABASE that PreJobs sends, run without one, since
                    // SQL Server rejects those statements inside a user transaction.
                    if (bUseMaster == false)
                    {
                        using (SqlTransaction tran = Cn.BeginTransaction())
                        {
                            sqlCmd.Connection = Cn;
                            sqlCmd.Transaction = tran;
                            int Rows = sqlCmd.ExecuteNonQuery();
                            tran.Commit();
                            ReCorrectSQLParameters(sqlCmd);
                            Cn.Close();
                            return Rows;
                        }
                    }
                    else
                    {
                        sqlCmd.Connection = Cn;
                        int Rows = sqlCmd.ExecuteNonQuery();
                        ReCorrectSQLParameters(sqlCmd);
                        Cn.Close();
                        return Rows;
                    }
                
            }
        }
        #endregion

        #region "CorrectSQLParameters"
        /// <summary>
        /// Only NVarChar, NChar and NText parameters are touched; VarChar and Char pass unchanged.
        /// Value is cast to string, so such a parameter must hold a string or null; a DBNull value
        /// throws InvalidCastException.
        /// </summary>
        private static void CorrectSQLParameters(SqlCommand sqlCmd)
        {
            foreach (SqlParameter sqlparam in sqlCmd.Parameters)
            {
                if (sqlparam.SqlDbType == SqlDbType.NVarChar
                    || sqlparam.SqlDbType == SqlDbType.NChar
                    || sqlparam.SqlDbType == SqlDbType.NText)
                    sqlparam.Value = StringCorrection.TextTools.CorrectChars((string)sqlparam.Value);
            }
        }
        #endregion

        #region "ReCorrectSQLParameters"
        /// <summary>
        /// Mirrors CorrectSQLParameters over the same three types, converting values back with
        /// RecorrectChars after execution.
        /// </summary>
        private static void ReCorrectSQLParameters(SqlCommand sqlCmd)
        {
            foreach (SqlParameter sqlparam in sqlCmd.Parameters)
            {
                if (sqlparam.SqlDbType == SqlDbType.NVarChar
                    || sqlparam.SqlDbType == SqlDbType.NChar
                    || sqlparam.SqlDbType == SqlDbType.NText)
                    sqlparam.Value = StringCorrection.TextTools.RecorrectChars((string)sqlparam.Value);
            }
        }
        #endregion

        #region "Execute"        
        /// <summary>
        /// The result is boxed: a DataTable, the scalar object, or the affected-row count as int.
        /// An unknown ExecutionType returns null without touching the command.
        /// </summary>
        public static object ExecuteCommand(SqlCommand sqlCmd, ExecutionType exeType)
        {
            switch (exeType)
            {
                case ExecutionType.Table:
                    return TableExecute(sqlCmd);                   
                case ExecutionType.Scalar:
                    return ScalarExecute(sqlCmd);                   
                case ExecutionType.NonQuery:
                    return NonQueryExecute(sqlCmd);                    
                default:
                    return null;
            }
        }

        /// <summary>
        /// Shorthand for the table case, cast back to DataTable.
        /// </summary>
        public static DataTable ExecuteCommand(SqlCommand sqlCmd){
            return (DataTable)ExecuteCommand(sqlCmd, ExecutionType.Table);
        }
        #endregion

        /// <summary>
        /// Replaces placeholder tokens in the template in sequence. Each Replace covers every
        /// case-sensitive occurrence, and each later Replace also sees text inserted by an earlier
        /// one. A null PreJobs value removes its token. For example, with school code 123, "Dana"
        /// becomes "Dana_123".
        /// </summary>
        public static void UpdateConnection()
        {
            m_strConnectionString = sDefaultConn.Replace("computername\\sqlexpress", PreJobs.ServerName).
                Replace("sa", PreJobs.Username).
                Replace("master", PreJobs.Password).
                Replace("Dana", "Dana_" + Global.SchoolCodes[0].ToString());

            // The master string gets the same server and login substitution but keeps its database
            // name. It stays null if its template is null.
            m_strMasterCtr = sDefaultMsterConn?.Replace("computername\\sqlexpress", PreJobs.ServerName).
                Replace("sa", PreJobs.Username).
                Replace("master", PreJobs.Password);
        }

        #region "LogErr"
        /// <summary>
        /// Appends one line per error. If the log file cannot be opened, it returns silently
        /// without writing anything.
        /// </summary>
        internal static void LogErr(SqlException exp, SqlCommand sqlCmd)
        {
            StreamWriter swWriter;
            try
            {
                // With the constructor's "D:" this resolves to D:\DALError.log.
                string strPath = LogPath + "\\DALError.log";
                swWriter = new StreamWriter(strPath, true, Encoding.UTF8);
            }
            catch (Exception)
            {
                return;
            }
            swWriter.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            swWriter.Write("> ");
            // Line number is the server's line within the batch or procedure that raised the
            // error.
            swWriter.Write(exp.Message + " on Line: " + exp.LineNumber.ToString());
            swWriter.Write("\tSqlCommand:");
            // Writes a literal backslash between the command text and its CommandType name.
            swWriter.Write(sqlCmd.CommandText + "\\" + sqlCmd.CommandType.ToString());
            swWriter.Write(":Parameters> ");

            foreach (SqlParameter sparam in sqlCmd.Parameters)
            {
                swWriter.Write(sparam.Direction.ToString() + "-"
                + sparam.ParameterName + "(" + sparam.SqlDbType.ToString() + " "
                + sparam.Size + ")=" + ((sparam.Value == null) ? "NULL" : sparam.Value.ToString()) + "|");
            }
            // Ends the entry so each error occupies exactly one line.
            swWriter.Write(swWriter.NewLine);
            swWriter.Close();
            swWriter.Dispose();

            return;
        }
        #endregion

        /// <summary>
        /// Variant of UpdateConnection that points both strings at "." and keeps the template
        /// credentials. Only the school string gets the Dana_ database rename.
        /// </summary>
        public static void UpdateConnectionSTring()
        {
            m_strConnectionString = sDefaultConn.Replace("computername\\sqlexpress", ".").
                Replace("Dana", "Dana_" + Global.SchoolCodes[0].ToString());
            m_strMasterCtr = sDefaultMsterConn?.Replace("computername\\sqlexpress", ".");
        }
    }
}
