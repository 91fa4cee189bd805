/*
 * Holds one filter condition: a field name, an operator, one or two string parameters and,
 * depending on the field type, parsed date bounds or numbers. The expression constructor takes
 * text such as `Name.Contains("abc")` or `Age > "5"` and strips the quotes from the value. The
 * other constructors go through SetFilterItem, which normalizes by field type. Date fields are
 * parsed as PersianDate into start and end DateTime values, with the end running to 23:59:59 of
 * the day. Numeric fields are parsed to doubles, half-open ranges become single comparisons, and
 * unusable input becomes NoFilter. Properties read and write the fields directly and never rerun
 * that normalization.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rallenor
{
    public class FilterItem
    {
        private string _fieldName;
        private FilterTypes _filterType;
        private string _firstParameter;
        private string _secondParameter;
        /// <summary>
        /// Filled only by SetFilterItem for a DateTime field whose first parameter parses;
        /// otherwise they keep their previous values, which are null on a new object.
        /// </summary>
        private DateTime? _startDate;
        private DateTime? _endDate;
        /// <summary>
        /// SetFilterItem resets both to null on every call and fills them only for Double, Int,
        /// Byte and Long fields; the second is parsed only for Between and NotBetween.
        /// </summary>
        private double? _firstNumber;
        private double? _secondNumber;
        private FieldType _fieldType;

        public FilterItem()
        {
        }

        /// <summary>
        /// The expression is split on spaces, dots and parentheses into at most three segments, so
        /// the third keeps a quoted value whole. The field type stays at its default and no date or
        /// number normalization runs.
        /// </summary>
        public FilterItem(string filterExp)
        {
            // Parentheses are added only in the "!" and default branches, so in the "(" branch the
            // "(" stays attached to the field segment.
            var splitChars = new List<string>() { " ", "." };

            string[] seg;

            // With a leading "(", only an operator of "!=" sets a condition (NotIsNull). The "(" is
            // dropped from the field name.
            if (filterExp.StartsWith("("))
            {

                // No segment limit here, unlike the other two branches.
                seg = filterExp.Split(splitChars.ToArray(), StringSplitOptions.RemoveEmptyEntries);

                if (seg[1].Equals("!="))
                {
                    _fieldName = seg[0].Substring(1);
                    _filterType = FilterTypes.NotIsNull;
                    _firstParameter = "null";
                }

                return;
            }

            if (filterExp.StartsWith("!"))
            {
                splitChars.Add("(");
                splitChars.Add(")");

                seg = filterExp.Split(splitChars.ToArray(), 3, StringSplitOptions.RemoveEmptyEntries);
                // The method name in seg[1] is never read, so any call after "!" becomes
                // DoesNotContain.
                _fieldName = seg[0].Substring(1, seg[0].Length - 1);

                _filterType = FilterTypes.DoesNotContain;
                // Keeps the text between the first character and the last double quote; for
                // `!Name.Contains("abc")` seg[2] is `"abc")`, its last quote is at index 4, and
                // Substring(1, 3) gives abc.
                _firstParameter = seg[2].Substring(1, seg[2].LastIndexOf(@"""") - 1);

                return;
            }

            {
                splitChars.Add("(");
                splitChars.Add(")");

                seg = filterExp.Split(splitChars.ToArray(), 3, StringSplitOptions.RemoveEmptyEntries);

                _fieldName = seg[0];

                // An operator not listed here leaves FilterType at its enum default and
                // FirstParameter null.
                switch (seg[1])
                {
                    case "StartsWith":
                        _filterType = FilterTypes.StartsWith;
                        _firstParameter = seg[2].Substring(1, seg[2].LastIndexOf(@"""") - 1);
                        break;
                    case "Contains":
                        _filterType = FilterTypes.Contains;
                        _firstParameter = seg[2].Substring(1, seg[2].LastIndexOf(@"""") - 1);
                        break;
                    case "EndsWith":
                        _filterType = FilterTypes.EndsWith;
                        _firstParameter = seg[2].Substring(1, seg[2].LastIndexOf(@"""") - 1);
                        break;
                    case "=":
                        // Three consecutive double quotes mark a quoted empty literal; for `Name =
                        // """"` seg[2] is four quotes, the last is at index 3, and Substring(3, 0)
                        // gives an empty parameter.
                        if (seg[2].Contains(@""""""""))
                        {
                            _filterType = FilterTypes.IsEmpty;
                            _firstParameter = seg[2].Substring(3, seg[2].LastIndexOf(@"""") - 3);
                        }
                        else
                        {
                            _filterType = FilterTypes.EqualTo;
                            _firstParameter = seg[2].Substring(1, seg[2].LastIndexOf(@"""") - 1);
                        }
                        break;
                    case "<>":
                        // Same test as the "=" case, producing NotIsEmpty instead of IsEmpty.
                        if (seg[2].Contains(@""""""""))
                        {
                            _filterType = FilterTypes.NotIsEmpty;
                            _firstParameter = seg[2].Substring(3, seg[2].LastIndexOf(@"""") - 3);
                        }
                        else
                        {
                            _filterType = FilterTypes.NotEqualTo;
                            _firstParameter = seg[2].Substring(1, seg[2].LastIndexOf(@"""") - 1);
                        }
                        break;
                    case ">":
                        _filterType = FilterTypes.GreaterThan;
                        _firstParameter = seg[2].Substring(1, seg[2].LastIndexOf(@"""") - 1);
                        break;
                    case "<":
                        _filterType = FilterTypes.LessThan;
                        _firstParameter = seg[2].Substring(1, seg[2].LastIndexOf(@"""") - 1);
                        break;
                    case ">=":
                        _filterType = FilterTypes.GreaterThanOrEqualTo;
                        _firstParameter = seg[2].Substring(1, seg[2].LastIndexOf(@"""") - 1);
                        break;
                    case "<=":
                        _filterType = FilterTypes.LessThanOrEqualTo;
                        _firstParameter = seg[2].Substring(1, seg[2].LastIndexOf(@"""") - 1);
                        break;
                    // The parameter is the fixed text "null" and seg[2] is not read.
                    case "==":
                        _filterType = FilterTypes.IsNull;
                        _firstParameter = "null";
                        break;
                }
            }
        }
        /// <summary>
        /// FieldType.String matches none of the date or number branches in SetFilterItem, so the
        /// parameters are stored as given.
        /// </summary>
        public FilterItem(string fieldName, FilterTypes filterType, string firstParam, string secondParam)
        {
            SetFilterItem(fieldName, filterType, firstParam, secondParam, FieldType.String);
        }

        public FilterItem(string fieldName, FilterTypes filterType, string firstParam, string secondParam, FieldType fieldType)
        {
            SetFilterItem(fieldName, filterType, firstParam, secondParam, fieldType);
        }

        /// <summary>
        /// Shorthand for a Contains filter on a string field with an empty second parameter.
        /// </summary>
        public FilterItem(string descriptionFiledName, string contains)
        {
            SetFilterItem(descriptionFiledName, FilterTypes.Contains, contains, "", FieldType.String);
        }

        /// <summary>
        /// Normalizes the arguments and stores them in the fields only at the end; some numeric
        /// range cases instead call itself with a one-sided operator and return, letting the inner
        /// call store the result.
        /// </summary>
        private void SetFilterItem(string fieldName, FilterTypes filterType, string firstParam, string secondParam, FieldType fieldType)
        {
            _fieldName = fieldName;

            if (fieldType == FieldType.DateTime)
            {
                // An empty first date disables the filter unless it is a null check, and the date
                // fields are left unset.
                if (firstParam == string.Empty && filterType != FilterTypes.IsNull && filterType != FilterTypes.NotIsNull)
                {
                    filterType = FilterTypes.NoFilter;
                }
                else
                {
                    var pd1 = new PersianDate(firstParam);
                    var pd2 = new PersianDate(secondParam);

                    // A first date equal to PersianDate.DefaultDate counts as unparsed and drops
                    // to NoFilter below.
                    if (pd1.MilaadiDate != PersianDate.DefaultDate)
                    {
                        // The first parameter is rewritten into PersianDate's short form, and the
                        // second too when it parses.
                        firstParam = pd1.ToShortString(true);

                        DateTime? startDate = pd1.MilaadiDate;
                        DateTime? endDate = null;
                        if (pd2.MilaadiDate != PersianDate.DefaultDate)
                        {
                            endDate = pd2.MilaadiDate;
                            secondParam = pd2.ToShortString(true);
                        }
                        // Added so that a bound covers the whole day; EqualTo on a date d becomes
                        // Between d and d plus 23:59:59.
                        var addTime = new TimeSpan(23, 59, 59);

                        switch (filterType)
                        {
                            case FilterTypes.EqualTo:
                                endDate = startDate;
                                endDate = endDate.Value.Add(addTime);
                                // EqualTo clears the second parameter, while NotEqualTo keeps
                                // whatever was passed.
                                secondParam = string.Empty;
                                filterType = FilterTypes.Between;
                                break;

                            case FilterTypes.NotEqualTo:
                                endDate = startDate;
                                endDate = endDate.Value.Add(addTime);
                                filterType = FilterTypes.NotBetween;
                                break;

                            // GreaterThan d means after the last second of d, and
                            // LessThanOrEqualTo d means up to that same moment.
                            case FilterTypes.GreaterThan:
                            case FilterTypes.LessThanOrEqualTo:
                                startDate = startDate.Value.Add(addTime);
                                endDate = null;
                                break;

                            // These compare against the parsed date as it is.
                            case FilterTypes.LessThan:
                            case FilterTypes.GreaterThanOrEqualTo:
                                endDate = null;
                                break;

                            // A range with no valid second date becomes NoFilter; unlike numeric
                            // fields it is not turned into a one-sided comparison.
                            case FilterTypes.Between:
                            case FilterTypes.NotBetween:
                                if (endDate.HasValue)
                                    endDate = endDate.Value.Add(addTime);
                                else
                                    filterType = FilterTypes.NoFilter;
                                break;
                        }

                        _startDate = startDate;
                        _endDate = endDate;
                    }
                    else
                    {
                        filterType = FilterTypes.NoFilter;
                    }
                }
            }

            // Reset here because the recursive calls below rely on starting from empty numbers.
            _firstNumber = null;
            _secondNumber = null;

            if (fieldType == FieldType.Double || fieldType == FieldType.Int || fieldType == FieldType.Byte || fieldType == FieldType.Long)
            {
                try
                {
                    _firstNumber = Convert.ToDouble(firstParam);
                }

                catch (Exception)
                {
                    _firstNumber = null;
                }

                if (filterType == FilterTypes.Between || filterType == FilterTypes.NotBetween)
                {
                    try
                    {
                        _secondNumber = Convert.ToDouble(secondParam);
                    }

                    catch (Exception)
                    {
                        _secondNumber = null;
                    }
                }

                // If neither number parsed, for example "abc" with GreaterThan, the filter becomes
                // NoFilter and both parameters are cleared; null checks keep their type.
                if (_firstNumber == null && _secondNumber == null && filterType != FilterTypes.IsNull && filterType != FilterTypes.NotIsNull)
                {
                    filterType = FilterTypes.NoFilter;
                    firstParam = "";
                    secondParam = "";
                }

                // A range with one missing end is rewritten as a single comparison. Between "" and
                // "10" becomes LessThanOrEqualTo "10", and NotBetween "" and "10" becomes
                // GreaterThan "10". The recursion stops because the new operator is no longer a
                // range.
                if (filterType == FilterTypes.Between || filterType == FilterTypes.NotBetween)
                {
                    if (_firstNumber == null)
                    {
                        if (filterType == FilterTypes.Between)
                        {
                            SetFilterItem(fieldName, FilterTypes.LessThanOrEqualTo, secondParam, "", fieldType);
                            return;
                        }
                        if (filterType == FilterTypes.NotBetween)
                        {
                            SetFilterItem(fieldName, FilterTypes.GreaterThan, secondParam, "", fieldType);
                            return;
                        }
                        SetFilterItem(fieldName, filterType, secondParam, "", fieldType);
                        return;
                    }

                    // Between "5" and "" becomes GreaterThanOrEqualTo "5"; NotBetween "5" and ""
                    // becomes LessThan "5".
                    if (_secondNumber == null)
                    {
                        if (filterType == FilterTypes.Between)
                        {
                            SetFilterItem(fieldName, FilterTypes.GreaterThanOrEqualTo, firstParam, "", fieldType);
                            return;
                        }
                        if (filterType == FilterTypes.NotBetween)
                        {
                            SetFilterItem(fieldName, FilterTypes.LessThan, firstParam, "", fieldType);
                            return;
                        }
                    }
                }
                else
                {
                    if (_firstNumber == null && _secondNumber != null)
                    {
                        SetFilterItem(fieldName, filterType, secondParam, "", fieldType);
                        return;
                    }
                }
            }
            // The field type is written only here, so the expression constructor leaves it at its
            // default.
            _filterType = filterType;
            _firstParameter = firstParam;
            _secondParameter = secondParam;
            _fieldType = fieldType;
        }

        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value; }
        }

        public FilterTypes FilterType
        {
            get { return _filterType; }
            set { _filterType = value; }
        }

        public string FirstParameter
        {
            get { return _firstParameter; }
            set { _firstParameter = value; }
        }

        public string SecondParameter
        {
            get { return _secondParameter; }
            set { _secondParameter = value; }
        }

        public DateTime? StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public DateTime? EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        public double? FirstNumber
        {
            get { return _firstNumber; }
            set { _firstNumber = value; }
        }

        public double? SecondNumber
        {
            get { return _secondNumber; }
            set { _secondNumber = value; }
        }

        /// <summary>
        /// Like the other setters this assigns directly; changing FieldType or a parameter later
        /// does not update StartDate, EndDate or the numbers.
        /// </summary>
        public FieldType FieldType
        {
            get { return _fieldType; }
            set { _fieldType = value; }
        }
    }
}
