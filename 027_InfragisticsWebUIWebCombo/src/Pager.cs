using System.ComponentModel;
using System.Web;
using WebUI = Infragistics.WebUI;

namespace Infragistics.WebUI.WebCombo
{
	/// <summary>
	/// Pager used by the grid inside the combo's drop down.
	/// </summary>
	public class Pager : Infragistics.WebUI.UltraWebGrid.Pager
	{
		/// <summary>
		/// Stays null until the combo assigns itself through the Combo property; until then
		/// AllowPaging always reads false.
		/// </summary>
		private WebCombo combo = null;

		public Pager()
		{

		}

		/// <summary>
		/// Returns the combo associated with this pager class
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WebCombo Combo
		{
			get
			{
				return combo;
			}
			set
			{
				combo = value;
				// Setting null keeps the layout bound earlier; a non-null combo rebinds the pager
				// to that combo's grid layout.
				if ( combo != null )
					Lo = combo.rp.grid.DisplayLayout;
			}
		}


		/// <summary>
		/// Indicates whether paging should be done on the client via XmlHttp.
		/// </summary>
		public override bool AllowPaging 
		{
			get
			{
				// Paging only works over XmlHttp, so it reads false when there is no combo or the
				// combo has XmlHTTP off, whatever the stored base value is.
				if ( Combo == null || !Combo.EnableXmlHTTP )
					return false;
				return base.AllowPaging;
			}
			set
			{
				// At design time, turning paging on while XmlHTTP is off asks the user first; if
				// the answer is No, nothing is stored.
				if ( Combo != null && Combo.IsDesign && !Combo.EnableXmlHTTP && value )
				{
					if ( Shared.MessageBox.Show(SR.GetString("MB_AllowSetProperty_Warning"), SR.GetString("MBWebCombo"),
						Shared.MessageBoxButtons.YesNo, Shared.MessageBoxIcon.Warning) == Shared.DialogResult.Yes )
					{
						// XmlHTTP is enabled before paging is stored, so that the getter reports
						// the new value at once.
						Combo.EnableXmlHTTP = true;
						base.AllowPaging = value;
						// Tells the designer that EnableXmlHTTP changed, so the change is
						// persisted and the property grid refreshes.
						Combo.RaiseComponentChanged( TypeDescriptor.GetProperties(this)["EnableXmlHTTP"], false, true );
					}
				}
				else
				{
					base.AllowPaging = value;
					// Suggest type-ahead is switched to Extended whenever paging is turned on, and
					// the designer is notified of the old and new values.
					if ( value == true && Combo != null && Combo.ComboTypeAhead == TypeAhead.Suggest )
					{
						Combo.ComboTypeAhead = TypeAhead.Extended;
						Combo.RaiseComponentChanged( TypeDescriptor.GetProperties(this)["ComboTypeAhead"], TypeAhead.Suggest, TypeAhead.Extended );					
					}
				}
			}
		}

	}
}
