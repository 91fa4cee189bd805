using System;
using System.Configuration;

namespace PajooheshConvert
{
    /// <summary>
    /// تنظیمات سراسری برنامه میزبان
    /// The part of the host program that the DAL reads: which edition of the source program is in
    /// use, and the school codes whose first one names the school database (Dana_code).
    /// </summary>
    public static class Global
    {
        public enum DanaAppGrades { Student, Rahnamaee, Dabestan }

        public static DanaAppGrades WhichGrade { get; set; } = DanaAppGrades.Student;

        public static int[] SchoolCodes { get; set; } = { 0 };

        /// <summary>
        /// Reads SchoolCodes (codes separated by commas) and WhichGrade from the host program's
        /// appSettings where they are given. Otherwise the values already set stay.
        /// </summary>
        public static void AppInitialize()
        {
            string codes = ConfigurationManager.AppSettings["SchoolCodes"];
            if (!string.IsNullOrEmpty(codes))
                SchoolCodes = Array.ConvertAll(codes.Split(','), code => Convert.ToInt32(code.Trim()));

            string grade = ConfigurationManager.AppSettings["WhichGrade"];
            if (!string.IsNullOrEmpty(grade))
                WhichGrade = (DanaAppGrades)Enum.Parse(typeof(DanaAppGrades), grade, true);
        }

        /// <summary>
        /// نام فارسی شغل
        /// </summary>
        public static string GetJobString(Jobs job)
        {
            switch (job)
            {
                case Jobs.Employee: return "کارمند";
                case Jobs.Worker: return "کارگر";
                case Jobs.Farmer: return "کشاورز";
                case Jobs.Teacher: return "فرهنگی";
                case Jobs.SelfEmployed: return "آزاد";
                case Jobs.Military: return "نظامی";
                case Jobs.Doctor: return "پزشک";
                case Jobs.Engineer: return "مهندس";
                case Jobs.Retired: return "بازنشسته";
                case Jobs.Unemployed: return "بیکار";
                default: return "نامشخص";
            }
        }
    }

    /// <summary>
    /// شغل پدر، as the source database keeps it in an int column.
    /// </summary>
    public enum Jobs
    {
        Unknown,
        Employee,
        Worker,
        Farmer,
        Teacher,
        SelfEmployed,
        Military,
        Doctor,
        Engineer,
        Retired,
        Unemployed
    }
}
