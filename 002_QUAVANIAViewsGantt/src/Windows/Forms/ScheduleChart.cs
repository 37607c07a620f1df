using System;
using System.ComponentModel;

using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Windows.Forms;
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Displays a resource oriented Gantt Chart.
    /// </summary>
    [Description("Displays a resource oriented Gantt Chart.")]
    public class ScheduleChart : HierarchyChart, IResourceRowController
	{
        /// <summary>
        /// Occurs when the ActivityLayoutStyle property is changed on the control.
        /// </summary>
        [Category("Property Changed"),
         Description("Occurs when the ActivityLayoutStyle property is changed on the control.")]
        public event EventHandler ActivityLayoutStyleChanged
        {
            // All chart events forward to the sheet, so handlers end up subscribed to GanttSheet,
            // not to this control.
            add { GanttSheet.ActivityLayoutStyleChanged += value; }
            remove { GanttSheet.ActivityLayoutStyleChanged -= value; }
        }

        /// <summary>
        /// Event fired before a reservation is moved to another resource
        /// using the mouse pointer.
        /// </summary>
        [Category("Behavior"),
         Description("Event fired before a reservation is moved to another resource using the mouse pointer.")]
        public event BeforeMoveReservationEventHandler BeforeMoveReservation
        {
            add { GanttSheet.BeforeMoveReservation += value; }
            remove { GanttSheet.BeforeMoveReservation -= value; }
        }

        /// <summary>
        /// Occurs when the CanCopyReservation property is changed on the control.
        /// </summary>
        [Category("Property Changed"),
         Description("Occurs when the CanCopyReservation property is changed on the control.")]
        public event EventHandler CanCopyReservationChanged
        {
            add { GanttSheet.CanCopyReservationChanged += value; }
            remove { GanttSheet.CanCopyReservationChanged -= value; }
        }

        /// <summary>
        /// Occurs when the CanMoveReservation property is changed on the control.
        /// </summary>
        [Category("Property Changed"),
         Description("Occurs when the CanMoveReservation property is changed on the control.")]
        public event EventHandler CanMoveReservationChanged
        {
            add { GanttSheet.CanMoveReservationChanged += value; }
            remove { GanttSheet.CanMoveReservationChanged -= value; }
        }

        /// <summary>
        /// Occurs when the CopyReservationCursor property is changed on the control.
        /// </summary>
        [Category("Property Changed"),
         Description("Occurs when the CopyReservationCursor property is changed on the control.")]
        public event EventHandler CopyReservationCursorChanged
        {
            add { GanttSheet.CopyReservationCursorChanged += value; }
            remove { GanttSheet.CopyReservationCursorChanged -= value; }
        }

        /// <summary>
        /// Event fired to layout reservations in a row.
        /// </summary>
        [Category("Appearance"),
         Description("Event fired to layout reservations in a row.")]
        public event LayoutReservationsEventHandler LayoutReservations
        {
            add { GanttSheet.LayoutReservations += value; }
            remove { GanttSheet.LayoutReservations -= value; }
        }

        /// <summary>
        /// Occurs when the MoveReservationCursor property is changed on the control.
        /// </summary>
        [Category("Property Changed"),
         Description("Occurs when the MoveReservationCursor property is changed on the control.")]
        public event EventHandler MoveReservationCursorChanged
        {
            add { GanttSheet.MoveReservationCursorChanged += value; }
            remove { GanttSheet.MoveReservationCursorChanged -= value; }
        }

        /// <summary>
        /// Event fired to query the z-order of a reservation in a row.
        /// </summary>
        [Category("Appearance"),
         Description("Event fired to query the z-order of a reservation in a row.")]
        public event QueryReservationZOrderEventHandler QueryReservationZOrder
        {
            add { GanttSheet.QueryReservationZOrder += value; }
            remove { GanttSheet.QueryReservationZOrder -= value; }
        }

        /// <summary>
        /// Event fired to query the layout style that
        /// will be used to layout the reservation of
        /// a specified resource.
        /// </summary>
        [Category("Appearance"),
         Description("Event fired to query the layout style that will be used to layout the reservation of a specified resource.")]
        public event RowLayoutStyleEventHandler RowLayoutStyle
        {
            add { GanttSheet.RowLayoutStyle += value; }
            remove { GanttSheet.RowLayoutStyle -= value; }
        }


        /// <summary>
        /// Collapses a resource (row) with child rows so they are no longer visible. 
        /// You can still access the rows programatically.
        /// </summary>
        /// <param name="resource"></param>
		public void Collapse(IResource resource)
		{
			// Row operations forward to the inner table, which owns expansion, ordering and row
			// heights.
			GanttTable.CollapseRow(resource);
		}

		/// <summary>
		/// Collapses child resource rows so they are no longer visible. 
		/// You can still access the hidden rows programatically.
		/// When a row is collapsed a the row displays a plus
		/// in an image column.
		/// </summary>
		/// <param name="resource">the resource</param>
		public void CollapseAll(IResource resource)
		{
			// Applies to the descendants of the resource, not only its direct children.
			GanttTable.CollapseAll(resource);
		}

        protected override GanttTable CreateGanttTable()
        {
            // The inner table must be a ResourceTable; the GanttTable property casts to it.
            return new ResourceTable();
        }

        protected override ScrollGanttSheet CreateScrollGanttSheet()
        {
            // The sheet must be a ScheduleSheet; the GanttSheet property casts to it.
            return new ScrollScheduleSheet();
        }

		/// <summary>
		/// Expands a resource (row) with child rows to be visible. 
		/// </summary>
		/// <param name="resource">the resource</param>
		public void Expand(IResource resource)
		{
			GanttTable.ExpandRow(resource);
		}

		/// <summary>
		/// Expand child resources underneath the specified resource so they are visible. 
		/// </summary>
		/// <param name="resource">the resource</param>
		public void ExpandAll(IResource resource)
		{
			GanttTable.ExpandAll(resource);
		}

        /// <summary>
        /// Returns the resource for the current row.
        /// </summary>
        /// <returns></returns>
		public IResource GetCurrentResource()
		{
			return GanttTable.GetCurrentResource();
		}

        /// <summary>
        /// Returns the resource at the specified row index.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
		public IResource GetResourceAt(int rowIndex)
		{
			return GanttTable.GetResourceAt(rowIndex);
		}

		/// <summary>
		/// Gets the row height
		/// </summary>
		/// <param name="resource">the resource</param>
		/// <returns>the height</returns>
		public int GetRowHeight(IResource resource)
		{
			return GanttTable.GetRowHeight(resource);
		}

        /// <summary>
        /// Return a the selected resources as an array of IResource.
        /// </summary>
        /// <returns></returns>
		public IResource[] GetSelectedResources()
		{
			return GanttTable.GetSelectedResources();
		}

		/// <summary>
		/// Indents the row representing the specified resource.
		/// </summary>
		/// <param name="resource"></param>
        public void IndentResource(IResource resource)
		{
            // Indent and outdent change the resource's parent through the table's tree operations.
            GanttTable.IndentNode(resource);
		}

		/// <summary>
		/// Gets if a resource is expanded. 
		/// </summary>
		/// <param name="resource">the resource</param>
		/// <returns>if expanded</returns>
		public bool IsExpanded(IResource resource)
		{
			return GanttTable.IsRowExpanded(resource);
		}

		/// <summary>
        /// Gets if the row of the specified resource is visible
		/// </summary>
		/// <param name="resource">the resource</param>
		/// <returns>the visibility</returns>
		public bool IsRowVisible(IResource resource)
		{
			return GanttTable.IsRowVisible(resource);
		}

		/// <summary>
		/// Moves the row representing the specified resource down one.
		/// </summary>
		/// <param name="resource"></param>
		public void MoveResourceDown(IResource resource)
		{
			GanttTable.MoveDown(resource);
		}

		/// <summary>
		/// Moves the row representing the specified resource up one.
		/// </summary>
		/// <param name="resource"></param>
		public void MoveResourceUp(IResource resource)
		{
			GanttTable.MoveUp(resource);
		}

        /// <summary>
        /// Returns the new row index, or -1 when the new resource is not visible as a row.
        /// </summary>
        public int NewResource(string id, string name)
        {
            return GanttTable.NewResource(id, name);
        }

		/// <summary>
		/// Outdents the row representing the specified resource.
		/// </summary>
		/// <param name="resource"></param>
		public void OutdentResource(IResource resource)
		{
            GanttTable.OutdentNode(resource);
		}

		/// <summary>
		/// Found by name by the designer, together with ShouldSerializeCopyReservationCursor, to
		/// reset and persist the cursor property.
		/// </summary>
		private void ResetCopyReservationCursor()
		{
			GanttSheet.ResetCopyReservationCursor();
		}

		private void ResetMoveReservationCursor()
		{
			GanttSheet.ResetMoveReservationCursor();
		}

		/// <summary>
		/// Sets the row height in pixels
		/// </summary>
		/// <param name="resource">the resource</param>
		/// <param name="height">the height in pixels</param>
		public void SetRowHeight(IResource resource, int height)
		{
			GanttTable.SetRowHeight(resource, height);
		}

        /// <summary>
        /// Controls whether the designer writes CopyReservationCursor; decided by the sheet.
        /// </summary>
        private bool ShouldSerializeCopyReservationCursor()
        {
            return GanttSheet.ShouldSerializeCopyReservationCursor();
        }

        private bool ShouldSerializeMoveReservationCursor()
        {
            return GanttSheet.ShouldSerializeMoveReservationCursor();
        }
        #region Properties

        /// <summary>
        /// The style of layout for activities in a schedule sheet row.
        /// </summary>
        [Browsable(true), Localizable(true), Category("Appearance"),
          DefaultValue(ActivityLayoutStyle.ActivityGroups),
          Description("The style of layout for activities in a schedule sheet row.")]
        public ActivityLayoutStyle ActivityLayoutStyle
        {
            get { return GanttSheet.ActivityLayoutStyle; }
            set { GanttSheet.ActivityLayoutStyle = value; }
        }

        /// <summary>
        /// Indicates whether reservations can be copied to other resources
        /// using the mouse. If true, the copy reservation cursor will
        /// be used while copying a reservation.
        /// </summary>
        [Category("Behavior"),
         Description("Indicates whether reservations can be copied to other resources using the mouse."),
         DefaultValue(true)]
        public bool CanCopyReservation
        {
            get { return GanttSheet.CanCopyReservation; }
            set { GanttSheet.CanCopyReservation = value; }
        }

        /// <summary>
        /// Indicates whether reservations can have their resource changed
        /// using the mouse pointer.
        /// </summary>
        [Category("Behavior"),
         Description("Indicates whether reservations can have their resource changed using the mouse pointer."),
         DefaultValue(true)]
        public bool CanMoveReservation
        {
            get { return GanttSheet.CanMoveReservation; }
            set { GanttSheet.CanMoveReservation = value; }
        }

        /// <summary>
        /// The Cursor used when copying a reservation.
        /// </summary>
        [Browsable(true), Category("Behavior"),
         Description("The Cursor used when copying a reservation.")]
        public Cursor CopyReservationCursor
        {
            get { return GanttSheet.CopyReservationCursor; }
            set { GanttSheet.CopyReservationCursor = value; }
        }

        /// <summary>
        /// Returns the control that represents the chart.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
        new public ScheduleSheet GanttSheet
        {
            // Valid only because CreateScrollGanttSheet supplies a schedule sheet; another sheet
            // type would throw InvalidCastException.
            get { return (ScheduleSheet)base.GanttSheet; }
        }

        /// <summary>
        /// Returns the inner table.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
        new public ResourceTable GanttTable
        {
            // Valid only because CreateGanttTable returns a ResourceTable.
            get { return (ResourceTable)base.GanttTable; }
        }

        /// <summary>
        /// The Cursor used when changing the resource of a reservation.
        /// </summary>
        [Browsable(true), Category("Behavior"),
         Description("The Cursor used when changing the resource of a reservation.")]
        public Cursor MoveReservationCursor
        {
            get { return GanttSheet.MoveReservationCursor; }
            set { GanttSheet.MoveReservationCursor = value; }
        }


        #endregion
    }
}
