/*
 * Builds, entirely in code, a dialog that sums up an automatic plan: a line with the plan's name,
 * year and row count, and a read-only grid bound to the given table. Three buttons each close the
 * form with their own DialogResult. The grid shows only the NAME, PERIODICITY and LAST_REVIZ
 * columns of the table, because AutoGenerateColumns is off and each column binds one of them by
 * name.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Allabex.Revizor.DomainControllers.Plan;

namespace AutoCalc.Win
{
    /// <summary>
    /// Итоги автоплана: организации, включенные в план. Кнопки: "ОК" (DialogResult.OK),
    /// "Рассчитать" (DialogResult.Yes), "Без расчета" (DialogResult.Cancel).
    /// </summary>
    public class FormAPInfo : Form
    {
        private readonly Label lblInfo = new Label();
        private readonly DataGridView grid = new DataGridView();
        private readonly Button btnOK = new Button();
        private readonly Button btnCalc = new Button();
        private readonly Button btnNoCalc = new Button();

        public FormAPInfo(DataTable orgs, PlanListController plc)
        {
            Text = "Автоплан";
            ClientSize = new Size(560, 360);
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;

            lblInfo.Name = "lblInfo";
            lblInfo.Dock = DockStyle.Top;
            lblInfo.Height = 40;
            lblInfo.Padding = new Padding(6);
            // The row count is read once here, so rows added to the table later don't change the
            // label.
            lblInfo.Text = string.Format("План: {0} ({1} г.). Включено в план организаций: {2}", plc.Name, plc.Year, orgs.Rows.Count);

            grid.Name = "grid";
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = false;
            grid.AutoGenerateColumns = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Fill weights 60, 20 and 20 give the name column three fifths of the width.
            AddColumn("NAME", "Организация", 60);
            AddColumn("PERIODICITY", "Периодичность, лет", 20);
            AddColumn("LAST_REVIZ", "Последняя ревизия", 20);
            grid.DataSource = orgs;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            InitButton(btnNoCalc, "btnNoCalc", "Без расчета", DialogResult.Cancel);
            InitButton(btnCalc, "btnCalc", "Рассчитать", DialogResult.Yes);
            InitButton(btnOK, "btnOK", "ОК", DialogResult.OK);
            // With right-to-left flow, the first control added sits at the right edge, so the
            // buttons read btnOK, btnCalc, btnNoCalc from left to right.
            buttons.Controls.AddRange(new Control[] { btnNoCalc, btnCalc, btnOK });

            // Docking is applied from the end of the collection, so buttons and lblInfo take the
            // bottom and top edges first and the grid fills the space between them.
            Controls.Add(grid);
            Controls.Add(lblInfo);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            // Escape clicks btnNoCalc and Enter clicks btnOK, giving the same results as the
            // buttons.
            CancelButton = btnNoCalc;
        }

        private void AddColumn(string field, string caption, int weight)
        {
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = field, Name = field, HeaderText = caption, FillWeight = weight });
        }

        private static void InitButton(Button button, string name, string text, DialogResult result)
        {
            button.Name = name;
            button.Text = text;
            button.Width = 110;
            button.DialogResult = result;
        }
    }
}
