using System;
using System.Collections.Generic;
using System.Linq;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// The task grid's rules: which documents of the seeded task template 5
    /// (document kind 2, then kind 1) can be created next, and the order of its documents.
    /// </summary>
    public class TaskControllerTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        /// <summary>
        /// An audit of organisation 3 stored through its controller; returns its key.
        /// </summary>
        private static int NewAudit()
        {
            var upd = new RevizUpdController();
            upd.AddOrEdit(0, 0);
            upd.DeleteAdd(null, new List<int> { 3 }, "T_REVIZ_SORG", "S_ORGC");
            Assert.True(upd.Apply(), upd.ErrorMessage);
            return (int)upd.Row["LINK"];
        }

        [Fact]
        public void NewTaskDocuments_FollowTheTemplateSequence()
        {
            var reviz = NewAudit();
            var dlc = new DocumentsListController { Reviz = reviz };
            dlc.PrepareArgs(Constants.DateMin, Constants.DateMax, Constants.DateMin, Constants.DateMax, null, null, false);
            dlc.GetData();

            var independent = KSBoolean.True;
            var hasmany = false;
            var docs = TaskManager.GetNewTaskDocs(dlc, new[] { 5, 0 }, 0, ref independent, ref hasmany);
            Assert.Equal(new[] { 2 }, docs.Select(d => d.DocVid));
            Assert.True(docs.Get(2).Initial);   // the document of kind 2
            Assert.Equal(KSBoolean.True, independent);
            Assert.False(hasmany);

            dlc.UpdController.AddOrEdit(0, reviz);
            dlc.UpdController.Row["S_DOCVID"] = 2;
            Assert.True(dlc.UpdController.Save());
            dlc.GetData();
            var first = (int)dlc.Data.DataSet.Tables[0].Rows[0]["LINK"];
            Assert.Equal(new[] { 1 }, TaskManager.GetNewTaskDocs(dlc, 5, 0, 0, ref independent, ref hasmany).Select(d => d.DocVid));
            Assert.Equal(new[] { 1 }, TaskManager.GetNewTaskDocs(dlc, 5, first, 0, ref independent, ref hasmany).Select(d => d.DocVid));

            // Both documents made: nothing follows the sequence; the second call ignores it.
            dlc.UpdController.AddOrEdit(0, reviz);
            dlc.UpdController.Row["S_DOCVID"] = 1;
            dlc.UpdController.Save();
            m_db.Execute("UPDATE taskdoc SET initial = true");
            dlc.GetData();
            Assert.Null(TaskManager.GetNewTaskDocs(dlc, 5, 0, 0, ref independent, ref hasmany));
            Assert.Equal(KSBoolean.Exception, independent);
            Assert.Equal(2, TaskManager.GetNewTaskDocs(dlc, 5, 0, 0, ref independent, ref hasmany).Count);
            Assert.True(hasmany);

            Assert.Equal(30, TaskManager.FindSTask(5)["DURATION"]);
        }

        /// <summary>
        /// A document saved with its end date, as the documents form writes it, is a task of its
        /// audit: a bar from its date to its end date, overdue while it is not approved.
        /// </summary>
        [Fact]
        public void SavedDocument_IsATaskOfItsAudit()
        {
            var reviz = NewAudit();
            var dlc = new DocumentsListController { Reviz = reviz };
            dlc.UpdController.AddOrEdit(0, reviz);
            dlc.UpdController.Row["DT"] = DateTime.Today.AddDays(-10);
            dlc.UpdController.Row["DTEND"] = DateTime.Today.AddDays(-1);
            Assert.True(dlc.UpdController.Save());

            var tasks = new TaskListController { Reviz = reviz };
            tasks.GetData();
            var task = tasks.Data.DataSet.Tables[0].Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(DateTime.Today.AddDays(-10), task["DT_BEGIN"]);
            Assert.Equal(DateTime.Today.AddDays(-1), task["DT_END"]);
            Assert.Equal(true, task["OVERDUE"]);
        }

        [Fact]
        public void TemplateSequence_IsSetAndMayNotCloseOnItself()
        {
            var task = UpdManager.Get("DICTIONARY_STASK");
            Assert.True(task.Edit(5));
            var docs = task.DSEdit.Tables["TASKDOC"].Select().OrderBy(r => (int)r["LINK"]).ToList();
            var links = docs.Select(r => (int)r["LINK"]).ToList();
            var kinds = docs.Select(r => Convert.ToInt32(r["S_DOCVID"])).ToList();
            // The seed: the second document follows the first; the first may not follow the second.
            // As the dialog does, the documents before and after are given by their kinds.
            Assert.Throws<ArgumentException>(() => TaskManager.CheckConstraints(links[0], new List<int> { kinds[1] }, new List<int> { kinds[1] }, task.DSEdit));
            TaskManager.CheckConstraints(links[1], new List<int>(), null, task.DSEdit);
            TaskManager.CheckConstraints(links[0], new List<int> { kinds[1] }, null, task.DSEdit);
            var sequence = task.DSEdit.Tables["TASKDOCSEQUENCE"].Select("", "", System.Data.DataViewRowState.CurrentRows).Single();
            Assert.Equal(links[1], sequence["TASKDOCP"]);

            TaskManager.DeleteFromTaskDoc(links[1], task.DSEdit);
            Assert.Empty(task.DSEdit.Tables["TASKDOCSEQUENCE"].Select("", "", System.Data.DataViewRowState.CurrentRows));
            Assert.Single(task.DSEdit.Tables["TASKDOC"].Select("", "", System.Data.DataViewRowState.CurrentRows));
        }
    }
}
