using System.Data.SqlClient;
#region Using For Different Licenses
using PajooheshConvert;
#endregion
namespace DanaToAmoozyar2DAL{public class CmbItemDAL{}}
