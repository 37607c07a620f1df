using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Npgsql;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Запись шаблона задачи: документы задачи (TASKDOC), последовательность документов (TASKDOCSEQUENCE),
    /// виды работ (T_STASK_SWORK), следующие задачи (TASKSEQUENCE). Служебные шаблоны (коды 1-4) - этапы ревизии.
    /// </summary>
    public class STASKUpdController : DictionaryUpdController
    {
        /// <summary>Шаблон задачи "Подготовка ревизии"</summary>
        public const int STaskPrepare = 1;

        /// <summary>Шаблон задачи "Проведение ревизии"</summary>
        public const int STaskPass = 2;

        /// <summary>Шаблон задачи "Оформление результатов"</summary>
        public const int STaskFormalize = 3;

        /// <summary>Шаблон задачи "Меры ответственности"</summary>
        private const int STASK_RESP = 4;

        private List<int> m_prev;
        private bool m_prevChanged;

        public STASKUpdController()
            : base("DICTIONARY_STASK")
        {
        }

        /// <summary>
        /// Шаблоны задач по мерам ответственности
        /// </summary>
        public static List<int> STasksResp
        {
            get { return new List<int> { STASK_RESP }; }
        }

        /// <summary>
        /// Предшествующие задачи редактируемой задачи: задачи, у которых она следующая (TASKSEQUENCE других задач)
        /// </summary>
        public List<int> GetPrev()
        {
            if (m_prev == null)
            {
                m_prev = Row.RowState == DataRowState.Added
                             ? new List<int>()
                             : DataAccess.Fill("SELECT s_task FROM tasksequence WHERE s_taskc = @link ORDER BY s_task", DataAccess.Param("link", Row["LINK"]))
                                   .Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToList();
            }
            return new List<int>(m_prev);
        }

        /// <summary>
        /// Задает предшествующие задачи (записываются вместе с задачей)
        /// </summary>
        public void SetPrev(List<int> links)
        {
            m_prev = new List<int>(links);
            m_prevChanged = true;
        }

        public override bool Add(int linkSelf)
        {
            m_prev = null;
            m_prevChanged = false;
            return base.Add(linkSelf);
        }

        public override bool Edit(int link)
        {
            m_prev = null;
            m_prevChanged = false;
            return base.Edit(link);
        }

        protected override void WriteRow(NpgsqlConnection connection, NpgsqlTransaction transaction)
        {
            base.WriteRow(connection, transaction);
            if (!m_prevChanged)
            {
                return;
            }
            using (var command = new NpgsqlCommand("DELETE FROM tasksequence WHERE s_taskc = @link AND NOT (s_task = ANY(@prev));" +
                                                   " INSERT INTO tasksequence (s_task, s_taskc) SELECT p, @link FROM unnest(@prev) AS p" +
                                                   " WHERE NOT EXISTS (SELECT 1 FROM tasksequence WHERE s_task = p AND s_taskc = @link)",
                                                   connection, transaction))
            {
                command.Parameters.Add(DataAccess.Param("link", Row["LINK"]));
                command.Parameters.Add(DataAccess.Param("prev", m_prev.ToArray()));
                command.ExecuteNonQuery();
            }
            m_prevChanged = false;
        }

        /// <summary>
        /// Значения по умолчанию нового документа задачи
        /// </summary>
        public static void AfterAddTaskDocSequence(DataRow row)
        {
            SetDefault(row, "TYPE", (byte)0);
            SetDefault(row, "DURATION", 1);
            SetDefault(row, "NDAYS", 0);
            // OPTIONAL and INITIAL stay empty: FormRowTaskDoc ticks their boxes for any value
            foreach (var column in new[] { "DVLC", "AUTONAR", "AUTODO", "DIRECTORC" })
            {
                SetDefault(row, column, false);
            }
        }

        /// <summary>
        /// Копия документа задачи (row - копия oldRow) получает ту же последовательность: предшествующие документы oldRow
        /// </summary>
        public static void AfterAddSameTaskDoc(DataRow oldRow, DataRow row)
        {
            var source = oldRow.Table.DataSet != null ? oldRow.Table.DataSet.Tables["TASKDOCSEQUENCE"] : null;
            var target = row.Table.DataSet != null ? row.Table.DataSet.Tables["TASKDOCSEQUENCE"] : null;
            if (source == null || target == null)
            {
                return;
            }
            foreach (var sequence in source.Select(string.Format("TASKDOCC = {0}", Convert.ToInt32(oldRow["LINK"]))))
            {
                var copy = Misc.DataUtils.AddSameRow(target, sequence);
                copy["TASKDOCC"] = row["LINK"];
            }
        }

        /// <summary>
        /// Значения по умолчанию новой записи последовательности документов
        /// </summary>
        public static void FillTaskDocSequenceRow(DataRow row)
        {
            SetDefault(row, "TYPE", (byte)0);
            SetDefault(row, "LEVEL", 1);
            SetDefault(row, "PMUSTBEDONE", true);
        }

        /// <summary>
        /// Направления (DocType), доступные для записи последовательности row: направления
        /// следующего документа задачи (TASKDOCC); Undefined - документа нет
        /// </summary>
        public static DocType GetFilterTypes(DataRow row)
        {
            var docs = row.Table.DataSet != null ? row.Table.DataSet.Tables["TASKDOC"] : null;
            var next = docs == null || row.IsNull("TASKDOCC") ? null : docs.Rows.Find(row["TASKDOCC"]);
            return next == null || next.IsNull("TYPE") ? DocType.Undefined : (DocType)Convert.ToInt32(next["TYPE"]);
        }

        /// <summary>
        /// Значения поля field документов задачи, предшествующих документу row ([0]) и следующих за ним ([1])
        /// </summary>
        public static List<int>[] GetNexPrevDocs(DataRow row, string field)
        {
            var result = new[] { new List<int>(), new List<int>() };
            var ds = row.Table.DataSet;
            if (ds == null || !ds.Tables.Contains("TASKDOCSEQUENCE") || row.IsNull("LINK"))
            {
                return result;
            }
            var link = Convert.ToInt32(row["LINK"]);
            foreach (var sequence in ds.Tables["TASKDOCSEQUENCE"].Select())
            {
                if (Convert.ToInt32(sequence["TASKDOCC"]) == link)
                {
                    AddField(result[0], row.Table.Rows.Find(sequence["TASKDOCP"]), field);
                }
                else if (Convert.ToInt32(sequence["TASKDOCP"]) == link)
                {
                    AddField(result[1], row.Table.Rows.Find(sequence["TASKDOCC"]), field);
                }
            }
            return result;
        }

        /// <summary>
        /// Условие: виды документов других документов той же задачи (кандидаты в предшествующие и следующие)
        /// </summary>
        public static Dictionary<string, object> GetAllowDocVidForPrevAndNextWhereArgs(DataRow row)
        {
            var others = row.Table.Select(string.Format("S_TASK = {0}", Convert.ToInt32(row["S_TASK"])))
                .Where(r => r != row && !r.IsNull("S_DOCVID")).Select(r => Convert.ToInt32(r["S_DOCVID"])).Distinct().ToList();
            return new Dictionary<string, object> { { "InLinks", others } };
        }

        private static void AddField(List<int> list, DataRow row, string field)
        {
            if (row != null && !row.IsNull(field) && !list.Contains(Convert.ToInt32(row[field])))
            {
                list.Add(Convert.ToInt32(row[field]));
            }
        }

        private static void SetDefault(DataRow row, string column, object value)
        {
            if (row.Table.Columns.Contains(column) && row.IsNull(column))
            {
                row[column] = value;
            }
        }
    }

    /// <summary>
    /// Выбор из справочника со связанной таблицей: строки таблицы Table, где поле MainField равно MainLink,
    /// ссылаются полем RelationField на выбранные записи
    /// </summary>
    [Serializable]
    public class ExtendedSelectForDictionary
    {
        public ExtendedSelectForDictionary(DataTable table, string relationField, int mainLink, string mainField)
        {
            Table = table;
            RelationField = relationField;
            MainLink = mainLink;
            MainField = mainField;
        }

        public DataTable Table { get; set; }

        public string RelationField { get; set; }

        public int MainLink { get; set; }

        public string MainField { get; set; }
    }
}
