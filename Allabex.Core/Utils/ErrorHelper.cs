using System;
using System.Windows.Forms;
using Allabex.Core.Logging;

namespace Allabex.Core.Utils
{
    /// <summary>
    /// Вывод и запись ошибок.
    /// </summary>
    public static class ErrorHelper
    {
        /// <summary>
        /// Записывает ошибку в журнал; в окне Windows-клиента также показывает сообщение.
        /// </summary>
        public static void ShowAndLogError(string message, Exception e)
        {
            Loggers.Main.Error(message, e);
            if (Application.MessageLoop)
            {
                MessageBox.Show(e != null ? message + Environment.NewLine + e.Message : message, "Ошибка",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
