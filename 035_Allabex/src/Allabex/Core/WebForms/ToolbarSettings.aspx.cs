/*
 * Lets a user show or hide the buttons of one or two toolbar views that are kept in session state.
 * On each request Page_Load reads the session keys of those views from the Toolbar1 and Toolbar2
 * query parameters and stores the keys in session. On the first request it builds a checkbox tree
 * from the buttons. Client script then calls the AjaxPro methods: ChangeItemVisibility records
 * each toggled key in a per-toolbar list in session, CancelChanges empties both lists, and
 * SaveToolbarSettings applies the recorded toggles, sets each toolbar's visibility, renders the
 * toolbars to HTML and writes the views back to session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using System.Web.SessionState;
using System.Text;
using System.IO;
using System.Web.Profile;
using ASP;
using Allabex.Core.Logging;
using UltraWebNavigator = Infragistics.WebUI.UltraWebNavigator;


namespace Allabex.Core.WebForms
{
	public partial class ToolbarSettings : System.Web.UI.Page, IRequiresSessionState
	{
		#region window definition
		private Allabex.Core.WebViews.WebTreeViewUI m_webTreeView = new Allabex.Core.WebViews.WebTreeViewUI();
		/// <summary>
		/// The two ids serve as list selectors in ChangeItemVisibility and as bit flags in
		/// SaveToolbarSettings, so they must stay distinct single bits.
		/// </summary>
		const int MenuToolbarId = 1;
		const int NavigatorToolbarId = 2;
		/// <summary>
		/// Holds the session keys under which the toolbar views are stored, not the views
		/// themselves; both are refilled from the query string on every request.
		/// </summary>
		private string Toolbar1 = "";
		private string Toolbar2 = "";

		/// <summary>
		/// Сохраняем страницу в сессии (чтобы отобразились все данные)
		/// </summary>
		protected override PageStatePersister PageStatePersister
		{
			get
			{
				// View state is kept in session state instead of the page, so the tree built on
				// the first load is restored from there on postback.
				return new SessionPageStatePersister(this);
			}
		}


		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			String[] queryStrings = Request.QueryString.AllKeys;

			// StringDictionary compares keys case-insensitively, and a missing parameter reads
			// back as null.
			StringDictionary strdict = new StringDictionary();
			foreach (string cur in queryStrings)
				strdict.Add(cur,Request.QueryString.Get(cur));
			Toolbar1 = strdict["Toolbar1"];
			Toolbar2 = strdict["Toolbar2"];
			// The keys are stored in session because Ajax calls run on a new page instance whose
			// Toolbar1 and Toolbar2 fields are empty; Session.Add replaces any earlier value.
			Session.Add("Toolbar1",Toolbar1);
			Session.Add("Toolbar2",Toolbar2);
			// Each block has its own guard key, so every script and the stylesheet is emitted at
			// most once per page.
			if (!Page.ClientScript.IsClientScriptBlockRegistered("ToolbarSettings"))
				Page.ClientScript.RegisterClientScriptBlock(
					GetType(),
					"ToolbarSettings",
					string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
					Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
					"Allabex.Core.WebResources.dll",
					"ToolbarSettings",
					"js")));

			if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery"))
				Page.ClientScript.RegisterClientScriptBlock(
					GetType(),
					"jquery",
					string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
					Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
					"Allabex.Core.WebResources.dll",
					"jquery-1.9.1.min",
					"js")));
			if (!Page.ClientScript.IsClientScriptBlockRegistered("core"))
				Page.ClientScript.RegisterClientScriptBlock(
					GetType(),
					"core",
					string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
					Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
					"Allabex.Core.WebResources.dll",
					"ui.core",
					"js")));
			if (!Page.ClientScript.IsClientScriptBlockRegistered("dialog"))
				Page.ClientScript.RegisterClientScriptBlock(
					GetType(),
					"dialog",
					string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
					Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
					"Allabex.Core.WebResources.dll",
					"ui.dialog",
					"js")));
			if (!Page.ClientScript.IsClientScriptBlockRegistered("draggable"))
				Page.ClientScript.RegisterClientScriptBlock(
					GetType(),
					"draggable",
					string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
					Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
					"Allabex.Core.WebResources.dll",
					"ui.draggable",
					"js")));
			if (!Page.ClientScript.IsClientScriptBlockRegistered("resizable"))
				Page.ClientScript.RegisterClientScriptBlock(
					GetType(),
					"resizable",
					string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
					Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
					"Allabex.Core.WebResources.dll",
					"ui.resizable",
					"js")));
			if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
				Page.ClientScript.RegisterClientScriptBlock(
					GetType(),
					"jquery_style",
					string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>",
					Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
					"Allabex.Core.WebResources.dll",
					"jquery",
					"css")));
			// Script registrations are not persisted, so they run on every request. Handlers,
			// checkbox values and the tree come back from the saved view state, so they are set
			// only on the first load.
			if (IsPostBack)
				return;

			// Returning false stops the postback, so both buttons work only through client script
			// and Ajax calls.
			btExit.Attributes["onclick"] = "AskBeforeClose(); return false;";
			btExecute.Attributes["onclick"] = "SaveToolbarSettings(); window.close(); return false;";

			LargeIcons.Attributes["onclick"] += "CheckedChange();";
			// The chained assignment appends CheckedChange to NavigatorPanel's handler and then
			// gives MainPanel that same combined string, replacing MainPanel's own handler.
			MainPanel.Attributes["onclick"] = NavigatorPanel.Attributes["onclick"] += "CheckedChange();";


			// Регистрация методов, чтобы обратиться из JScript:
			AjaxPro.Utility.RegisterTypeForAjax(typeof(ToolbarSettings));

			// If the menu view is missing, the tree stays empty and backup1 is never created, so
			// later toggles for toolbar 1 are only logged.
			Allabex.Core.WebViews.WebToolbarViewUI menuToolbarView = Session[Toolbar1] as Allabex.Core.WebViews.WebToolbarViewUI;
			if (menuToolbarView == null)
			{
				Loggers.Main.Error("ToolbarSettings: не удалось загрузить WebToolbarViewUI для настройки тулбара меню");
				return;
			}
			// A fresh list discards toggles left over from an earlier opening of the dialog.
			Session.Add("backup1",new List<String>());
			MainPanel.Checked = menuToolbarView.UltraToolBar.Visible;
			BuildTreeFromToolbar(menuToolbarView,MenuSettingsTree,"Панель инструментов для Меню");
			// The navigator part is added only when a second key was passed. Its root goes into
			// the same tree, and BuildTreeFromToolbar then sets LargeIcons again from the
			// navigator view.
			if (!string.IsNullOrEmpty(Toolbar2))
			{
				Allabex.Core.WebViews.WebToolbarViewUI naviToolbarView = Session[Toolbar2] as Allabex.Core.WebViews.WebToolbarViewUI;
				if (naviToolbarView == null)
				{
					Loggers.Main.Error("ToolbarSettings: не удалось загрузить WebToolbarViewUI для настройки тулбара навигатора");
					return;
				}
				this.NavigatorPanel.Visible = true;
				this.NavigatorPanel.Checked = naviToolbarView.UltraToolBar.Visible;
				BuildTreeFromToolbar(naviToolbarView,MenuSettingsTree,"Панель инструментов для Навигатора");
				Session.Add("backup2",new List<String>());
			}
		}


		/// <summary>
		/// Adds one root node for the toolbar, puts ungrouped keyed buttons under it and adds a
		/// GROUP node for each button group. groupNode is reset to the root only when a keyed
		/// button is met, so a group that directly follows another group is added under that
		/// group's node.
		/// </summary>
		private void BuildTreeFromToolbar(Allabex.Core.WebViews.WebToolbarViewUI toolbarView, UltraWebNavigator.UltraWebTree tree, String ParentNodeName)
		{
			this.LargeIcons.Checked = toolbarView.UseLargeIcons;
			Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar uwt = toolbarView.UltraToolBar;
			UltraWebNavigator.Node tbNode = new Infragistics.WebUI.UltraWebNavigator.Node(ParentNodeName,"",
				Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
				"Allabex.Core.Resources.dll",
				"folder",
				"png"),"","");
			// The tag depends on an exact match with the caption passed in, so any caption other
			// than the menu one is tagged Navigator.
			string tag = (ParentNodeName == "Панель инструментов для Меню") ? "Menu" : "Navigator";
			tree.Nodes.Add(tbNode);
			UltraWebNavigator.Node owner = tbNode;
			UltraWebNavigator.Node groupNode = owner;
			foreach (object item in uwt.Items)
			{
				// Buttons with an empty key and items that are neither buttons nor groups get no
				// node.
				if ((item is Infragistics.WebUI.UltraWebToolbar.TBarButton) && ((Infragistics.WebUI.UltraWebToolbar.TBarButton)item).Key != "")
				{
					groupNode = owner;
					UltraWebNavigator.Node childNode = CreateTreeNode(item,tag);
					if (childNode != null)
						groupNode.Nodes.Add(childNode);
				}
				if (item is Infragistics.WebUI.UltraWebToolbar.TBButtonGroup)
				{
					tbNode = new Infragistics.WebUI.UltraWebNavigator.Node("GROUP","","","","");
					groupNode.Nodes.Add(tbNode);
					groupNode = tbNode;
					foreach (Infragistics.WebUI.UltraWebToolbar.TBarButton tb in ((Infragistics.WebUI.UltraWebToolbar.TBButtonGroup)item).Buttons)
					{
						UltraWebNavigator.Node childNode = CreateTreeNode(tb,tag);
						if (childNode != null)
							groupNode.Nodes.Add(childNode);
					}
				}
			}
		}
		#endregion


		#region Ajax-обработчики
		/// <summary>
		/// The leaf shows the button's tooltip and image. Its DataPath carries the key, Checked
		/// mirrors the button's current Visible, and Tag names the toolbar. It returns null for
		/// anything that is not a TBarButton, and callers skip null.
		/// </summary>
		public static UltraWebNavigator.Node CreateTreeNode(object item, string tag)
		{
			if (item is Infragistics.WebUI.UltraWebToolbar.TBarButton)
			{
				UltraWebNavigator.Node childNode = new Infragistics.WebUI.UltraWebNavigator.Node(
					((Infragistics.WebUI.UltraWebToolbar.TBarButton)item).ToolTip,
					"",
					((Infragistics.WebUI.UltraWebToolbar.TBarButton)item).Image,
					"",
					((Infragistics.WebUI.UltraWebToolbar.TBarButton)item).Key);
				((Infragistics.WebUI.UltraWebNavigator.Leaf)childNode).DataPath = ((Infragistics.WebUI.UltraWebToolbar.TBarButton)item).Key;
				((Infragistics.WebUI.UltraWebNavigator.Leaf)childNode).CheckBox = Infragistics.WebUI.UltraWebNavigator.CheckBoxes.NotSet;
				((Infragistics.WebUI.UltraWebNavigator.Leaf)childNode).Checked = ((Infragistics.WebUI.UltraWebToolbar.TBarButton)item).Visible;
				((Infragistics.WebUI.UltraWebNavigator.Leaf)childNode).Tag = tag;
				return (childNode);
			} 
			return null;
		}

		/// <summary>
		/// Each call appends the key, so the list records toggles rather than final states and may
		/// hold duplicates; a toolbarId other than 1 or 2 is ignored.
		/// </summary>
		[AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
		public void ChangeItemVisibility(string Key,bool value,int toolbarId)
		{
			List<string> backup = null;
			if (MenuToolbarId==toolbarId)
			{
				backup = Session["backup1"] as List<String>;
				if (backup == null)
				{
					Loggers.Main.Error("ChangeItemVisibility: не удалось загрузить WebToolbarViewUI для настройки тулбара");
					return;
				}
				backup.Add(Key);
				Session.Add("backup1",backup);
			} else
				if (NavigatorToolbarId == toolbarId)
			{
				backup = Session["backup2"] as List<string>;
				if (backup == null)
				{
					Loggers.Main.Error("ChangeItemVisibility: не удалось загрузить WebToolbarViewUI для настройки тулбара");
					return;
				}
				backup.Add(Key);
				Session.Add("backup2", backup);			
			}
		}

		/// <summary>
		/// Here toolbarId is a bit mask of the panels to show, not a single toolbar id as in
		/// ChangeItemVisibility. The view keys come from session because this instance never ran
		/// Page_Load.
		/// </summary>
		[AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
		public string SaveToolbarSettings(bool UseLargeIcons,int toolbarId)
		{
			StringBuilder s = new StringBuilder();

			Allabex.Core.WebViews.WebToolbarViewUI menuToolbarView = Session[Session["Toolbar1"] as string] as Allabex.Core.WebViews.WebToolbarViewUI;
			if (menuToolbarView == null)
			{
				Loggers.Main.Error("SaveToolbarSettings: не удалось загрузить WebToolbarViewUI для настройки тулбара");
				return s.ToString();
			}
			else
			{
				List<string> backup = Session["backup1"] as List<String>;
				if (backup != null)
				foreach (string Key in backup)
				{
					// Each stored key toggles the button once, so a key clicked twice restores its
					// original visibility. This relies on the client reporting every checkbox
					// change; buttons inside groups are found too, and an unknown key is
					// skipped.
					var item = FindButton(menuToolbarView.UltraToolBar, Key);
					if (item != null)
						item.Visible = !item.Visible;
				}
			}
			// A missing navigator view is only logged; RenderToolbar returns an empty string for
			// it.
			Allabex.Core.WebViews.WebToolbarViewUI naviToolbarView = Session[Session["Toolbar2"] as string] as Allabex.Core.WebViews.WebToolbarViewUI;
			if (naviToolbarView == null)
			{
				Loggers.Main.Error("SaveToolbarSettings: не удалось загрузить WebToolbarViewUI для настройки тулбара");
			}
			else
			{
				List<string> backup = Session["backup2"] as List<String>;
				if (backup != null)
				foreach (string Key in backup)
				{
					var item = FindButton(naviToolbarView.UltraToolBar, Key);
					if (item != null)
						item.Visible = !item.Visible;
				}
			}
			// Both toolbars are hidden first and then shown again from the bits of toolbarId, so 1
			// shows the menu toolbar, 2 the navigator, 3 both and 0 neither.
			menuToolbarView.UltraToolBar.Visible = false;
			if (naviToolbarView != null)
				naviToolbarView.UltraToolBar.Visible = false;
			if ((toolbarId & MenuToolbarId) == MenuToolbarId)
				menuToolbarView.UltraToolBar.Visible = true;
			if ((toolbarId & NavigatorToolbarId) == NavigatorToolbarId)
				if (naviToolbarView!=null)
				naviToolbarView.UltraToolBar.Visible = true;

			// The result is the menu toolbar's HTML followed by the navigator's, or just the
			// menu's when there is no navigator view.
			s.Append(RenderToolbar(menuToolbarView,UseLargeIcons));
			s.Append(RenderToolbar(naviToolbarView, UseLargeIcons));
			// Writing the views back keeps the applied visibility for the pages that read them
			// under the same keys.
			Session.Add(Session["Toolbar1"] as string, menuToolbarView);
			if (!string.IsNullOrEmpty(Session["Toolbar2"] as string))
				Session.Add(Session["Toolbar2"] as string, naviToolbarView);
			return(s.ToString());
		}

		[AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
		public void CancelChanges()
		{
			// Nothing is applied to the toolbars before saving, so emptying both lists undoes
			// every pending toggle.
			Session.Add("backup1", new List<string>());
			Session.Add("backup2", new List<string>());
		}

		/// <summary>
		/// Tries a top-level lookup by key first, then searches each group's buttons and returns
		/// the first match. It returns null if nothing matches or if the top-level item with that
		/// key is not a button.
		/// </summary>
		private static Infragistics.WebUI.UltraWebToolbar.TBarButton FindButton(Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar toolbar, string key)
		{
			var button = toolbar.Items.FromKey(key) as Infragistics.WebUI.UltraWebToolbar.TBarButton;
			if (button != null)
				return button;
			foreach (object item in toolbar.Items)
				if (item is Infragistics.WebUI.UltraWebToolbar.TBButtonGroup)
					foreach (Infragistics.WebUI.UltraWebToolbar.TBarButton tb in ((Infragistics.WebUI.UltraWebToolbar.TBButtonGroup)item).Buttons)
						if (tb.Key == key)
							return tb;
			return null;
		}

		/// <summary>
		/// The view is saved to and loaded back from the profile entry TOOLBAR_ followed by its
		/// Code before rendering. The HTML is read from the StringWriter under the HtmlTextWriter.
		/// </summary>
		private static string RenderToolbar(Allabex.Core.WebViews.WebToolbarViewUI toolbarView,bool UseLargeIcons)
		{
			if (toolbarView == null)
				return "";
			toolbarView.UseLargeIcons = UseLargeIcons;
			StringWriter sw = new StringWriter();
			HtmlTextWriter writer = new HtmlTextWriter(sw);
			// подстанбывится, перерендерится, и отрендерится
			// Пришлось разбирать, компилировать и рендерить из профиля, другими способами почему-то css не вставлялся
			Allabex.Core.WebViews.Utils.ToolbarUtils.SaveProfile(toolbarView, string.Format("TOOLBAR_{0}", toolbarView.Code));
			Allabex.Core.WebViews.Utils.ToolbarUtils.LoadProfile(toolbarView, string.Format("TOOLBAR_{0}", toolbarView.Code));
			toolbarView.UltraToolBar.RenderControl(writer);
			return writer.InnerWriter.ToString();
		}
		#endregion
		
		#region Отображение контролов

		/// <summary>
		/// Gives typed access to the current request's profile by casting Context.Profile.
		/// </summary>
		protected new DefaultProfile Profile
		{
			get { return (DefaultProfile)this.Context.Profile; }
		}

		/// <summary>
		/// Gives typed access to the application instance by casting Context.ApplicationInstance.
		/// </summary>
		protected new global_asax ApplicationInstance
		{
			get { return (global_asax)this.Context.ApplicationInstance; }
		}
		#endregion
	}
}
