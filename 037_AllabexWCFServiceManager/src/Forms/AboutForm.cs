/*
 * Fixed-size About dialog showing the executing assembly's version; OK ends a ShowDialog call with
 * DialogResult.OK, and Enter presses it.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Allabex.WCF.ServiceManager.Forms
{
    /// <summary>
    /// О программе.
    /// </summary>
    public class AboutForm : Form
    {
        public AboutForm()
        {
            Text = "О программе";
            ClientSize = new System.Drawing.Size(320, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            Label label = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            label.Text = string.Format("Сервисы Allabex{0}Версия {1}", System.Environment.NewLine, Assembly.GetExecutingAssembly().GetName().Version);
            Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The Fill label is added before the Bottom button because docking is laid out from
            // the end of the collection, so the button claims its strip first.
            Controls.Add(label);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
        }
    }
}
