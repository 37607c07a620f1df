/*
 * Reports a load chart's sited time grids along with the base associated components, so designer
 * operations such as copy handle them together with the chart. The property filter only passes
 * through to the base.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	internal class LoadChartDesigner : ControlDesigner
	{
		protected override void PostFilterProperties( IDictionary props )
		{
			base.PostFilterProperties (props);
		}


		public override ICollection AssociatedComponents
		{
			get
			{
				ArrayList list = new ArrayList();

                ICollection baseCollection = base.AssociatedComponents;
                if( baseCollection != null ) {
                    list.InsertRange( 0, baseCollection );
                }
 
				// The as-cast assumes the designed control is a LoadChart; for any other control
				// it yields null.
				foreach (TimeGrid timeGrid in (Control as LoadChart).TimeGrids ) {
					if( timeGrid.Site != null ) {
						list.Add( timeGrid );
					}
				}


				return list;
			}
		}
	}
}
