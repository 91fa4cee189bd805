using System;
using System.Data;
using DanaToAmoozyar2DAL;
using PajooheshConvert;
using Rallenor;

namespace Example
{
    /// <summary>
    /// A host program's part: today's Jalali date, then the school database on the SQL Server
    /// given as the first argument ("localhost" when none is given), made from Req Files when it
    /// is missing, and the source years in it.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            PersianDate today = PersianDate.Now;
            Console.WriteLine("Today: " + today.ToString("yyyy/MM/dd") + " (" + today.ToLongString() + ")");

            PreJobs.ServerName = args.Length > 0 ? args[0] : "localhost";
            PreJobs.Username = "sa";
            PreJobs.Password = "example";
            Global.SchoolCodes = new[] { 1 };
            GeneralDAL.UpdateConnection();

            string database = "Dana_" + Global.SchoolCodes[0];
            if (!PreJobs.ExistDB(database))
            {
                PreJobs.CreateDataBase(AppDomain.CurrentDomain.BaseDirectory);
                Console.WriteLine("Created " + database);
            }

            DataTable years = DanaDB.YearsInDana();
            Console.WriteLine("Source years in " + database + ": " + years.Rows.Count);
            foreach (DataRow year in years.Rows)
                Console.WriteLine("  " + year["ID"] + " " + year["Title"]);
        }
    }
}
