using System;
using System.Data;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Документ задачи ревизии: задача документа, открытие документа из таблицы задач
    /// </summary>
    public partial class DocumentsUpdController
    {
        /// <summary>
        /// Задача редактируемого документа (0 - нет)
        /// </summary>
        public int STask
        {
            get { return Link("S_TASK"); }
        }

        /// <summary>
        /// Документы задач, из которых выбран новый документ
        /// </summary>
        public TaskDocs TaskDocs { get; private set; }

        /// <summary>
        /// Открывает документ link (taskdoc == null) или новый документ taskdoc вида type;
        /// inReviz - новый документ в ревизии открытого документа
        /// </summary>
        public bool InitDoc(int link, int type, TaskDoc taskdoc, TaskDocs taskdocs, bool inReviz)
        {
            TaskDocs = taskdocs;
            if (taskdoc == null)
            {
                return Edit(link);
            }
            var ruc = RUC;
            var reviz = !inReviz || ruc == null || ruc.Row == null ? 0 : Convert.ToInt32(ruc.Row["LINK"]);
            if (!Add(reviz))
            {
                return false;
            }
            RUC = ruc;
            Row["S_TASK"] = taskdoc.STask;
            Row["S_DOCVID"] = taskdoc.DocVid;
            Row["TYPE"] = type;
            // The document's term (the task grid reads it): its date and the duration of its template.
            var duration = DataAccess.ExecuteScalar("SELECT duration FROM taskdoc WHERE link = @link", DataAccess.Param("link", taskdoc.Link));
            Row["DTEND"] = ((DateTime)Row["DT"]).AddDays(duration is int ? (int)duration : 1);
            return true;
        }
    }
}
