using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список информации ревизии (Reviz) или всех ревизий за период
    /// </summary>
    [Serializable]
    public partial class InfoListController : RevizorDataController
    {
        private readonly InfoUpdController m_updController = new InfoUpdController();

        public InfoListController()
        {
            Code = "INFO_LIST";
            var year = DateTime.Today.Year;
            DBegin = new DateTime(year, 1, 1);
            DEnd = new DateTime(year, 12, 31);
        }

        public InfoUpdController UpdController
        {
            get { return m_updController; }
        }

        public DateTime DBegin { get; set; }
        public DateTime DEnd { get; set; }

        /// <summary>
        /// Ревизия (0 - все ревизии периода)
        /// </summary>
        public int Reviz { get; set; }

        public override void GetData()
        {
            var table = RevizorStore.Query("INFO",
                "SELECT * FROM info WHERE (@reviz = 0 AND (dt IS NULL OR dt BETWEEN @dt1 AND @dt2)) OR reviz = @reviz ORDER BY dt, link",
                DataAccess.Param("reviz", Reviz), DataAccess.Param("dt1", DBegin), DataAccess.Param("dt2", DEnd));
            new DataSet().Tables.Add(table);
            Data = table;
        }
    }

    /// <summary>
    /// Редактирование информации (INFO) с ее свойствами (T_SINFO_SPROP)
    /// </summary>
    [Serializable]
    public partial class InfoUpdController : RevizorDataController
    {
        public InfoUpdController()
        {
            Code = "INFO";
        }

        public bool AddOrEdit(int link, int parent)
        {
            return AddOrEdit(link, parent, 0);
        }

        /// <summary>
        /// Открывает запись link (0 - новую в ревизии parent, при same не 0 - копию same)
        /// </summary>
        public bool AddOrEdit(int link, int parent, int same)
        {
            if (!OpenEdit("INFO", link, same, "INFO", "T_SINFO_SPROP"))
            {
                return false;
            }
            if (link == 0)
            {
                if (parent != 0)
                {
                    Row["REVIZ"] = parent;
                }
                if (Row.IsNull("DT"))
                {
                    Row["DT"] = DateTime.Today;
                }
            }
            return true;
        }

        public bool Apply()
        {
            ErrorMessage = null;
            if (Row != null)
            {
                StoreEdit();
            }
            return true;
        }

        public bool Save()
        {
            if (!Apply())
            {
                return false;
            }
            Cancel();
            return true;
        }

        public void Cancel()
        {
            DSEdit = null;
            Row = null;
        }
    }
}
