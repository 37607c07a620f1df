using System;

namespace Allabex.Core.Views.EventHandlers
{
    /// <summary>
    /// Запрос представления к контроллеру.
    /// </summary>
    public delegate void ViewEH(object sender, EventArgs e);
}
