/*
 * Turns each query-string parameter into a full-width button whose text and tooltip are the
 * parameter value. Clicking a button calls the client function ReturnValue and cancels the
 * postback.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using Allabex.Core.WebResources;

public partial class ComplexChoice : Page
{
		protected override PageStatePersister PageStatePersister
		{
			get { return new SessionPageStatePersister(this); }
		}

		#region Event Handlers

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!Page.ClientScript.IsClientScriptBlockRegistered("common_script"))
				Page.ClientScript.RegisterClientScriptBlock(GetType(), "common_script", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "common", "js")));

			var s = Request.QueryString.AllKeys;
			var nv = new StringDictionary();
			var btn = new Button[s.Length];
			var i = 0;
			foreach (var key in s)
			{
				// Parameters without a key are skipped and i counts only the buttons added, so IDs
				// stay contiguous; "?x=A&y=B" gives button "A" with ID 0 and button "B" with ID 1.
				if (key == null) continue;
				btn[i] = new Button();
				btn[i].Text = btn[i].ToolTip = Request.QueryString.Get(key);
				btn[i].ID = i.ToString();
				btn[i].Width = Unit.Percentage(100.0);
				btn[i].Attributes["onclick"] = "ReturnValue();return false;";
				Panel1.Controls.Add(btn[i]);
				i++;
				nv.Add(key, Request.QueryString.Get(key));
			}
		}

		#endregion
}
