/*
 * Builds a connection to the DanaToAmoozyar database from its configured, encrypted connection
 * string, and declares ExecutionType, which picks how GeneralDAL.ExecuteCommand runs a command.
 */
using System;
using System.Configuration;
using System.Data;
using DanaToAmoozyar2DAL.Encryption;
using System.Data.SqlClient;
#region Using For Different Licenses
using PajooheshConvert;
#endregion
namespace DanaToAmoozyar2DAL{
    public enum ExecutionType{Table,Scalar,NonQuery}
    public partial class GeneralDAL{
        public static SqlConnection DanaToAmoozyarConn(){
            // A missing configuration entry gives null here, so reading ConnectionString throws.
            string connString = AESEncryption.Decrypt(ConfigurationManager.ConnectionStrings["DanaToAmoozyarConnectionString"].ConnectionString, "CONNECTION_STRING_PASSWORD");
            SqlConnection conn=new SqlConnection(connString);
            // Returned unopened, and the caller opens and disposes it.
            return conn;
        }
    }
}
