#region Using For Different Licenses
#endregion
namespace DanaToAmoozyar2DAL{public class CourseDAL{}}
