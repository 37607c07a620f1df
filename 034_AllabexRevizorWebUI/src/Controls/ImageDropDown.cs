/*
 * Renders a select element whose options come from ValueListItems, and reads the chosen Conditions
 * value back when the form posts. The option whose DataValue, as a string, equals the name of the
 * current Value is marked selected. Value is kept in view state, so it survives the round trip.
 * The item list lives in a plain field and is not kept across posts, so it must be filled on every
 * request before rendering. OnPreRender registers the control so the page calls LoadPostData on
 * the next post, and LoadPostData stores only a posted value that is both valid and new.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Revizor.DomainControllers;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// Drop-down of a filter condition (Conditions): a list whose items show the condition's text;
    /// the chosen value comes back with the post.
    /// </summary>
    [Designer(typeof(Designer.ImageDropDownDesigner))]
    public class ImageDropDown : WebControl, IPostBackDataHandler
    {
        /// <summary>
        /// Passing Select as the outer tag makes RenderContents write its options inside a single
        /// select element.
        /// </summary>
        public ImageDropDown() : base(HtmlTextWriterTag.Select) { }

        /// <summary>
        /// The conditions offered (DataValue: the Conditions name, DisplayText: its text).
        /// </summary>
        public ValueListItemsCollection ValueListItems
        {
            get { return m_items; }
            // Assigning null stores an empty collection instead, so RenderContents never iterates
            // a null list.
            set { m_items = value ?? new ValueListItemsCollection(); }
        }

        private ValueListItemsCollection m_items = new ValueListItemsCollection();

        /// <summary>
        /// The chosen condition.
        /// </summary>
        public Conditions Value
        {
            // A missing entry, or one that is not a Conditions value, reads as eUndefined.
            get { return ViewState["Value"] is Conditions ? (Conditions)ViewState["Value"] : Conditions.eUndefined; }
            set { ViewState["Value"] = value; }
        }

        /// <summary>
        /// Client script run after the user picks another condition.
        /// </summary>
        public string ClientOnAfterChange
        {
            get { return ViewState["ClientOnAfterChange"] as string; }
            set { ViewState["ClientOnAfterChange"] = value; }
        }

        /// <summary>
        /// False shows the chosen condition alone, with no list to open.
        /// </summary>
        public bool DisplayDropDownButton
        {
            // When never set, this defaults to true, so the list can be opened.
            get { return ViewState["DisplayDropDownButton"] as bool? ?? true; }
            set { ViewState["DisplayDropDownButton"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Registering here makes the page call LoadPostData on the next post even though this
            // class has no child input controls.
            if (Page != null)
                Page.RegisterRequiresPostBack(this);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The name is UniqueID so that the posted form field key arrives as postDataKey in
            // LoadPostData.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            // Browsers do not submit disabled fields. A disabled list therefore posts nothing,
            // LoadPostData returns false, and Value stays as it was.
            if (!DisplayDropDownButton || !Enabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            if (!string.IsNullOrEmpty(ClientOnAfterChange))
                writer.AddAttribute("onchange", ClientOnAfterChange);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (ValueListItem item in ValueListItems)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, Convert.ToString(item.DataValue));
                // Matching is by string. An item whose DataValue converts to the name of the
                // current Value gets the selected attribute. It must be added before
                // RenderBeginTag, because the writer attaches queued attributes to the next tag it
                // opens.
                if (Convert.ToString(item.DataValue) == Value.ToString())
                    writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                // Display text is HTML-encoded, so markup in an item's text is shown literally.
                writer.WriteEncodedText(item.DisplayText);
                writer.RenderEndTag();
            }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            // Enum.IsDefined with a string matches exact member names only. Empty, unknown or
            // numeric posts are ignored, and Value is left unchanged.
            if (string.IsNullOrEmpty(posted) || !Enum.IsDefined(typeof(Conditions), posted))
                return false;
            var value = (Conditions)Enum.Parse(typeof(Conditions), posted);
            // Returning false when the value is unchanged reports that no change happened.
            if (value == Value)
                return false;
            Value = value;
            return true;
        }

        /// <summary>
        /// The change is only stored in LoadPostData; no server event is raised.
        /// </summary>
        public void RaisePostDataChangedEvent() { }
    }
}
