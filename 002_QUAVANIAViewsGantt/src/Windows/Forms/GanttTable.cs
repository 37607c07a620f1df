#region Using directives

using System;
using System.Security.Permissions;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;

using QUAVANIA.Views.Windows.Forms;
using System.Linq;
using Allabex.Revizor.Views;
using Allabex.Revizor.Views.Controls;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Revizor.Misc;
using System.Collections.Generic;
using System.Xml.Serialization;
using Allabex.Revizor.Win.Misc;

#endregion

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
  /// <summary>
  /// Represents a hierarchical Gantt tree view control.
  /// </summary>
  [Designer( "QUAVANIA.Views.Gantt.Windows.Forms.Design.GanttTableDesigner" ),
  DefaultProperty( "GanttModel" )]
  [SecurityPermission( SecurityAction.Assert, Unrestricted = true )]
  public abstract class GanttTable : TreeTable, IGanttRowController, IRProfileControl
  {
    private bool _defaultGanttModel = false;
    private QUAVANIA.Views.Gantt.Data.IGanttModel _ganttModel;
    protected bool m_profileEnabled = true;
    private string m_profileKey;
    #region constructors and destructors
    /// <summary>
    /// Initializes a new instance of the <see cref="GanttTable"/> class.
    /// </summary>
    protected GanttTable() : this( null )
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GanttTable"/> class, with the
    /// specified Gantt model.
    /// </summary>
    /// <param name="model">The Gantt model that contains the source data.</param>
    protected GanttTable( QUAVANIA.Views.Gantt.Data.IGanttModel model )
    {
      // Set before the property runs; the setter recomputes it from whether the given model is
      // null.
      _defaultGanttModel = true;
      GanttModel = model;
    }

    /// <summary>
    /// Raised when a model that is an IComponent is disposed, so the table drops it and falls back
    /// to a fresh default model instead of keeping a disposed one.
    /// </summary>
    private void DetachGanttModel( object sender, EventArgs e )
    {
      GanttModel = null;
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="TreeTable"/> and
    /// its child controls, and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true if disposing; false if called from finalize.</param>
    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        // Unhook from the current model so its later disposal cannot call back into this disposed
        // table.
        QUAVANIA.Views.Gantt.Data.IGanttModel oldModel = _ganttModel;
        if ( oldModel is IComponent )
        {
          (( IComponent )oldModel ).Disposed -= new EventHandler( DetachGanttModel );
        }
        // Listeners get the changing notification but no changed one; the placeholder model is
        // assigned directly, without building a tree model or subscribing to its disposal.
        OnGanttModelChanging( EventArgs.Empty );
        _ganttModel = new QUAVANIA.Views.Gantt.Data.SimpleGanttModel();
      }
      base.Dispose( disposing );
    }
    #endregion

    #region events
    /// <summary>
    /// Occurs when the GanttModel property is changing on the control.
    /// </summary>
    [Description( "Occurs when the GanttModel property is changing on the control." )]
    [Category( "Property Changed" )]
    public event EventHandler GanttModelChanging;

    /// <summary>
    /// Occurs when the GanttModel property has changed on the control.
    /// </summary>
    [Description( "Occurs when the GanttModel property has changed on the control." )]
    [Category( "Property Changed" )]
    public event EventHandler GanttModelChanged;
    #endregion

    #region public methods
    /// <summary>
    /// Moves the node one level up.
    /// </summary>
    /// <param name="node">The node to indent.</param>
    public void IndentNode( object node )
    {
      // Indenting makes the node the last child of its previous sibling. The first child (index 0)
      // has no previous sibling, so nothing happens.
      object parent = GetParent( node );
      int index = GetIndexOfChild( parent, node );
      if ( index != 0 )
      {
        object newParent = GetChild( parent, index - 1 );
        // Selection and current-row state are read by row index before the move, because the
        // node's row index changes once it is moved.
        int curRow = IndexOfRow( node );
        bool IsSelected = curRow != -1 ? base.IsSelected( curRow ) : false;
        bool IsCurrent = CurrentRow == curRow;
        MoveNode( node, newParent, GetChildCount( newParent ) );

        // The new parent may be collapsed, which hides the moved node. Expand ancestors upward
        // until the node has a visible row again.
        parent = node;
        while ( !IsRowVisible( parent ) )
        {
          parent = GetParent( parent );
          base.ExpandRow( parent );
        }
        // Look up the row again after the expansion; it is -1 if the node is still not shown, for
        // example because of a filter.
        curRow = IndexOfRow( node );
        if ( curRow != -1 )
        {
          if ( IsSelected )
            SetSelected( curRow, true );
          if ( IsCurrent )
            CurrentRow = curRow;
          EnsureRowVisible( curRow );
        }
      }
    }

    /// <summary>
    /// Moves the node one step down the tree.
    /// </summary>
    /// <param name="node">The node to move down.</param>
    public void MoveDown( object node )
    {
      object parent = GetParent( node );
      int index = GetIndexOfChild( parent, node );
      // The last child cannot move further down within its parent.
      if ( index < GetChildCount( parent ) - 1 )
      {
        MoveNode( node, parent, index + 1 );
        index = IndexOfRow( node );
        if ( index != -1 ) EnsureRowVisible( index );
      }
    }

    /// <summary>
    /// Moves the node one step up the tree.
    /// </summary>
    /// <param name="node">The node to move up.</param>
    public void MoveUp( object node )
    {
      object parent = GetParent( node );
      int index = GetIndexOfChild( parent, node );
      // The first child cannot move further up within its parent.
      if ( index != 0 )
      {
        MoveNode( node, parent, index - 1 );
        index = IndexOfRow( node );
        if ( index != -1 ) EnsureRowVisible( index );
      }
    }

    /// <summary>
    /// Moves the node to another level.
    /// </summary>
    /// <param name="node">The node to outdent.</param>
    public void OutdentNode( object node )
    {
      object parent = GetParent( node );
      // A top-level node has no parent and cannot be outdented.
      if ( parent != null )
      {
        int index = GetIndexOfChild( parent, node );
        object newParent = GetParent( parent );
        int newIndex = GetIndexOfChild( newParent, parent );
        // The node is placed right after its old parent, as that parent's next sibling.
        MoveNode( node, newParent, newIndex + 1 );
        // The siblings that followed the node become its children, keeping their order. Each move
        // shrinks the old parent's child list, so the same index always points at the next
        // sibling. Example: with children A,B,C,D, outdenting B moves C and D under B.
        while ( index < GetChildCount( parent ) )
        {
          MoveNode( GetChild( parent, index ), node, GetChildCount( node ) );
        }
        index = IndexOfRow( node );
        if ( index != -1 ) EnsureRowVisible( index );
      }
    }

    /// <summary>
    /// Resets the default <see cref="GanttModel">Gantt model</see> of this table.
    /// </summary>
    internal void ResetGanttModel()
    {
      GanttModel = null;
    }

    /// <summary>
    /// Removes all applied filters, sorting and grouping from this table.
    /// </summary>
    public void ResetView()
    {
      TreeModelView.ResetView();
    }

    /// <summary>
    /// Applies a row filter to the Gantt table.
    /// </summary>
    /// <param name="filter">The filter to apply.</param>
    public void SetRowFilter( IRowFilter filter )
    {
      TreeModelView.RowFilter = filter;
    }

    /// <summary>
    /// Applies a row group to the Gantt table.
    /// </summary>
    /// <param name="group">The group to apply.</param>
    public void SetRowGroup( IRowGroup group )
    {
      TreeModelView.RowGroup = group;
    }

    /// <summary>
    /// Determines whether the GanttModel property value should be serialized to
    /// code.
    /// </summary>
    /// <returns>true to indicate to serialize; otherwise, false.</returns>
    internal bool ShouldSerializeGanttModel()
    {
      // A default model is created internally whenever null is assigned, so it must not be written
      // to designer code.
      if ( _defaultGanttModel )
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sorts the nodes of the first level.
    /// </summary>
    /// <param name="comparer">The comparer do use when sorting.</param>
    public void SortRows( IComparer comparer )
    {
      // A depth of -1 sorts all levels, starting from the root.
      TreeModelView.SortRows( null, comparer, -1 );
    }

    /// <summary>
    /// Sorts the nodes of the first level or all levels.
    /// </summary>
    /// <param name="mappingName">The name of the column to sort by</param>
    /// <param name="ascending">The sort order.</param>
    public void SortRows( string mappingName, bool ascending )
    {
      TreeModelView.SortRows( null, mappingName, ascending, -1 );
    }

    /// <summary>
    /// Sorts the children of a node.
    /// </summary>
    /// <param name="node">The parent node to sort the children of.</param>
    /// <param name="comparer">The comparer do use when sorting.</param>
    /// <param name="depth">The depth of the sort, or -1 to sort all levels.</param>
    public void SortRows( object node, IComparer comparer, int depth )
    {
      TreeModelView.SortRows( node, comparer, depth );
    }

    /// <summary>
    /// Sorts the children of a node.
    /// </summary>
    /// <param name="node">The parent node to sort the children of.</param>
    /// <param name="mappingName">The name of the column to sort by.</param>
    /// <param name="ascending">The sort order.</param>
    /// <param name="depth">The depth of the sort, or -1 to sort all levels.</param>
    public void SortRows( object node, string mappingName, bool ascending, int depth )
    {
      TreeModelView.SortRows( node, mappingName, ascending, depth );
    }
    #endregion

    #region protected methods
    /// <summary>
    /// Copies selected data to clipboard.
    /// </summary>
    public abstract void CopyToClipboard();

    /// <summary>
    /// Creates a tree model instance that can be used to load the treeview.
    /// </summary>
    /// <param name="ganttModel">GanttModel from which tree model to be created</param>
    protected abstract ITreeModel CreateTreeModel( QUAVANIA.Views.Gantt.Data.IGanttModel ganttModel );

    /// <summary>
    /// Cut selected data to clipboard.
    /// </summary>
    public abstract void CutToClipboard();

    /// <summary>
    /// Raises the <see cref="GanttModelChanged"/> event.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/>that contains the event data.</param>
    /// <remarks>
    ///	<para>Use this method to handle the event when the <see cref="GanttModelChanged"/> property is altered.</para>
    ///	<para>You can override this method in derived classes to provide specied event handling.
    ///	Always call the method of the base class to ensure that all associated events are raised.</para>
    /// </remarks>
    protected virtual void OnGanttModelChanged( EventArgs e )
    {
      if ( GanttModelChanged != null )
        GanttModelChanged( this, e );
    }

    /// <summary>
    /// Raises the <see cref="GanttModelChanging"/> event.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    /// <remarks>
    ///	<para>Use this method to handle the event when the <see cref="GanttModelChanging"/> property is altered.</para>
    ///	<para>You can override this method in derived classes to provide specied event handling.
    ///	Always call the method of the base class to ensure that all associated events are raised.</para>
    /// </remarks>
    protected virtual void OnGanttModelChanging( EventArgs e )
    {
      if ( GanttModelChanging != null )
        GanttModelChanging( this, e );
    }

    /// <summary>
    /// Raises the RowControllerChanged event.
    /// </summary>
    protected override void OnRowControllerChanged( RowControllerChangeEventArgs e )
    {
      base.OnRowControllerChanged( e );
    }

    /// <summary>
    /// Moves a node to another location.
    /// </summary>
    /// <param name="node">The node to move.</param>
    /// <param name="newParent">The new parent.</param>
    /// <param name="index">The new index.</param>
    protected abstract void MoveNode( object node, object newParent, int index );

    /// <summary>
    /// Paste data from Clipboard to selected rows.
    /// </summary>
    public abstract void PasteFromClipboard();

    /// <summary>
    /// Removes selected rows from the table.
    /// </summary>
    public abstract void RemoveSelectedRows();
    #endregion
    #region properties

    /// <summary>
    ///Gets or sets the ganttModel for this table.
    ///</summary>
    [Description( "The Gantt data model that contains the data to display in the table." )]
    [Category( "Data" )]
    public QUAVANIA.Views.Gantt.Data.IGanttModel GanttModel
    {
      get { return _ganttModel; }
      set
      {

        // Assigning the same non-null model does nothing. Assigning null always goes through,
        // because a null model is replaced by a default one.
        if ( _ganttModel == null || _ganttModel != value )
        {
          QUAVANIA.Views.Gantt.Data.IGanttModel oldModel = _ganttModel;
          // Detach from the outgoing model before replacing it, so that its disposal no longer
          // resets this table.
          if ( oldModel is IComponent )
          {
            (( IComponent )oldModel ).Disposed -= new EventHandler( DetachGanttModel );
          }

          // Null means "use a default model". The flag also stops the default model from being
          // serialized.
          _defaultGanttModel = value == null;
          if ( _defaultGanttModel )
          {
            value = new QUAVANIA.Views.Gantt.Data.SimpleGanttModel();
          }
          OnGanttModelChanging( EventArgs.Empty );
          _ganttModel = value;
          if ( _ganttModel is IComponent )
          {
            (( IComponent )_ganttModel ).Disposed += new EventHandler( DetachGanttModel );
          }
          // The tree model is rebuilt from the new model before the changed event fires, so
          // handlers see the new rows.
          base.TreeModel = CreateTreeModel( _ganttModel );
          OnGanttModelChanged( EventArgs.Empty );
        }
      }
    }

    /// <summary>
    ///Gets the TreeModel for this control.
    ///</summary>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Browsable( false )]
    public new ITreeModel TreeModel
    {
      get { return base.TreeModel; }
    }

    /// <summary>
    ///Gets whether the tree model view has to be recalculated.
    ///</summary>
    [Browsable( false )]
    public bool NeedsMapping
    {
      get { return TreeModelView.NeedsMapping; }
    }

    /// <summary>
    /// Gets or sets a expression used to filter which data rows are displayed.
    /// </summary>
    [DefaultValue( "" )]
    [Description( "A filter expression to show subsets of rows depending on their column values." )]
    [Localizable( true )]
    [Category( "Data" )]
    public string RowFilter
    {
      get
      {
        string filter = string.Empty;
        if ( TreeModelView.RowFilter is DefaultRowFilter )
        {
          filter = (( DefaultRowFilter )TreeModelView.RowFilter).Filter;
        }
        return filter;
      }
      set
      {
        // Use an empty string, not null, to clear the filter.
        if ( value == null )
        {
          throw new ArgumentNullException( "RowFilter" );
        }
        if ( value != RowFilter )
        {
          if ( value.Length == 0 )
          {
            // An empty filter resets the whole view, which also drops any sorting and grouping,
            // not only the filter.
            TreeModelView.ResetView();
          }
          else if ( TreeModelView.RowFilter is DefaultRowFilter )
          {
            (( DefaultRowFilter )TreeModelView.RowFilter).Filter = value;
          }
          else
          {
            TreeModelView.RowFilter = new DefaultRowFilter( value );
          }
        }
      }
    }

    #endregion
    #region IRProfileControl
    [DefaultValue( true )]
    [Description( "Профиль разрешен" )]
    public bool ProfileEnabled
    {
      get { return m_profileEnabled; }
      set { m_profileEnabled = value; }
    }

    string IRProfileControl.Name
    {
      get { return base.Name; }
      set { base.Name = value; }
    }

    /// <summary>
    /// Выполняет загрузку настроек таблицы
    /// </summary>
    public void LoadProfile ()
    {
      if ( !m_profileEnabled )
        return;

      // A profile that cannot be read or applied is deleted, so the same failure does not happen
      // on the next load. The default layout stays in effect.
      try
      {
        SetSettings( ProfileManager.Get<GanttTableSettings>( ProfileKey, ControlManager.FindKSForm( this ).DataSource, false ) );
      }
      catch ( Exception )
      {
        ProfileManager.Remove( m_profileKey, ControlManager.FindKSForm( this ).DataSource );
      }

      // Runs even when loading failed, so column groups and sorting are always re-applied after a
      // load attempt.
      AferLoadProfile();
    }
    protected bool m_profileLoaded = false;//флаг зругрузки профиля

    private void AferLoadProfile ()
    {
      m_profileLoaded = true;
      // Regroup the columns after they were reordered by saved position, then re-apply the
      // restored sort.
      Columns.ReArrangeColumnsToGroups();//при загрузке профиля восстанавливается пользовательский порядок столбцов
      SortBySortedColumns( false );
    }

    /// <summary>
    /// Выполняет сохранение настроек таблицы
    /// </summary>
    public void SaveProfile ()
    {
      // Saving needs a key that already exists. The key is only built when the ProfileKey getter
      // is read, for example by LoadProfile.
      if ( string.IsNullOrEmpty( m_profileKey ) )
        return;

      ProfileManager.Add( m_profileKey, GetSettings(), ControlManager.FindKSForm( this ).DataSource, false );
    }

    /// <summary>
    /// Выполняет сброс настроек таблицы
    /// </summary>
    public void ClearProfile ()
    {
      if ( string.IsNullOrEmpty( m_profileKey ) )
        return;

      ProfileManager.Remove( m_profileKey, ControlManager.FindKSForm( this ).DataSource );
    }

    /// <summary>
    /// Выполняет удаление профиля таблицы
    /// </summary>
    public void DeleteProfile ()
    {
      // на этом экземпляре
      ClearProfile();
    }

    /// <summary>
    /// Выполняет попытку установки ключа профиля
    /// </summary>
    public string ProfileKey
    {
      get
      {
        // The key is built once from the form name, the parent control name and an optional view
        // suffix, then cached. Example: "GANTTTABLE_MainForm_panel1_X". It requires Parent to be
        // set.
        if ( string.IsNullOrEmpty( m_profileKey ) )
        {
          Form f = FindForm();
          m_profileKey = string.Format( "GANTTTABLE_{0}_{1}", f != null ? f.Name : "null", Parent.Name );

          IRevizorView view = f as IRevizorView;
          if ( view != null && !string.IsNullOrEmpty( view.Suffix ) )
            m_profileKey = m_profileKey + "_" + view.Suffix;

        }
        return m_profileKey;
      }
    }

    /// <summary>
    /// Выполняет попытку установки префикса ключа профиля
    /// </summary>
    public string ProfilePrefix { get; private set; }

    private GanttTableSettings GetSettings ()
    {
      GanttTableSettings settings = new GanttTableSettings();
      settings.Columns = new GanttColumnSettings[Columns.Count];
      int k = 0;
      foreach ( TableColumn col in Columns )
      {
        GanttColumnSettings s = new GanttColumnSettings();
        // The info column is saved by kind and not by its mapping name, and on restore it is found
        // by type.
        s.IsInfo = col is InfoColumn;
        s.MappingName = col.MappingName;
        s.Width = col.Width;
        s.Visible = col.Visible;
        s.IsSorted = col.IsSorted;
        s.SorteDescending = col.SorteDescending;

        settings.Columns[k] = s;

        k += 1;

      }
      return settings;
    }

    private void SetSettings ( GanttTableSettings settings )
    {
      if ( settings == null )
        return;

      IsLoadProfile = true;
      bool firstIsSort = true;

      int k = 0;
      // k is the target position of each column found. Saved entries that are no longer found do
      // not advance k, so the columns found stay together at the front.
      foreach ( GanttColumnSettings s in settings.Columns )
      {
        // Поиск колонки
        TableColumn item = null;
        if ( s.IsInfo )
        {
          foreach ( TableColumn col in Columns )
          {
            // This loop ends at the first InfoColumn. If there is none, item ends up null.
            item = col as InfoColumn;
            if ( item != null ) break;
          }
        }
        else
        {
          TableColumn[] items = Columns.FindColumnsByMappingName( s.MappingName );
          if ( items.Length > 0 )
            item = items[0];
        }

        if ( item != null )
        {
          item.Width = s.Width;
          int index = Columns.IndexOf( item );
          // Columns are moved into their saved order one by one. Columns that are not in the
          // profile end up after the ones that are.
          if ( k != index )
            Columns.Move( index, k );

          item.Visible = s.Visible;

          // сортировка восстанавливается только на колонках, допускающих сортировку
          if ( s.IsSorted && item.AllowSort )
          {
            // The current sort list is cleared only when the profile contains a sorted column, so
            // a profile without sorting keeps the existing sort.
            if ( firstIsSort )
            {
              m_sortedColumns.Clear();
              firstIsSort = false;
            }
            item.IsSorted = true;
            item.SorteDescending = s.SorteDescending;

            m_sortedColumns.Add( item );
          }

          k += 1;
        }
      }

      IsLoadProfile = false;
    }

    public void SetAccessToColumns ( DataSet ds )
    {
      List<string> emptyAccCols = new List<string>();
      // Columns whose source data column has an empty access mask are collected. Columns without a
      // mapping name, or with no matching data column, are kept.
      foreach ( TableColumn col in Columns )
        if ( !(col.MappingName == null) && ds.Tables[0].Columns.Contains( col.MappingName ) && DataUtils.GetAccessToColumn( ds.Tables[0].Columns[ col.MappingName ] ) == ObjAccessMask.Empty )
          emptyAccCols.Add( col.MappingName );

      // Removal happens in a second pass because the Columns collection cannot change while it is
      // being enumerated.
      foreach ( string name in emptyAccCols )
      {
        TableColumn[] columns = Columns.FindColumnsByMappingName( name );
        if ( columns.Length > 0 )
          Columns.Remove( columns[0] );
      }
    }
    #endregion
  }

  #region profile settings
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory( "code" )]
  [XmlType( AnonymousType = true )]
  [XmlRoot( IsNullable = false )]
  public class GanttTableSettings
  {
    public GanttTableSettings ()
    {

    }
    public GanttColumnSettings[] Columns
    {
      get;
      set;
    }
  }

  [Serializable()]
  public class GanttColumnSettings
  {
    public GanttColumnSettings ()
    {

    }

    [XmlAttribute()]
    public bool IsInfo
    {
      get;
      set;
    }

    [XmlAttribute()]
    public string MappingName
    {
      get;
      set;
    }

    [XmlAttribute()]
    public int Width
    {
      get;
      set;
    }

    [XmlAttribute()]
    public bool Visible
    {
      get
      {
        return this.visible;
      }
      set
      {
        this.visible = value;
      }
    }
    /// <summary>
    /// Defaults to true, so a saved entry without a Visible attribute restores the column as shown.
    /// </summary>
    private bool visible = true;

    [XmlAttribute()]
    public bool IsSorted
    {
      get;
      set;
    }

    [XmlAttribute()]
    public bool SorteDescending
    {
      get;
      set;
    }

  }
  #endregion
}
