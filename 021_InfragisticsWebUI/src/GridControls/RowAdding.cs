/*
 * Adds a new-record row to the grid. The behavior keeps one placeholder record for the header and
 * one for the footer, marks each with rowType addNewRow, and emits XSL templates that render it as
 * a table row. OnLoad builds the records and hooks the grid's header, footer and custom-template
 * rendering events. OnUnload detaches those handlers and drops the records, so the two calls must
 * be paired. Alignment decides which record is live and moves records between HeaderXml and
 * FooterXml, while PreRender stamps CSS classes onto the live record. Role entries built in the
 * constructor supply the CSS classes resolved by index throughout.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.AppStyling;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// The behavior sits under the editing core, reports scrollbar-intersection styling, and
    /// enables empty row islands.
    /// </summary>
    [ParentObjectType(typeof(EditingCore))]
	[LocalizedDescription("BHVRD_RowAdding")]
	[Infragistics.Web.UI.Framework.LocalizedDisplayName("BHVR_RowAdding")]
    public class RowAdding : EditableBehaviorBase, IScrollbarIntersection, IEmptyRowIslands
    {
		#region Private Constants
		internal const string           BehaviorName = "RowAdding";
		/// <summary>
		/// Key for the stored AddNewRowCssClass value; the two constants below key the selector
		/// image class and the selector class.
		/// </summary>
		private const string ADDNEWROWCSSCLASS				= "RA0";

		private const string ADDNEWROWSELECTORIMAGECSSCLASS = "RA1";
		private const string ADDNEWROWSELECTORCSSCLASS		= "RA2";
        
        #endregion //Private Constants	

		#region Private Members

        /// <summary>
        /// Style roles indexed from zero: the inherited roles come first, then the seven row-adding
        /// roles. ResolveCssClass calls with indexes 1 to 7 and the OnLoad edits of slots 1 to 3
        /// depend on this layout.
        /// </summary>
        private RoleInfo[] _roleInfos;

        /// <summary>
        /// Header record used when aligned to the top; null until OnLoad or the Alignment setter
        /// creates it, and reset to null in OnUnload.
        /// </summary>
        private GridRecord _addNewRowTop;
        /// <summary>
        /// Footer record used when aligned to the bottom; created and cleared in the same places as
        /// the top record.
        /// </summary>
        private GridRecord _addNewRowBottom;
        /// <summary>
        /// Kept so that OnLoad and OnUnload can detach exactly the handlers they attached.
        /// </summary>
        private GridBehaviorEvents.AfterHeaderXslRenderHandler _gridAfterHeaderRender;
        private GridBehaviorEvents.BeforeFooterXslRenderHandler _gridBeforeFooterRender;
        private GridBehaviorEvents.CreateCustomTemplateHandler _gridCreateCustomTemplates;
		#endregion //Private Members		

		#region Constructor

        public RowAdding()
        {

            // GetRoleCount is overridden to return 8, so the array fits the inherited roles plus
            // the seven added below only when the base reports one role.
            _roleInfos = new RoleInfo[GetRoleCount()];

            int i = 0;
            // Inherited roles are copied first so their indexes are unchanged; the loop leaves i
            // at the first free slot.
            for (i = 0; i < base.GetRoleCount(); i++)
            {
                _roleInfos[i] = base.GetRoleInfo(i);
            }
            // Role 1 (AddNewRow): its selector, TR.igg_<placeholder>AddNewRow>TD, targets the
            // row's cells, and OnLoad rewrites it.
            _roleInfos[i++] = new RoleInfo("AddNewRow", -1,
                String.Format("TR.{0}AddNewRow>TD", "igg_" + StyleInfoCatalog.SelectorStyleSetNamePlaceHolder),
                100);
            // Roles 2 and 3 hold the top and bottom variants, which PreRender picks between
            // according to Alignment.
            _roleInfos[i++] = new RoleInfo("AddNewRowTop", -1,
                String.Format("TR.{0}AddNewRowTop>TD", "igg_" + StyleInfoCatalog.SelectorStyleSetNamePlaceHolder),
                200);
            _roleInfos[i++] = new RoleInfo("AddNewRowBottom", -1,
                String.Format("TR.{0}AddNewRowBottom>TD", "igg_" + StyleInfoCatalog.SelectorStyleSetNamePlaceHolder),
                200);
            // Roles 4 to 7 carry no selector. They are the selector image, the selector cell, the
            // scrollbar intersection and the expansion column classes, read by
            // SaveClientProperties, the XSL templates and the IScrollbarIntersection members.
            _roleInfos[i++] = new RoleInfo("AddNewRowSelectorImageCssClass", -1, null,
                100);
            _roleInfos[i++] = new RoleInfo("AddNewRowSelectorCssClass", -1, null, 
                100);
            _roleInfos[i++] = new RoleInfo("AddNewRowScrollbarIntersection", -1, null,
                300);
            _roleInfos[i++] = new RoleInfo("AddNewRowExpansionColumnCssClass", -1, null,
                100);
        }

        #endregion

        #region Event Handlers

        protected override void OnLoad()
        {
            base.OnLoad();
			

            // Under IE6 the three row roles get an IE6 suffix and use a descendant selector (a
            // space) instead of the child combinator >.
            string specificRule = this.Grid.RunBot.UserAgent.IsIE6 ? "IE6" : String.Empty;

            // Example for slot 2 outside IE6: the argument Top> gives
            // TR.igg_<placeholder>AddNewRowTop>TD. Under IE6 it gives
            // TR.igg_<placeholder>AddNewRowTopIE6 TD, and the role name becomes AddNewRowTopIE6.
            string selectorBase = "TR." + "igg_" + StyleInfoCatalog.SelectorStyleSetNamePlaceHolder + "AddNewRow{0}TD";

            _roleInfos[1].RoleName += specificRule;
            _roleInfos[1].Selector = String.Format(
                selectorBase,
                this.Grid.RunBot.UserAgent.IsIE6 ? "IE6 " : ">");

            _roleInfos[2].RoleName += specificRule;
            _roleInfos[2].Selector = String.Format(
                selectorBase,
                this.Grid.RunBot.UserAgent.IsIE6 ? "TopIE6 " : "Top>");

            _roleInfos[3].RoleName += specificRule;
            _roleInfos[3].Selector = String.Format(
                selectorBase,
                this.Grid.RunBot.UserAgent.IsIE6 ? "BottomIE6 " : "Bottom>");


            // Detaching handlers left from an earlier OnLoad keeps a repeated load from
            // subscribing twice, which would run each handler twice per render.
            if (_gridAfterHeaderRender != null)
                Grid.BehaviorEvents.AfterHeaderXslRender -= _gridAfterHeaderRender;

            if (_gridBeforeFooterRender != null)
                Grid.BehaviorEvents.BeforeFooterXslRender -= _gridBeforeFooterRender;

            if (_gridCreateCustomTemplates != null)
                Grid.BehaviorEvents.CreateCustomTemplates -= _gridCreateCustomTemplates;

            // The assignment inside each += stores the delegate, so OnUnload and the next OnLoad
            // can remove it.
            Grid.BehaviorEvents.AfterHeaderXslRender +=
                _gridAfterHeaderRender = new GridBehaviorEvents.AfterHeaderXslRenderHandler(RenderAddNewRowTopXsl);
            Grid.BehaviorEvents.BeforeFooterXslRender +=
                _gridBeforeFooterRender = new GridBehaviorEvents.BeforeFooterXslRenderHandler(RenderAddNewRowBottomXsl);
            Grid.BehaviorEvents.CreateCustomTemplates +=
                _gridCreateCustomTemplates = new GridBehaviorEvents.CreateCustomTemplateHandler(BehaviorEvents_CreateCustomTemplates);

            // A top record is created whenever the header is shown or the row is top-aligned. It
            // renders only if RenderAddNewRowTopXsl finds Alignment set to Top.
            if (null == _addNewRowTop)
            {
                if (Grid.ShowHeader || AddNewRowAlignment.Top == this.Alignment)
                {
                    this.CreateAddNewRowTop();

                    Grid.HeaderXml.Add(_addNewRowTop);
                }
            }

            // The bottom record goes to index 0 of FooterXml, so it comes before any footer
            // content already there.
            if (null == _addNewRowBottom)
            {
                if (Grid.ShowFooter || AddNewRowAlignment.Bottom == this.Alignment)
                {
                    this.CreateAddNewRowBottom();

                    Grid.FooterXml.Insert(0, _addNewRowBottom);
                }
            }

			// Inside a child grid, the main grid resolves empty row islands for this band, since
			// EnablesEmptyRowIslands follows Enabled.
			if ( Grid is ContainerGrid )
			{
				IBand band = ((ContainerGrid)Grid).Band;  
				if ( band != null )
				{
					((ContainerGrid)Grid).MainGrid.ResolveEnableEmptyRowIslands( band );
				}
			}
        }

        /// <summary>
        /// Creates the record only once. The rowType attribute is what the XSL if test in the
        /// custom templates matches, so a record without it produces no row.
        /// </summary>
        private void CreateAddNewRowBottom()
        {
            if (null == this._addNewRowBottom)
            {
                this._addNewRowBottom = this.Grid.Records.CreateRecord() as GridRecord;
                this._addNewRowBottom.XmlAttributes["rowType"] = "addNewRow";
            }
        }

        /// <summary>
        /// Same as CreateAddNewRowBottom, for the header record.
        /// </summary>
        private void CreateAddNewRowTop()
        {
            if (null == this._addNewRowTop)
            {
                this._addNewRowTop = this.Grid.Records.CreateRecord() as GridRecord;
                this._addNewRowTop.XmlAttributes["rowType"] = "addNewRow";
            }
        }

        /// <summary>
        /// Writes two near-identical XSL templates that match Record, in modes AddNewTop and
        /// AddNewBottom. RenderAddNewRowTopXsl and RenderAddNewRowBottomXsl invoke these templates.
        /// </summary>
        private void BehaviorEvents_CreateCustomTemplates(object sender, RenderingXslEventArgs e)
        {
            CssClassBuilder builder = new CssClassBuilder();

            builder.Append(this.ResolveCssClass(this.AddNewRowCssClass, 1));

            // Render the AddNewTop template
            e.Writer.WriteStartElement("template", "http://www.w3.org/1999/XSL/Transform");
            e.Writer.WriteAttributeString("match", "Record");
            e.Writer.WriteAttributeString("mode", "AddNewTop");

            // Lets other behaviors write into the template before the row markup.
            this.Grid.BehaviorEvents.OnBeforeAuxiliaryRecordXslRender(e.Writer);

            // Render the if node
            e.Writer.WriteStartElement("if", "http://www.w3.org/1999/XSL/Transform");
            // Only records stamped rowType addNewRow produce output, so other records selected in
            // this mode render nothing.
            e.Writer.WriteAttributeString("test", @"@rowType = 'addNewRow'");

            // The row tag is written raw. {@class} is an XSL attribute value template that copies
            // the record's class attribute, set in PreRender, into the output.
            e.Writer.WriteRaw(String.Format("<tr {0}  class=\"{1}\">",
                this.Grid.RunBot.GetXAttributeString(new string[] { "mkr", "addNewRow" }), "{@class}"));

            // Hands the selector cell class (role 5) and the expansion column class (role 7) to
            // the before-items hook.
            this.Grid.BehaviorEvents.OnBeforeRecordItemsXslRender(e.Writer, this.ResolveCssClass(this.AddNewRowSelectorCssClass, 5), this.ResolveCssClass(null, 7));
            
            // When the items-rendering hook returns true, the default apply-templates over Items
            // is skipped; otherwise the cells come from the Items templates.
            if (!this.Grid.BehaviorEvents.OnRecordItemsXslRendering(e.Writer))
            {
                // Render the apply-templates node
                e.Writer.WriteStartElement("apply-templates", "http://www.w3.org/1999/XSL/Transform");
                e.Writer.WriteAttributeString("select", "Items");
                e.Writer.WriteEndElement();
            }

            // Closed raw to match the raw opening tag. The two WriteEndElement calls then close
            // the if element and the template element, in that order.
            e.Writer.WriteRaw("</tr>");

            e.Writer.WriteEndElement();
            e.Writer.WriteEndElement();


            builder = new CssClassBuilder();
            builder.Append(this.ResolveCssClass(this.AddNewRowCssClass, 1));
            // Render the AddNewBottom template
            e.Writer.WriteStartElement("template", "http://www.w3.org/1999/XSL/Transform");
            e.Writer.WriteAttributeString("match", "Record");
            // This template is identical to the top template except for its mode name.
            e.Writer.WriteAttributeString("mode", "AddNewBottom");

            this.Grid.BehaviorEvents.OnBeforeAuxiliaryRecordXslRender(e.Writer);

            // Render the if node
            e.Writer.WriteStartElement("if", "http://www.w3.org/1999/XSL/Transform");
            e.Writer.WriteAttributeString("test", @"@rowType = 'addNewRow'");

            e.Writer.WriteRaw(String.Format("<tr {0}  class=\"{1}\">",
                this.Grid.RunBot.GetXAttributeString(new string[] { "mkr", "addNewRow" }), "{@class}"));

            this.Grid.BehaviorEvents.OnBeforeRecordItemsXslRender(e.Writer, this.ResolveCssClass(this.AddNewRowSelectorCssClass, 5), this.ResolveCssClass(null, 7));

            if (!this.Grid.BehaviorEvents.OnRecordItemsXslRendering(e.Writer))
            {
                // Render the apply-templates node
                e.Writer.WriteStartElement("apply-templates", "http://www.w3.org/1999/XSL/Transform");
                e.Writer.WriteAttributeString("select", "Items");
                e.Writer.WriteEndElement();
            }

            e.Writer.WriteRaw("</tr>");

            e.Writer.WriteEndElement();
            e.Writer.WriteEndElement();
        }

        /// <summary>
        /// Hooked to AfterHeaderXslRender, so the top row is placed right after the header output.
        /// </summary>
        private void RenderAddNewRowTopXsl(object sender, RenderingXslEventArgs e)
        {
            // Writes nothing unless aligned to the top, even when a header record exists.
            if (AddNewRowAlignment.Top == this.Alignment)
            {
                // Render the apply-templates node to an empty client-side container marked
                // as top-level so the client-side components will load in the right order
                e.Writer.WriteStartElement("apply-templates", "http://www.w3.org/1999/XSL/Transform");
                e.Writer.WriteAttributeString("select", "Record");
                e.Writer.WriteAttributeString("mode", "AddNewTop");
                e.Writer.WriteEndElement();
            }
        }

        private void RenderAddNewRowBottomXsl(object sender, RenderingXslEventArgs e)
        {
            // Hooked to BeforeFooterXslRender; it writes only when aligned to the bottom, placing
            // the row ahead of the footer output.
            if (AddNewRowAlignment.Bottom == this.Alignment)
            {
                // Render the apply-templates node to an empty client-side container marked
                // as top-level so the client-side components will load in the right order
                e.Writer.WriteStartElement("apply-templates", "http://www.w3.org/1999/XSL/Transform");
                e.Writer.WriteAttributeString("select", "Record");
                e.Writer.WriteAttributeString("mode", "AddNewBottom");
                e.Writer.WriteEndElement();
            }
        }

        protected override void OnUnload()
        {
            base.OnUnload();

            if (_gridAfterHeaderRender != null)
                Grid.BehaviorEvents.AfterHeaderXslRender -= _gridAfterHeaderRender;

            if (_gridBeforeFooterRender != null)
                Grid.BehaviorEvents.BeforeFooterXslRender -= _gridBeforeFooterRender;

            if (_gridCreateCustomTemplates != null)
                Grid.BehaviorEvents.CreateCustomTemplates -= _gridCreateCustomTemplates;

            // Removes both records from the header and footer and nulls them, so the next OnLoad
            // builds new ones.
            if (null != this.Grid && this.Grid.HeaderXml.Contains(_addNewRowTop))
                this.Grid.HeaderXml.Remove(_addNewRowTop);

            if (null != this.Grid && this.Grid.FooterXml.Contains(_addNewRowBottom))
                this.Grid.FooterXml.Remove(_addNewRowBottom);

            _gridAfterHeaderRender = null;
            _gridBeforeFooterRender = null;
            _gridCreateCustomTemplates = null;
            _addNewRowTop = null;
            _addNewRowBottom = null;
        }

        #endregion

        public override string Name
		{
			get { return BehaviorName; }
		}

        protected override int GetRoleCount()
        {
            // The inherited roles plus the seven added in the constructor.
            return 8;
        }
        protected override RoleInfo GetRoleInfo(int index)
        {
            // Returns null for indexes outside 0 to 7 instead of throwing.
            if (index < 0 || index >= GetRoleCount())
                return null;

            return _roleInfos[index];
        }

		protected override int PropCount
		{
			get
			{
				// Two positional slots; slot 1 holds Alignment.
				return 2;
			}
		}

		protected override void LoadPositionalProperties(object[] values)
		{
			// Captured before the base load so that a change can be detected.
			AddNewRowAlignment oldAlignment = this.Alignment;
            base.LoadPositionalProperties(values);

			// Loading state stores Alignment without running its setter, so the self-assignment
			// runs the setter to move the records. Example: the value was Bottom and the state
			// holds Top. The setter creates the top record, adds it to HeaderXml and removes the
			// bottom record from FooterXml.
			if (oldAlignment != this.Alignment)
				this.Alignment = this.Alignment;
		}
		
		#region Public Properties
		[LocalizedDescription("LD_P_ColumnEditors")]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Editor("Infragistics.Web.UI.Design.ColumnSettingCollectionTypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
		public RowAddingColumnSettings ColumnSettings
		{
			// Expected to be the RowAddingColumnSettings built by CreateColumnSettings; the as
			// cast yields null otherwise.
			get { return ((IColumnSettings)this).ColumnSettings as RowAddingColumnSettings; }
		}

		[NotifyParentProperty(true)]
		[DefaultValue(typeof(AddNewRowAlignment), "Bottom")]
		[LocalizedDescription("LD_P_AddNewRowAlignment")]
		public AddNewRowAlignment Alignment
		{
			// Reads Bottom when slot 1 has no value.
			get { return (AddNewRowAlignment)this.GetValue(1, AddNewRowAlignment.Bottom); }
			set
			{
				// Without a grid only the value is stored, and OnLoad later creates the records.
				if (null != Grid)
				{	
					// Bottom: the footer record is made if needed, placed first in FooterXml, and
					// the top record is taken out of HeaderXml.
					if (AddNewRowAlignment.Bottom == value)
					{
						// Create the AddNewRow record if necessary
						CreateAddNewRowBottom();

						if (!Grid.FooterXml.Contains(this._addNewRowBottom))
							Grid.FooterXml.Insert(0, _addNewRowBottom);
						if (Grid.HeaderXml.Contains(this._addNewRowTop))
							Grid.HeaderXml.Remove(_addNewRowTop);
					}
					else
					{
						// Create the AddNewRow record if necessary
						CreateAddNewRowTop();

						// Any other value: the header record is appended to HeaderXml and the
						// bottom record is taken out of FooterXml.
						if (!Grid.HeaderXml.Contains(this._addNewRowTop))
							Grid.HeaderXml.Add(_addNewRowTop);
						if (Grid.FooterXml.Contains(this._addNewRowBottom))
							Grid.FooterXml.Remove(_addNewRowBottom);
					}
				}

				this.SetValue(1, value);
			}
		}

		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_P_RowAdding_AddNewRowCssClass")]
		public string AddNewRowCssClass
		{
			// Returns an empty string when unset. PreRender and SaveClientProperties pass it to
			// ResolveCssClass with role 1.
			get { return this.GetValue(ADDNEWROWCSSCLASS, ""); }
			set { this.SetValue(ADDNEWROWCSSCLASS, value); }
		}

		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[LocalizedDescription("LD_Act_AddNewRowSelectorImageCssClass")]
		public string AddNewRowSelectorImageCssClass
		{
			// Resolved with role 4 and sent to the client as anrsc.
			get { return this.GetValue(ADDNEWROWSELECTORIMAGECSSCLASS, ""); }
			set { this.SetValue(ADDNEWROWSELECTORIMAGECSSCLASS, value); }
		}

		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[LocalizedDescription("LD_Act_AddNewRowSelectorCssClass")]
		public string AddNewRowSelectorCssClass
		{
			// Resolved with role 5 for the before-items hook in the XSL templates.
			get { return this.GetValue(ADDNEWROWSELECTORCSSCLASS, ""); }
			set { this.SetValue(ADDNEWROWSELECTORCSSCLASS, value); }
		}


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DefaultValue("")]
        public GridRecord Row { get { return this.Alignment == AddNewRowAlignment.Top ? this._addNewRowTop : this._addNewRowBottom; } }

        #endregion //Public Properties	
	
		#region Private Methods

        protected override void SaveClientProperties()
        {
            // Client-only values anrc and anrsc carry the resolved row class and selector image
            // class; they are written before the base properties.
            this.WriteClientOnlyProperty("anrc", this.ResolveCssClass(this.AddNewRowCssClass, 1));
            this.WriteClientOnlyProperty("anrsc", this.ResolveCssClass(this.AddNewRowSelectorImageCssClass, 4));

            base.SaveClientProperties();
        }

        protected override void LoadClientCollections(object[] data)
        {
            // data[0] maps column keys to each setting's client state; keys with no matching
            // setting are skipped.
            Dictionary<string, object> columns = data[0] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> pair in columns)
            {
                RowAddingColumnSetting cs = this.ColumnSettings[pair.Key];
                if (cs != null)
                    ((IClientState)cs).LoadClientProperties(pair.Value as object[]);
            }
        }

        protected override void RegisterScripts(List<ScriptReference> scriptReferences)
        {
            base.RegisterScripts(scriptReferences);

            // Appends the row-adding client script after the base behavior's scripts.
            scriptReferences.Add(this.ControlRunBot.ResolveScriptReference(
                "Infragistics.Web.UI.GridControls.WebDataGrid.js",
                "Infragistics.Web.UI.GridControls.WebDataGrid.js_obf",
                "igWebDataGridRowAdding.js"));
        }

		#endregion //Private Methods	
    
		#region Client Events

		[NotifyParentProperty(true)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_P_ClientEvents")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public RowAddingClientEvents AddNewRowClientEvents
		{
			get
			{
				// ClientEvents is made by CreateClientEvents, which returns a
				// RowAddingClientEvents.
				return this.ClientEvents as RowAddingClientEvents;
			}
		}

		#endregion
        #region Base class overrides

        protected override ClientEventsBase CreateClientEvents()
        {
            return new RowAddingClientEvents(Grid, true);
        }

        protected override void BehaviorEvents_PreRender(object sender)
        {
            // In design mode both records are replaced on every pre-render and placed in the
            // header and footer regardless of Alignment.
            if (Grid.RunBot.DesignMode)
            {
                // The old record is removed first so the header never holds two add-new rows.
                if (null != this._addNewRowTop && this.Grid.HeaderXml.Contains(this._addNewRowTop))
                {
                    this.Grid.HeaderXml.Remove(this._addNewRowTop);
                    _addNewRowTop = null;
                }

                _addNewRowTop = Grid.Records.CreateRecord() as GridRecord;
                _addNewRowTop.XmlAttributes["rowType"] = "addNewRow";
                Grid.HeaderXml.Add(_addNewRowTop);

                if (null != this._addNewRowBottom && this.Grid.FooterXml.Contains(this._addNewRowBottom))
                {
                    this.Grid.FooterXml.Remove(this._addNewRowBottom);
                    _addNewRowBottom = null;
                }
                _addNewRowBottom = Grid.Records.CreateRecord() as GridRecord;
                _addNewRowBottom.XmlAttributes["rowType"] = "addNewRow";
                this.Grid.FooterXml.Insert(0, _addNewRowBottom);
            }

            base.BehaviorEvents_PreRender(sender);

            StyleUtils.CSSStyleInfo styleInfo = this.Grid.RunBot.StyleBot.StyleInfo;

            // The live record's class becomes its existing class, then role 1, the role 2 or 3
            // class for the alignment, and the grid item class. Example: existing x, row class a,
            // top class t and item class i give x a t i.
            string cssClass = this.ResolveCssClass(AddNewRowCssClass, 1);
            string rowClass;
            if (this.Alignment == AddNewRowAlignment.Top)
                rowClass = _addNewRowTop.XmlAttributes["class"] as string;
            else
                rowClass = _addNewRowBottom.XmlAttributes["class"] as string;
            
            if (AddNewRowAlignment.Top == this.Alignment)
                cssClass += " " + this.ResolveCssClass(AddNewRowCssClass, 2);
            else
                cssClass += " " + this.ResolveCssClass(AddNewRowCssClass, 3);

            // The separator is added only after a non-empty existing class; a null rowClass
            // concatenates as empty.
            if (null != rowClass && rowClass.Length > 0)
                rowClass += " ";

            rowClass += cssClass + " " +
                Grid.RunBot.StyleBot.GetStyleClassString(5, Grid.ItemCssClass);

            if (this.Alignment == AddNewRowAlignment.Top)
                _addNewRowTop.XmlAttributes["class"] = rowClass;
            else
                _addNewRowBottom.XmlAttributes["class"] = rowClass;
        }

		public override ColumnSettingCollection CreateColumnSettings()
		{
			// Builds the typed collection that the ColumnSettings property casts to.
			RowAddingColumnSettings columnSettings = new RowAddingColumnSettings(this.Grid);
			return columnSettings;
		}

        
        protected override string ColumnSettingName
		{
			get
			{
				return "Row Adding Column Setting";
			}
        }

        #endregion //Base class overrides	

        /// <summary>
        /// Joins class names with single spaces and skips null or empty names. For example,
        /// Append("a"), Append("") and Append("b") give "a b".
        /// </summary>
        private class CssClassBuilder
        {
            private StringBuilder classes = new StringBuilder();

            public void Append(string className)
            {
                if (!String.IsNullOrEmpty(className))
                {
                    if (classes.Length > 0)
                        classes.Append(" ");

                    classes.Append(className);
                }
            }

            public override string ToString()
            {
                return classes.ToString();
            }
        }

        #region IScrollbarIntersection Members

        bool Infragistics.Web.UI.GridControls.IScrollbarIntersection.HasTopScrollbarIntersection
        {
            // A top intersection is reported only when the behavior is enabled and top-aligned;
            // the bottom check mirrors this.
            get { return this.Enabled && this.Alignment == AddNewRowAlignment.Top; }
        }

        string Infragistics.Web.UI.GridControls.IScrollbarIntersection.TopScrollbarIntersectionCss
        {
            // Both intersection classes combine role 1 with role 6.
            get { return this.ResolveCssClass(null, 1) + " " + this.ResolveCssClass(null, 6); }
        }

        bool Infragistics.Web.UI.GridControls.IScrollbarIntersection.HasBottomScrollbarIntersection
        {
            get { return this.Enabled && this.Alignment == AddNewRowAlignment.Bottom; }
        }

        string Infragistics.Web.UI.GridControls.IScrollbarIntersection.BottomScrollbarIntersectionCss
        {
            get { return this.ResolveCssClass(null, 1) + " " + this.ResolveCssClass(null, 6); }
        }

        string Infragistics.Web.UI.GridControls.IScrollbarIntersection.BottomIntersectionHTML
        {
            // No custom intersection markup is supplied; both the bottom and top HTML are null.
            get { return null; }
        }

        string Infragistics.Web.UI.GridControls.IScrollbarIntersection.TopIntersectionHTML
        {
            get { return null; }
        }

        #endregion

		#region IEmptyRowIslands Members

		bool Infragistics.Web.UI.GridControls.IEmptyRowIslands.EnablesEmptyRowIslands
		{
			// Empty row islands are enabled exactly when the behavior is enabled.
			get { return this.Enabled; }
		}

		#endregion
    }
}
