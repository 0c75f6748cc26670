/*
 * Parses a day/month/year string such as "15/3/2020" into midnight on 15 March 2020. Empty input
 * throws ArgumentException, and missing parts or invalid values throw during parsing.
 */
using System;

namespace Docu_Generator.Common.Tools
{
    public static class DateTimeHelper
    {
        public static DateTime GetInFixedFormat(string current) {
            if (string.IsNullOrEmpty(current)) {
                throw new ArgumentException("Argument shouldn't be null or empty");
            }

            var datePart = current.Split('/');
            int day = int.Parse(datePart[0]);
            int month = int.Parse(datePart[1]);
            int year = int.Parse(datePart[2]);
            return new DateTime(year, month, day);
        }
    }
}
