using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Запись справочника: иерархия (LINK_SELF), связанные списки (подчиненные таблицы T_*), порядок записей
    /// </summary>
    public partial class DictionaryUpdController : UpdController
    {
        public DictionaryUpdController(string code)
            : base(code)
        {
        }

        /// <summary>
        /// Порядковый номер новой записи (поле ORD), заданный в списке; 0 - следующий
        /// </summary>
        public int CurrentOrder { get; set; }

        /// <summary>
        /// Новая запись добавляется как подчиненная
        /// </summary>
        public bool AddSlaveClicked { get; set; }

        protected override void OnAdded()
        {
            if (CurrentOrder > 0 && MainTable.Columns.Contains("ORD"))
            {
                Row["ORD"] = CurrentOrder;
            }
        }

        /// <summary>
        /// Записывает выбранные коды в запись, привязанную к элементу: в поле DataSourceFieldLinks самой записи
        /// или, если Relation - подчиненная таблица, строками этой таблицы
        /// </summary>
        public static void ChangeBoundData(IDictEditor editor, List<int> links)
        {
            var row = editor.DataSource as DataRow;
            if (row == null || row.RowState == DataRowState.Deleted)
            {
                return;
            }
            var field = editor.DataSourceFieldLinks;
            var ds = row.Table.DataSet;
            var table = string.IsNullOrEmpty(editor.Relation) || ds == null || !ds.Tables.Contains(editor.Relation)
                            ? row.Table
                            : ds.Tables[editor.Relation];
            if (table == row.Table)
            {
                object value = links.Count > 0 ? (object)links[0] : DBNull.Value;
                if (!Equals(row[field], value))
                {
                    row[field] = value;
                }
                return;
            }
            var relation = table.ParentRelations.Cast<DataRelation>().First(r => r.ParentTable == row.Table);
            var children = row.GetChildRows(relation);
            foreach (var child in children)
            {
                if (child.IsNull(field) || !links.Contains(Convert.ToInt32(child[field])))
                {
                    child.Delete();
                }
            }
            var present = DataUtils.GetLinks(children, field);
            foreach (var link in links.Where(l => !present.Contains(l)))
            {
                var child = table.NewRow();
                child[relation.ChildColumns[0]] = row[relation.ParentColumns[0]];
                child[field] = link;
                table.Rows.Add(child);
            }
        }

        /// <summary>
        /// Может ли запись child стать подчиненной записи parent (null - корень): не она сама и не ее потомок
        /// </summary>
        public bool CanBeChild(DataRow parent, DataRow child)
        {
            ErrorMessage = null;
            if (child == null || !child.Table.Columns.Contains("LINK_SELF"))
            {
                ErrorMessage = "Справочник не иерархический";
                return false;
            }
            if (parent == null)
            {
                return true;
            }
            var childLink = Convert.ToInt32(child["LINK"]);
            var current = parent;
            while (current != null)
            {
                if (Convert.ToInt32(current["LINK"]) == childLink)
                {
                    ErrorMessage = "Запись не может быть подчинена самой себе или своей подчиненной записи";
                    return false;
                }
                current = current.IsNull("LINK_SELF") ? null : GetRow(Convert.ToInt32(current["LINK_SELF"]));
            }
            return true;
        }

        /// <summary>
        /// Делает запись child подчиненной записи parent (null - корень), ставит ее последней среди подчиненных
        /// </summary>
        public void MakeChild(DataRow parent, DataRow child)
        {
            child["LINK_SELF"] = parent == null ? DBNull.Value : parent["LINK"];
            if (child.Table.Columns.Contains("ORD") && Data != null)
            {
                var filter = parent == null ? "LINK_SELF IS NULL" : string.Format("LINK_SELF = {0}", ListController.Literal(parent["LINK"]));
                var max = Data.DataSet.Tables[0].Select(filter).Where(r => !r.IsNull("ORD")).Select(r => Convert.ToInt32(r["ORD"])).DefaultIfEmpty(0).Max();
                child["ORD"] = max + 1;
            }
        }

        /// <summary>
        /// Свойства вида документа (подчиненная таблица с полем S_PROP): удаляет снятые (из oldLinks нет в newLinks),
        /// добавляет новые в конец порядка
        /// </summary>
        public void DeleteAddProp(List<int> oldLinks, List<int> newLinks)
        {
            var relation = MainTable.ChildRelations.Cast<DataRelation>().First(r => r.ChildTable.Columns.Contains("S_PROP"));
            DeleteAddLinks(relation, "S_PROP", oldLinks, newLinks);
        }

        /// <summary>
        /// Строки подчиненной таблицы связи relation со ссылками field: удаляет ссылки из oldLinks, которых нет в newLinks,
        /// добавляет ссылки newLinks, которых еще нет (с очередным номером ORD, если он есть)
        /// </summary>
        protected void DeleteAddLinks(DataRelation relation, string field, List<int> oldLinks, List<int> newLinks)
        {
            var table = relation.ChildTable;
            var rows = Row.GetChildRows(relation);
            foreach (var row in rows)
            {
                if (!row.IsNull(field) && oldLinks.Contains(Convert.ToInt32(row[field])) && !newLinks.Contains(Convert.ToInt32(row[field])))
                {
                    row.Delete();
                }
            }
            var order = table.Columns.Contains("ORD")
                            ? rows.Where(r => r.RowState != DataRowState.Deleted && !r.IsNull("ORD")).Select(r => Convert.ToInt32(r["ORD"])).DefaultIfEmpty(0).Max()
                            : 0;
            var present = DataUtils.GetLinks(rows, field);
            foreach (var link in newLinks.Where(l => !present.Contains(l)))
            {
                var row = table.NewRow();
                row[relation.ChildColumns[0]] = Row["LINK"];
                row[field] = link;
                if (table.Columns.Contains("ORD"))
                {
                    row["ORD"] = ++order;
                }
                table.Rows.Add(row);
            }
        }
    }
}
