using System;

using System.Data;
using System.Data.SqlClient;

namespace DanaToAmoozyar2DAL
{
    /// <summary>
    /// These are static wrappers over stored procedures. Each command is built without a connection
    /// and handed to GeneralDAL.ExecuteCommand, which returns a DataTable. Every ID in this class
    /// is sent as BigInt.
    /// </summary>
    public class Amoozyar2DB
    {
        #region YearsInAmooz2
        /// <summary>
        /// گرفتن لیست سال
        /// </summary>
        /// <returns></returns>
        public static DataTable YearsInAmooz2()
        {
            // This takes no parameters and returns whatever rows the procedure yields.
            SqlCommand cmd = new SqlCommand("spAYearsList");
            cmd.CommandType = CommandType.StoredProcedure;

            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region GradesRegInAmooz2
        /// <summary>
        /// گرفتن لیست کلاس های نمایش ثبت نام
        /// </summary>
        /// <param name="YearID">شماره سال تحصیلی</param>
        /// <returns></returns>
        public static DataTable GradesRegInAmooz2(Int64 YearID)
        {
            SqlCommand cmd = new SqlCommand("spAGradesRegList");
            cmd.CommandType = CommandType.StoredProcedure;

            // The year is the only filter, and it is always sent.
            cmd.Parameters.Add("@YearID", SqlDbType.BigInt);
            cmd.Parameters["@YearID"].Value = YearID;


            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region LevelsRegInAmooz2
        /// <summary>
        /// گرفتن لیست دوره ها در آموزیار 2
        /// </summary>
        /// <param name="YearID">شماره سال تحصیلی</param>
        /// <param name="GradeID">شماره دوره</param>
        /// <returns></returns>
        public static DataTable LevelsRegInAmooz2(Int64 YearID, Int64 GradeID)
        {
            SqlCommand cmd = new SqlCommand("spALevelsRegList");
            cmd.CommandType = CommandType.StoredProcedure;

            // Both year and grade are always sent. There is no value here that drops either of
            // them.
            cmd.Parameters.Add("@YearID", SqlDbType.BigInt);
            cmd.Parameters["@YearID"].Value = YearID;

            cmd.Parameters.Add("@GradeID", SqlDbType.BigInt);
            cmd.Parameters["@GradeID"].Value = GradeID;


            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region RegStudentsInAmooz2
        /// <summary>
        /// گرفتن لیست کلاس ها در آموزیار 2
        /// </summary>
        /// <param name="LevelID">شماره دوره</param>
        /// <param name="ClassID">شماره کلاس</param>
        /// <returns></returns>
        public static DataTable RegStudentsInAmooz2(Int64 LevelID, Int64 ClassID)
        {
            SqlCommand cmd = new SqlCommand("spAStudentRegList");
            cmd.CommandType = CommandType.StoredProcedure;

            // A ClassID of -1 leaves @ClassID out entirely, so only @LevelID is sent. Any other
            // value, including 0, is sent as a filter.
            if (ClassID != -1)
            {
                cmd.Parameters.Add("@ClassID", SqlDbType.BigInt);
                cmd.Parameters["@ClassID"].Value = ClassID;
            }

            cmd.Parameters.Add("@LevelID", SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value = LevelID;


            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region ClassesInAmooz2
        /// <summary>
        /// لیست کلاس های آموزیار 2
        /// </summary>
        /// <param name="LevelID">شماره دوره</param>
        /// <returns></returns>
        public static DataTable ClassesInAmooz2(Int64 LevelID)
        {
            SqlCommand cmd = new SqlCommand("spAClassList");
            cmd.CommandType = CommandType.StoredProcedure;

            // The level is always sent, with no value that leaves it out.
            cmd.Parameters.Add("@LevelID", SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value = LevelID;

            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region GradesInAmooz2
        /// <summary>
        /// گرفتن لیست پایه ها در آموزیار 2
        /// </summary>
        /// <returns></returns>
        public static DataTable GradesInAmooz2()
        {
            SqlCommand cmd = new SqlCommand("spAGradesList");
            cmd.CommandType = CommandType.StoredProcedure;

            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region LevelsInAmooz2
        /// <summary>
        /// لیست دوره های آموزیار2
        /// </summary>
        /// <param name="GradeID">شماره پایه</param>
        /// <returns></returns>
        public static DataTable LevelsInAmooz2(Int64 GradeID)
        {
            SqlCommand cmd = new SqlCommand("spALevelsList");
            cmd.CommandType = CommandType.StoredProcedure;

            // The grade is always sent, with no value that leaves it out.
            cmd.Parameters.Add("@GradeID", SqlDbType.BigInt);
            cmd.Parameters["@GradeID"].Value = GradeID;

            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region CoursesTypesInAmooz2
        /// <summary>
        /// گرفتن لیست نوع دروس در آموزیار 2
        /// </summary>
        /// <param name="GradeID">شماره پایه</param>
        /// <param name="LevelID">شماره دوره</param>
        /// <returns></returns>
        public static DataTable CoursesTypesInAmooz2(Int64 GradeID, Int64 LevelID)
        {
            SqlCommand cmd = new SqlCommand("spACoursesTypesList");
            cmd.CommandType = CommandType.StoredProcedure;

            // Both grade and level are always sent.
            cmd.Parameters.Add("@GradeID", SqlDbType.BigInt);
            cmd.Parameters["@GradeID"].Value = GradeID;

            cmd.Parameters.Add("@LevelID", SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value = LevelID;

            return GeneralDAL.ExecuteCommand(cmd);

        }
        #endregion

        #region CoursesInAmooz2
        /// <summary>
        /// گرفتن لیست دروس در آموزیار 2
        /// </summary>
        /// <param name="LevelID">شماره دوره</param>
        /// <param name="CourseTypeID">شناسه نوع درس</param>
        /// <returns></returns>
        public static DataTable CoursesInAmooz2(Int64 LevelID, Int64 CourseTypeID)
        {
            SqlCommand cmd = new SqlCommand("spACoursesList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@LevelID", SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value = LevelID;

            // Here a CourseTypeID of 0 omits @CourseTypeID, while RegStudentsInAmooz2 uses -1 for
            // the same purpose. Passing -1 here sends -1 as a filter.
            if (CourseTypeID != 0)
            {
                cmd.Parameters.Add("@CourseTypeID", SqlDbType.BigInt);
                cmd.Parameters["@CourseTypeID"].Value = CourseTypeID;

            }

            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region PersonalsInAmooz2
        /// <summary>
        /// گرفتن لیست مدرسین در آموزیار 2
        /// </summary>
        /// <returns></returns>
        public static DataTable PersonalsInAmooz2()
        {
            SqlCommand cmd = new SqlCommand("spAPersonalsList");
            cmd.CommandType = CommandType.StoredProcedure;

            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region ExamGroupsInAmooz2
        /// <summary>
        /// گرفتن لیست گروه نمرات در آموزیار 2
        /// </summary>
        /// <param name="LevelID">شماره دوره</param>
        /// <returns></returns>
        public static DataTable ExamGroupsInAmooz2(Int64 LevelID)
        {
            SqlCommand cmd = new SqlCommand("spAExamGroupList");
            cmd.CommandType = CommandType.StoredProcedure;

            // The level is always sent.
            cmd.Parameters.Add("@LevelID", SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value = LevelID;

            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region ResultsInAmooz2
        /// <summary>
        /// گرفتن لیست نمرات دانش آموزان در آموزیار 2
        /// </summary>
        /// <param name="LevelID">شماره دوره</param>
        /// <param name="CourseID">شماره درس</param>
        /// <param name="ExamGroupID">شماره گروه نمره</param>
        /// <returns></returns>
        public static DataTable ResultsInAmooz2(Int64 LevelID, Int64 CourseID, Int64 ExamGroupID)
        {
            // The arguments arrive as level, course and exam group, but parameters are added by
            // name. Their names, not the order they are added in, must match the procedure.
            SqlCommand cmd = new SqlCommand("spAResultsList");
            
            //تنظیم فرامین
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@LevelID", SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value = LevelID;

            cmd.Parameters.Add("@ExamGroupID", SqlDbType.BigInt);
            cmd.Parameters["@ExamGroupID"].Value = ExamGroupID;

            cmd.Parameters.Add("@CourseID", SqlDbType.BigInt);
            cmd.Parameters["@CourseID"].Value = CourseID;

            return GeneralDAL.ExecuteCommand(cmd);
        }
        #endregion

        #region CoursesInAmooz2
        /// <summary>
        /// گرفتن لیست دروس در آموزیار 2
        /// </summary>
        /// <param name="LevelID">شماره دوره</param>
        /// <param name="CourseCode">کد درس</param>
        /// <returns></returns>
        public static DataTable CoursesInAmooz2(Int64 LevelID, string CourseCode)
        {
            // This overload calls spACourseList, while the other CoursesInAmooz2 calls
            // spACoursesList. The names differ by one letter. CourseCode is declared as NVarChar
            // with size 50.
            SqlCommand cmd = new SqlCommand("spACourseList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@LevelID", SqlDbType.BigInt);
            cmd.Parameters["@LevelID"].Value = LevelID;

            cmd.Parameters.Add("@CourseCode", SqlDbType.NVarChar,50);
            cmd.Parameters["@CourseCode"].Value = CourseCode ;

            return GeneralDAL.ExecuteCommand(cmd);

        }
        #endregion

    }
}
