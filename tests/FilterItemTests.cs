/*
 * Checks how FilterItem turns an expression string, or a field, operator, two bounds and a field
 * type, into a normalised condition: field name, filter type and first parameter. Date and number
 * conditions are rewritten when a bound is missing. Unreadable operators or values collapse to
 * NoFilter.
 */
using System;
using Rallenor;
using Xunit;

namespace Tests
{
    public class FilterItemTests
    {
        static void AssertFilter(FilterItem item, string field, FilterTypes type, string first)
        {
            Assert.Equal(field, item.FieldName);
            Assert.Equal(type, item.FilterType);
            Assert.Equal(first, item.FirstParameter);
        }

        [Fact]
        public void FromAnExpression()
        {
            AssertFilter(new FilterItem("Name.Contains(\"ali\")"), "Name", FilterTypes.Contains, "ali");
            AssertFilter(new FilterItem("Code.StartsWith(\"12\")"), "Code", FilterTypes.StartsWith, "12");
            AssertFilter(new FilterItem("City = \"Tehran\""), "City", FilterTypes.EqualTo, "Tehran");
            // Four quotes inside the outer pair read as an empty string, giving IsEmpty rather
            // than EqualTo.
            AssertFilter(new FilterItem("City = \"\"\"\""), "City", FilterTypes.IsEmpty, "");
            // Comparing with null gives IsNull and keeps the word null as the parameter.
            AssertFilter(new FilterItem("City == null"), "City", FilterTypes.IsNull, "null");
            AssertFilter(new FilterItem("!Name.Contains(\"ali\")"), "Name", FilterTypes.DoesNotContain, "ali");
            // Outer parentheses are dropped, and != null gives NotIsNull.
            AssertFilter(new FilterItem("(City != null)"), "City", FilterTypes.NotIsNull, "null");
            // Spaces inside the quoted argument are kept.
            AssertFilter(new FilterItem("Name.Contains(\"ali reza\")"), "Name", FilterTypes.Contains, "ali reza");
            AssertFilter(new FilterItem("!Name.Contains(\"a b\")"), "Name", FilterTypes.DoesNotContain, "a b");
            AssertFilter(new FilterItem("Grade > \"12.5\""), "Grade", FilterTypes.GreaterThan, "12.5");
            // An unknown operator gives NoFilter with no parameter, and the field type defaults to
            // String.
            var unknown = new FilterItem("City ~ \"x\"");
            AssertFilter(unknown, "City", FilterTypes.NoFilter, null);
            Assert.Equal(FieldType.String, unknown.FieldType);
        }

        [Fact]
        public void DateConditionsAreNormalised()
        {
            // An equal date widens to the whole Jalali day, 1402/01/01 being 2023-03-21 from
            // midnight to 23:59:59. The parameter is rewritten in the short form that
            // PersianDate.ToShortString gives.
            var equal = new FilterItem("Day", FilterTypes.EqualTo, "1402/01/01", "", FieldType.DateTime);
            Assert.Equal(FilterTypes.Between, equal.FilterType);
            Assert.Equal(new DateTime(2023, 3, 21), equal.StartDate);
            Assert.Equal(new DateTime(2023, 3, 21, 23, 59, 59), equal.EndDate);
            Assert.Equal("2/01/01", equal.FirstParameter);

            // A date range missing its end is dropped entirely, unlike the number case below, and
            // so is a comparison with no date.
            var openRange = new FilterItem("Day", FilterTypes.Between, "1402/01/01", "", FieldType.DateTime);
            Assert.Equal(FilterTypes.NoFilter, openRange.FilterType);
            var noDate = new FilterItem("Day", FilterTypes.GreaterThan, "", "", FieldType.DateTime);
            Assert.Equal(FilterTypes.NoFilter, noDate.FilterType);
        }

        [Fact]
        public void NumberConditionsAreNormalised()
        {
            // A range with only an upper bound becomes LessThanOrEqualTo. The bound moves into the
            // first parameter and FirstNumber, and SecondNumber stays null.
            var upTo = new FilterItem("Grade", FilterTypes.Between, "", "10", FieldType.Double);
            AssertFilter(upTo, "Grade", FilterTypes.LessThanOrEqualTo, "10");
            Assert.Equal(10, upTo.FirstNumber);
            Assert.Null(upTo.SecondNumber);

            // Not between 5 and nothing means below 5, so NotBetween with only a lower bound
            // becomes LessThan.
            var notFrom = new FilterItem("Grade", FilterTypes.NotBetween, "5", "", FieldType.Int);
            AssertFilter(notFrom, "Grade", FilterTypes.LessThan, "5");

            var range = new FilterItem("Grade", FilterTypes.Between, "5", "10", FieldType.Int);
            Assert.Equal(new double?[] { 5, 10 }, new[] { range.FirstNumber, range.SecondNumber });
            Assert.Equal(FilterTypes.Between, range.FilterType);

            // Text that does not parse as a number clears the parameter and gives NoFilter. IsNull
            // needs no value and is kept.
            var text = new FilterItem("Grade", FilterTypes.EqualTo, "ten", "", FieldType.Long);
            AssertFilter(text, "Grade", FilterTypes.NoFilter, "");
            Assert.Equal(FilterTypes.IsNull, new FilterItem("Grade", FilterTypes.IsNull, "", "", FieldType.Int).FilterType);
        }

        [Fact]
        public void ContainsShortcut()
        {
            // The two-argument form is a Contains on a string field with an empty second
            // parameter.
            var item = new FilterItem("Description", "book");
            AssertFilter(item, "Description", FilterTypes.Contains, "book");
            Assert.Equal(FieldType.String, item.FieldType);
            Assert.Equal("", item.SecondParameter);
        }
    }
}
