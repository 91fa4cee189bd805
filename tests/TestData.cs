/*
 * Fills the d_, ed_ and a_ tables once through Db.Insert, before any DanaDB test reads them. The
 * static constructor does this the first time Ready is touched. Each insert goes through Db, so
 * Db's static constructor runs first and the rows land in a freshly created school database. Pairs
 * cuts flat arrays into rows, and the Student and Edition helpers fill the remaining columns with
 * fixed values.
 */
using System.Collections.Generic;
using System.Linq;
using PajooheshConvert;

namespace Tests
{
    /// <summary>
    /// The source and target rows that a host's databases would already hold, put in once through
    /// GeneralDAL with parameterised text.
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// Years, terms, majors and students go in before the rows that refer to them by id.
        /// </summary>
        static TestData()
        {
            Db.Insert("d_year", "id", 1402, "title", "1402-1403");
            Db.Insert("d_year", "id", 1403, "title", "1403-1404");
            Db.Insert("d_dore", "id", 1, "year_id", 1402, "title", "first term");
            Db.Insert("d_dore", "id", 2, "year_id", 1402, "title", "second term");
            Db.Insert("d_dore", "id", 3, "year_id", 1403, "title", "first term");
            foreach (var major in new object[] { 10, "math", 20, "science", 30, "arts" }.Pairs())
                Db.Insert("d_major", "id", major[0], "title", major[1]);
            // Student 1002 has no birth date and 1003 an empty national code.
            Student(1001, "Ali", "Rezaei", "Hasan", "123", "0012345678", 650312, (int)Jobs.Teacher, "Qom");
            Student(1002, "Sara", "Ahmadi", "Majid", "0", "0098765432", null, (int)Jobs.Retired, "Yazd");
            Student(1003, "Reza", "Nasiri", "Ahmad", "456", "", 660101, (int)Jobs.Farmer, "Ilam");
            Student(1004, "Mina", "Saberi", "Hadi", "789", "0011122233", 670215, (int)Jobs.Doctor, "Sari");
            Student(1005, "Hoda", "Jafari", "Amir", "987", "0044455566", 680720, (int)Jobs.Engineer, "Arak");
            // Every registration is year 1402, term 1, grade 10, and only 1003 is in major 20.
            foreach (var r in new object[] { 1001, 10, 1002, 10, 1003, 20, 1004, 10 }.Pairs())
                Db.Insert("d_registration", "student_id", r[0], "year_id", 1402, "dore_id", 1, "grade_no", 10, "major_id", r[1]);
            foreach (var c in new object[] { 101, "Algebra", 1, 102, "Physics", 1, 201, "Drawing", 2 }.Pairs(3))
                Db.Insert("d_course", "code", c[0], "title", c[1], "course_type", c[2]);
            // Each group row is id, major, course code and title. Group 4 gives arts a group with
            // no registered student.
            foreach (var g in new object[] { 1, 10, 101, "A", 2, 10, 101, "B", 3, 10, 102, "A", 4, 30, 201, "A" }.Pairs(4))
                Db.Insert("d_group", "id", g[0], "year_id", 1402, "dore_id", 1, "grade_no", 10, "major_id", g[1], "course_code", g[2], "title", g[3]);
            // Student 1001 is in groups 1 and 3, so it appears under both courses.
            foreach (var m in new object[] { 1, 1001, 18.5, 2, 1002, 15.0, 3, 1001, 12.0 }.Pairs(3))
                Db.Insert("d_group_student", "group_id", m[0], "student_id", m[1], "mark", m[2]);
            Db.Insert("d_teacher", "id", 7, "first_name", "Maryam", "last_name", "Hosseini", "father_name", "Reza",
                "id_no", "555", "issue_place", "Shiraz", "birth_date", 600101);

            // Edition R uses grade 7 and edition E grade 3.
            Edition("R", 2001, 7, "Nima", "Math", 17.0);
            Edition("R", 2002, 7, "Omid", "Quran", 19.0);
            Edition("E", 3001, 3, "Leila", "Reading", 20.0);

            Db.Insert("a_year", "id", 1402, "title", "1402");
            Db.Insert("a_year", "id", 1403, "title", "1403");
            Db.Insert("a_grade", "id", 1, "title", "High school");
            Db.Insert("a_grade", "id", 2, "title", "Middle school");
            // Each level row is id, year, grade and title.
            foreach (var l in new object[] { 11, 1402, 1, "Tenth", 12, 1402, 1, "Eleventh", 21, 1403, 2, "Seventh" }.Pairs(4))
                Db.Insert("a_level", "id", l[0], "year_id", l[1], "grade_id", l[2], "title", l[3]);
            Db.Insert("a_course_type", "id", 5, "level_id", 11, "title", "Core");
            Db.Insert("a_course_type", "id", 6, "level_id", 11, "title", "Elective");
        }

        public static void Ready() { }

        static void Student(int id, string first, string last, string father, string idNo, string nationalCode,
            int? birthDate, int job, string birthPlace)
        {
            var row = new List<object> { "id", id, "first_name", first, "last_name", last, "father_name", father, "id_no", idNo,
                "national_code", nationalCode, "issue_place", "Tehran", "address", "Main St " + id, "telephone", "021-" + id,
                "father_job", job, "birth_place", birthPlace };
            // A missing birth date leaves the column out of the insert altogether.
            if (birthDate.HasValue) row.AddRange(new object[] { "birth_date", birthDate.Value });
            Db.Insert("d_student", row.ToArray());
        }

        /// <summary>A Rahnamaee or Dabestan student in class 1 or 2 of the grade, with one course and its result.</summary>
        static void Edition(string edition, long id, int grade, string name, string course, double mark)
        {
            // Class numbers come from the id: 2001 % 1000 = 1, 2002 gives 2 and 3001 gives 1.
            // Serials are id % 100 + 10, giving 11, 12 and 11 again for 3001, so only the edition
            // column keeps Math and Reading apart.
            int classNo = (int)(id % 1000);
            Db.Insert("ed_student", "edition", edition, "id", id, "first_name", name, "last_name", "Karami", "father_name", "Ali",
                "id_no", "9" + id, "national_code", "0" + id, "issue_place", "Tabriz", "birth_date", 700505, "address", "Street " + id,
                "telephone", "041-" + id, "father_job", "driver");
            Db.Insert("ed_class", "edition", edition, "id", classNo, "year_id", 1402, "grade_no", grade, "title", edition + grade + "-" + classNo);
            Db.Insert("ed_registration", "edition", edition, "student_id", id, "year_id", 1402, "grade_no", grade, "class_no", classNo);
            Db.Insert("ed_course", "edition", edition, "serial", (int)(id % 100) + 10, "title", course);
            Db.Insert("ed_result", "edition", edition, "student_id", id, "year_id", 1402, "course_serial", (int)(id % 100) + 10, "mark", mark);
        }

        /// <summary>
        /// Cuts a flat array into consecutive rows of size values. A length that is not a multiple
        /// of size gives a shorter last row.
        /// </summary>
        static IEnumerable<object[]> Pairs(this object[] values, int size = 2)
        {
            for (int i = 0; i < values.Length; i += size)
                yield return values.Skip(i).Take(size).ToArray();
        }
    }
}
