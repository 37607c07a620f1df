/*
 * Shows a modal progress form on a separate thread. StartBar starts a thread whose Run builds
 * frmProgress with the title given to the constructor and blocks in ShowDialog until the form
 * closes. Abort ends that thread from outside; nothing in this class closes the form any other
 * way.
 */
using System;
using System.Threading;

namespace Reload
{
    /// <summary>
    /// Класс для работы с потоками 
    /// </summary>
    public class Threading
    {
        #region Private Vars
        public delegate void delThreadAbort();
        Thread m_thread;

        private string m_NameForm;
        #endregion
        
        #region Contructor Destructor

        /// <summary>
        /// Конструктор TheadWork
        /// </summary>
        /// <param name="NameForm">Имя формы</param>
        public Threading(string NameForm)
        {
            m_NameForm = NameForm;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Запуск прогресбара
        /// </summary>
        public void StartBar()
        {
            try
            {
                // A second StartBar call replaces m_thread, which leaves the earlier thread
                // running and out of reach of Abort; any failure to start is swallowed.
                m_thread = new Thread(Run);
                m_thread.Start();
            }
            catch
            {
            }
        }

        private void Run()
        {
            try
            {
                frmProgress frm = new frmProgress();
                frm.Text = m_NameForm;
                // ShowDialog runs the form's message loop on this thread, which keeps the thread
                // alive until the form closes or the thread is aborted.
                frm.ShowDialog();
            }
            catch { }
        }

        /// <summary>
        /// Уничтожение потока
        /// </summary>
        public void Abort()
        {
            try
            {
                // Calling Abort before StartBar does nothing, because m_thread is still null.
                if (m_thread != null)
                {
                    m_thread.Abort();
                }
            }
            catch (Exception e)
            {
                Reload.Logging.Loggers.Main.Info(string.Format("Error: Ошибка при остановке прогресбара: {0}", e.ToString()));
            }

        }
        #endregion
    }
}
