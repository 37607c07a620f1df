using System;
using System.Linq;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using QUAVANIA.Views.Gantt.Data;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// The Gantt model of a task template's documents and the defaults of its rows.
    /// </summary>
    public class DictionaryEdit2Tests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        /// <summary>
        /// The document that follows another starts when that one ends; the sequence is a constraint
        /// with its level; the sequence offers the directions of the following document; a new
        /// document of the template gets no auto-signature or correspondent method (NULL, not method 0).
        /// </summary>
        [Fact]
        public void TaskTemplateModelOrdersDocumentsBySequence()
        {
            var upd = (STASKUpdController)ListManager.Create("DICTIONARY_STASK").UpdController;
            Assert.True(upd.Edit(5));
            var docVids = new SDOCVIDListController();
            docVids.GetData();

            IGanttModel model = TaskManager.GetTaskDocModel(5, upd.DSEdit, docVids.Data.DataSet);

            var first = (SimpleActivity)model.FindActivity("1");
            var next = (SimpleActivity)model.FindActivity("2");
            Assert.Equal("Справка", first.Name);
            Assert.True((bool)first["INITIAL"]);
            Assert.Equal(first.TimeInterval.End, next.TimeInterval.Start);
            Assert.Equal(TimeSpan.FromDays(10), next.Duration);
            Assert.Equal("1", ((SimpleGanttModel)model).CustomConstraintProperties["LEVEL"].GetValue(model.FindConstraint("1", "2")));

            var docs = upd.DSEdit.Tables["TASKDOC"];
            docs.Rows.Find(2)["TYPE"] = (byte)DocType.Outgoing;
            Assert.Equal(DocType.Outgoing, STASKUpdController.GetFilterTypes(upd.DSEdit.Tables["TASKDOCSEQUENCE"].Select().Single()));

            var added = docs.NewRow();
            STASKUpdController.AfterAddTaskDocSequence(added);
            Assert.True(added.IsNull("AUTOSIGN") && added.IsNull("AUTOCORR"));
        }
    }
}
