/*
 * Date helpers for the patient's data.
 */
using System;

namespace ForcePlatform.Utils
{
    public static class DateUtils
    {
        /// <summary>
        /// Whole years from birth to now: a year counts once its birthday has come.
        /// </summary>
        public static int GetAge(DateTime birth, DateTime now)
        {
            int age = now.Year - birth.Year;
            if (now.Date < birth.Date.AddYears(age))
                age--;
            return age;
        }
    }
}
