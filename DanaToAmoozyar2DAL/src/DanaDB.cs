using System;

using System.Data;
using System.Data.SqlClient;

namespace DanaToAmoozyar2DAL
{
    /// <summary>
    /// انتقال داده های از نرم افزار دانا به برنامه ی آموزیار 2
    /// </summary>
    public class DanaDB
    {
        #region YearsInDana
        /// <summary>
        /// گرفتن لیست سال
        /// </summary>
        public static DataTable YearsInDana()
        {
            // The command is built without a connection and run by GeneralDAL.ExecuteCommand. IDs
            // in this class are sent as Int, while Amoozyar2DB sends BigInt.
            SqlCommand cmd = new SqlCommand("spDTimeYearsList");
            cmd.CommandType = CommandType.StoredProcedure;

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }
        #endregion

        #region DoreInDana
        /// <summary>
        /// گرفتن لیست دوره 
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        public static DataTable DoreInDana(Int32 YearID)
        {
            SqlCommand cmd = new SqlCommand("spDTimeDoreList ");
            cmd.CommandType = CommandType.StoredProcedure;
            // @Year is always added, but its value is set only for a nonzero YearID. For 0 the
            // parameter stays in the collection with no value assigned. The other methods here
            // leave an unused filter out of the collection instead.
            cmd.Parameters.Add("@Year", SqlDbType.Int);

            if (YearID != 0)
            {
                cmd.Parameters["@Year"].Value = YearID;
            }
            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }
        #endregion

        #region RegistratonsMajorsInDana
        /// <summary>
        /// گرفتن لیست کلاس های  نمایش ثبت نام
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="DoreID">دوره مورد نظر</param>
        /// <param name="GradeID">شماره کلاس</param>
        public static DataTable RegistratonsMajorsInDana(Int32 YearID, Int32 DoreID, Int32 GradeID)
        {
            // Year, dore and grade are always sent. No value marks a filter as unused, so 0 is
            // passed as 0.
            SqlCommand cmd = new SqlCommand("spDRegistratonsMajorsList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Dore", SqlDbType.Int);
            cmd.Parameters["@Dore"].Value = DoreID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;


            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }
        #endregion

        #region RegitrationStudentsInDana
        /// <summary>
        /// گرفتن لیست دانش آموزان  نمایش ثبت نام
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="DoreID">دوره مورد نظر</param>
        /// <param name="GradeID">شماره کلاس</param>
        /// <param name="MajorID">رشته</param>
        public static DataTable RegitrationStudentsInDana(Int32 YearID, Int32 DoreID, Int32 GradeID, Int32 MajorID)
        {
            // All four filters are always sent, with no value that drops one.
            SqlCommand cmd = new SqlCommand("spDRegitrationStudentsList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Dore", SqlDbType.Int);
            cmd.Parameters["@Dore"].Value = DoreID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;

            cmd.Parameters.Add("@Major", SqlDbType.Int);
            cmd.Parameters["@Major"].Value = MajorID;

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }
        #endregion

        #region GradesMajorsInDana
        /// <summary>
        /// گرفتن لیست کلاس های
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="DoreID">دوره مورد نظر</param>
        /// <param name="GradeID">شماره کلاس</param>
        /// <returns></returns>
        public static DataTable GradesMajorsInDana(Int32 YearID, Int32 DoreID, Int32 GradeID)
        {
            // This takes the same three filters as RegistratonsMajorsInDana but calls
            // spDGradesMajorsList. All three are always sent.
            SqlCommand cmd = new SqlCommand("spDGradesMajorsList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Dore", SqlDbType.Int);
            cmd.Parameters["@Dore"].Value = DoreID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;


            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }
        #endregion

        #region CoursesInDana
        /// <summary>
        /// گرفتن لیست درس های
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="DoreID">دوره مورد نظر</param>
        /// <param name="GradeID">شماره کلاس</param>
        /// <param name="MajorID">رشته</param>
        /// <returns></returns>
        public static DataTable CoursesInDana(Int32 YearID, Int32 DoreID, Int32 GradeID, Int32 MajorID)
        {
            // All four filters are always sent. The three-argument overload of the same name calls
            // a different procedure.
            SqlCommand cmd = new SqlCommand("spDCoursesList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Dore", SqlDbType.Int);
            cmd.Parameters["@Dore"].Value = DoreID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;

            cmd.Parameters.Add("@Major", SqlDbType.Int);
            cmd.Parameters["@Major"].Value = MajorID;

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }
        #endregion

        #region GroupsInDana
        /// <summary>
        /// گرفتن لیست گروه  های
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="DoreID">دوره مورد نظر</param>
        /// <param name="GradeID">شماره کلاس</param>
        /// <param name="MajorID">رشته</param>
        /// <param name="CourseID">درس</param>
        /// <returns></returns>
        public static DataTable GroupsInDana(Int32 YearID, Int32 DoreID, Int32 GradeID, Int32 MajorID, Int32 CourseID)
        {
            // All five filters are always sent, and CourseID has no value that leaves it out.
            SqlCommand cmd = new SqlCommand("spDGroupsList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Dore", SqlDbType.Int);
            cmd.Parameters["@Dore"].Value = DoreID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;

            cmd.Parameters.Add("@Major", SqlDbType.Int);
            cmd.Parameters["@Major"].Value = MajorID;

            cmd.Parameters.Add("@Course", SqlDbType.Int);
            cmd.Parameters["@Course"].Value = CourseID;


            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }
        #endregion

        #region StudentsInDana
        /// <summary>
        /// گرفتن لیست دانش آموزان 
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="DoreID">دوره مورد نظر</param>
        /// <param name="GradeID">شماره کلاس</param>
        /// <param name="MajorID">رشته</param>
        /// <param name="CourseID">درس</param>
        /// <param name="GroupeID">گروه</param>
        /// <returns></returns>
        public static DataTable StudentsInDana(Int32 YearID, Int32 DoreID, Int32 GradeID, Int32 MajorID, Int32 CourseID, Int32 GroupeID)
        {
            SqlCommand cmd = new SqlCommand("spDStudentsList");
            cmd.CommandType = CommandType.StoredProcedure;

            // Year, dore, grade and major are always sent, whatever their values.
            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Dore", SqlDbType.Int);
            cmd.Parameters["@Dore"].Value = DoreID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;

            cmd.Parameters.Add("@Major", SqlDbType.Int);
            cmd.Parameters["@Major"].Value = MajorID;

            
            // A CourseID of -1 means no course filter, so @Course is left out. Any other value,
            // including 0, is sent.
            if (CourseID != -1)
            {
                cmd.Parameters.Add("@Course", SqlDbType.Int);
                cmd.Parameters["@Course"].Value = CourseID;


            }

            // A GroupeID of -1 likewise omits @Groupe. The two checks are independent, so either
            // filter can be dropped on its own.
            if (GroupeID != -1)
            {
                cmd.Parameters.Add("@Groupe", SqlDbType.Int);
                cmd.Parameters["@Groupe"].Value = GroupeID;
            }

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }
        #endregion

        #region CoursesInDana
        /// <summary>
        /// گرفتن لیست دروس دانش آموزان
        /// </summary>
        /// <param name="LowerBound">سال مورد نظر</param>
        /// <param name="UpperBound">دوره مورد نظر</param>
        /// <param name="CourseTypeID">شماره درس</param>
        public static DataTable CoursesInDana(Int32 LowerBound, Int32 UpperBound, Int32 CourseTypeID)
        {
            // This overload shares the name CoursesInDana with the four-argument one but calls
            // spDCoursesAllList. All three values are sent as given, and nothing here checks that
            // LowerBound is not above UpperBound.
            SqlCommand cmd = new SqlCommand("spDCoursesAllList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@LowerBound", SqlDbType.Int);
            cmd.Parameters["@LowerBound"].Value = LowerBound;

            cmd.Parameters.Add("@UpperBound", SqlDbType.Int);
            cmd.Parameters["@UpperBound"].Value = UpperBound;

            cmd.Parameters.Add("@CourseTypeID", SqlDbType.Int);
            cmd.Parameters["@CourseTypeID"].Value = CourseTypeID;


            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }
        #endregion

        #region TeachersInDana
        /// <summary>
        /// گرفتن لیست مدرسین دانش آموزان 
        /// </summary>
        public static DataTable TeachersInDana()
        {
            // This takes no parameters and returns every row the procedure yields.
            SqlCommand cmd = new SqlCommand("spDTeacherList");
            cmd.CommandType = CommandType.StoredProcedure;

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;

        }
        #endregion

        #region ResultsInDana
        /// <summary>
        /// گرفتن لیست نمرات
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="DoreID">دوره مورد نظر</param>
        /// <param name="GradeID">شماره کلاس</param>
        /// <param name="MajorID">رشته</param>
        /// <param name="CourseID">درس</param>
        /// <param name="GroupID">گروه</param>
        /// <returns></returns>
        public static DataTable ResultsInDana(Int32 YearID, Int32 DoreID, Int32 GradeID, Int32 MajorID, Int32 CourseID, Int32 GroupID)
        {
            //تنظم پارامترها
            SqlCommand cmd = new SqlCommand("spDResultsList");
            cmd.CommandType = CommandType.StoredProcedure;

            // Year, dore, grade, major and course are always sent.
            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;


            cmd.Parameters.Add("@Dore", SqlDbType.Int);
            cmd.Parameters["@Dore"].Value = DoreID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;

            cmd.Parameters.Add("@Major", SqlDbType.Int);
            cmd.Parameters["@Major"].Value = MajorID;

            cmd.Parameters.Add("@Course", SqlDbType.Int);
            cmd.Parameters["@Course"].Value = CourseID;

            // Here 0 omits @Groupe, while StudentsInDana uses -1 for the same parameter. A caller
            // passing -1 here sends -1 as a group filter.
            if (GroupID != 0)
            {
                cmd.Parameters.Add("@Groupe", SqlDbType.Int);
                cmd.Parameters["@Groupe"].Value = GroupID;

            }

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }
        #endregion

        #region ClassInAmooz
        /// <summary>
        /// گرفتن لیست كلاس ها در دبیرستان
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="GradeID">پایه مورد نظر</param>
        public static DataTable ClassInAmooz(Int32 YearID, Int32 GradeID)
        {
            // This group of methods uses the spR procedures, and the Dabestan group below uses the
            // spE procedures with the same parameters.
            SqlCommand cmd = new SqlCommand("spRClassList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }

        /// <summary>
        /// گرفتن لیست دانش آموزان در دبیرستان
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="GradeID">پایه مورد نظر</param>
        /// <param name="ClassID">شماره کلاس</param>
        public static DataTable StudentsInAmooz(Int32 YearID, Int32 GradeID, Int32 ClassID)
        {
            SqlCommand cmd = new SqlCommand("spRStudentsList");
            cmd.CommandType = CommandType.StoredProcedure;

            // Year and grade are always sent.
            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;

            // A ClassID of 0 omits @ClassNo, so only year and grade reach the procedure.
            if (ClassID != 0)
            {
                cmd.Parameters.Add("@ClassNo", SqlDbType.Int);
                cmd.Parameters["@ClassNo"].Value = ClassID;
            }

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }

        /// <summary>
        /// گرفتن لیست دروس در دبیرستان
        /// </summary>
        /// <param name="Serial">شماره سریال</param>
        /// <param name="Title">نام درس</param>
        public static DataTable CoursesInAmoz(int Serial, string Title)
        {
            SqlCommand cmd = new SqlCommand("spRCoursesList");
            cmd.CommandType = CommandType.StoredProcedure;
            DataTable dt;

            // Serial is an int but is sent as BigInt, and 0 leaves it out.
            if (Serial != 0)
            {
                cmd.Parameters.Add("@Serial", SqlDbType.BigInt);
                cmd.Parameters["@Serial"].Value = Serial;
            }


            // A null or empty Title leaves @Title out. With Serial also 0, the procedure is called
            // with no parameters at all.
            if (!string.IsNullOrEmpty(Title))
            {
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 50);
                cmd.Parameters["@Title"].Value = Title;
            }

            dt =GeneralDAL.ExecuteCommand(cmd);

            // ExecuteCommand has already returned the rows as a DataTable, so the command is no
            // longer needed.
            cmd.Dispose();

            return dt;
        }

        /// <summary>
        /// گرفتن لیست نمرات در دبیرستان
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="LevelID">دوره مورد نظر</param>
        /// <param name="ClassID">شماره کلاس</param>
        public static DataTable ResultsInAmoz(Int32 YearID, Int32 LevelID, Int32 ClassID)
        {
            SqlCommand cmd = new SqlCommand("spRResultsList");
            cmd.CommandType = CommandType.StoredProcedure;

            // Year and level are always sent.
            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Level", SqlDbType.Int);
            cmd.Parameters["@Level"].Value = LevelID;

            // A ClassID of 0 omits @Class, leaving only year and level.
            if (ClassID != 0)
            {
                cmd.Parameters.Add("@Class", SqlDbType.Int);
                cmd.Parameters["@Class"].Value = ClassID;
            }

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;

        }
        #endregion

        #region ClassInAmoozDabestan
        /// <summary>
        /// گرفتن لیست كلاس ها در آموزش و پرورش
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="GradeID">پایه مورد نظر</param>
        public static DataTable ClassInAmoozDabestan(Int32 YearID, Int32 GradeID)
        {
            // This matches ClassInAmooz, but against spEClassList.
            SqlCommand cmd = new SqlCommand("spEClassList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }

        /// <summary>
        /// گرفتن لیست دانش آموزان در آموزش و پرورش
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="GradeID">پایه مورد نظر</param>
        /// <param name="ClassID">شماره کلاس</param>
        public static DataTable StudentsInAmoozDabestan(Int32 YearID, Int32 GradeID, Int32 ClassID)
        {
            SqlCommand cmd = new SqlCommand("spEStudentsList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Grade", SqlDbType.Int);
            cmd.Parameters["@Grade"].Value = GradeID;

            // A ClassID of 0 omits @ClassNo, as in StudentsInAmooz.
            if (ClassID != 0)
            {
                cmd.Parameters.Add("@ClassNo", SqlDbType.Int);
                cmd.Parameters["@ClassNo"].Value = ClassID;
            }

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;
        }

        /// <summary>
        /// گرفتن لیست دروس در آموزش و پرورش
        /// </summary>
        /// <param name="Serial">شماره سریال</param>
        /// <param name="Title">نام درس</param>
        public static DataTable CoursesInAmozDabestan(int Serial, string Title)
        {
            SqlCommand cmd = new SqlCommand("spECoursesList");
            cmd.CommandType = CommandType.StoredProcedure;
            DataTable dt;

            // Serial is sent as BigInt and omitted when 0. Title is omitted when null or empty.
            // With both omitted, no parameters are sent.
            if (Serial != 0)
            {
                cmd.Parameters.Add("@Serial", SqlDbType.BigInt);
                cmd.Parameters["@Serial"].Value = Serial;
            }


            if (!string.IsNullOrEmpty(Title))
            {
                cmd.Parameters.Add("@Title", SqlDbType.NVarChar, 50);
                cmd.Parameters["@Title"].Value = Title;
            }

            dt = GeneralDAL.ExecuteCommand(cmd);

            // The rows are already held in the returned DataTable, so the command can be released.
            cmd.Dispose();

            return dt;
        }

        /// <summary>
        /// گرفتن لیست نمرات در آموزش و پرورش
        /// </summary>
        /// <param name="YearID">سال مورد نظر</param>
        /// <param name="LevelID">دوره مورد نظر</param>
        /// <param name="ClassID">شماره کلاس</param>
        public static DataTable ResultsInAmozDabestan(Int32 YearID, Int32 LevelID, Int32 ClassID)
        {
            SqlCommand cmd = new SqlCommand("spEResultsList");
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add("@Year", SqlDbType.Int);
            cmd.Parameters["@Year"].Value = YearID;

            cmd.Parameters.Add("@Level", SqlDbType.Int);
            cmd.Parameters["@Level"].Value = LevelID;

            // A ClassID of 0 omits @Class, leaving only year and level.
            if (ClassID != 0)
            {
                cmd.Parameters.Add("@Class", SqlDbType.Int);
                cmd.Parameters["@Class"].Value = ClassID;
            }

            DataTable dt = GeneralDAL.ExecuteCommand(cmd);

            return dt;

        }
        #endregion
    }
}
