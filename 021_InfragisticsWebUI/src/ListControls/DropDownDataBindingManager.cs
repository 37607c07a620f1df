/*
 * Binds data into a WebDropDown: supplies its default item binding, uses its Items as the target
 * collection, creates each item through the control, adds it to the collection, and passes each
 * bound item to the control's item-bound event.
 */
using System.Collections;
using System.Web.UI.WebControls;

using Infragistics.Web.UI.Framework.Data;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.ListControls
	{
	public class DropDownDataBindingManager : DataBindingManager
		{
		public DropDownDataBindingManager(WebControl control)
			: base(control)
			{
			// The control must be a WebDropDown; any other type leaves _dropDown null.
			this._dropDown = control as WebDropDown;
			}

		public override DataBinding GetDefaultBinding()
			{
			return this._dropDown.DropDownItemBinding;
			}

		protected internal override IList CreateCollection(IDataObject parent)
			{
			return this._dropDown.Items;
			}

		protected internal override IDataObject CreateWebObject(IList collection)
			{
			DropDownItemCollection dropDownItemCollection = collection as DropDownItemCollection;
			// The new item is added to the passed collection before being returned.
			CollectionUIObject dropDownItem = this._dropDown.CallCreateItem();
			dropDownItemCollection.Add(dropDownItem as DropDownItem);
			return dropDownItem;
			}

		protected internal override void OnItemBound(IDataObject dataObject)
			{
			DropDownItemBoundEventArgs eventArg = new DropDownItemBoundEventArgs(dataObject as DropDownItem);
			this._dropDown.CallOnItemBound(eventArg);
			}

		#region Private Members

		private WebDropDown _dropDown;

		#endregion
		}
	}
