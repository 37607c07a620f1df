/*
 * Configures an UltraWebGrid for financial data. SetColumnProperties applies the shared column
 * settings from the first two tables of the data set. SetDictionaryColumns attaches dictionary
 * lookups to columns by key: the organization column in band 0 and the detail columns in band 1.
 */
using System.Collections.Generic;
using Infragistics.WebUI.UltraWebGrid;
using System.Data;
using Allabex.Core.DomainObjects;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Allabex.Revizor.Misc;



namespace Allabex.Revizor.Web.UI.Utils
{
    /// <summary>
    /// Настройка колонок грида для финансовых данных.
    /// </summary>
    public static class FinancUI
    {
        /// <summary>
        /// Настройка свойств колонок грида по таблицам набора данных
        /// </summary>
        public static void SetColumnProperties(DataSet ds, UltraWebGrid grid)
        {
            // The data set must hold at least two tables; Tables[1] throws otherwise, after the
            // first table has already been applied.
            GridUtilits.SetColumnProperties(ds.Tables[0], grid);
            GridUtilits.SetColumnProperties(ds.Tables[1], grid);
        }
        /// <summary>
        /// Назначение справочников колонкам грида
        /// </summary>
        public static void SetDictionaryColumns(DataSet ds, UltraWebGrid gridList)
        {


            // The organization lookup is limited by arguments built from every region of the
            // current user's organization, and it shows the CODE, INN and NAME fields.
            Dictionary<string, object> argsS =
                           SORGListController.GetRegionOrgWhereArgs(SORGUpdController.Instance.GetAllOrgRegions(User.Org), 0);

            WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[0].Columns.FromKey("S_ORG"),
                new string[] { "CODE", "INN", "NAME" }, argsS, true);

            // Band 1 columns are configured only when the grid has a second band; each is looked
            // up by key, and STATUS gets a drop-down list instead of a dictionary.
            if (gridList.Bands.Count > 1)
            {
                WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_PODRAZDEL"), null, true);

                WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_MINVO"), null, true);

                WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_CST"), null, true);

                WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_ST"), null, true);


                WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_RASH"), null, true);

                WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_VBUDJ"), null, true);

                WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_NACPROJ"), null, true);

                WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_ADDBK"), null, true);
                WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("SORGP"), null, true);
                WebDictionaryManager.WebDictionaryManager.SetDropDownColumn(gridList, gridList.Bands[1].Columns.FromKey("STATUS"), false);
            }
        }
    }

}
