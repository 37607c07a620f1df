using System;

namespace Allabex.WCF.Services.Forms
{
    /// <summary>
    /// Строка протокола событий: the event object with the time it arrived.
    /// </summary>
    public class EventListItem
    {
        public EventListItem(object eventObject)
        {
            EventObject = eventObject;
            Time = DateTime.Now;
        }

        public object EventObject { get; private set; }

        public DateTime Time { get; private set; }

        public override string ToString()
        {
            return string.Format("[{0}]  {1}", Time.ToString("dd.MM HH:mm:ss"), EventObject);
        }
    }
}
