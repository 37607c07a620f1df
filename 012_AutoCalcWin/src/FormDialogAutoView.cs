/*
 * Shows the rows returned by the plan controller's GetData in a read-only grid, with a check-box
 * column bound to AUTO. Once the form is on screen, it moves the current row to the position
 * passed in. Run opens it modally; the only button closes it with DialogResult.Cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using Allabex.Revizor.DomainControllers.Plan;

namespace AutoCalc.Win
{
    /// <summary>
    /// Просмотр результата автоплана: ревизии плана, отмечены добавленные автопланом.
    /// </summary>
    public class FormDialogAutoView : Form
    {
        private readonly DataGridView grid = new DataGridView();
        /// <summary>
        /// Row index to make current; a value outside the grid's rows is ignored.
        /// </summary>
        private readonly int m_position;

        /// <param name="plc">Контроллер плана</param>
        /// <param name="position">Строка, которая становится текущей при открытии</param>
        public FormDialogAutoView(PlanListController plc, int position)
        {
            m_position = position;
            Text = string.Format("Результат автоплана: {0} ({1} г.)", plc.Name, plc.Year);
            ClientSize = new Size(600, 360);
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;

            grid.Name = "grid";
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = false;
            grid.AutoGenerateColumns = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "NAME", HeaderText = "Организация", FillWeight = 55 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "PERIODICITY", HeaderText = "Периодичность, лет", FillWeight = 15 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "LAST_REVIZ", HeaderText = "Последняя ревизия", FillWeight = 15 });
            grid.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = "AUTO", HeaderText = "Автоплан", FillWeight = 15 });
            // Columns are bound by DataPropertyName alone, so they show values only for the NAME,
            // PERIODICITY, LAST_REVIZ and AUTO fields of this data.
            grid.DataSource = plc.GetData();

            var btnClose = new Button { Name = "btnClose", Text = "Закрыть", Width = 110, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            buttons.Controls.Add(btnClose);

            Controls.Add(grid);
            Controls.Add(buttons);
            CancelButton = btnClose;
        }

        /// <summary>
        /// Показывает результат автоплана
        /// </summary>
        public void Run()
        {
            ShowDialog();
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            // The bounds check makes a negative or too large position do nothing: with three rows,
            // position 5 leaves the grid as it is. Cells[0] is the organisation column.
            if (m_position >= 0 && m_position < grid.Rows.Count)
            {
                grid.CurrentCell = grid.Rows[m_position].Cells[0];
            }
        }
    }
}
