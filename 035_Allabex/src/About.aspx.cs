/*
 * Fills the about page's labels and links from the project record returned by
 * ProjectClassController and from the shared SystemSettings instance on every request, postbacks
 * included.
 */
using System;
using System.Web.UI;
using Allabex.Core.DomainControllers;
using Configuration = Allabex.Core.Configuration;
using ResourceHelper = Allabex.Core.ResourcesHelper.ResourceHelper;

public partial class FormAbout : Page
{
		protected override PageStatePersister PageStatePersister
		{
			get { return new SessionPageStatePersister(this); }
		}

  #region Event Handlers

		protected void Page_Load(object sender, EventArgs e)
		{
			weblink.HRef = "http://www.allabex.ru";
			weblink.InnerText = "http://www.allabex.ru";

		  var pc = ProjectClassController.ProjectClass;
			Label1.Text = string.Format("{0} {1}", pc.Name, pc.Version);
			// The version, server, database and phone labels use += so each value is appended
			// after the caption text already set in the markup.
			version.Text += pc.DbVersion;
			srv.Text += Configuration.SystemSettings.Instance.Server;
			bd.Text += Configuration.SystemSettings.Instance.DataBase;
			emailto.HRef = "mailto:" + pc.Email;
			emailto.InnerText = pc.Email;
			phone.Text += ResourceHelper.LoadString("About_Phone");

		}

		#endregion
}
