/*
 * Sets one student's grade for an exam through spSetResult, passing changeStatus as the
 * @ChangeSatuts bit.
 */
using System.Data.SqlClient;
using PajooheshConvert;
#region Using For Different Licenses
#endregion
namespace DanaToAmoozyar2DAL {
    public class ResultsDAL {
        #region DAL For Student
        public static decimal UpdateStudentResult(string stdNo,long examID,double grade,bool changeStatus) {
            SqlCommand cmd = new SqlCommand("spSetResult"){CommandType = System.Data.CommandType.StoredProcedure};
            cmd.Parameters.Add("@StdNo",System.Data.SqlDbType.NVarChar,50);
            cmd.Parameters["@StdNo"].Value=stdNo;
            cmd.Parameters.Add("@ExamID",System.Data.SqlDbType.BigInt);
            cmd.Parameters["@ExamID"].Value=examID;
            cmd.Parameters.Add("@Grade",System.Data.SqlDbType.Float);
            cmd.Parameters["@Grade"].Value=(decimal)grade;
            cmd.Parameters.Add("@ChangeSatuts",System.Data.SqlDbType.Bit);
            cmd.Parameters["@ChangeSatuts"].Value=changeStatus;
            GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
            // Returns the input grade converted to decimal, not a value read back from the
            // database; e.g. 17.25 returns 17.25 whatever the procedure did.
            return (decimal)grade;
        }
        #endregion
    }
}
