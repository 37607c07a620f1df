/*
 * Design-time support for HierarchyChart controls. The designer hides mouse, click and paint
 * events from the event list and lazily builds a single HierarchyChartActionList. It reports sited
 * table columns, time-scale rows and time grids as associated components, and adds snap lines at
 * the bottom of the column header and at the splitter.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

using QUAVANIA.Views.Windows.Forms;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	internal class HierarchyChartDesigner : ControlDesigner
	{
		#region Generated code

		/// <summary>
		/// Removes these events after the base filter, so they are not offered in the designer's
		/// event list.
		/// </summary>
		protected override void PostFilterEvents( IDictionary events )
		{
			base.PostFilterEvents( events );
			events.Remove( "Click" );
			events.Remove( "Paint" );
			events.Remove( "MouseDown" );
			events.Remove( "MouseEnter" );
			events.Remove( "MouseLeave" );
			events.Remove( "MouseUp" );
			events.Remove( "MouseMove" );
			events.Remove( "DoubleClick" );
			events.Remove( "MouseHover" );
		}

		/// <summary>
		/// Built on the first read of ActionLists and cached.
		/// </summary>
		DesignerActionListCollection actionLists;

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if( actionLists == null ) {
					actionLists = new DesignerActionListCollection();
					actionLists.Add(
						new HierarchyChartActionList( 
						(HierarchyChart)Control, this ) );
				}
				return actionLists;
			}
		}

		#endregion

		/// <summary>
		/// Builds a new list on each read: base components first, then sited columns, time-scale
		/// rows and time grids. Items without a Site are left out.
		/// </summary>
		public override ICollection AssociatedComponents
		{
			get
			{
				// Columns
				ArrayList list = new ArrayList();

                ICollection baseCollection = base.AssociatedComponents;
                if( baseCollection != null ) {
                    list.InsertRange( 0, baseCollection );
                }
 
				foreach( TableColumn column in ((HierarchyChart)Control).GanttTable.Columns ) {
					if( column.Site != null ) {
						list.Add( column );
					}
				}

				foreach( TimeScaleRow row in ((HierarchyChart)Control).TimeScale.Rows ) {
					if( row.Site != null ) {
						list.Add( row );
					}
				}

				foreach (TimeGrid timeGrid in ((HierarchyChart)Control).GanttSheet.TimeGrids ) {
					if( timeGrid.Site != null ) {
						list.Add( timeGrid );
					}
				}


				return list;
			}
		}
	
		/// <summary>
		/// The top snap line lies at the column header's lower edge, shifted by the border. For
		/// example, a header height of 20 gives 22 with Fixed3D, 21 with FixedSingle, and 20 with
		/// no border.
		/// </summary>
		public override IList SnapLines
		{
			get 
			{ 
				IList list = base.SnapLines;

                HierarchyChart hc = (HierarchyChart)this.Control;
                int height = hc.GanttTable.ColumnHeaderHeight;
                if( hc.BorderStyle == BorderStyle.Fixed3D ) {
                    height += 2;
                }
                if( hc.BorderStyle == BorderStyle.FixedSingle ) {
                    height += 1;
                }
                list.Add( new SnapLine( SnapLineType.Top, height,
                    SnapLinePriority.Medium ) );

				// The Right and Left lines share the splitter's x position, so other controls can
				// align to either side of the split.
				list.Add( new SnapLine( SnapLineType.Right,
					((HierarchyChart)Control).SplitterPosition,
					SnapLinePriority.Medium ) );

				list.Add( new SnapLine( SnapLineType.Left,
					((HierarchyChart)Control).SplitterPosition,
					SnapLinePriority.Medium ) );

				return list;
			}
		}

	}
}
