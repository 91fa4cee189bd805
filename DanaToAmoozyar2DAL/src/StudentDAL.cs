/*
 * Looks up a student's registration status through spGetStudentRegistrationStatus, returning
 * either a status code or a class ID depending on the mode.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PajooheshConvert;
#region Using For Different Licenses
#endregion
namespace DanaToAmoozyar2DAL {
    public class StudentDAL {
        #region Common
        public static long GetStudentRegistrationStatus(long stdNo,bool forUpdateOnly) {
            SqlCommand cmd = new SqlCommand("spGetStudentRegistrationStatus"){CommandType = System.Data.CommandType.StoredProcedure};
            cmd.Parameters.Add("@StdNo",System.Data.SqlDbType.BigInt);
            cmd.Parameters["@StdNo"].Value=stdNo;
            // In update-only mode @ClassID goes in as 0; otherwise it is an output the procedure
            // fills.
            if(forUpdateOnly) {
                cmd.Parameters.Add("@ClassID",System.Data.SqlDbType.BigInt);
                cmd.Parameters["@ClassID"].Value=0;
            }else {
                cmd.Parameters.Add("@ClassID",System.Data.SqlDbType.BigInt);
                cmd.Parameters["@ClassID"].Direction=System.Data.ParameterDirection.Output;
            }
            cmd.Parameters.Add("@Success",System.Data.SqlDbType.SmallInt);
            cmd.Parameters["@Success"].Direction=System.Data.ParameterDirection.Output;
            GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
            // Update-only mode returns @Success with -2 turned into 0, e.g. -2 gives 0 and 1 gives
            // 1. Otherwise a negative @Success is returned as is and any other value returns the
            // class ID, e.g. @Success 1 with @ClassID 42 gives 42.
            return forUpdateOnly?((Int16)cmd.Parameters["@Success"].Value==-2?0:(Int16)cmd.Parameters["@Success"].Value):
                ((Int16)cmd.Parameters["@Success"].Value<0?(Int16)cmd.Parameters["@Success"].Value:(Int64)cmd.Parameters["@ClassID"].Value);
        }
        #endregion
        #region DAL For Student
        #endregion
    }
}
