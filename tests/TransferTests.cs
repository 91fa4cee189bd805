/*
 * xUnit tests that call the BothDB, ClassDAL, PersonalsDAL, ResultsDAL and StudentDAL write
 * methods, read the stored rows back through the Amoozyar2DB query helpers and compare them with
 * fixed values from the fixture data that TestData.Ready provides. Each test class calls
 * TestData.Ready in its constructor, and xUnit builds a new instance per test, so it runs before
 * every test. The return codes being checked are 1 for a new row, 0 for a duplicate that is not
 * overwritten and -1 for an unknown key. The static Global.WhichGrade picks which source edition a
 * record is read from, and it must be Student unless a test sets it through WithGrade.
 */
using System;
using System.Data;
using System.Linq;
using DanaToAmoozyar2DAL;
using PajooheshConvert;
using Xunit;
using static Tests.Db;

namespace Tests
{
    public class Amoozyar2DBTests
    {
        public Amoozyar2DBTests() { TestData.Ready(); }

        [Fact]
        public void YearsGradesAndLevels()
        {
            Assert.Equal(new[] { "1402", "1403" }, Values(Amoozyar2DB.YearsInAmooz2(), "Title"));
            Assert.Equal(new[] { "High school", "Middle school" }, Values(Amoozyar2DB.GradesInAmooz2(), "Title"));
            Assert.Equal(new[] { "High school" }, Values(Amoozyar2DB.GradesRegInAmooz2(1402), "Title"));
            Assert.Equal(new[] { "Tenth", "Eleventh" }, Values(Amoozyar2DB.LevelsInAmooz2(1), "Title"));
            Assert.Equal(new[] { "21" }, Values(Amoozyar2DB.LevelsRegInAmooz2(1403, 2), "ID"));
            // Level 21 is listed for 1403 under grade 2 only, so the same year under grade 1 gives
            // an empty table rather than null.
            Assert.Empty(Values(Amoozyar2DB.LevelsRegInAmooz2(1403, 1), "ID"));
        }

        [Fact]
        public void CourseTypes()
        {
            Assert.Equal(new[] { "Core", "Elective" }, Values(Amoozyar2DB.CoursesTypesInAmooz2(1, 11), "Title"));
            // The course types depend on the grade id, so grade 2 with level 11 yields no rows.
            Assert.Empty(Values(Amoozyar2DB.CoursesTypesInAmooz2(2, 11), "Title"));
        }
    }

    public class TransferTests
    {
        public TransferTests() { TestData.Ready(); }

        /// <summary>
        /// Global.WhichGrade is static and shared, so the finally block puts it back to Student
        /// even when the assertion throws; otherwise later tests would read their records from the
        /// wrong edition.
        /// </summary>
        static void WithGrade(Global.DanaAppGrades grade, Action action)
        {
            Global.WhichGrade = grade;
            try { action(); }
            finally { Global.WhichGrade = Global.DanaAppGrades.Student; }
        }

        /// <summary>
        /// Passing -1 as the class still finds students whose Class is DBNull, as
        /// StudentRegistration relies on. Single throws unless exactly one row has the number.
        /// </summary>
        static DataRow RegisteredRow(long level, string stdNo)
        {
            return Amoozyar2DB.RegStudentsInAmooz2(level, -1).Rows.Cast<DataRow>().Single(r => (string)r["StdNo"] == stdNo);
        }

        [Fact]
        public void StudentProfileForEachEdition()
        {
            // The first check is false and the second is true, which shows that
            // StudentRegProfileInBoth creates the record that CheckStdIdExistingInBoth looks for.
            // Registering 1001 a second time returns false.
            Assert.False(BothDB.CheckStdIdExistingInBoth("1001"));
            Assert.True(BothDB.StudentRegProfileInBoth(1001));
            Assert.True(BothDB.StudentRegProfileInBoth(1002));
            Assert.True(BothDB.CheckStdIdExistingInBoth("1001"));
            Assert.False(BothDB.StudentRegProfileInBoth(1001));
            WithGrade(Global.DanaAppGrades.Rahnamaee, () => Assert.True(BothDB.StudentRegProfileInBoth(2001)));
            WithGrade(Global.DanaAppGrades.Dabestan, () => Assert.True(BothDB.StudentRegProfileInBoth(3001)));
            Assert.True(BothDB.CheckStdIdExistingInBoth("2001") && BothDB.CheckStdIdExistingInBoth("3001"));

            foreach (var std in new[] { "1001", "1002", "2001" }) Assert.True(BothDB.StudentRegisterInBoth(std, 12, 0, false));
            DataRow ali = RegisteredRow(12, "1001"), sara = RegisteredRow(12, "1002"), nima = RegisteredRow(12, "2001");
            // Ali's father's job is stored as the string that GetJobString gives for Jobs.Teacher.
            // Nima, taken from the Rahnamaee edition, keeps the free text "driver" and has a null
            // BirthPlace.
            Assert.Equal(new object[] { "123", "0012345678", new DateTime(1986, 6, 2), "Qom", Global.GetJobString(Jobs.Teacher) },
                new[] { ali["IDCardNo"], ali["NationalNo"], ali["BirthDate"], ali["BirthPlace"], ali["FatherJob"] });
            // For Sara both IDCardNo and NationalNo hold the same national number, and her missing
            // birth date is stored as DBNull.
            Assert.Equal(new object[] { "0098765432", "0098765432", DBNull.Value, "بازنشسته" },
                new[] { sara["IDCardNo"], sara["NationalNo"], sara["BirthDate"], sara["FatherJob"] });
            Assert.Equal(new object[] { "driver", DBNull.Value }, new[] { nima["FatherJob"], nima["BirthPlace"] });
        }

        [Fact]
        public void StudentRegistration()
        {
            BothDB.StudentRegProfileInBoth(1003);
            Assert.Equal(1, ClassDAL.ClassRegisterInDA("11-A", 11));
            long classId = (long)Amoozyar2DB.ClassesInAmooz2(11).Rows[0]["ID"];
            Assert.False(BothDB.CheckStdIdRegExistingInBoth("1003", 11));
            Assert.True(BothDB.StudentRegisterInBoth("1003", 11, 0, false));
            Assert.True(BothDB.CheckStdIdRegExistingInBoth("1003", 11));
            // Registering again with a class but with the overwrite flag false is refused, and
            // Class stays DBNull. The same call with true succeeds and sets the class.
            Assert.False(BothDB.StudentRegisterInBoth("1003", 11, classId, false));
            Assert.Equal(DBNull.Value, RegisteredRow(11, "1003")["Class"]);
            Assert.True(BothDB.StudentRegisterInBoth("1003", 11, classId, true));
            Assert.Equal(new[] { "1003" }, Values(Amoozyar2DB.RegStudentsInAmooz2(11, classId), "StdNo"));
            // Student 9999 is not in the fixture data, so registration fails instead of creating
            // an empty row.
            Assert.False(BothDB.StudentRegisterInBoth("9999", 11, 0, false));
            Assert.False(BothDB.CheckStdIdRegExistingInBoth("1003", 12));
        }

        [Fact]
        public void CoursesForEachEdition()
        {
            Assert.False(BothDB.CheckCourseExistingInBoth("101", 11));
            Assert.True(BothDB.CoursesRegisterInBoth("101", 11, 5, false));
            Assert.True(BothDB.CoursesRegisterInBoth("201", 11, 0, false));
            Assert.True(BothDB.CheckCourseExistingInBoth("101", 11));
            // Course 101 first gets type 5. Its second registration, with type 6, only takes
            // effect when the overwrite flag is true.
            Assert.False(BothDB.CoursesRegisterInBoth("101", 11, 6, false));
            Assert.True(BothDB.CoursesRegisterInBoth("101", 11, 6, true));
            Assert.False(BothDB.CoursesRegisterInBoth("999", 11, 0, false));
            WithGrade(Global.DanaAppGrades.Rahnamaee, () => Assert.True(BothDB.CoursesRegisterInBoth("12", 11, 5, false)));
            WithGrade(Global.DanaAppGrades.Dabestan, () => Assert.True(BothDB.CoursesRegisterInBoth("11", 11, 0, false)));

            Assert.Equal(new[] { "Algebra", "Drawing", "Quran", "Reading" }, Values(Amoozyar2DB.CoursesInAmooz2(11, 0), "Title"));
            // Filtering by type 5 returns only Quran, the course registered as 12 in the Rahnamaee
            // edition, because 101 was moved to type 6 and the others have type 0.
            Assert.Equal(new[] { "Quran" }, Values(Amoozyar2DB.CoursesInAmooz2(11, 5), "Title"));
            Assert.Equal(new[] { "6" }, Values(Amoozyar2DB.CoursesInAmooz2(11, "101"), "TypeID"));
        }

        [Fact]
        public void PersonalsFromTheSourceTeacher()
        {
            Assert.True(BothDB.PersonalsRegisterInBoth(7));
            // A second registration of teacher 7 returns false, so the Hosseini row is never
            // duplicated and Single does not throw.
            Assert.False(BothDB.PersonalsRegisterInBoth(7));
            DataRow row = Amoozyar2DB.PersonalsInAmooz2().Rows.Cast<DataRow>().Single(r => (string)r["LastName"] == "Hosseini");
            Assert.Equal(new object[] { "555", "Shiraz", new DateTime(1981, 3, 21) }, new[] { row["IDCardNo"], row["IDCardPlace"], row["BirthDate"] });
        }

        [Fact]
        public void PersonalsRegisterInDA()
        {
            Assert.Equal(1, PersonalsDAL.PersonalsRegisterInDA("Kian", "Amini", "Saeed", "321", new DateTime(1990, 5, 6), "Rasht"));
            Assert.Equal(1, PersonalsDAL.PersonalsRegisterInDA("Dara", "Amini", "Saeed", "322", DateTime.MinValue, "Rasht"));
            // The repeated identical call returns 0, so duplicates are found by the person's
            // fields. DateTime.MinValue is stored as a null BirthDate, as the last assertion
            // shows.
            Assert.Equal(0, PersonalsDAL.PersonalsRegisterInDA("Dara", "Amini", "Saeed", "322", DateTime.MinValue, "Rasht"));
            var rows = Amoozyar2DB.PersonalsInAmooz2().Rows.Cast<DataRow>().Where(r => (string)r["LastName"] == "Amini").ToArray();
            Assert.Equal(new object[] { new DateTime(1990, 5, 6), DBNull.Value }, rows.Select(r => r["BirthDate"]));
        }

        [Fact]
        public void ClassRegisterInDA()
        {
            Assert.Equal(1, ClassDAL.ClassRegisterInDA("12-A", 12));
            Assert.Equal(0, ClassDAL.ClassRegisterInDA("12-A", 12));
            // Level 99 does not exist, so the class is refused with -1 instead of being stored.
            Assert.Equal(-1, ClassDAL.ClassRegisterInDA("12-A", 99));
            Assert.Equal(new[] { "12-A" }, Values(Amoozyar2DB.ClassesInAmooz2(12), "Title"));
        }

        /// <summary>Student 1004 in level 21 with course 102, an exam group and an exam of it.</summary>
        static long ExamFor1004(out long examGroup, out long course)
        {
            // The guard lets both exam tests call this helper in either order. Student 1004 and
            // course 102 are set up only when the student is not yet registered in level 21. The
            // exam group and the exam are still requested on every call.
            if (!BothDB.CheckStdIdRegExistingInBoth("1004", 21))
            {
                BothDB.StudentRegProfileInBoth(1004);
                BothDB.StudentRegisterInBoth("1004", 21, 0, false);
                BothDB.CoursesRegisterInBoth("102", 21, 0, false);
            }
            course = (long)Amoozyar2DB.CoursesInAmooz2(21, "102").Rows[0]["ID"];
            examGroup = BothDB.ExamGroupeRegisterInBoth(21, "Midterm");
            return BothDB.ExamRegisterInBoth(21, "102", examGroup, 20);
        }

        [Fact]
        public void ExamsAndResults()
        {
            long exam = ExamFor1004(out long examGroup, out long course);
            Assert.Contains("Midterm", Values(Amoozyar2DB.ExamGroupsInAmooz2(21), "Title"));
            Assert.Equal(-1, BothDB.ExamRegisterInBoth(21, "999", examGroup, 20));
            // A mark of 18 passed with the first flag false reads back as 9, so in that mode the
            // value is converted before it is stored.
            Assert.Equal(1, BothDB.ResultRegisterInBoth(21, exam, "1004", 18, false, true));
            Assert.Equal(new[] { "9" }, Values(Amoozyar2DB.ResultsInAmooz2(21, course, examGroup), "Mark"));
            // The second flag is false, so the existing result is kept and the call returns 0.
            Assert.Equal(0, BothDB.ResultRegisterInBoth(21, exam, "1004", 16, false, false));
            // With the first flag true the mark is stored as given: 0, 0.01, 97 and 98 each read
            // back unchanged and replace the one before. They are compared as raw doubles, not
            // through Values.
            foreach (double kept in new[] { 0, 0.01, 97, 98 })
            {
                Assert.Equal(1, BothDB.ResultRegisterInBoth(21, exam, "1004", kept, true, true));
                Assert.Equal(new[] { kept }, Amoozyar2DB.ResultsInAmooz2(21, course, examGroup).Rows.Cast<DataRow>().Select(r => (double)r["Mark"]));
            }
            // Student 1001 is not registered in level 21, so no result can be stored for it.
            Assert.Equal(-1, BothDB.ResultRegisterInBoth(21, exam, "1001", 15, true, false));
        }

        [Fact]
        public void UpdateStudentResult()
        {
            long exam = ExamFor1004(out long examGroup, out long course);
            // UpdateStudentResult returns the stored mark as a decimal. After the call with true,
            // the row holds 19.0 and Changed is true.
            Assert.Equal(17.5m, ResultsDAL.UpdateStudentResult("1004", exam, 17.5, false));
            Assert.Equal(19m, ResultsDAL.UpdateStudentResult("1004", exam, 19, true));
            DataRow row = Amoozyar2DB.ResultsInAmooz2(21, course, examGroup).Rows[0];
            Assert.Equal(new object[] { 19.0, true }, new[] { row["Mark"], row["Changed"] });
        }

        [Fact]
        public void StudentRegistrationStatus()
        {
            // An unknown student gives -1 with either flag. With the flag false, a profile without
            // a registration gives -2 and a registered student gives the id of the class. With the
            // flag true the result is 0 or 1, depending on whether the student is registered.
            Assert.Equal(-1, StudentDAL.GetStudentRegistrationStatus(5555, false));
            Assert.Equal(-1, StudentDAL.GetStudentRegistrationStatus(5555, true));
            Assert.True(BothDB.StudentRegProfileInBoth(1005));
            Assert.Equal(-2, StudentDAL.GetStudentRegistrationStatus(1005, false));
            Assert.Equal(0, StudentDAL.GetStudentRegistrationStatus(1005, true));
            Assert.Equal(1, ClassDAL.ClassRegisterInDA("11-B", 11));
            long classId = (long)Amoozyar2DB.ClassesInAmooz2(11).Rows.Cast<DataRow>().Single(r => (string)r["Title"] == "11-B")["ID"];
            Assert.True(BothDB.StudentRegisterInBoth("1005", 11, classId, false));
            Assert.Equal(classId, StudentDAL.GetStudentRegistrationStatus(1005, false));
            Assert.Equal(1, StudentDAL.GetStudentRegistrationStatus(1005, true));
        }
    }
}
