/*
 * Copies student, registration, course, staff, exam group, exam and result records into a database
 * through stored procedures named spB…. Each static method builds one SqlCommand, runs it through
 * GeneralDAL.ExecuteCommand and reads an output parameter: checks return true only when @Exist is
 * 1, registrations read @Success, and the exam group and exam inserts return the new ID. The two
 * profile methods run two procedures in turn, reading one row by ID and then passing its columns
 * to an insert. Global.WhichGrade chooses the procedure names and parameter shapes for student
 * profiles and courses, so it must be set before those calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Rallenor;
using PajooheshConvert;

namespace DanaToAmoozyar2DAL{
    public class BothDB{
        public static bool CheckStdIdExistingInBoth(string stdID){
            SqlCommand cmd = new SqlCommand("spBStdIdExisting"){CommandType = CommandType.StoredProcedure};
            cmd.Parameters.Add("@StdID",SqlDbType.NVarChar,50);
            cmd.Parameters["@StdID"].Value=stdID;
            cmd.Parameters.Add("@Exist",SqlDbType.SmallInt);
            cmd.Parameters["@Exist"].Direction=ParameterDirection.Output;
            GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
            if(Convert.ToInt16(cmd.Parameters["@Exist"].Value)==1)return true;
            return false;
        }
        public static bool CheckStdIdRegExistingInBoth(string stdID,long levelID){
            SqlCommand cmd = new SqlCommand("spBStdIdRegExisting"){CommandType = CommandType.StoredProcedure};
            cmd.Parameters.Add("@StdID",SqlDbType.NVarChar,50);cmd.Parameters["@StdID"].Value=stdID;
            cmd.Parameters.Add("@LevelID",SqlDbType.BigInt);cmd.Parameters["@LevelID"].Value=levelID;
            cmd.Parameters.Add("@Exist",SqlDbType.SmallInt);
            cmd.Parameters["@Exist"].Direction=ParameterDirection.Output;
            GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
            if(Convert.ToInt16(cmd.Parameters["@Exist"].Value)==1)return true;
            return false;
        }
        /// <summary>
        /// Reads the source profile for the numeric student ID, then sends its columns to
        /// spBStudentProfileInsert. The first procedure must return at least one row, since Rows[0]
        /// is read without a check, and only that first row is used.
        /// </summary>
        public static bool StudentRegProfileInBoth(Int64 stdID){
            SqlCommand cmd=new SqlCommand();
            // Student, Rahnamaee and Dabestan each select their own profile procedure; the rest of
            // the method reads the same column names whichever one runs.
            switch(Global.WhichGrade){
                case Global.DanaAppGrades.Student:cmd.CommandText="spBStudentProfile";break;
                case Global.DanaAppGrades.Rahnamaee:cmd.CommandText="spBStudentProfileRahnamaee";break;
                case Global.DanaAppGrades.Dabestan:cmd.CommandText="spBStudentProfileDabestan";break;
            }
            cmd.CommandType=CommandType.StoredProcedure;
            cmd.Parameters.Add("@StdID",SqlDbType.BigInt);
            cmd.Parameters["@StdID"].Value=stdID;
            DataTable tb=GeneralDAL.ExecuteCommand(cmd);
            DataRow row=tb.Rows[0];
            PersianDate date;
            // BirthDate is held as a number whose parts are split by division, e.g. 650312 gives
            // year 65+1300=1365, month (650312/100)%100=3, day 12. A value that cannot be
            // converted, or that PersianDate rejects, falls back to 1300/1/1.
            try{int temp=Convert.ToInt32(row["BirthDate"]);date=new PersianDate(temp/10000+1300,(temp/100)%100,temp%100);}
            catch(Exception){date=new PersianDate(1300,1,1);}
            cmd=new SqlCommand("spBStudentProfileInsert"){CommandType = CommandType.StoredProcedure};
            cmd.Parameters.Add("@FName",SqlDbType.NVarChar,150);
            cmd.Parameters["@FName"].Value=row["FirstName"].ToString();
            cmd.Parameters.Add("@LName",SqlDbType.NVarChar,150);
            cmd.Parameters["@LName"].Value=row["LastName"].ToString();
            cmd.Parameters.Add("@FatherName",SqlDbType.NVarChar,150);
            cmd.Parameters["@FatherName"].Value=row["FatherName"].ToString();
            cmd.Parameters.Add("@IDCardNo",SqlDbType.NVarChar,50);
            // If IDNo is "0" or empty the national code is sent instead, so the ID-card field is
            // filled whenever either column has a value.
            cmd.Parameters["@IDCardNo"].Value=((row["IDNo"].ToString()=="0"||row["IDNo"].ToString()==String.Empty)?row["NationalCode"].ToString():row["IDNo"].ToString());
            cmd.Parameters.Add("@IDCardPlace",SqlDbType.NVarChar,50);
            cmd.Parameters["@IDCardPlace"].Value=row["IssuePlace"].ToString();
            // Year 1300 marks an unknown date, so @BirthDate is left out of the call; this covers
            // the fallback above and also a stored value whose year part is 0, such as 312.
            if(date.Year!=1300){cmd.Parameters.Add("@BirthDate",SqlDbType.DateTime);
                cmd.Parameters["@BirthDate"].Value=date.MilaadiDate;}
            cmd.Parameters.Add("@Address",SqlDbType.NText);
            cmd.Parameters["@Address"].Value=row["Address"].ToString();
            cmd.Parameters.Add("@Tel01",SqlDbType.NVarChar,30);
            cmd.Parameters["@Tel01"].Value=row["Telephone"].ToString();
            cmd.Parameters.Add("@NationalNo",SqlDbType.NVarChar,50);
            // Mirror of the IDCardNo rule: a "0" or empty national code is replaced by IDNo.
            cmd.Parameters["@NationalNo"].Value=((row["NationalCode"].ToString()=="0"||row["NationalCode"].ToString()==String.Empty)?row["IDNo"].ToString():row["NationalCode"].ToString());
            cmd.Parameters.Add("@FatherJob",SqlDbType.NVarChar,50);
            // @FatherJob is added for every grade, but only Student also sends @BirthPlace and
            // turns the stored job through the Jobs enum and Global.GetJobString, so that column
            // must unbox to Jobs; other grades pass the column text as it is.
            if(Global.WhichGrade==Global.DanaAppGrades.Student){
                cmd.Parameters.Add("@BirthPlace",SqlDbType.NVarChar,50);
                cmd.Parameters["@BirthPlace"].Value=row["BirthPlace"].ToString();
                cmd.Parameters["@FatherJob"].Value=Global.GetJobString((Jobs)row["FatherJob"]);
            }
            else cmd.Parameters["@FatherJob"].Value=row["FatherJob"].ToString();
            cmd.Parameters.Add("@StdNo",SqlDbType.NVarChar,50);
            // @StdNo gets the decimal text of the numeric ID, e.g. 1234 becomes "1234".
            cmd.Parameters["@StdNo"].Value=stdID.ToString();
            cmd.Parameters.Add("@Success",SqlDbType.SmallInt);
            cmd.Parameters["@Success"].Direction=ParameterDirection.Output;
            GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
            // The direct (Int16) unboxing needs the procedure to set @Success as a SmallInt; true
            // only for 1, and no SqlException is caught here.
            if((Int16)cmd.Parameters["@Success"].Value==1)return true;
            return false;
        }
        public static bool StudentRegisterInBoth(string stdID,long levelID,long classID,bool updateReg){
            SqlCommand cmd = new SqlCommand("spBStudentRegister"){CommandType = CommandType.StoredProcedure};
            cmd.Parameters.Add("@StdNo",SqlDbType.NVarChar,50);cmd.Parameters["@StdNo"].Value=stdID;
            cmd.Parameters.Add("@LevelID",SqlDbType.BigInt);cmd.Parameters["@LevelID"].Value=levelID;
            cmd.Parameters.Add("@UpdateReg",SqlDbType.Bit);cmd.Parameters["@UpdateReg"].Value=updateReg;
            cmd.Parameters.Add("@ClassID",SqlDbType.BigInt);cmd.Parameters["@ClassID"].Value=classID;
            cmd.Parameters.Add("@Success",SqlDbType.SmallInt);cmd.Parameters["@Success"].Direction=ParameterDirection.Output;
            try{GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);}
            catch(SqlException){return false;}
            if((Int16)cmd.Parameters["@Success"].Value==1)return true;
            return false;
        }
        public static bool CheckCourseExistingInBoth(string courseCode,long levelID){
            SqlCommand cmd = new SqlCommand("spBCourseExisting"){CommandType = CommandType.StoredProcedure};
            cmd.Parameters.Add("@CourseCode",SqlDbType.NVarChar,50);cmd.Parameters["@CourseCode"].Value=courseCode;
            cmd.Parameters.Add("@LevelID",SqlDbType.BigInt);cmd.Parameters["@LevelID"].Value=levelID;
            cmd.Parameters.Add("@Exist",SqlDbType.SmallInt);
            cmd.Parameters["@Exist"].Direction=ParameterDirection.Output;
            GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
            if(Convert.ToInt16(cmd.Parameters["@Exist"].Value)==1)return true;
            return false;
        }
        /// <summary>
        /// Only Student sends the course code as text to spBCoursesRegister; the other grades need
        /// a numeric code.
        /// </summary>
        public static bool CoursesRegisterInBoth(string courseCode,long levelID,long courseTypeID,bool updateCourse) {
            SqlCommand cmd = new SqlCommand();
            if (Global.WhichGrade == Global.DanaAppGrades.Student)
            {
                cmd.CommandText = "spBCoursesRegister";
                cmd.Parameters.Add("@CourseCode",SqlDbType.NVarChar,50);
                cmd.Parameters["@CourseCode"].Value=courseCode;
            }else{
                // Dabestan gets its own procedure and every other non-Student grade uses the
                // Rahnamaee one. Convert.ToInt32 runs before the try block, so a code such as
                // "12A" throws FormatException to the caller rather than returning false.
                cmd.CommandText = Global.WhichGrade == Global.DanaAppGrades.Dabestan ? "spBCoursesRegisterDabestan" : "spBCoursesRegisterRahnamaee";
                cmd.Parameters.Add("@CourseCode",SqlDbType.Int);
                cmd.Parameters["@CourseCode"].Value=Convert.ToInt32(courseCode);
            }
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@LevelID",SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value=levelID;
            cmd.Parameters.Add("@UpdateCourse",SqlDbType.Bit);
            cmd.Parameters["@UpdateCourse"].Value=updateCourse;
            // A course type of 0 means no @CourseTypeID parameter is sent at all.
            if(courseTypeID!=0){cmd.Parameters.Add("@CourseTypeID",SqlDbType.BigInt);
                cmd.Parameters["@CourseTypeID"].Value=courseTypeID;}
            cmd.Parameters.Add("@Success",SqlDbType.SmallInt);
            cmd.Parameters["@Success"].Direction=ParameterDirection.Output;
            try{GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);}
            catch(SqlException){return false;}
            if((Int16)cmd.Parameters["@Success"].Value==1)return true;
            return false;
        }
        /// <summary>
        /// Same two-step copy as the student profile, for staff: reads spBTeacherProfile by ID (a
        /// first row is required) and sends the fields to spBPersonalsRegister. A SqlException
        /// during the insert gives false, but one from the profile read propagates.
        /// </summary>
        public static bool PersonalsRegisterInBoth(Int32 teacherID){SqlCommand cmd = new SqlCommand("spBTeacherProfile"){CommandType = CommandType.StoredProcedure};
            cmd.Parameters.Add("@TeacherID",SqlDbType.Int);cmd.Parameters["@TeacherID"].Value=teacherID;
            DataTable tb=GeneralDAL.ExecuteCommand(cmd);DataRow row=tb.Rows[0];
            PersianDate date;
            try{int temp=Convert.ToInt32(row["BirthDate"]);date=new PersianDate(temp/10000+1300,(temp/100)%100,temp%100);}
            catch(Exception){date=new PersianDate(1300,1,1);}
            cmd=new SqlCommand("spBPersonalsRegister"){CommandType = CommandType.StoredProcedure};
            cmd.Parameters.Add("@FName",SqlDbType.NVarChar,150);
            cmd.Parameters["@FName"].Value=row["FirstName"].ToString();
            cmd.Parameters.Add("@LName",SqlDbType.NVarChar,150);
            cmd.Parameters["@LName"].Value=row["LastName"].ToString();
            cmd.Parameters.Add("@FatherName",SqlDbType.NVarChar,150);
            cmd.Parameters["@FatherName"].Value=row["FatherName"].ToString();
            cmd.Parameters.Add("@IDCardNo",SqlDbType.NVarChar,50);
            // Unlike the student profile, IDNo is sent as it is, with no fallback to a national
            // code.
            cmd.Parameters["@IDCardNo"].Value=row["IDNo"].ToString();
            cmd.Parameters.Add("@IDCardEmissionPlace",SqlDbType.NVarChar,50);
            cmd.Parameters["@IDCardEmissionPlace"].Value=row["IssuePlace"].ToString();
            if(date.Year!=1300){cmd.Parameters.Add("@BirthDate",SqlDbType.DateTime);
                cmd.Parameters["@BirthDate"].Value=date.MilaadiDate;}
            cmd.Parameters.Add("@Success",SqlDbType.SmallInt);
            cmd.Parameters["@Success"].Direction=ParameterDirection.Output;
            try{GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);}
            catch(SqlException){return false;}
            if((Int16)cmd.Parameters["@Success"].Value==1)return true;
            return false;
        }
        public static long ExamGroupeRegisterInBoth(long levelID,string sName){SqlCommand cmd = new SqlCommand("spBExamGroupInsert"){CommandType = CommandType.StoredProcedure};
            cmd.Parameters.Add("@Title",SqlDbType.NVarChar,150);
            cmd.Parameters["@Title"].Value=sName;
            cmd.Parameters.Add("@LevelID",SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value=levelID;
            cmd.Parameters.Add("@ExamGroupID",SqlDbType.BigInt);
            cmd.Parameters["@ExamGroupID"].Direction=ParameterDirection.Output;
            GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
            return Convert.ToInt64(cmd.Parameters["@ExamGroupID"].Value);
        }
        public static long ExamRegisterInBoth(long levelID,string courseCode,long examGrouprID, double maxGrade) {
            SqlCommand cmd = new SqlCommand("spBExamInsert"){CommandType = CommandType.StoredProcedure};
            cmd.Parameters.Add("@CourseCode",SqlDbType.NVarChar,50);
            cmd.Parameters["@CourseCode"].Value=courseCode;
            cmd.Parameters.Add("@LevelID",SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value=levelID;
            cmd.Parameters.Add("@ExamGroupID",SqlDbType.BigInt);
            cmd.Parameters["@ExamGroupID"].Value=examGrouprID;
            cmd.Parameters.Add("@MaxGrade",SqlDbType.Float);
            cmd.Parameters["@MaxGrade"].Value=maxGrade;
            cmd.Parameters.Add("@ExamID",SqlDbType.BigInt);
            cmd.Parameters["@ExamID"].Direction=ParameterDirection.Output;
            GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
            return Convert.ToInt64(cmd.Parameters["@ExamID"].Value);
        }
        public static Int16 ResultRegisterInBoth(long levelID,long examID, string stdNo, double grade,bool allowUpdate, bool mustMult) {
            SqlCommand cmd = new SqlCommand("spBResultsInsert"){CommandType = CommandType.StoredProcedure};
            // When mustMult is set, every grade except the exact values 0, 0.01, 97 and 98 is
            // halved before sending, e.g. 18 becomes 9 while 97 passes unchanged; the comparisons
            // are exact double equality.
            if (mustMult && grade != 0 && grade != 0.01 && grade != 97 && grade != 98) grade /= 2;
            cmd.Parameters.Add("@StdNo",SqlDbType.NVarChar,50);
            cmd.Parameters["@StdNo"].Value=stdNo;
            cmd.Parameters.Add("@LevelID",SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value=levelID;
            cmd.Parameters.Add("@ExamID",SqlDbType.BigInt);
            cmd.Parameters["@ExamID"].Value=examID;
            cmd.Parameters.Add("@Grade",SqlDbType.Float);
            cmd.Parameters["@Grade"].Value=grade;
            cmd.Parameters.Add("@AllowUpdate",SqlDbType.Bit);
            cmd.Parameters["@AllowUpdate"].Value=allowUpdate;
            cmd.Parameters.Add("@Success",SqlDbType.SmallInt);
            cmd.Parameters["@Success"].Direction=ParameterDirection.Output;
            GeneralDAL.ExecuteCommand(cmd,ExecutionType.NonQuery);
            // Returns the raw @Success code instead of a bool, so callers see whatever value the
            // procedure sets.
            return Convert.ToInt16(cmd.Parameters["@Success"].Value);
        }
    }
}
