using System;
using System.Collections.Generic;
using System.Web.UI;
using System.ComponentModel.Design;
using Infragistics.Web.UI.LayoutControls;
using System.Web.UI.WebControls;
using System.Xml;

namespace Infragistics.Web.UI.GridControls
{
    #region Attribute behavior types

    /// <summary>
    /// GridBehaviorAttribute is set on each grid behavior class to specify the 
    /// associated <see cref="GridBehavior"/> class to be represented
    /// by this grid behavior.
    /// </summary>
    /// <example>
    /// <para>The following code sample illustrates this concept (on "Bookmark" behavior).
    /// <code>
    /// [GridBehavior(typeof(BookmarkBehavior))]
    /// public class BookmarkBehaviorDesigner : GridBehaviorDesigner
    /// { ... }
    /// </code> </para>
    /// </example>
    public class GridBehaviorAttribute : Attribute
    {
        Type _behaviorType;
        /// <summary>
        /// Creates a new instance of <see cref="GridBehaviorAttribute"/> class and
        /// associate it with the specified <see cref="GridBehavior"/> class type.
        /// </summary>
        /// <param name="behaviorType"><see cref="GridBehavior"/> type
        /// that the grid behavior is associated with.</param>
        /// <example>
        /// <code>
        /// <para>Applying "BookmarkBehavior" grid behavior to the UltraWebGrid should be done as following:<br/>
        /// <![CDATA[ <asp:UltraWebGrid ID="UltraWebGrid1" runat="server">
        ///    <igtbl:BookmarkBehavior .../>
        /// </asp:UltraWebGrid> ]]>
        /// </para>
        /// </code>
        /// </example>
        /// <seealso cref="GridBehaviorDesignerAttribute"/>
        public GridBehaviorAttribute(Type behaviorType)
        {
            this._behaviorType = behaviorType;
        }

        /// <summary>
        /// <see cref="GridBehavior"/> type that this grid behavior is associated with.
        /// </summary>
        public Type BehaviorType
        {
            get { return this._behaviorType; }
        }
    }

    /// <summary>
    /// GridBehaviorDesignerAttribute is set on each behavior class to specify the associated
    /// <see cref="GridBehaviorDesigner"/> class to be used by the <see cref="UltraWebGrid"/>
    /// designer.
    /// </summary>
    /// <example>
    /// <para>The following code sample illustrates this concept (on "Bookmark" behavior).
    /// <code>
    /// [GridBehavior(typeof(BookmarkBehavior))]
    /// public class BookmarkBehaviorDesigner : GridBehaviorDesigner
    /// { ... }
    /// </code> </para>
    /// </example>
    /// <remarks>
    /// If a behavior supports the GridBehaviorAttribute, it does not have to support this attribute
    /// because in this case the designer class is determined as the behavior class name + 'Designer'
    /// postfix.
    /// </remarks>
    public class GridBehaviorDesignerAttribute : Attribute
    {
        Type _designerType;
        string _designerTypeName;
        /// <summary>
        /// Creates a new instance of <see cref="GridBehaviorDesignerAttribute"/> class and
        /// associate it with the specified <see cref="GridBehavior"/> class type.
        /// </summary>
        /// <param name="designerType"><see cref="GridBehaviorDesigner"/> type
        /// that the grid behavior is associated with.</param>
        public GridBehaviorDesignerAttribute(Type designerType)
        {
            this._designerType = designerType;
        }

        /// <summary>
        /// Creates a new instance of <see cref="GridBehaviorDesignerAttribute"/> class and
        /// associate it with the specified <see cref="GridBehavior"/> class type.
        /// </summary>
        /// <param name="designerTypeName">The name of <see cref="GridBehaviorDesigner"/> type
        /// that the grid behavior is associated with.</param>
        public GridBehaviorDesignerAttribute(string designerTypeName)
        {
            this._designerTypeName = designerTypeName;
        }

        /// <summary>
        /// <see cref="GridBehaviorDesigner"/> type that this grid behavior is associated with.
        /// </summary>
        public Type DesignerType
        {
            get { return this._designerType; }
        }

        /// <summary>
        /// The name of <see cref="GridBehaviorDesigner"/> type that this grid behavior is associated with.
        /// </summary>
        public string DesignerTypeName
        {
            get { return this._designerTypeName; }
        }
    }

    #endregion Attribute behavior types

    #region Event behavior types

    /// <summary>
    /// Contains information for rendering event.
    /// </summary>
    public class RenderEventArgs : EventArgs
    {
        /// <summary>
        /// A reference to <see cref="HtmlTextWriter"/> object.
        /// </summary>
        private HtmlTextWriter _writer;

        /// <summary>
        /// A reference to <see cref="XmlTextWriter"/> object.
        /// </summary>
        XmlTextWriter _xmlWriter;

        /// <summary>
        /// Initializes an instance of <see cref="RenderEventArgs"/> class. 
        /// </summary>
        /// <param name="writer">A reference to <see cref="HtmlTextWriter"/> object.</param>
        public RenderEventArgs(HtmlTextWriter writer)
            : base()
        {
            this._writer = writer;
        }

        /// <summary>
        /// Initializes an instance of <see cref="RenderEventArgs"/> class. 
        /// </summary>
        /// <param name="writer">A reference to <see cref="HtmlTextWriter"/> object.</param>
        /// <param name="xmlWriter">A reference to <see cref="XmlTextWriter"/> object.</param>
        public RenderEventArgs(HtmlTextWriter writer, XmlTextWriter xmlWriter)
            : this(writer)
        {
            this._xmlWriter = xmlWriter;
        }

        /// <summary>
        /// A reference to <see cref="HtmlTextWriter"/> object.
        /// </summary>
        public HtmlTextWriter Writer
        {
            get { return this._writer; }
        }

        /// <summary>
        /// A reference to <see cref="XmlTextWriter"/> object.
        /// </summary>
        public XmlTextWriter XmlWriter
        {
            get { return this._xmlWriter; }
        }
    }

    /// <summary>
    /// Contains information for rendering event.
    /// </summary>
    public class RenderingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// A reference to <see cref="HtmlTextWriter"/> object.
        /// </summary>
        private HtmlTextWriter _writer;

        /// <summary>
        /// Initializes an instance of <see cref="RenderingEventArgs"/> class. 
        /// </summary>
        /// <param name="writer">A reference to <see cref="HtmlTextWriter"/> object.</param>
        public RenderingEventArgs(HtmlTextWriter writer)
        {
            this._writer = writer;
        }

        /// <summary>
        /// A reference to <see cref="HtmlTextWriter"/> object.
        /// </summary>
        public HtmlTextWriter Writer
        {
            get { return this._writer; }
        }
    }


    /// <summary>
    /// Contains the data relative to a cell to be rendered in <see cref="RowsRender"/> and <see cref="XslRowsRender"/> events.
    /// </summary>
    public class RowTemplateEventArgs : EventArgs
    {
        /// <summary>
        /// Stays null until FixedColumns is first read.
        /// </summary>
        private List<string> fixeColumns;

       


        [System.ComponentModel.DefaultValue("")]
        /// <summary>
        /// The value of the row selector. By default, the value equals to the 
        /// <see cref="UltraGridRow.Index"/> property. This value can be overwritten with a custom value.
        /// </summary>
        public string RowSelectorTemplate
        {
            get;
            set;
        }    
       


        /// <summary>
        /// Template text for column fixing, with no default value set here.
        /// </summary>
        public string ColumnFixingTemplate { get; set; }
       


        /// <summary>
        /// Created lazily on first access, so callers always receive a list and never null. Items
        /// added to it stay with this instance.
        /// </summary>
        public List<string> FixedColumns
        {
            get
            {
                if (this.fixeColumns == null)
                {
                    this.fixeColumns = new List<string>();
                }
                return this.fixeColumns;
            }
        }

        /// <summary>
        /// All template properties start as null and the fixed-column list starts empty.
        /// </summary>
        public RowTemplateEventArgs()
        {

        }
    }

    /// <summary>
    /// Contains information relative to a RegisterScripts callback
    /// </summary>
    public class RegisterScriptsEventArgs : EventArgs
    {

        private List<ScriptReference> _scriptReferences;

        /// <summary>
        /// Initializes a new instance of <see cref="RegisterScriptsEventArgs"/> class. 
        /// </summary>
        public RegisterScriptsEventArgs(List<ScriptReference> scriptReferences)
            : base()
        {
            // The list is stored by reference, so scripts a handler adds to it can be seen by
            // whoever raised the event.
            this._scriptReferences = scriptReferences;
        }

        /// <summary>
        /// Gets the registered scripts
        /// </summary>
        public List<ScriptReference> ScriptReferences
        {
            get { return this._scriptReferences; }
        }
    }

    /// <summary>
    /// Represents the base class for classes that contain event data for <see cref="UltraWebGrid.RowsRearranging"/> and <see cref="UltraWebGrid.ColumnsRearranging"/> events of the <see cref="UltraWebGrid"/> control.
    /// </summary>
    public class RenderingXslEventArgs : EventArgs
    {
        private XmlTextWriter _writer;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderingXslEventArgs"/> class.
        /// </summary>
        protected RenderingXslEventArgs()
        {
            // The protected constructor leaves Writer null. Derived classes that need a writer
            // pass it to the public constructor, as RenderingRowSelectorXslEventArgs does.
            this._writer = null;
        }

        /// <summary>
        /// Initializes a new instance of the  <see cref="RenderingXslEventArgs"/> class.
        /// </summary>
        /// <param name="writer">A reference to <see cref="XmlTextWriter"/> object.</param>
        public RenderingXslEventArgs(XmlTextWriter writer)
        {
            this._writer = writer;
        }

        /// <summary>
        /// A reference to <see cref="XmlTextWriter"/> object.
        /// </summary>
        public XmlTextWriter Writer
        {
            get { return this._writer; }
        }
    }

    /// <summary>
    /// Represents the base class for classes that contain cancellable XML X3D event data for
    /// <see cref="UltraWebGrid.FooterRender"/>, <see cref="UltraWebGrid.HeaderRender"/> and <see cref="UltraWebGrid.DataLayoutTemplateSectionRender"/> events
    /// of the <see cref="UltraWebGrid"/> control.
    /// </summary>
    public class CancelRenderingXslEventArgs : RenderingXslEventArgs
    {
        /// <summary>
        /// Specifying whether the operation beeing performed is cancelled or not.
        /// </summary>
        bool _cancel;

        /// <summary>
        /// Initializes a new instance of the <see cref="CancelRenderingXslEventArgs"/> class.
        /// </summary>
        protected CancelRenderingXslEventArgs()
        { }

        /// <summary>
        /// Initializes a new instance of the  <see cref="CancelRenderingXslEventArgs"/> class.
        /// </summary>
        /// <param name="writer">A reference to <see cref="XmlTextWriter"/> object.</param>
        public CancelRenderingXslEventArgs(XmlTextWriter writer)
            : base(writer)
        {
            // Nothing is needed here...
        }

        /// <summary>
        /// Specifies whether the beeing performed operation is cancelled or not.
        /// </summary>
        public bool Cancel
        {
            get { return this._cancel; }
            set { this._cancel = value; }
        }
    }

    /// <summary>
    /// Contains event data for the <see cref="UltraGridRow.RowRender"/> and <see cref="UltraGridRow.XslRowRender"/> events of the <see cref="UltraWebGrid"/> property.
    /// </summary>
    public class RenderingRowSelectorXslEventArgs : RenderingXslEventArgs
    {
        /// <summary>
        /// This writer shadows the base writer. The constructor passes the same writer to the
        /// base, so reading Writer through a RenderingXslEventArgs reference returns it too.
        /// </summary>
        private XmlTextWriter _writer;
        /// <summary>
        /// The 'class' XML X3D attribute for the row which row selector beeing rendered.
        /// </summary>
        private string _cssClass;

        /// <summary>
        /// The 'ExpansionColumnCss' XML X3D attribute for the row which row selector beeing rendered.
        /// </summary>
        private string _expansionColumnCss;

        /// <summary>
        /// Initializes a new instance of the  <see cref="RenderingRowSelectorXslEventArgs"/> class.
        /// </summary>
        /// <param name="writer">A reference to <see cref="XmlTextWriter"/> object.</param>
        /// <param name="cssClass">The 'class' XML X3D attribute for the row which row selector beeing rendered.</param>
        /// <param name="expansionColumnCss">The 'ExpansionColumnCss' XML X3D attribute for the row which row selector beeing rendered.</param>
        public RenderingRowSelectorXslEventArgs(XmlTextWriter writer, string cssClass,
            string expansionColumnCss)
            : base(writer)
        {
            this._writer = writer;
            this._cssClass = cssClass;
            this._expansionColumnCss = expansionColumnCss;
        }

        /// <summary>
        /// A reference to <see cref="XmlTextWriter"/> object.
        /// </summary>
        public new XmlTextWriter Writer
        {
            get { return this._writer; }
        }

        /// <summary>
        /// The 'class' XML X3D attribute for the row which row selector beeing rendered.
        /// </summary>
        public string CssClass
        {
            get { return this._cssClass; }
        }

        /// <summary>
        /// The 'ExpansionColumnCss' XML X3D attribute for the row which row selector beeing rendered.
        /// </summary>
        public string ExpansionColumnCss
        {
            get { return this._expansionColumnCss; }
        }
    }

    /// <summary>
    /// Contains information for rendering event.
    /// </summary>
    public class XslRenderingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// A reference to <see cref="XmlTextWriter"/> object.
        /// </summary>
        private XmlTextWriter _writer;

        /// <summary>
        /// Initializes an instance of <see cref="XslRenderingEventArgs"/> class. 
        /// </summary>
        /// <param name="writer">A reference to <see cref="XmlTextWriter"/> object.</param>
        public XslRenderingEventArgs(XmlTextWriter writer)
        {
            this._writer = writer;
        }

        /// <summary>
        /// A reference to <see cref="XmlTextWriter"/> object.
        /// </summary>
        public XmlTextWriter Writer
        {
            get { return this._writer; }
        }
    }

    /// <summary>
    /// Contains information relative to a successfull updating grid.
    /// </summary>
    public class RecordUpdatedEventArgs : EventArgs
    {
        bool _forcedDataBound;

        /// <summary>
        /// Returns whether the grid has forced databinding in <see cref="UpdateGrid"/> postback since 
        /// the behavior has recordX (i.e. at least RecordCopied) changes and data was already bound 
        /// (default binding policy does not permit the change in the data source).
        /// </summary>
        public bool ForcedDataBound
        {
            get { return this._forcedDataBound; }
            set { this._forcedDataBound = value; }
        }
    }

    /// <summary>
    /// Contains event data for the <see cref="GridColumnEventHandler"/> event.
    /// </summary>
    public class ColumnEventArgs : EventArgs
    {
        /// <summary>
        /// The column can be replaced by a handler through the setter.
        /// </summary>
        GridField _column;
        public ColumnEventArgs(GridField column)
        {
            this._column = column;
        }

        public GridField Column
        {
            get { return this._column; }
            set { this._column = value; }
        }
    }

    /// <summary>
    /// The width is a Unit that a handler may set. Until a handler sets it, it keeps the Unit
    /// default.
    /// </summary>
    public class CalculatingProjectedInnerTableWidthEventArgs : EventArgs
    {
        Unit _width;

        public CalculatingProjectedInnerTableWidthEventArgs()
        { }

        /// <summary>
        /// The calculated width of the inner table. 
        /// </summary>
        public Unit Width
        {
            get { return _width; }
            set { _width = value; }
        }
    }
    /// <summary>
    /// Carries the writer that the outer table will be written to.
    /// </summary>
    public class BeforeOuterTableRenderEventArgs : EventArgs
    {
        HtmlTextWriter _writer;

        public BeforeOuterTableRenderEventArgs(HtmlTextWriter writer)
        { _writer = writer; }

        /// <summary>
        /// A reference to the HtmlTextWriter to which the outer table will be rendered.
        /// </summary>
        public HtmlTextWriter Writer
        {
            get { return _writer; }
        }
    }
    /// <summary>
    /// Cancellable XML rendering args that also carry the callback used to write a filter item's
    /// XML.
    /// </summary>
    public class FilterItemMatchTemplateEventArgs : XslRenderingEventArgs
    {
        GridBehaviorEvents.RenderFilterItemXml _renderFilterItemXml;
        public FilterItemMatchTemplateEventArgs(XmlTextWriter writer, GridBehaviorEvents.RenderFilterItemXml itemXmlRenderFunction)
            : base(writer)
        {
            this._renderFilterItemXml = itemXmlRenderFunction;
        }

        public GridBehaviorEvents.RenderFilterItemXml RenderFilterItemXml
        {
            get { return this._renderFilterItemXml; }
        }
    }

    /// <summary>
    /// Contains event data for the <see cref="UltraWebGrid.FormatCellValue"/> and <see cref="UltraWebGrid.FormatCellValueXsl"/> events.
    /// </summary>
    public class FormatCellValueEventArgs : System.ComponentModel.CancelEventArgs
    {
        private GridField _field;
        private object _value;
        /// <summary>
        /// Text stays null until a handler assigns it.
        /// </summary>
        private string _text;

        /// <summary>
        /// Creates a new instance of <see cref="FormatCellValueEventArgs"/> class.
        /// </summary>
        /// <param name="field">The <see cref="GridField"/> assigned to the cell from which event has been raised.</param>
        /// <param name="value">A value of the cell which is not empty and exists.</param>
        public FormatCellValueEventArgs(GridField field, object value)
        {
            this._field = field;
            this._value = value;
        }

        /// <summary>
        /// The <see cref="GridField"/> assigned to the cell from which event has been raised.
        /// </summary>
        public GridField Field
        {
            get { return this._field; }
        }

        /// <summary>
        /// A value of the cell which is not empty and exists.
        /// </summary>
        public object Value
        {
            get { return this._value; }
        }

        /// <summary>
        /// This is a text value to be displayed in the assigned <see cref="UltraGridCell"/>.
        /// </summary>
        public string Text
        {
            get { return this._text; }
            set { this._text = value; }
        }
    }

    /// <summary>
    /// Contains event data for the <see cref="UltraWebGrid.DataBound"/> event.
    /// </summary>
    public class DataSourceEventArgs : EventArgs
    {
        /// <summary>
        /// The object containing instance of the data source.
        /// </summary>
        object _dataSource;

        /// <summary>
        /// Specifies whether a summary values needs to be calculated.
        /// </summary>
        bool _requireSummary;

        /// <summary>
        /// Creates new instance of <see cref="DataSourceEventArgs"/> class.
        /// </summary>
        /// <param name="dataSource">Instance of the datasource.</param>
        public DataSourceEventArgs(object dataSource)
        {
            this._dataSource = dataSource;
        }

        /// <summary>
        /// Gets the object containing instance of the data source.
        /// </summary>
        public object DataSource
        {
            get { return this._dataSource; }
        }

        /// <summary>
        /// A handler sets this flag to ask for summary values. It starts false.
        /// </summary>
        public bool RequireSummary
        {
            get { return this._requireSummary; }
            set { this._requireSummary = value; }
        }
    }

    /// <summary>
    /// Contains event data for the <see cref="UltraWebGrid.SpanCalculating"/> event.
    /// </summary>
    public class SpanCalculatingEventArgs : EventArgs
    {
        /// <summary>
        /// The number of cells to span.
        /// </summary>
        private int _colSpan;

        /// <summary>
        /// The column span that a handler may change.
        /// </summary>
        public SpanCalculatingEventArgs(int colSpan)
        {
            this._colSpan = colSpan;
        }

        /// <summary>
        /// Without an argument the span starts at 0.
        /// </summary>
        public SpanCalculatingEventArgs()
        {
            this._colSpan = 0;
        }

        public int ColSpan
        {
            get { return this._colSpan; }
            set { this._colSpan = value; }
        }

    }



    #endregion Event behavior types
}
