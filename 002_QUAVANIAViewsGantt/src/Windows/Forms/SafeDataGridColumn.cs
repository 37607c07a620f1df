/*
 * Text-box data grid column whose value getter and setter only forward to the base implementation;
 * the class-level attribute asserts unrestricted reflection permission for code running in it.
 */
using System.Windows.Forms;
using System.Security.Permissions;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    [ReflectionPermission(SecurityAction.Assert, Unrestricted = true)]
    class SafeDataGridColumn : DataGridTextBoxColumn
    {
        protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
        {
            return base.GetColumnValueAtRow(source, rowNum);
        }

        protected override void SetColumnValueAtRow(CurrencyManager source, int rowNum, object value)
        {
            base.SetColumnValueAtRow(source, rowNum, value);
        }
    }
}
