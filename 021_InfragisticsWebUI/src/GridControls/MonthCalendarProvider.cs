/*
 * Editor provider that offers the month calendar for date fields and names its client-side class.
 */
namespace Infragistics.Web.UI.GridControls
{
    using System;
    using System.Linq;
    using System.Web.UI.WebControls;
    using Infragistics.Web.UI.EditorControls;

	/// <summary>
	/// Summary description for MonthCalendarProvider
	/// </summary>
    public class MonthCalendarProvider : EditorProvider<WebMonthCalendar>
    {
        public MonthCalendarProvider()
        {         
        }

        public MonthCalendarProvider(string id)
        {
            // A null or empty id leaves ID unset.
            if (id != null && id.Length > 0)
                this.ID = id;
        }
        protected override bool CanEditType(Type t)
        {
            string full = t.FullName;

            // Substring match, so a nullable DateTime, whose full name embeds System.DateTime
            // inside its generic argument, is accepted as well as plain DateTime.
            if (full.Contains("System.DateTime") 
                )
            {
                return true;
            }
            return false;
        }

        protected override string ClientObjectClassName
        {
            get { return "Infragistics.Web.UI.MonthCalendarProvider"; }
        }
    }
}
