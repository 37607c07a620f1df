using System.Data;
using System.Web;

namespace Allabex.Revizor.Web.UI.Utils
{
    /// <summary>
    /// Base of the pages that edit one row of a sub-table of the dictionary row being edited
    /// (PageDictionaryEdit's Controller). The page works on a copy of the row's DataSet (DsEditRow);
    /// Apply and OnUnload(true) merge the copy back, OnUnload(false) drops it.
    /// </summary>
    public class PageRowEdit : PageDictionaryEdit
    {
        /// <summary>
        /// The copy of the controller's DataSet the page edits.
        /// </summary>
        public DataSet DsEditRow
        {
            get { return HttpContext.Current.Session[string.Format("DSEDITROW_{0}", PageId)] as DataSet; }
            set { HttpContext.Current.Session[string.Format("DSEDITROW_{0}", PageId)] = value; }
        }

        /// <summary>
        /// The row being edited, in DsEditRow.
        /// </summary>
        public DataRow ROW
        {
            get { return HttpContext.Current.Session[string.Format("ROW_{0}", PageId)] as DataRow; }
            set { HttpContext.Current.Session[string.Format("ROW_{0}", PageId)] = value; }
        }

        /// <summary>
        /// True when an existing row is edited, false for a new one.
        /// </summary>
        public bool ForEdit
        {
            get { return HttpContext.Current.Session[string.Format("FOREDIT_{0}", PageId)] as bool? ?? false; }
            set { HttpContext.Current.Session[string.Format("FOREDIT_{0}", PageId)] = value; }
        }

        /// <summary>
        /// Makes the copy of the controller's DataSet to edit.
        /// </summary>
        public void PrepareDSEdit()
        {
            DsEditRow = Controller.DSEdit.Copy();
        }

        /// <summary>
        /// Merges the edited copy into the controller's DataSet, and keeps editing.
        /// </summary>
        public void Apply()
        {
            DataRow row = ROW;
            if (row != null && (row.RowState == DataRowState.Detached || row.HasVersion(DataRowVersion.Proposed)))
            {
                if (row.RowState == DataRowState.Detached)
                    row.Table.Rows.Add(row);
                else
                    row.EndEdit();
            }
            Controller.DSEdit.Merge(DsEditRow);
        }

        /// <summary>
        /// Ends the editing: with save the copy is merged into the controller's DataSet; the copy
        /// is dropped either way. Returns "" (the client closes the window).
        /// </summary>
        public string OnUnload(bool save)
        {
            if (save)
                Apply();
            else if (ROW != null)
                ROW.CancelEdit();
            ROW = null;
            DsEditRow = null;
            ForEdit = false;
            return string.Empty;
        }
    }
}
