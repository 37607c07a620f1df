/*
 * Sets up the lookup columns of a two-band accounting-object grid. On band 0 it configures the
 * S_ORG and S_PERSON dictionary columns and turns TYPE into a list of RevizObjType values. On band
 * 1 it configures S_INFO, S_NAR, S_VAL, S_ORGR and S_ORGP.
 */
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.Web.UI.Utils
{
	/// <summary>
	/// Об'єкт обліку. Спільні методи
	/// </summary>
	public static class InfoUI
	{
		/// <summary>
		/// Встановлюємо колонки в довідники
		/// </summary>
		public static void SetDictionaryColumns(InfoListController ilc, UltraWebGrid gridList)
		{
			// S_ORG is limited by the controller's OrgRWhereArgs, and S_PERSON gets no limit.
			WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[0].Columns.FromKey("S_ORG"), ilc.OrgRWhereArgs, false);
			WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[0].Columns.FromKey("S_PERSON"), null, false);
			GridUtilits.SetColumnEnumList(gridList, gridList.Bands[0].Columns.FromKey("TYPE").Key, typeof(RevizObjType));
			// Band-1 columns pass true as the last argument, where band-0 columns pass false. Of
			// these, only S_ORGR is limited, to organizations of type Type_RevizOrg.
			WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_INFO"), null, true);
			WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_NAR"), null, true);
			WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_VAL"), null, true);
			WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_ORGR"), SORGListController.GetTypeOrgWhereArgs(TypeOrg.Type_RevizOrg), true);
			WebDictionaryManager.WebDictionaryManager.SetDictionaryColumn(gridList, gridList.Bands[1].Columns.FromKey("S_ORGP"), null, true);
		}
	}
}
