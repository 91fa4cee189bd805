/*
 * Registers a staff member through spDPersonalsRegister from name, father name, ID card number,
 * issue place and an optional birth date, returning the @Success output as an int.
 */
using System;
using System.Data.SqlClient;
#region Using For Different Licenses
#endregion
namespace DanaToAmoozyar2DAL{
    public class PersonalsDAL{
        #region Dana Main
        public static int PersonalsRegisterInDA(string firstName,string lastName,string fathername,string idCardNo,DateTime birthDate,string idCardPlace){
            SqlCommand cmd = new SqlCommand("spDPersonalsRegister"){CommandType = System.Data.CommandType.StoredProcedure};
            cmd.Parameters.Add("@FName",System.Data.SqlDbType.NVarChar,150);
            cmd.Parameters["@FName"].Value=firstName;
            cmd.Parameters.Add("@LName",System.Data.SqlDbType.NVarChar,150);
            cmd.Parameters["@LName"].Value=lastName;
            cmd.Parameters.Add("@FatherName",System.Data.SqlDbType.NVarChar,150);
            cmd.Parameters["@FatherName"].Value=fathername;
            cmd.Parameters.Add("@IDCardNo",System.Data.SqlDbType.NVarChar,50);
            cmd.Parameters["@IDCardNo"].Value=idCardNo;
            cmd.Parameters.Add("@IDCardEmissionPlace",System.Data.SqlDbType.NVarChar,50);
            cmd.Parameters["@IDCardEmissionPlace"].Value=idCardPlace;
            // DateTime.MinValue means no birth date and drops the parameter. Other dates go out as
            // SmallDateTime, which only holds 1900-01-01 to 2079-06-06, so an earlier date such as
            // 1899-12-31 makes the call fail instead of being stored.
            if(birthDate!=DateTime.MinValue) {
                cmd.Parameters.Add("@BirthDate",System.Data.SqlDbType.SmallDateTime);
                cmd.Parameters["@BirthDate"].Value=birthDate;
            }
            cmd.Parameters.Add("@Success",System.Data.SqlDbType.SmallInt);
            cmd.Parameters["@Success"].Direction=System.Data.ParameterDirection.Output;
            GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
            return Convert.ToInt32(cmd.Parameters["@Success"].Value);
        }
        #endregion	
        #region DAL For Personnals
        #endregion
    }
}
