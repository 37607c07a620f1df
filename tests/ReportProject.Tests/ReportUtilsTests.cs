/*
 * Checks the argument string that createParamString builds for a query from its report controls.
 * Every control value is joined by commas into the first quoted literal, followed by four more
 * literals. The fourth literal repeats the otbor values, and the fifth is empty unless strings are
 * passed in. The quoting rules and the mapping of each control kind to a value are pinned by these
 * exact strings.
 */
using Allabex.Reports;
using ReportProject;
using Xunit;

namespace ReportProject.Tests
{
    public class ReportUtilsTests
    {
        [Fact]
        public void CreateParamString_BuildsArgumentsFromEveryKindOfControl()
        {
            // Otbor 1 is built with true and 501 and appears as 501; otbor 2 is built with false
            // and 502 and appears as 0, both at the end of the first literal.
            ReportControls rc = new ReportControls(201,
                new[] { new ReportOtbor(1, true, 501), new ReportOtbor(2, false, 502) },
                new[]
                {
                    new ReportCommonControl(11, "TextBox", "", "Бюджет 'Север'"),
                    new ReportCommonControl(12, "datebox", "", "31.12.2023"),
                    new ReportCommonControl(13, "optiongroup", "Год,Квартал,Месяц", "Месяц"),
                    new ReportCommonControl(14, "listbox", "Рубли,Тысячи рублей", "Тысячи рублей"),
                    new ReportCommonControl(15, "checkbox", "", "Вкл.")
                });

            // The text value is wrapped in doubled quotes, and its inner quotes are quadrupled.
            // The date 31.12.2023 becomes yyyyMMdd form. "Месяц" is the third option, giving 3,
            // and "Тысячи рублей" the second list entry, giving 2. "Вкл." gives 1.
            Assert.Equal("'''Бюджет ''''Север'''''',''20231231'',3,2,1,501,0','','','501,0',''",
                ReportUtils.createParamString(rc));
        }

        [Fact]
        public void CreateParamString_NullDateUnlistedChoicesAndUncheckedBox()
        {
            ReportControls rc = new ReportControls(201, new ReportOtbor[0], new[]
            {
                new ReportCommonControl(12, "datebox", "", "NULL"),
                new ReportCommonControl(13, "optiongroup", "Год,Квартал", "Месяц"),
                new ReportCommonControl(14, "listbox", "Рубли,Тысячи рублей", "Евро"),
                new ReportCommonControl(16, "combobox", "Рубли,Тысячи рублей", "Евро"),
                new ReportCommonControl(15, "checkbox", "", "выкл.")
            });

            // "NULL" becomes Null. An option missing from the optiongroup gives 0, while a value
            // missing from a listbox or combobox gives 1. "выкл." gives 0, and with no otbors the
            // fourth literal stays empty.
            Assert.Equal("'Null,0,1,1,0','','','',''", ReportUtils.createParamString(rc));
        }

        [Fact]
        public void CreateParamString_QuoteInAValueOfAnotherControlKindStaysInsideTheLiteral()
        {
            ReportControls rc = new ReportControls(201, new ReportOtbor[0], new[]
            {
                new ReportCommonControl(17, "numberbox", "", "1'000")
            });

            // A numberbox value is not wrapped in extra quotes, but its quote is still doubled
            // twice so the outer literal stays intact.
            Assert.Equal("'1''''000','','','',''", ReportUtils.createParamString(rc));
        }

        [Fact]
        public void CreateParamString_WithoutControlsTakesOtborsAndTreeOnly()
        {
            ReportControls rc = new ReportControls(201, new ReportOtbor[0], new ReportCommonControl[0]);

            // The two strings passed in are appended to the first literal and also fill the fourth
            // and fifth literals on their own.
            Assert.Equal("'501,7','','','501','7'", ReportUtils.createParamString("501", "7", rc));
        }
    }
}
