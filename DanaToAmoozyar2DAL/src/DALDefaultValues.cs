/*
 * Supplies one fixed placeholder date: year 1, with month, day, hour, minute, second and
 * millisecond all set to 1.
 */
using System;

namespace DanaToAmoozyar2DAL
{
    public static class DALDefaultValues
    {
        public static DateTime DefaultDate
        {
            get{
                return new DateTime(1,1,1,1,1,1,1);
            }
        }
    }
}
