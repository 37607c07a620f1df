/*
 * Provides helpers for Web Forms controls: list fillers that read from an enum, a string array or
 * DataTables, a walker that sets ReadOnly on a control tree, and an editor for
 * JSON:{key=value;...} parameter strings. It also has a pair of methods that keep view state in
 * the session under a key the page posts back. The list fillers append items, using array
 * positions, enum values or LINK values as item values. The DataTable fillers rely on DataUtils to
 * choose the shown columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.Web.UI.Utils
{
    public static class WebUtils
    {
        public static void FillComboByEnum(this DropDownList ddl, Type enumType)
        {
            // A non-enum type returns before Clear, so the list keeps its old items.
            if (!enumType.IsEnum)
                return;

            ddl.Items.Clear();
            foreach (FieldInfo fieldInfo in enumType.GetFields())
            {
                EnumValueTextAttribute visibleValue = Attributes.GetEnumValueTextAttribute(fieldInfo);
                if (visibleValue != null)
                {
                    // Only fields carrying the text attribute become items, with the attribute's
                    // Value converted to an int as the item value.
                    var item = new ListItem(visibleValue.VisibleText, System.Convert.ToInt32(visibleValue.Value).ToString());
                    
                    ddl.Items.Add(item);
                }
            }
        }

        public static void FillComboByArray(this DropDownList ddl, string[] values)
        {
            // The list is not cleared first, and item values are positions, so x, y give x/0 and
            // y/1.
            for (int i = 0; i < values.Length; i++)
            {
                var item = new ListItem(values[i], i.ToString());
                ddl.Items.Add(item);
            }
        }

        public static void SetReadOnly(this Control control)
        {
            var td = System.ComponentModel.TypeDescriptor.GetProperties(control);
            var p = td["ReadOnly"];
            // A control with a ReadOnly property is set and its children are left alone; otherwise
            // the search goes down into each child.
            if (p != null) p.SetValue(control, true);
            else if (control.Controls.Count > 0)
            {
                foreach (Control c in control.Controls)
                    c.SetReadOnly();
            }
        }

        public static string ReplaceParamJSON(string format, string arg, string val)
        {

            var strBuilder = new StringBuilder();
            // This compares whole keys the same way as the loop below, so "ab" inside "xab=1"
            // does not count as present.
            int pos = Array.FindIndex(arg.Replace("JSON:{", "").Replace("}", "").Split(';'), p => p.Split('=')[0].Equals(format, StringComparison.InvariantCultureIgnoreCase));
            // Example: format b, arg JSON:{a=1;b=2}, val 9 gives JSON:{a=1;b=9}. The key is
            // matched case-insensitively but keeps its original spelling, and every duplicate of
            // it is replaced.
            if (pos >= 0)
            {
                strBuilder.Append("JSON:{");
                // All braces are removed, not just the outer pair, before splitting on semicolons.
                arg = arg.Replace("JSON:{", "").Replace("}", "");
                string[] parsArray = arg.Split(';');
                int index = 0;
                foreach (string item in parsArray)
                {
                    var id = item.Split('=')[0];
                    if (id.Equals(format, StringComparison.InvariantCultureIgnoreCase))
                    {
                        parsArray[index] = item.Split('=')[0] + "=" + val;
                    }
                    strBuilder.AppendFormat("{0}{1}", parsArray[index], index < parsArray.Length - 1 ? ';'.ToString() : string.Empty);
                    index++;
                }

                strBuilder.Append("}");
            }
            else
            {
                // A missing key is appended: format c, arg JSON:{a=1}, val 3 gives JSON:{a=1;c=3},
                // and an empty arg gives JSON:{;c=3}.
                strBuilder.Append("JSON:{");
                arg = arg.Replace("JSON:{", "").Replace("}", "");
                strBuilder.Append(arg);
                strBuilder.AppendFormat(";{0}={1}", format, val);
                strBuilder.Append("}");
            }

            return strBuilder.ToString();
        }

        #region "DataControllers"

        public static void FillList<T>(this ListControl list, DataTable dt, List<T> enabledLinks)
        {
            string columns = DataUtils.GetVisibleFields(dt);

            AddFromDataTable(list, dt, "LINK", columns, enabledLinks, null);
        }

        private static void AddFromDataTable<T>(this ListControl list, DataTable dt, string keyField, string visibleFields, List<T> enabledLinks, string where)
        {
            if (keyField != null && !dt.Columns.Contains(keyField))
                return;

            if (string.IsNullOrEmpty(visibleFields))
                return;

            var fieldsArray = DataUtils.GetVisibleFieldsArray(visibleFields);

            // Select(null) returns every row. With enabledLinks null all rows are added; otherwise
            // the LINK value must unbox to exactly T to be compared.
            foreach (DataRow dr in dt.Select(where))
            {
                if (keyField == null || enabledLinks == null || enabledLinks.Contains((T)dr[keyField]))
                {
                    string visibleValue = DataUtils.GetVisibleValue(dr, fieldsArray);

                    var item = new ListItem(visibleValue, dr["LINK"].ToString());

                    list.Items.Add(item);
                }
            }
        }

        public static void FillList<T>(this ListControl list, DataSet ds, List<T> enabledLinks)
        {
            if (ds == null || ds.Tables.Count == 0)
                return;
            // The first table fixes both the name prefix and the visible fields used for every
            // matching table. With tables BUH, BUH_1 and OTHER, the first two are added.
            DataTable dt = ds.Tables[0];
            string buhTableName = dt.TableName;
            string columns = DataUtils.GetVisibleFields(dt);

            foreach (DataTable tableItem in ds.Tables)
            {
                if (tableItem.TableName.StartsWith(buhTableName))
                    AddFromDataTable(list, tableItem, "LINK", columns, enabledLinks, null);
            }
        }
        #endregion

        /// <summary>
        /// The hidden field in which a page posts back the session key of its view state.
        /// </summary>
        private const string ViewStateKeyField = "__VIEWSTATEKEY";

        /// <summary>
        /// View state kept in the session instead of in the page, under a key that the page posts back
        /// itself, so each browser window reads its own entry; null when no key is posted.
        /// </summary>
        public static object LoadSessionViewState(Page page)
        {
            var key = page.Request.Form[ViewStateKeyField];
            // If the session has no entry under the posted key, the result is null as well.
            return key == null ? null : page.Session[key];
        }

        /// <summary>
        /// Stores the view state under the posted key, or under a new one (the form's ID and a GUID)
        /// that the page renders in the hidden field. Only the latest state per key is kept.
        /// </summary>
        public static void SaveSessionViewState(Page page, object viewState)
        {
            // A posted key is reused, so each postback overwrites the same entry. The hidden field
            // is registered on every call so that the next post carries the key back.
            var key = page.Request.Form[ViewStateKeyField] ?? page.Form.ID + "_" + Guid.NewGuid().ToString("N");
            page.ClientScript.RegisterHiddenField(ViewStateKeyField, key);
            page.Session[key] = viewState;
        }
    }
}
