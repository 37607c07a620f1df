/*
 * Loads the day types of a year through CalendarController, changes one day, saves it and reads it
 * back. GetYears(null) fills the controller before GetYear asks for a year, and the edited year is
 * saved by handing it to YearVar and calling SetYear.
 */
using Allabex.Core.DomainControllers.UI;
using Allabex.Core.DomainObjects;
using Xunit;

namespace Allabex.Core.Tests
{
    /// <summary>
    /// Calendar.ascx and the date chooser: day types of a year, changed and saved.
    /// </summary>
    public class CalendarTests : IClassFixture<TestDatabase>
    {
        public CalendarTests(TestDatabase db)
        {
        }

        [Fact]
        public void ChangedDaysAreSavedAndReloaded()
        {
            var ctrl = new CalendarController();
            ctrl.GetYears(null);
            var year = ctrl.GetYear(2026);
            Assert.Equal(Year.DayType.NotWorkingDay, year[12, 13]);
            Assert.Equal(Year.DayType.WorkingDay, year[12, 14]);

            year[12, 14] = Year.DayType.Holiday;
            ctrl.YearVar = year;
            ctrl.SetYear(null);

            // A fresh controller reads the year again, so the checks see stored data rather than
            // the edited object; the untouched day keeping its type shows that the save changed
            // nothing else.
            var reloaded = new CalendarController();
            reloaded.GetYears(null);
            Assert.Equal(Year.DayType.Holiday, reloaded.GetYear(2026)[12, 14]);
            Assert.Equal(Year.DayType.NotWorkingDay, reloaded.GetYear(2026)[12, 13]);
        }
    }
}
