/*
 * Replaces the current cursor with the wait cursor on construction and restores the previous one
 * on Dispose, so a using block shows it for its whole duration.
 */
using System;
using System.Windows.Forms;

namespace Allabex.Core.WinViews.Forms
{
    /// <summary>
    /// Курсор ожидания на время блока using.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor m_previous;

        public WaitCursor()
        {
            m_previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = m_previous;
        }
    }
}
