using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using WebUI = Infragistics.WebUI;


namespace Infragistics.WebUI.WebCombo
{
	/// <summary>
	/// DropDownLayout class. Used to manage the grid layout within a drop donw at runtime
	/// </summary>
	public class DropDownLayout
	{
		/// <summary>
		/// All state lives in the parent combo's RenderProps; this class only forwards to it and to
		/// its grid's DisplayLayout, so it holds no values of its own.
		/// </summary>
		private RenderProps rp;

		/// <summary>
		/// DropDownLayout constructor
		/// </summary>
		/// <param name="rp">RenderProps instance of the parent WebCombo control</param>
		internal DropDownLayout( RenderProps rp )
		{
			// Kept by reference, so every setter here changes the live grid layout at once and
			// changes on either side show up through the other.
			this.rp = rp;
		}

		/// <summary>
		/// Determines the overall width of the drop down
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_DropDownWidth")]
		[DefaultValue(typeof(System.Web.UI.WebControls.Unit),"325px")]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.Unit DropdownWidth 
		{
			get
			{
				return rp.DropdownWidth;
			}
			set
			{
				rp.DropdownWidth = value;
			}
		}

		/// <summary>
		/// Determines the overall height of the drop down
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_DropDownHeight")]
		[DefaultValue(typeof(System.Web.UI.WebControls.Unit),"130px")]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.Unit DropdownHeight
		{
			get
			{
				return rp.DropdownHeight;
			}
			set
			{
				rp.DropdownHeight = value;
			}
		}

		//	UltraWebGrid properties
		/// <summary>
		/// Indicates whether columns in the grid can be resized using the mouse
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DropDownLayout_P_AllowColSizing")]
		[DefaultValue(WebUI.UltraWebGrid.AllowSizing.Free)]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.AllowSizing AllowColSizing 
		{
			get
			{
				// Forwards to the grid's layout default, which becomes the setting for every
				// column that does not set its own.
				return rp.grid.DisplayLayout.AllowColSizingDefault;
			}
			set
			{
				rp.grid.DisplayLayout.AllowColSizingDefault = value;
			}
		}

		/// <summary>
		/// Indicates whether rows in the grid can be resized using the mouse
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DropDownLayout_P_AllowRowSizing")]
		[DefaultValue(WebUI.UltraWebGrid.AllowSizing.Free)]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.AllowSizing AllowRowSizing 
		{
			get
			{
				// Shares RowSizingDefault with RowSizing further down, so setting either one also
				// changes what the other returns.
				return rp.grid.DisplayLayout.RowSizingDefault;
			}
			set
			{
				rp.grid.DisplayLayout.RowSizingDefault = value;
			}
		}

		/// <summary>
		/// Indicates whether columns can be sorted. The sort is performed on the client.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DropDownLayout_P_AllowSorting")]
		[DefaultValue(WebUI.UltraWebGrid.AllowSorting.OnClient)]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.AllowSorting AllowSorting 
		{
			get
			{
				return rp.grid.DisplayLayout.AllowSortingDefault;
			}
			set
			{
				rp.grid.DisplayLayout.AllowSortingDefault = value;
			}
		}

		/// <summary>
		/// Indicates whether columns should be generated automatically to bind underlying data
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DropDownLayout_P_AutoGenerateColumns")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool AutoGenerateColumns 
		{
			get
			{
				return rp.grid.DisplayLayout.AutoGenerateColumns;
			}
			set
			{
				rp.grid.DisplayLayout.AutoGenerateColumns = value;
			}
		}

		/// <summary>
		/// Determines what action happens when a user clicks on the column header
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DropDownLayout_P_HeaderClickAction")]
		[DefaultValue(WebUI.UltraWebGrid.HeaderClickAction.Select)]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.HeaderClickAction HeaderClickAction 
		{
			get
			{
				return rp.grid.DisplayLayout.HeaderClickActionDefault;
			}
			set
			{
				rp.grid.DisplayLayout.HeaderClickActionDefault = value;
			}
		}

		//	layout properties
		/// <summary>
		/// Determines how the grid will treat the borders of its cell.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_BorderCollapse")]
		[DefaultValue(WebUI.UltraWebGrid.BorderCollapse.Collapse)]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.BorderCollapse BorderCollapse 
		{
			get
			{
				return rp.grid.DisplayLayout.BorderCollapseDefault;
			}
			set
			{
				rp.grid.DisplayLayout.BorderCollapseDefault = value;
			}
		}

		/// <summary>
		/// Specifies the amount of space between a cell's content and its borders.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_CellPadding")]
		[DefaultValue(0)]
		[NotifyParentProperty(true)]
		public int CellPadding 
		{
			get
			{
				// Forwards to the grid-wide default, so a value set on a single column or cell is
				// not affected.
				return rp.grid.DisplayLayout.CellPaddingDefault;
			}
			set
			{
				rp.grid.DisplayLayout.CellPaddingDefault = value;
			}
		}

		/// <summary>
		/// Specifies the amount of space between a cell and its neighboring cells.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_CellSpacing")]
		[DefaultValue(0)]
		[NotifyParentProperty(true)]
		public int CellSpacing 
		{
			get
			{
				return rp.grid.DisplayLayout.CellSpacingDefault;
			}
			set
			{
				rp.grid.DisplayLayout.CellSpacingDefault = value;
			}
		}

		/// <summary>
		/// Indicates whether column footers should be displayed when LoadOnDemand is set to XmlHttp
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_ColFootersVisible")]
		[DefaultValue(typeof(WebUI.UltraWebGrid.ShowMarginInfo), "No")]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.ShowMarginInfo ColFootersVisible 
		{
			get
			{
				return rp.grid.DisplayLayout.ColFootersVisibleDefault;
			}
			set
			{
				rp.grid.DisplayLayout.ColFootersVisibleDefault = value;
			}
		}

		/// <summary>
		/// Indicates whether column headers should be displayed when LoadOnDemand is set to XmlHttp
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_ColHeadersVisible")]
		[DefaultValue(typeof(WebUI.UltraWebGrid.ShowMarginInfo), "Yes")]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.ShowMarginInfo ColHeadersVisible 
		{
			get
			{
				return rp.grid.DisplayLayout.ColHeadersVisibleDefault;
			}
			set
			{
				rp.grid.DisplayLayout.ColHeadersVisibleDefault = value;
			}
		}

		/// <summary>
		/// Determines the default width of all the columns. When set to 0, columns will auto fit
		/// to fill up the whole grid
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_ColWidthDefault")]
		[DefaultValue(typeof(System.Web.UI.WebControls.Unit),"100px")]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.Unit ColWidthDefault 
		{
			get
			{
				// Passes straight through to the grid; any Unit the grid accepts is stored as
				// given.
				return rp.grid.DisplayLayout.ColWidthDefault;
			}
			set
			{
				rp.grid.DisplayLayout.ColWidthDefault = value;
			}
		}

		/// <summary>
		/// Defines the style for the footer row for the grid. It applies to the entire grid
		/// footer row as well as the individual cells in that row
		/// </summary>
		[LocalizedCategory("LC_Styles")]
		[LocalizedDescription("LD_DropDownLayout_P_FooterStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public WebUI.UltraWebGrid.GridItemStyle FooterStyle
		{
			get
			{
				// The getter returns the grid's own style object, so edits are made on it in
				// place; with Content serialization the designer persists its members rather than
				// replacing the object, which is why there is no setter.
				return rp.grid.DisplayLayout.FooterStyleDefault;
			}
		}

		/// <summary>
		/// Defines the style for the frame surrounding a grid with outside borders drawn.
		/// </summary>
		[LocalizedCategory("LC_Styles")]
		[LocalizedDescription("LD_DropDownLayout_P_FrameStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		public WebUI.UltraWebGrid.GridItemStyle FrameStyle
		{
			get
			{
				// Returns FrameStyle itself rather than a ...Default entry, so this is the grid's
				// own frame style and not a per-band default.
				return rp.grid.DisplayLayout.FrameStyle;
			}
		}

		/// <summary>
		/// Displays no lines, vertical lines only, horizontal lines only, or both. This is useful when viewing data presented in a grid.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_GridLines")]
		[DefaultValue(typeof(WebUI.UltraWebGrid.UltraGridLines), "Both")]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.UltraGridLines GridLines 
		{
			get
			{
				return rp.grid.DisplayLayout.GridLinesDefault;
			}
			set
			{
				rp.grid.DisplayLayout.GridLinesDefault = value;
			}
		}

		/// <summary>
		/// Defines the style for the grid's header row. It applies to the entire header row
		/// as well as the individual column headers in that row.
		/// </summary>
		[LocalizedCategory("LC_Styles")]
		[LocalizedDescription("LD_DropDownLayout_P_HeaderStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public WebUI.UltraWebGrid.GridItemStyle HeaderStyle
		{
			get
			{
				return rp.grid.DisplayLayout.HeaderStyleDefault;
			}
		}

		/// <summary>
		/// Represents a collection of URLs for all available images. Since the UltraWebGrid
		/// provides some designer-time support for selecting URLs, this is a better way of
		/// doing it than typing URLs into a property. They are ultimately contained within
		/// two subobjects: upImage and downImage.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_ImageUrls")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[Browsable(false)]
		public WebUI.UltraWebGrid.ImageUrls ImageUrls 
		{
			get
			{
				// Hidden from the property grid; Images below is the browsable entry point, and
				// this one remains for code and markup that still use it.
				return rp.grid.DisplayLayout.ImageUrls;
			}
			set
			{
				rp.grid.DisplayLayout.ImageUrls = value;
			}
		}

		/// <summary>
		/// Represents a collection of URLs for all available images. Since the UltraWebGrid
		/// provides some designer-time support for selecting URLs, this is a better way of
		/// doing it than typing URLs into a property. They are ultimately contained within
		/// two subobjects: upImage and downImage.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_ImageUrls")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		public WebUI.UltraWebGrid.ImageUrlsEx Images 
		{
			get
			{
				// Assigning here replaces the grid's whole image set instead of changing single
				// URLs in place.
				return rp.grid.DisplayLayout.Images;
			}
			set
			{
				rp.grid.DisplayLayout.Images = value;
			}
		}

		/// <summary>
		/// Defines the name of the client-side JavaScript file to include, rather than the default built-in code. This allows
		/// developers to modify and customize the client-side code. If client-side scripting is disabled and a filename is specified,
		/// it will be included whether or not client scripting is enabled.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_UltraGridLayout_P_JavaScriptFileName")]
		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		[Editor("System.Web.UI.Design.UrlEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string JavaScriptFileName
		{
			get
			{
				// Null, the default, leaves the grid to use its built-in client script.
				return rp.grid.DisplayLayout.JavaScriptFileName;
			}
			set
			{
				rp.grid.DisplayLayout.JavaScriptFileName = value;
			}
		}

		/// <summary>
		/// Defines the pager apperance and behavior
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_Pager")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		public WebUI.UltraWebGrid.Pager Pager 
		{
			get
			{
				// Get-only; the grid's own pager is returned and configured in place.
				return rp.grid.DisplayLayout.Pager;
			}
		}

		/// <summary>
		/// Determines how many rows should be displayed per page of results if paging is enabled for the grid.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DropDownLayout_P_RowsRange")]
		[DefaultValue(50)]
		[NotifyParentProperty(true)]
		public int RowsRange 
		{
			get
			{
				// Forwards to the grid's RowsRange, the page size used when paging is on.
				return rp.grid.DisplayLayout.RowsRange;
			}
			set
			{
				rp.grid.DisplayLayout.RowsRange = value;
			}
		}

		/// <summary>
		/// Defines the style for row alternates. The alternate style applies to the entire alternate row
		/// as well as the individual cells in that row.
		/// </summary>
		[LocalizedCategory("LC_Styles")]
		[LocalizedDescription("LD_DropDownLayout_P_RowAlternateStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public WebUI.UltraWebGrid.GridItemStyle RowAlternateStyle
		{
			get
			{
				return rp.grid.DisplayLayout.RowAlternateStyleDefault;
			}
		}

		/// <summary>
		/// Determines whether each row has its own style, copied from the GridItemStyle objects RowStyle
		/// and RowAlternateStyle, or simply shared for all rows.
		/// </summary>
		[LocalizedDescription("LD_DropDownLayout_P_RowAlternateStyling")]
		[DefaultValue(WebUI.Shared.DefaultableBoolean.True)]
		[NotifyParentProperty(true)]
		public WebUI.Shared.DefaultableBoolean RowAlternateStyling 
		{
			get
			{
				// The grid stores the tri-state value; NotSet leaves the choice to the grid.
				return rp.grid.DisplayLayout.RowAlternateStylingDefault;
			}
			set
			{
				rp.grid.DisplayLayout.RowAlternateStylingDefault = value;
			}
		}

		/// <summary>
		/// Determines the default height of all the rows in the control.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_RowHeightDefault")]
		[DefaultValue(typeof(System.Web.UI.WebControls.Unit),"")]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.Unit RowHeightDefault 
		{
			get
			{
				// The default empty Unit leaves row height to the grid and browser.
				return rp.grid.DisplayLayout.RowHeightDefault;
			}
			set
			{
				rp.grid.DisplayLayout.RowHeightDefault = value;
			}
		}

		/// <summary>
		/// Indicates whether a column that displays the rows' selection state should be displayed within the grid.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_RowSelectors")]
		[DefaultValue(WebUI.UltraWebGrid.RowSelectors.Yes)]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.RowSelectors RowSelectors 
		{
			get
			{
				return rp.grid.DisplayLayout.RowSelectorsDefault;
			}
			set
			{
				rp.grid.DisplayLayout.RowSelectorsDefault = value;
			}
		}

		/// <summary>
		/// Defines the style for the column that displays the rows' selection state.
		/// This property only impacts the cells within the column. To impact the column
		/// header, use the HeaderStyle property.
		/// </summary>
		[LocalizedCategory("LC_Styles")]
		[LocalizedDescription("LD_DropDownLayout_P_RowSelectorStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public WebUI.UltraWebGrid.GridItemStyle RowSelectorStyle
		{
			get
			{
				return rp.grid.DisplayLayout.RowSelectorStyleDefault;
			}
		}

		/// <summary>
		/// Indicates whether rows can be resized using the mouse.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_RowSizing")]
		[DefaultValue(WebUI.UltraWebGrid.AllowSizing.Free)]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.AllowSizing RowSizing 
		{
			get
			{
				// Same storage as AllowRowSizing above; both properties read and write
				// RowSizingDefault.
				return rp.grid.DisplayLayout.RowSizingDefault;
			}
			set
			{
				rp.grid.DisplayLayout.RowSizingDefault = value;
			}
		}

		/// <summary>
		/// Defines the style for the grid's detail rows. There are both regular and alternate row styles.
		/// </summary>
		[LocalizedCategory("LC_Styles")]
		[LocalizedDescription("LD_DropDownLayout_P_RowStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public WebUI.UltraWebGrid.GridItemStyle RowStyle
		{
			get
			{
				return rp.grid.DisplayLayout.RowStyleDefault;
			}
		}

		/// <summary>
		/// Defines the style for the row alternates for a selected row. The alternate style applies to the entire alternate selected row
		/// as well as the individual cells in that row. If the SelectedRowStyle is not defined, the grid will use the
		/// RowAlternateStyle
		/// </summary>
		[LocalizedCategory("LC_Styles")]
		[LocalizedDescription("LD_DropDownLayout_P_SelectedRowStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)) ]
		public WebUI.UltraWebGrid.GridItemStyle SelectedRowStyle
		{
			get
			{
				// Like the other style properties, the grid's existing style instance is returned
				// for in-place editing.
				return rp.grid.DisplayLayout.SelectedRowStyleDefault;
			}
		}

		/// <summary>
		/// Defines the live case sensitive sorting. Applies only to string values. Other types are always case insensitive.
		/// </summary>
		[LocalizedDescription("LD_DropDownLayout_P_SortCaseSensitiveDefault")]
		[DefaultValue(WebUI.Shared.DefaultableBoolean.NotSet)]
		[NotifyParentProperty(true)]
		public WebUI.Shared.DefaultableBoolean SortCaseSensitiveDefault
		{
			get
			{
				// Tri-state; NotSet leaves the choice to the grid's own default.
				return rp.grid.DisplayLayout.SortCaseSensitiveDefault;
			}
			set
			{
				rp.grid.DisplayLayout.SortCaseSensitiveDefault = value;
			}
		}

		/// <summary>
		/// Specifies whether the control will display a special Section 508-compliant UI. Defaults to false.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DropDownLayout_P_Section508Compliant")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[PersistenceMode(PersistenceMode.Attribute)]
		public bool Section508Compliant 
		{
			get
			{
				// Forwards straight to the grid layout; the combo keeps no copy.
				return rp.grid.DisplayLayout.Section508Compliant;
			}
			set
			{
				rp.grid.DisplayLayout.Section508Compliant = value;
			}
		}

		/// <summary>
		/// Specifies whether the spaces between cells within a particular grid are displayed or not. This
		/// is useful when a grid is being displayed as a two dimensional scrollable view.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_StationaryMargins")]
		[DefaultValue(WebUI.UltraWebGrid.StationaryMargins.No)]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.StationaryMargins StationaryMargins 
		{
			get
			{
				return rp.grid.DisplayLayout.StationaryMargins;
			}
			set
			{
				rp.grid.DisplayLayout.StationaryMargins = value;
			}
		}

		/// <summary>
		/// Indicates whether the grid should display its cells using a separate HTML <table> element
		/// or place the cells in a pre-existing element using the appropriate style element.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_DropDownLayout_P_TableLayout")]
		[DefaultValue(WebUI.UltraWebGrid.TableLayout.Auto)]
		[NotifyParentProperty(true)]
		public WebUI.UltraWebGrid.TableLayout TableLayout 
		{
			get
			{
				return rp.grid.DisplayLayout.TableLayout;
			}
			set
			{
				rp.grid.DisplayLayout.TableLayout = value;
			}
		}

		/// <summary>
		/// Used internally by the control to generate proper ToString implementations
		/// </summary>
		public override string ToString()
		{
			// Empty so that the property grid shows blank text beside this expandable object
			// instead of the type name.
			return "";
		}

		/// <summary>
		/// The version is used to detect changes that have been made to the actual UltraWebGrid to which this 
		/// object relates and supports backwards compatibility by using it to deserialize old layouts.
		/// Version numbers use the following form (YM.Major.Minor.Revision) 
		/// Where YM is Year Month 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string Version
		{
			// Kept on RenderProps and hidden from designers and IntelliSense, because it is used
			// when reading layouts that older versions saved.
			get { return rp.Version;}
			set { rp.Version = value; }
		}

		/// <summary>
		/// Defines the top level parent table name to use when binding XML data.  If not
		/// specified the first table is used
		/// </summary>
		[LocalizedDescription("LD_DropDownLayout_P_BaseTableName")]
		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		public string BaseTableName 
		{
			get
			{
				// Null, the default, makes XML binding use the first table.
				return rp.BaseTableName;
			}
			set
			{
				rp.BaseTableName = value;
			}
		}

		/// <summary>
		/// Determines the type of loading action when requesting data from the server. Possible values are Syncrhonous/Accumulative. Default is Synchronous. Used for client load on demand only
		/// </summary>
		[ LocalizedDescription( "LD_DropDownLayout_P_XmlLoadOnDemandType" ) ]
		[DefaultValue(  ComboLoadOnDemandType.Synchronous  )]
		[NotifyParentProperty(true)]		
		public ComboLoadOnDemandType XmlLoadOnDemandType 
		{
			get
			{
				// Any grid mode other than ClientSide, XmlHttp or otherwise, reads back as
				// Accumulative.
				if ( rp.grid.DisplayLayout.XmlLoadOnDemandType == WebUI.UltraWebGrid.XmlLoadOnDemandType.ClientSide )
					return ComboLoadOnDemandType.Synchronous;
				else
					return ComboLoadOnDemandType.Accumulative;
			}
			set
			{
				// Only Accumulative selects XmlHttp; Synchronous and any other value fall back to
				// ClientSide, so a read after a write returns a value from this two-way mapping.
				if ( value == ComboLoadOnDemandType.Accumulative )
					rp.grid.DisplayLayout.XmlLoadOnDemandType = WebUI.UltraWebGrid.XmlLoadOnDemandType.XmlHttp;
				else
					rp.grid.DisplayLayout.XmlLoadOnDemandType = WebUI.UltraWebGrid.XmlLoadOnDemandType.ClientSide;
			}
		}
	}
}
