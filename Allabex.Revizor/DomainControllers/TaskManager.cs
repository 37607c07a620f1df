using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Документ задачи, который можно создать: строка TASKDOC шаблона задачи
    /// </summary>
    [Serializable]
    public class TaskDoc
    {
        public int Link { get; set; }
        public int STask { get; set; }
        public int DocVid { get; set; }
        public DocType Type { get; set; }
        public bool Initial { get; set; }
        public bool Optional { get; set; }
    }

    /// <summary>
    /// Документы задач, которые можно создать следующими; Tag - данные вызывающей стороны
    /// (например, подмножество видов документов для диалога выбора)
    /// </summary>
    [Serializable]
    public class TaskDocs : List<TaskDoc>
    {
        public object Tag { get; set; }

        /// <summary>
        /// Документ вида docvid (выбранного в диалоге видов документов задачи); null - нет
        /// </summary>
        public TaskDoc Get(int docvid)
        {
            return Find(t => t.DocVid == docvid);
        }

        /// <summary>
        /// Необязателен ли документ вида docvid
        /// </summary>
        public bool GetDocOptional(int docvid)
        {
            var doc = Find(t => t.DocVid == docvid);
            return doc != null && doc.Optional;
        }

        /// <summary>
        /// Условие справочника видов документов: виды этих документов
        /// </summary>
        public Dictionary<string, object> GetDocVidWhereArgs()
        {
            return new Dictionary<string, object> { { "InLinks", this.Select(t => t.DocVid).Distinct().ToList() } };
        }
    }

    /// <summary>
    /// Задачи ревизии по шаблонам (S_TASK, TASKDOC, TASKDOCSEQUENCE): какие документы можно создать
    /// следующими, последовательность документов шаблона.
    /// </summary>
    public static partial class TaskManager
    {
        /// <summary>
        /// Шаблон задачи (с его длительностью DURATION); null - нет
        /// </summary>
        public static DataRow FindSTask(int stask)
        {
            var table = RevizorStore.Select("S_TASK", "link = @link", DataAccess.Param("link", stask));
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        /// <summary>
        /// То же по паре {задача, документ} таблицы задач
        /// </summary>
        public static TaskDocs GetNewTaskDocs(DocumentsListController dlc, int[] docLinks, int work, ref KSBoolean isIndependent, ref bool hasmany)
        {
            return GetNewTaskDocs(dlc, docLinks.Length > 0 ? docLinks[0] : 0, docLinks.Length > 1 ? docLinks[1] : 0, work, ref isIndependent, ref hasmany);
        }

        /// <summary>
        /// Документы задачи stask (0 - всех задач вида работ work), которые можно создать после
        /// документов ревизии (dlc) или после документа link: у документа должны быть документы
        /// всех его предшественников (исполненные, если это указано), начальный документ - только
        /// пока документа его вида нет. Если документы задачи есть, но ни один не проходит по
        /// последовательности, isIndependent становится Exception и возвращается null; при повторном
        /// вызове с Exception последовательность не учитывается. null - нечего создавать.
        /// </summary>
        public static TaskDocs GetNewTaskDocs(DocumentsListController dlc, int stask, int link, int work, ref KSBoolean isIndependent, ref bool hasmany)
        {
            var documents = dlc != null && dlc.Data != null ? dlc.Data.DataSet.Tables[0].Select() : new DataRow[0];
            var present = new HashSet<int>(documents.Where(d => !d.IsNull("S_DOCVID")).Select(d => Convert.ToInt32(d["S_DOCVID"])));
            var done = new HashSet<int>(documents.Where(d => !d.IsNull("S_DOCVID") && d.Table.Columns.Contains("DTUTV") && !d.IsNull("DTUTV"))
                                                 .Select(d => Convert.ToInt32(d["S_DOCVID"])));

            var candidates = DataAccess.Fill(
                "SELECT d.link, d.s_task, d.s_docvid, COALESCE(d.type, 0) AS type, COALESCE(d.initial, false) AS initial, " +
                "COALESCE(d.optional, false) AS optional FROM taskdoc d JOIN s_task t ON t.link = d.s_task " +
                "WHERE (@stask = 0 AND (@work = 0 OR t.s_work = @work)) OR d.s_task = @stask ORDER BY d.s_task, d.link",
                DataAccess.Param("stask", stask), DataAccess.Param("work", work)).Rows.Cast<DataRow>().ToList();
            var sequence = DataAccess.Fill(
                "SELECT s.taskdocc, p.s_docvid, COALESCE(s.pmustbedone, false) AS mustbedone FROM taskdocsequence s " +
                "JOIN taskdoc p ON p.link = s.taskdocp").Rows.Cast<DataRow>().ToList();

            if (link != 0)
            {
                // After a document: the documents that follow its kind.
                var document = documents.FirstOrDefault(d => Convert.ToInt32(d["LINK"]) == link);
                if (document != null && !document.IsNull("S_DOCVID"))
                {
                    var docvid = Convert.ToInt32(document["S_DOCVID"]);
                    candidates = candidates.Where(c => sequence.Any(s => Convert.ToInt32(s["taskdocc"]) == Convert.ToInt32(c["link"]) &&
                                                                         Convert.ToInt32(s["s_docvid"]) == docvid)).ToList();
                }
            }

            bool ignoreSequence = isIndependent == KSBoolean.Exception;
            var result = new TaskDocs();
            foreach (var candidate in candidates)
            {
                var docvid = Convert.ToInt32(candidate["s_docvid"]);
                var previous = sequence.Where(s => Convert.ToInt32(s["taskdocc"]) == Convert.ToInt32(candidate["link"])).ToList();
                bool allowed = (!(bool)candidate["initial"] || !present.Contains(docvid)) &&
                    previous.All(p => (bool)p["mustbedone"] ? done.Contains(Convert.ToInt32(p["s_docvid"])) : present.Contains(Convert.ToInt32(p["s_docvid"])));
                if (allowed || ignoreSequence)
                {
                    result.Add(new TaskDoc
                    {
                        Link = Convert.ToInt32(candidate["link"]),
                        STask = Convert.ToInt32(candidate["s_task"]),
                        DocVid = docvid,
                        Type = (DocType)Convert.ToInt32(candidate["type"]),
                        Initial = (bool)candidate["initial"],
                        Optional = (bool)candidate["optional"]
                    });
                }
            }
            if (result.Count == 0 && candidates.Count > 0 && !ignoreSequence)
            {
                isIndependent = KSBoolean.Exception;
                return null;
            }
            isIndependent = ignoreSequence ? KSBoolean.False : KSBoolean.True;
            hasmany = result.Count > 1;
            return result.Count == 0 ? null : result;
        }

        /// <summary>
        /// Задает предшественников и последователей документа link шаблона задачи в наборе ds
        /// (таблица TASKDOCSEQUENCE): документы той же задачи видов prev и next (S_DOCVID, как их
        /// выбирают в диалоге документа); замкнутая последовательность не допускается
        /// </summary>
        public static void CheckConstraints(int link, List<int> prev, List<int> next, DataSet ds)
        {
            var task = ds.Tables["TASKDOC"].Rows.Find(link);
            Func<List<int>, List<int>> ofKinds = kinds => ds.Tables["TASKDOC"].Select()
                .Where(r => r.RowState != DataRowState.Deleted && r != task && !r.IsNull("S_DOCVID") && kinds != null &&
                            kinds.Contains(Convert.ToInt32(r["S_DOCVID"])) &&
                            (task == null || Convert.ToInt32(r["S_TASK"]) == Convert.ToInt32(task["S_TASK"])))
                .Select(r => Convert.ToInt32(r["LINK"])).ToList();
            prev = ofKinds(prev);
            next = ofKinds(next);
            var table = ds.Tables["TASKDOCSEQUENCE"];
            var pairs = table.Select().Where(r => r.RowState != DataRowState.Deleted)
                .Where(r => Convert.ToInt32(r["TASKDOCC"]) != link && Convert.ToInt32(r["TASKDOCP"]) != link)
                .Select(r => Tuple.Create(Convert.ToInt32(r["TASKDOCP"]), Convert.ToInt32(r["TASKDOCC"]))).ToList();
            pairs.AddRange(prev.Select(p => Tuple.Create(p, link)));
            pairs.AddRange(next.Select(n => Tuple.Create(link, n)));
            if (HasCycle(pairs))
            {
                throw new ArgumentException("Последовательность документов задачи замкнута.");
            }

            foreach (var row in table.Select().Where(r => r.RowState != DataRowState.Deleted).ToList())
            {
                var doc = Convert.ToInt32(row["TASKDOCC"]);
                var before = Convert.ToInt32(row["TASKDOCP"]);
                if ((doc == link && !prev.Contains(before)) || (before == link && !next.Contains(doc)))
                {
                    row.Delete();
                }
            }
            foreach (var pair in prev.Select(p => Tuple.Create(p, link)).Concat(next.Select(n => Tuple.Create(link, n))))
            {
                if (table.Select().Any(r => r.RowState != DataRowState.Deleted && Convert.ToInt32(r["TASKDOCP"]) == pair.Item1 &&
                                            Convert.ToInt32(r["TASKDOCC"]) == pair.Item2))
                {
                    continue;
                }
                var row = table.NewRow();
                row["S_TASK"] = task != null ? task["S_TASK"] : ds.Tables[0].Rows[0]["LINK"];
                row["TASKDOCP"] = pair.Item1;
                row["TASKDOCC"] = pair.Item2;
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// Удаляет документ link из шаблона задачи (набор ds) вместе с его связями
        /// </summary>
        public static void DeleteFromTaskDoc(int link, DataSet ds)
        {
            foreach (var row in ds.Tables["TASKDOCSEQUENCE"].Select().Where(r => r.RowState != DataRowState.Deleted &&
                (Convert.ToInt32(r["TASKDOCC"]) == link || Convert.ToInt32(r["TASKDOCP"]) == link)).ToList())
            {
                row.Delete();
            }
            var task = ds.Tables["TASKDOC"].Rows.Find(link);
            if (task != null)
            {
                task.Delete();
            }
        }

        private static bool HasCycle(List<Tuple<int, int>> pairs)
        {
            var next = pairs.GroupBy(p => p.Item1).ToDictionary(g => g.Key, g => g.Select(p => p.Item2).ToList());
            var state = new Dictionary<int, int>();
            Func<int, bool> visit = null;
            visit = node =>
            {
                int s;
                if (state.TryGetValue(node, out s))
                {
                    return s == 1;
                }
                state[node] = 1;
                List<int> after;
                if (next.TryGetValue(node, out after) && after.Any(visit))
                {
                    return true;
                }
                state[node] = 2;
                return false;
            };
            return next.Keys.ToList().Any(visit);
        }
    }
}
