using System.Drawing;
using System.Windows.Forms;

namespace Reload
{
    /// <summary>
    /// Разделительная линия (горизонтальная или вертикальная)
    /// </summary>
    public class SeparatorLine : Control
    {
        private Orientation m_orientation = Orientation.Horizontal;

        /// <summary>
        /// Направление линии
        /// </summary>
        public Orientation Orientation
        {
            get { return m_orientation; }
            set { m_orientation = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // An etched line: a dark stroke with a light one beside it.
            if (m_orientation == Orientation.Horizontal)
            {
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
                e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, 1, Width, 1);
            }
            else
            {
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, 0, Height);
                e.Graphics.DrawLine(SystemPens.ControlLightLight, 1, 0, 1, Height);
            }
        }
    }
}
