using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace QUAVANIA.Views.Windows.Forms.Design {
	internal class TreeTableDesigner : ControlDesigner {
		private DesignerActionListCollection actionLists;

		// Controls the list of properties that appear in the designer panel
		//
		protected override void PostFilterProperties(IDictionary props) {
			// Removed before the base call so BackgroundImageLayout never shows in the property
			// grid.
			props.Remove("BackgroundImageLayout");

			// Everything else is fine
			//
			base.PostFilterProperties(props);
		}

		public override DesignerActionListCollection ActionLists {
			get {
				// Created once and cached, so the designer always returns the same action list.
				if (actionLists == null) {
					actionLists = new DesignerActionListCollection();
					// Just one for now
					actionLists.Add(new TreeTableActionList((TreeTable)Control, this));
				}
				return actionLists;
			}
		}

		// We need to add the table columns as associated components
		//
		public override ICollection AssociatedComponents {
			get {
				ArrayList associated = new ArrayList();
				ICollection baseAssociated = base.AssociatedComponents;
				if (baseAssociated != null) {
					associated.InsertRange(0, baseAssociated);
				}
				// We add all the columns here, so they display correctly
				//		and we can seek properties and whatnot
				//
				foreach (TableColumn col in ((TreeTable)Control).Columns) {
					// Only sited columns are added; columns without a site are not designer
					// components and cannot be selected.
					if (col.Site != null) {
						associated.Add(col);
					}
				}
				return associated;
			}
		}
	}
}
