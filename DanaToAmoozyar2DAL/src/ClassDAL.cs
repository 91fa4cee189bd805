/*
 * Registers a class title under a level through spClasses, always sending @dana_ClassID as 0, and
 * returns the SmallInt @Success output widened to long rather than an ID read from the call.
 */
using System;
using System.Data.SqlClient;
#region Using For Different Licenses
#endregion
namespace DanaToAmoozyar2DAL
{
 public class ClassDAL
 {
   public static long ClassRegisterInDA(string className,long amoozyarLevelID)
   {
    SqlCommand cmd = new SqlCommand("spClasses"){CommandType = System.Data.CommandType.StoredProcedure};
    cmd.Parameters.Add("@dana_ClassID",System.Data.SqlDbType.BigInt);
    cmd.Parameters["@dana_ClassID"].Value=0;
    cmd.Parameters.Add("@Title",System.Data.SqlDbType.NVarChar,100);
    cmd.Parameters["@Title"].Value=className;
    cmd.Parameters.Add("@LevelID",System.Data.SqlDbType.BigInt);
    cmd.Parameters["@LevelID"].Value=amoozyarLevelID;
    cmd.Parameters.Add("@Success",System.Data.SqlDbType.SmallInt);
    cmd.Parameters["@Success"].Direction=System.Data.ParameterDirection.Output;
    GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
    return Convert.ToInt64(cmd.Parameters["@Success"].Value);
   }
 }
}
