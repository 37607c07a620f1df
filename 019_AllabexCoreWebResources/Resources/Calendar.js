// Working-days calendar (Calendar.ascx): each day of the month shows its type (working day,
// day off, holiday) from Calendar.GetDayType; a double click changes it (Calendar.ChangeDayType,
// administrators only); the button fills the year with the default days (Calendar.SetDefaultDays).
var CalendarDayColors = { 0: '', 1: '#f4d6d6', 2: '#f08080' };

function CalendarDayParts(date) {
    var p = date.split('-');
    return { year: parseInt(p[0], 10), month: parseInt(p[1], 10), day: parseInt(p[2], 10) };
}

function CalendarShowDay(cell) {
    var d = CalendarDayParts(cell.getAttribute('data-date'));
    var res = Allabex.Core.WebForms.Calendar.GetDayType(d.day, d.month, d.year);
    if (!res.error && res.value !== null)
        cell.style.backgroundColor = CalendarDayColors[res.value] || '';
}

function CalendarShowDays() {
    var cells = document.querySelectorAll('td[data-date]');
    for (var i = 0; i < cells.length; i++)
        CalendarShowDay(cells[i]);
}

function WebCalendarView1_DblClick(calendar, evnt, date) {
    var d = CalendarDayParts(date);
    Allabex.Core.WebForms.Calendar.ChangeDayType(d.day, d.month, d.year);
    CalendarShowDay(evnt.target || evnt.srcElement);
}

function CalendarShownYear() {
    var cell = document.querySelector('td.igcv_DayStyle[data-date], td.igcv_ActiveDayStyle[data-date], td.igcv_WeekendDayStyle[data-date]');
    return cell ? CalendarDayParts(cell.getAttribute('data-date')).year : new Date().getFullYear();
}

function SetDefaultDays() {
    Allabex.Core.WebForms.Calendar.SetDefaultDays(CalendarShownYear());
    CalendarShowDays();
}

function SetDefaultDaysValid() {
    if (confirm('Заполнить рабочие и выходные дни года по умолчанию? Внесенные изменения будут потеряны.'))
        SetDefaultDays();
}

if (window.addEventListener)
    window.addEventListener('load', CalendarShowDays);
