/*
 * Holds the script handler names for twenty client events as strings in a state bag, each under a
 * key equal to its property name. Every property reads and writes through the protected ViewState
 * property. That property returns the owning WebNavBar's bag from GetVS when a parent was given,
 * and otherwise lazily builds a bag of its own. Only that own bag takes part in Reset, SetDirty
 * and the IStateManager methods, so an owned instance leaves saving and tracking to its parent.
 * For a standalone instance, TrackViewState should come before any write whose value must be
 * saved, unless SetDirty runs afterwards.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Drawing.Design;
using System.Web.UI;

namespace Infragistics.WebUI.WebNavBar
{
	public class ClientSideEvents:System.Web.UI.IStateManager
	{

		/// <summary>
		/// Assembly-qualified type name passed as a string to every Editor attribute below, so the
		/// design-time editor type is looked up by name only when a designer asks for it.
		/// </summary>
		private const string ClientSideEventEditor = "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
		/// <summary>
		/// Owner set by the internal constructor; when non-null and no own bag exists, handler
		/// values live in the owner's view state instead of _viewState.
		/// </summary>
		internal WebNavBar parent = null;
		/// <summary>
		/// Mirrors IStateManager tracking and is read when the own bag is created, so a bag made
		/// after TrackViewState starts out tracked too.
		/// </summary>
		private bool isTrackingViewState = false;
		/// <summary>
		/// Own bag, created lazily only when parent is null and discarded by Reset; it stays null
		/// for an owned instance.
		/// </summary>
		private StateBag _viewState = null;
		/// <summary>
		/// Leaves parent null, so the first ViewState access builds a standalone bag.
		/// </summary>
		public ClientSideEvents()
		{

		}

		/// <summary>
		/// Ties this instance to an owner, so every handler read and write goes to the bag the
		/// owner returns from GetVS.
		/// </summary>
		internal ClientSideEvents(WebNavBar parent)
		{
			this.parent = parent;
		}

		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_Click")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string Click
		{
			get
			{

				// A key that was never set yields null, so callers see null rather than the empty
				// DefaultValue until a handler is assigned.
				object o = ViewState["Click"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					// A non-string value stored under the same key in a shared bag would make this
					// cast throw InvalidCastException.
					return ( (string)o );
				}

			}
			set
			{

				// The key must match the one the getter reads. A write into a bag that is not yet
				// tracking is not marked dirty, so it is saved only after SetDirty.
				this.ViewState["Click"] = value;

			}
		}

		/// <summary>
		/// ClientEvent: Initialize - Fired before the webnavgar is initialized. The webnavbar cannot be accessed through javascript in this event. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_Initialize")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string Initialize
		{
			get
			{

				object o = ViewState["Initialize"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				// Example: setting Initialize to "init" on an owned instance stores it in the
				// owner's bag under "Initialize", while this instance's _viewState stays null.
				this.ViewState["Initialize"] = value;

			}
		}

		/// <summary>
		/// ClientEvent: MouseOver - Fired when the mouse goes over an item. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_MouseOver")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oItem, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string MouseOver
		{
			get
			{

				object o = ViewState["MouseOver"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["MouseOver"] = value;

			}
		}

		/// <summary>
		/// ClientEvent:MouseOut -  Fired when the mouse moves off an item. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_MouseOut")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string MouseOut
		{
			get
			{

				object o = ViewState["MouseOut"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["MouseOut"] = value;

			}
		}



		/// <summary>
		/// ClientEvent: BeforeMoveToStart - Occurs before the tabs scroll to the start of the tabstrip. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_BeforeMoveToStart")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string BeforeMoveToStart
		{
			get
			{

				object o = ViewState["BeforeMoveToStart"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["BeforeMoveToStart"] = value;

			}
		}


		/// <summary>
		/// ClientEvent: AfterMoveToStart - Occurs after the tabs scroll to the start of the tabstrip. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_AfterMoveToStart")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string AfterMoveToStart
		{
			get
			{

				object o = ViewState["AfterMoveToStart"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["AfterMoveToStart"] = value;

			}
		}

		/// <summary>  
		/// ClientEvent:BeforeMoveBackward - Occurs before the tabs scroll backward to show more tabs. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_BeforeMoveBackward")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string BeforeMoveBackward
		{
			get
			{

				object o = ViewState["BeforeMoveBackward"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["BeforeMoveBackward"] = value;

			}
		}


		/// <summary>
		/// ClientEvent: AfterMoveBackward - Occurs after the tabs scroll backward to show more tabs. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_AfterMoveBackward")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string AfterMoveBackward
		{
			get
			{

				object o = ViewState["AfterMoveBackward"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["AfterMoveBackward"] = value;

			}
		}

		/// <summary>
		/// ClientEvent: BeforeMovePrev - Occurs before a single tab scrolls backward. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_BeforeMovePrev")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string BeforeMovePrev
		{
			get
			{

				object o = ViewState["BeforeMovePrev"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["BeforeMovePrev"] = value;

			}
		}


		/// <summary>
		/// ClientEvent: AfterMovePrev - Occurs after a single tab scrolls backward. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_AfterMovePrev")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string AfterMovePrev
		{
			get
			{

				object o = ViewState["AfterMovePrev"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["AfterMovePrev"] = value;

			}
		}


		/// <summary>
		/// ClientEvent: BeforeMoveNext - Occurs before a single tab scrolls forward. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_BeforeMoveNext")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string BeforeMoveNext
		{
			get
			{

				object o = ViewState["BeforeMoveNext"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["BeforeMoveNext"] = value;

			}
		}


		/// <summary>
		/// ClientEvent: AfterMoveNext - Occurs after a single tab scrolls forward. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_AfterMoveNext")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string AfterMoveNext
		{
			get
			{

				object o = ViewState["AfterMoveNext"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["AfterMoveNext"] = value;

			}
		}


		/// <summary>
		/// ClientEvent: BeforeMoveForward - Occurs before the tabs scroll forward to bring hidden tabs into view. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_BeforeMoveForward")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string BeforeMoveForward
		{
			get
			{

				object o = ViewState["BeforeMoveForward"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["BeforeMoveForward"] = value;

			}
		}


		/// <summary>
		/// ClientEvent: AfterMoveForward - Occurs after the tabs scroll forward to bring hidden tabs into view. 
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_AfterMoveForward")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string AfterMoveForward
		{
			get
			{

				object o = ViewState["AfterMoveForward"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["AfterMoveForward"] = value;

			}
		}

		/// <summary>
		/// ClientEvent: This event fires just before the tabs are moved to the end of the tabstrip
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_BeforeMoveToEnd")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string BeforeMoveToEnd
		{
			get
			{

				object o = ViewState["BeforeMoveToEnd"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["BeforeMoveToEnd"] = value;

			}
		}

		/// <summary>
		/// ClientEvent: This event fires after the tabs are moved to the end of the tabstrip
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_AfterMoveToEnd")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string AfterMoveToEnd
		{
			get
			{

				object o = ViewState["AfterMoveToEnd"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["AfterMoveToEnd"] = value;

			}
		}


		/// <summary>
		/// ClientEvent: BeforeInsertRow - Fired before a new item is inserted into the webnavbar. Cancel = true  will cancel the insert.
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_BeforeInsertRow")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string BeforeInsertRow
		{
			get
			{

				object o = ViewState["BeforeInsertRow"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["BeforeInsertRow"] = value;

			}
		}


		/// <summary>
		/// ClientEvent: AfterInsertRow - Fired after a new item is inserted into the webnavbar.
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_AfterInsertRow")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string AfterInsertRow
		{
			get
			{

				object o = ViewState["AfterInsertRow"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["AfterInsertRow"] = value;

			}
		}

		/// <summary>
		/// ClientEvent: : BeforeDeleteRow - Fires before an item is removed. Cancel = true; will cancel the delete.
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_BeforeDeleteRow")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string BeforeDeleteRow
		{
			get
			{

				// Like every getter here, this goes through ViewState on each call and caches
				// nothing. A change made directly in the owner's bag under this key shows up here
				// at once.
				object o = ViewState["BeforeDeleteRow"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["BeforeDeleteRow"] = value;

			}
		}

		/// <summary>
		/// ClientEvent: AfterDeleteRow - Fires after an item is removed.
		/// </summary>
		[LocalizedDescriptionAttribute("LD_ClientSideEvents_P_AfterDeleteRow")]
		[System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[global::Infragistics.WebUI.Design.ClientSideEventArguments("oNavBar, oButton, oEvent")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public string AfterDeleteRow
		{
			get
			{

				object o = ViewState["AfterDeleteRow"];

				if ((o == null))
				{
					return null;
				}
				else
				{
					return ( (string)o );
				}

			}
			set
			{

				this.ViewState["AfterDeleteRow"] = value;

			}
		}

		/// <summary>
		/// Returns an empty string whatever handlers are set, so the text form of this object never
		/// shows handler names.
		/// </summary>
		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// Drops only the own bag, and the next ViewState access builds a fresh empty one, tracked
		/// if tracking is on. For an owned instance the values in the owner's bag are left as they
		/// were.
		/// </summary>
		public void Reset()
		{
			_viewState = null;
		}

		/// <summary>
		/// Copies every handler name. Returns this so calls can be chained. A null argument
		/// throws on the first read.
		/// </summary>
		public ClientSideEvents CopyFrom(ClientSideEvents passin)
		{
			// Copying from itself would only rewrite each value onto itself, so it returns at
			// once.
			if ((passin == this))
			{
				return this;
			}
			// Each assignment goes through both ViewState properties, so values move between
			// whichever bags the two instances resolve to. A handler unset on passin reads back as
			// null here afterwards.
			this.Click = passin.Click;
			this.Initialize = passin.Initialize;
			this.MouseOver = passin.MouseOver;
			this.MouseOut = passin.MouseOut;
			this.BeforeMoveToStart = passin.BeforeMoveToStart;
			this.AfterMoveToStart = passin.AfterMoveToStart;
			this.BeforeMoveBackward = passin.BeforeMoveBackward;
			this.AfterMoveBackward = passin.AfterMoveBackward;
			this.BeforeMovePrev = passin.BeforeMovePrev;
			this.AfterMovePrev = passin.AfterMovePrev;
			this.BeforeMoveNext = passin.BeforeMoveNext;
			this.AfterMoveNext = passin.AfterMoveNext;
			this.BeforeMoveForward = passin.BeforeMoveForward;
			this.AfterMoveForward = passin.AfterMoveForward;
			this.BeforeMoveToEnd = passin.BeforeMoveToEnd;
			this.AfterMoveToEnd = passin.AfterMoveToEnd;
			this.BeforeInsertRow = passin.BeforeInsertRow;
			this.AfterInsertRow = passin.AfterInsertRow;
			this.BeforeDeleteRow = passin.BeforeDeleteRow;
			this.AfterDeleteRow = passin.AfterDeleteRow;
			return this;

		}

		/// <summary>
		/// A plain flag: setting it does not start tracking on an existing bag; only
		/// IStateManager.TrackViewState does that.
		/// </summary>
		protected bool IsTrackingViewState
		{
			get
			{
				return ( this.isTrackingViewState );
			}
			set
			{
				this.isTrackingViewState = value;
			}
		}

		/// <summary>Gets the view-state values that hold the client-side event handlers.</summary>
		/// <value>The owner's view state if there is an owner; otherwise a view state of its own.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)][Browsable(false)]
		protected StateBag ViewState
		{
			get
			{
				// An existing own bag wins over the parent, so if parent is assigned after the bag
				// was built, reads keep going to the own bag until Reset.
				if (_viewState == null)
				{
					if (parent == null)
					{
						// StateBag(false) makes keys case-sensitive, so "click" and "Click" would
						// be separate entries.
						this._viewState = new StateBag(false);
						// Catches up on tracking that began before the bag existed; without it,
						// values set from now on would not be marked dirty and would not be saved.
						if (this.IsTrackingViewState)
							((IStateManager)(this._viewState)).TrackViewState();
					}
					else
					{
						// Not cached: the owner is asked on every access, so this instance follows
						// whatever bag GetVS returns at that moment.
						return parent.GetVS();
					}
				}
				return ( _viewState );
			}
		}

		/// <summary>
		/// Marks each key in the own bag dirty so the next SaveViewState includes values set before
		/// tracking began. For example, Click set before TrackViewState is saved only once this has
		/// run. An owned instance has no own bag, so nothing happens.
		/// </summary>
		internal void SetDirty()
		{
			if (null != _viewState)
			{
				ICollection keys = _viewState.Keys;
				foreach (string key in keys)
				{
					_viewState.SetItemDirty(key, true);
				}
			}
		}
		#region IStateManager interface implementation
		/// <summary>
		/// Explicit interface member that exposes the same flag the protected property holds.
		/// </summary>
		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return this.IsTrackingViewState;
			}
		}

		/// <summary>
		/// A null saved state is skipped and creates no bag. Otherwise the state loads into the
		/// resolved bag, which is the owner's for an owned instance and may be created right here
		/// for a standalone one.
		/// </summary>
		void IStateManager.LoadViewState(object savedState)
		{
			if (savedState != null)
			{
				((IStateManager)(this.ViewState)).LoadViewState(savedState);

			}
		}
		object IStateManager.SaveViewState()
		{
			// Only the own bag is saved. An owned instance returns null because its values travel
			// with the owner's bag.
			if (_viewState != null)
			{
				object baseState;

				baseState= ((IStateManager)_viewState).SaveViewState();
				return ( baseState );
			}
			// If there is no view state, do not save an empty bag
			return null;
		}
		void IStateManager.TrackViewState()
		{
			// Set before touching the bag, so a bag created later by the ViewState getter also
			// starts tracking.
			this.IsTrackingViewState = true;

			// With no own bag there is nothing to track yet, and for an owned instance the owner's
			// bag is not touched here.
			if (_viewState != null)
			{
				((IStateManager)(_viewState)).TrackViewState();
			}
		}
		#endregion

	}
}
