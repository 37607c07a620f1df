/*
 * Design-time support for ScrollGanttSheet. It hides the mouse, click and paint events and the
 * auto-scroll and dock padding properties from the designer, and it provides the smart-tag action
 * list. It also reports the sheet's sited time scale rows and time grids as associated components,
 * so designer operations such as copy include them with the sheet.
 */
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
    internal class ScrollGanttSheetDesigner : ControlDesigner
    {
        /// <summary>
        /// Built on first access and then reused, so one action list serves the designer's
        /// lifetime.
        /// </summary>
        DesignerActionListCollection actionLists;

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

        protected override void PostFilterProperties( IDictionary props )
        {
            props.Remove( "AutoScroll" );
            props.Remove( "AutoScrollMinSize" );
            props.Remove( "AutoScrollMargin" );
            props.Remove( "DockPadding" );
            base.PostFilterProperties( props );
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if( actionLists == null ) {
                    actionLists = new DesignerActionListCollection();
                    actionLists.Add(
                        new ScrollGanttSheetActionList(
                        (ScrollGanttSheet)Control, this ) );
                }
                return actionLists;
            }
        }

        /// <summary>
        /// Base components come first, then time scale rows, then time grids. Rows and grids
        /// without a Site are not designer components and are skipped.
        /// </summary>
        public override ICollection AssociatedComponents
        {
            get
            {
                ArrayList list = new ArrayList();

                ICollection baseCollection = base.AssociatedComponents;
                if( baseCollection != null ) {
                    list.InsertRange( 0, baseCollection );
                }


                // Precondition: the designed control must be a ScrollGanttSheet, since the
                // explicit cast throws for any other type.
                foreach( TimeScaleRow row in ((ScrollGanttSheet)Control).TimeScale.Rows )
                {
                    if( row.Site != null )
                    {
                        list.Add( row );
                    }
                }

                foreach( TimeGrid timeGrid in ((ScrollGanttSheet)Control).GanttSheet.TimeGrids )
                {
                    if( timeGrid.Site != null )
                    {
                        list.Add( timeGrid );
                    }
                }


                return list;
            }
        }
    }
}
