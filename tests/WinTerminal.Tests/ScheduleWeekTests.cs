using System;
using Xunit;

namespace WinTerminal.Tests
{
    public class ScheduleWeekTests
    {
        /// <summary>
        /// Окно расписания листает недели от понедельника текущей недели; воскресенье - ее конец.
        /// </summary>
        [Theory]
        [InlineData("2026-12-13", "2026-12-07")]
        [InlineData("2026-12-14", "2026-12-14")]
        [InlineData("2026-12-17", "2026-12-14")]
        public void StartOfWeekGivesTheMondayOfTheDatesWeek(string date, string monday)
        {
            Assert.Equal(DateTime.Parse(monday), DateTime.Parse(date).AddHours(15).StartOfWeek(DayOfWeek.Monday));
        }
    }
}
