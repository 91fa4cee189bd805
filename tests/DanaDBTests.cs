/*
 * Checks the DanaDB list queries against the rows TestData inserts into the school database,
 * reading one column of each returned table as text through Db.Values. Each test instance first
 * calls TestData.Ready, which runs TestData's one-time inserts and, through Db, the database setup
 * before them. Every expected array, order included, follows from those rows, so a change to
 * TestData means rechecking these values.
 */
using DanaToAmoozyar2DAL;
using Xunit;
using static Tests.Db;

namespace Tests
{
    public class DanaDBTests
    {
        /// <summary>
        /// Touching TestData runs its static constructor once per test run, so the rows exist
        /// before any query; later instances add nothing.
        /// </summary>
        public DanaDBTests() { TestData.Ready(); }

        [Fact]
        public void YearsAndDores()
        {
            Assert.Equal(new[] { "1402-1403", "1403-1404" }, Values(DanaDB.YearsInDana(), "Title"));
            // A year of 0 returns the terms of every year: ids 1 and 2 belong to 1402 and id 3 to
            // 1403. Passing 1402 gives only its two titles.
            Assert.Equal(new[] { "1", "2", "3" }, Values(DanaDB.DoreInDana(0), "ID"));
            Assert.Equal(new[] { "first term", "second term" }, Values(DanaDB.DoreInDana(1402), "Title"));
        }

        [Fact]
        public void RegistrationsAndMajors()
        {
            // Registration majors come from d_registration: students 1001, 1002 and 1004 are in
            // major 10 and 1003 in major 20, so each title appears once.
            Assert.Equal(new[] { "math", "science" }, Values(DanaDB.RegistratonsMajorsInDana(1402, 1, 10), "Title"));
            // Grade majors come from d_group instead, whose majors are 10 and 30, so arts appears
            // though no student is registered in it.
            Assert.Equal(new[] { "math", "arts" }, Values(DanaDB.GradesMajorsInDana(1402, 1, 10), "Title"));
            // No group row uses term 2, so that term has no majors.
            Assert.Empty(Values(DanaDB.GradesMajorsInDana(1402, 2, 10), "Title"));
            Assert.Equal(new[] { "1001", "1002", "1004" }, Values(DanaDB.RegitrationStudentsInDana(1402, 1, 10, 10), "StdID"));
            Assert.Equal(new[] { "Nasiri" }, Values(DanaDB.RegitrationStudentsInDana(1402, 1, 10, 20), "LastName"));
        }

        [Fact]
        public void CoursesAndGroups()
        {
            // The courses are those of the major 10 groups, codes 101 and 102.
            Assert.Equal(new[] { "Algebra", "Physics" }, Values(DanaDB.CoursesInDana(1402, 1, 10, 10), "Title"));
            Assert.Equal(new[] { "A", "B" }, Values(DanaDB.GroupsInDana(1402, 1, 10, 10, 101), "Title"));
            Assert.Equal(new[] { "3" }, Values(DanaDB.GroupsInDana(1402, 1, 10, 10, 102), "ID"));
            // This overload takes a code range and a course type: 101 and 102 are type 1 inside
            // 100 to 199, while 201, the only type 2 course, lies outside the range.
            Assert.Equal(new[] { "101", "102" }, Values(DanaDB.CoursesInDana(100, 199, 1), "Code"));
            Assert.Empty(Values(DanaDB.CoursesInDana(100, 199, 2), "Code"));
        }

        [Fact]
        public void StudentsWithAndWithoutCourseAndGroup()
        {
            // -1 for course and group means no filter, giving every major 10 registration.
            Assert.Equal(new[] { "1001", "1002", "1004" }, Values(DanaDB.StudentsInDana(1402, 1, 10, 10, -1, -1), "StdID"));
            // Course 101 has groups 1 and 2, which hold students 1001 and 1002.
            Assert.Equal(new[] { "1001", "1002" }, Values(DanaDB.StudentsInDana(1402, 1, 10, 10, 101, -1), "StdID"));
            Assert.Equal(new[] { "Ahmadi" }, Values(DanaDB.StudentsInDana(1402, 1, 10, 10, -1, 2), "LastName"));
            // Group 3 of course 102 holds only 1001, who is also in group 1.
            Assert.Equal(new[] { "1001" }, Values(DanaDB.StudentsInDana(1402, 1, 10, 10, 102, 3), "StdID"));
            // Unlike -1, a course of 0 is used as a code and matches nothing.
            Assert.Empty(Values(DanaDB.StudentsInDana(1402, 1, 10, 10, 0, -1), "StdID"));
        }

        [Fact]
        public void ResultsForAllGroupsOrOne()
        {
            // Group 0 here means every group of course 101. The 15.0 mark reads back as 15 through
            // Convert.ToString.
            var all = DanaDB.ResultsInDana(1402, 1, 10, 10, 101, 0);
            Assert.Equal(new[] { "1001", "1002" }, Values(all, "StdID"));
            Assert.Equal(new[] { "18.5", "15" }, Values(all, "Mark"));
            Assert.Equal(new[] { "Ahmadi" }, Values(DanaDB.ResultsInDana(1402, 1, 10, 10, 101, 2), "LastName"));
        }

        [Fact]
        public void Teachers()
        {
            Assert.Equal(new[] { "Hosseini" }, Values(DanaDB.TeachersInDana(), "LastName"));
        }

        [Fact]
        public void RahnamaeeLists()
        {
            // Class numbers are the student id modulo 1000, so 2001 and 2002 give classes 1 and 2,
            // titled by edition, grade and class number.
            Assert.Equal(new[] { "R7-1", "R7-2" }, Values(DanaDB.ClassInAmooz(1402, 7), "Title"));
            Assert.Equal(new[] { "2001", "2002" }, Values(DanaDB.StudentsInAmooz(1402, 7, 0), "StdID"));
            Assert.Equal(new[] { "Omid" }, Values(DanaDB.StudentsInAmooz(1402, 7, 2), "FirstName"));
            // Serials are id modulo 100 plus 10, giving 11 for Math and 12 for Quran. Reading also
            // has serial 11 but is in edition E, so it is not listed. A serial of 0 and a null or
            // empty title do not filter.
            Assert.Equal(new[] { "Math", "Quran" }, Values(DanaDB.CoursesInAmoz(0, null), "CourseTitle"));
            Assert.Equal(new[] { "Quran" }, Values(DanaDB.CoursesInAmoz(12, ""), "CourseTitle"));
            Assert.Equal(new[] { "11" }, Values(DanaDB.CoursesInAmoz(0, "Math"), "SerialNo"));
            // Class 0 covers both students of grade 7, with marks 17 and 19.
            Assert.Equal(new[] { "17", "19" }, Values(DanaDB.ResultsInAmoz(1402, 7, 0), "Mark"));
            Assert.Equal(new[] { "Quran" }, Values(DanaDB.ResultsInAmoz(1402, 7, 2), "Title"));
        }

        [Fact]
        public void DabestanLists()
        {
            Assert.Equal(new[] { "E3-1" }, Values(DanaDB.ClassInAmoozDabestan(1402, 3), "Title"));
            Assert.Equal(new[] { "Leila" }, Values(DanaDB.StudentsInAmoozDabestan(1402, 3, 1), "FirstName"));
            // Grade 3 has only class 1, from student 3001.
            Assert.Empty(Values(DanaDB.StudentsInAmoozDabestan(1402, 3, 2), "FirstName"));
            Assert.Equal(new[] { "Reading" }, Values(DanaDB.CoursesInAmozDabestan(11, "Reading"), "CourseTitle"));
            Assert.Equal(new[] { "20" }, Values(DanaDB.ResultsInAmozDabestan(1402, 3, 0), "Mark"));
        }
    }
}
