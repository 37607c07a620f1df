/*
 * Grid control that can store its own layout settings from the browser. During initialization it
 * hooks the page's PreLoad event to register the class with AjaxPro, which exposes
 * SaveGridSettings to client script. Before rendering it adds a script reference to the GridUtils
 * web resource, at most once per page and not in a designer. Settings sent back from the browser
 * are saved through GridUtils under ProfileKey together with the given mask.
 */
#region usings

using System;
using System.Web;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Core.Configuration;
using Allabex.Core.Data;
using Allabex.Core.ServiceHelper;
using Allabex.Core.Views;
using System.Web.UI.WebControls;


using Allabex.Core.WebViews.Utils;


#endregion

namespace Allabex.Core.WebViews.Controls
{
#pragma warning disable 1591
    internal class KSGrid : UltraWebGrid
    {
        /// <summary>
        /// Представление для обозревателя
        /// </summary>
        public string ProfileKey { get; set; }

      

        /// <summary>
        /// Признак дизайнерской платформы без веб-сервера
        /// </summary>
        internal new bool IsDesign
        {
            get
            {
                // Returns true as soon as any of three sources reports design mode: the control
                // itself, its site, or the hosting page's site. A missing site counts as not in
                // design mode.
                if (!DesignMode && (Site == null || !Site.DesignMode) && (Page == null || Page.Site == null ||
                    !Page.Site.DesignMode))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// OnInit
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // Removing the handler before adding it keeps a single PreLoad subscription even if
            // OnInit runs more than once for the same page.
            Page.PreLoad -= Page_PreLoad;
            Page.PreLoad += Page_PreLoad;
            base.OnInit(e);
        }

        /// <summary>
        /// OnPreRender
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            if (!IsDesign)
            {
                Type clientFuncs = GetType();


                // The key check means several grids on one page emit only one script tag.
                if (!Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
                {
                    Page.ClientScript.RegisterClientScriptBlock(clientFuncs, "GridUtils",
                                                               string.Format(
                                                                   @"<script src=""{0}"" type=""text/javascript""></script>",
                                                                   WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js")));
                }
            }

            base.OnPreRender(e);
        }

        /// <summary>
        /// PagePreLoad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_PreLoad(object sender, EventArgs e)
        {
            // Registration makes the AjaxMethod-marked members of this type, such as
            // SaveGridSettings, callable from the browser.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(KSGrid));
        }

        /// <summary>
        /// Сохранение настроек грида в профиле
        /// </summary>
        /// <param name="strGridSettings">Строка с настройками(XML-подобная)</param>
        /// <param name="mask">Маска представления</param>
        /// <param name="rn"></param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void SaveGridSettings(string strGridSettings, string mask, int rn)
        {
            // The profile entry is chosen by this grid's ProfileKey together with the mask sent
            // from the client.
            GridUtils.SaveProfile(strGridSettings, ProfileKey, mask);
        }
    }

#pragma warning restore 1591
}
