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
    public class GeneralDAL{
        static GeneralDAL(){Global.AppInitialize();}
        internal static DataTable ExecuteCommand(SqlCommand useCommand) {
            SqlConnection myConnection=DanaToAmoozyarConn();
            DataTable returnTable=new DataTable();
            using (myConnection) {
                using (SqlDataAdapter mySda = new SqlDataAdapter())
                    {
                    useCommand.Connection=myConnection;
                    myConnection.Open();
                    mySda.SelectCommand=useCommand;
                    mySda.Fill(returnTable);
                }
            }
            return returnTable;
        }
        internal static Int16 ExecuteCommand(SqlCommand useCommand,ExecutionType executiongType) {
            SqlConnection myConnection=DanaToAmoozyarConn();
            Int16 returnValue=0;
            using (myConnection) {
                useCommand.Connection=myConnection;
                myConnection.Open();
                switch(executiongType){
                    case ExecutionType.NonQuery:useCommand.ExecuteNonQuery();break;
                    case DanaToAmoozyar2DAL.ExecutionType.Scalar:returnValue=Convert.ToInt16(useCommand.ExecuteScalar());break;
                    default:throw new DALException("Incorrect Execution Type");
                }
            }
            return returnValue;
         }
        public static SqlConnection DanaToAmoozyarConn(){
            string connString = AESEncryption.Decrypt(ConfigurationManager.ConnectionStrings["DanaToAmoozyarConnectionString"].ConnectionString, "CONNECTION_STRING_PASSWORD");
            SqlConnection conn=new SqlConnection(connString);
            return conn;
        }
    }
}
