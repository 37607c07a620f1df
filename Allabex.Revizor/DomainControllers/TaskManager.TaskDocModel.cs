/*
 * Builds a Gantt network model for the documents of one task template from edit data. Each TASKDOC
 * row becomes an activity, and each TASKDOCSEQUENCE row that has both ends set becomes an
 * end-to-start constraint. Start offsets are computed by a recursive lambda and cached per
 * document, so each document starts when its latest-finishing predecessor ends. Offsets are whole
 * days counted from today's date, and durations come from Duration, which never returns less than
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;

namespace Allabex.Revizor.DomainControllers
{
    public static partial class TaskManager
    {
        /// <summary>
        /// Сетевой график документов шаблона задачи stask по данным редактирования ds (TASKDOC,
        /// TASKDOCSEQUENCE): работа на каждый документ (ID - код записи, наименование и код - вида
        /// документа из docVids, длительность DURATION дней, признаки INITIAL и OPTIONAL), связь
        /// "окончание - начало" на каждую запись последовательности (с уровнем LEVEL и группой XOR);
        /// документ начинается по окончании последнего из предшествующих.
        /// </summary>
        public static IGanttModel GetTaskDocModel(int stask, DataSet ds, DataSet docVids)
        {
            var model = new SimpleGanttModel();
            model.CustomActivityProperties.Add("A_CODE", typeof(string), string.Empty);
            model.CustomActivityProperties.Add("INITIAL", typeof(bool), false);
            model.CustomActivityProperties.Add("OPTIONAL", typeof(bool), false);
            model.CustomConstraintProperties.Add("LEVEL", typeof(string), string.Empty);
            model.CustomConstraintProperties.Add("XOR", typeof(string), string.Empty);

            var docs = ds.Tables["TASKDOC"].Select(string.Format("S_TASK = {0}", stask)).ToList();
            var sequences = ds.Tables["TASKDOCSEQUENCE"].Select(string.Format("S_TASK = {0}", stask))
                .Where(s => !s.IsNull("TASKDOCP") && !s.IsNull("TASKDOCC")).ToList();
            var docVidTable = docVids != null && docVids.Tables.Count > 0 ? docVids.Tables[0] : null;

            // Start (in days from the beginning) of each document: after the longest chain of its predecessors.
            var starts = new Dictionary<int, int>();
            // The lambda is first declared null so that its body can refer to itself and recurse
            // through predecessors.
            Func<int, int, int> start = null;
            start = (link, depth) =>
            {
                int value;
                if (starts.TryGetValue(link, out value))
                    return value;
                value = 0;
                // A real chain of predecessors can never be longer than the number of documents.
                // In a cycle the depth passes docs.Count, the recursion stops, and the document
                // reached at that depth gets a cached start of 0.
                if (depth <= docs.Count)
                    foreach (var sequence in sequences.Where(s => Convert.ToInt32(s["TASKDOCC"]) == link))
                    {
                        // A predecessor that is not among this task's documents is skipped and
                        // does not delay the start.
                        var prev = docs.FirstOrDefault(d => Convert.ToInt32(d["LINK"]) == Convert.ToInt32(sequence["TASKDOCP"]));
                        if (prev != null)
                            value = Math.Max(value, start(Convert.ToInt32(prev["LINK"]), depth + 1) + Duration(prev));
                    }
                // The result is cached, so a document shared by several chains is computed only
                // once.
                starts[link] = value;
                return value;
            };

            // Time of day is dropped so that every interval starts and ends at midnight.
            var begin = DateTime.Now.Date;
            foreach (var doc in docs)
            {
                int link = Convert.ToInt32(doc["LINK"]);
                var activity = (SimpleActivity)model.NewActivity();
                activity.ID = link.ToString();
                // Rows.Find looks the row up by the primary key of the docVids table. A document
                // with no S_DOCVID gets an empty name and code.
                DataRow docVid = docVidTable == null || doc.IsNull("S_DOCVID") ? null : docVidTable.Rows.Find(doc["S_DOCVID"]);
                activity.Name = docVid != null ? docVid["NAME"].ToString() : string.Empty;
                activity["A_CODE"] = docVid != null ? docVid["CODE"].ToString() : string.Empty;
                activity["INITIAL"] = !doc.IsNull("INITIAL") && Convert.ToBoolean(doc["INITIAL"]);
                activity["OPTIONAL"] = !doc.IsNull("OPTIONAL") && Convert.ToBoolean(doc["OPTIONAL"]);
                var from = begin.AddDays(start(link, 0));
                activity.TimeInterval = new DateTimeInterval(from, from.AddDays(Duration(doc)));
                model.Activities.Add(activity);
            }

            foreach (var sequence in sequences)
            {
                // Activity IDs are LINK values as strings, so both sequence ends are converted the
                // same way before the lookup. An end that has no activity is skipped.
                IActivity from = model.FindActivity(Convert.ToInt32(sequence["TASKDOCP"]).ToString());
                IActivity to = model.FindActivity(Convert.ToInt32(sequence["TASKDOCC"]).ToString());
                if (from == null || to == null)
                    continue;
                var constraint = model.NewConstraint(from, to, ConstraintType.EndToStart);
                // A null LEVEL or XOR becomes an empty string, because DBNull.ToString returns an
                // empty string.
                model.CustomConstraintProperties["LEVEL"].SetValue(constraint, sequence["LEVEL"].ToString());
                model.CustomConstraintProperties["XOR"].SetValue(constraint, sequence["XOR"].ToString());
                model.Constraints.Add(constraint);
            }
            return model;
        }

        private static int Duration(DataRow doc)
        {
            // A missing, zero or negative duration counts as one day; for example 0 gives 1 and 5
            // gives 5.
            return doc.IsNull("DURATION") ? 1 : Math.Max(1, Convert.ToInt32(doc["DURATION"]));
        }
    }
}
