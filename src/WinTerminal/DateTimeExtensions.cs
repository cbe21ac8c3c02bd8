using System;

namespace WinTerminal
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Начало недели, в которой лежит дата: ближайший не поздний день startOfWeek.
        /// </summary>
        public static DateTime StartOfWeek(this DateTime date, DayOfWeek startOfWeek)
        {
            int diff = (7 + (date.DayOfWeek - startOfWeek)) % 7;
            return date.AddDays(-diff).Date;
        }
    }
}
