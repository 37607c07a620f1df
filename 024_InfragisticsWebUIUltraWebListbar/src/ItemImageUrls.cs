using System;
using System.ComponentModel;
using Infragistics.WebUI.Shared;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using Infragistics.WebUI.WebControls;

namespace Infragistics.WebUI.UltraWebListbar
{
	/// <summary>
	/// Represents a Listbar item's Image Urls.
	/// </summary>
	public class ItemImageUrls : IStateManager
	{
		#region Private Members

		private bool _isTrackingViewState;
		private StateBag _viewState;
		
		private SimpleImage _defaultImage;
		private SimpleImage _selectedImage;

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ItemImageUrls"/> class.
		/// </summary>
		public ItemImageUrls() : this(false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemImageUrls"/> class.
		/// </summary>
		/// <param name="isTrackingViewState">A value indicating whether the <see cref="ItemImageUrls"/> class is tracking view state changes.</param>
		public ItemImageUrls(bool isTrackingViewState)
		{
			this._isTrackingViewState = isTrackingViewState;
		}

		#endregion

		#region Properties

	
		#region Image

		/// <summary>
		/// Gets the default image.
		/// </summary>
		[LocalizedDescription("LD_Item_P_Image")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue("")]
		public SimpleImage DefaultImage
		{
			get
			{
				if (this._defaultImage == null)
				{
					// A null state on the images is left as is.
					this._defaultImage =  new SimpleImage(null);	// pass on the manully instantied instantied image to use the default non-UG resolver
					// An image created after tracking has begun tracks at once, so its URL changes
					// are saved.
					if (((IStateManager)this).IsTrackingViewState)
					{
						((IStateManager)this._defaultImage).TrackViewState();
					}
				}

				return this._defaultImage;
			}
		}

		#endregion

		#region SelectedImage

		/// <summary>
		/// Gets the image for the item's selected state.
		/// </summary>
		[LocalizedDescription("LD_Item_P_SelectedImage")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue("")]
		public SimpleImage SelectedImage
		{
			get
			{
				if (this._selectedImage == null)
				{
					this._selectedImage =  new SimpleImage(null);
					if (((IStateManager)this).IsTrackingViewState)
					{
						((IStateManager)this._selectedImage).TrackViewState();
					}
				}

				return this._selectedImage;
			}
		}
		#endregion SelectedImage

		#region Methods
		#region ShouldSerialize
		/// <summary>
		/// Determines whether any of the images should be serialized.
		/// </summary>
		/// <returns>True if any image has a value to serialize.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool ShouldSerialize()
		{
			// Images that were never created cannot hold a value, so they are skipped rather than
			// built.
			if ((this._defaultImage != null) && (this._defaultImage.ShouldSerialize()))
				return true;

			if ((this._selectedImage != null) && (this._selectedImage.ShouldSerialize()))
				return true;

			return false;
		}
		
		#endregion ShouldSerialize

		#region Reset
		/// <summary>
		/// Resets the object to its default state.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Reset()
		{
			if (this._defaultImage != null)
				this._defaultImage.Reset();

			if (this._selectedImage != null)
				this._selectedImage.Reset();

			// The bag is cleared rather than dropped, so it keeps its tracking state.
			if (this._viewState != null)
				this._viewState.Clear();
		}
		#endregion Reset

		#endregion Methods

		#endregion

		#region ProtectedMembers
		#region ViewState
		/// <summary>
		/// Gets a dictionary of state information that allows you to save and restore the view state of a server control across multiple requests for the same page.
		/// </summary>
		/// <value></value>
		/// <returns>An object that contains the view state of the control.</returns>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected StateBag ViewState
		{
			get
			{ 
				if (this._viewState == null)
				{
					this._viewState = new StateBag(false);
					if ( this._isTrackingViewState ) 
					{
						((IStateManager)this._viewState).TrackViewState();
					}
				}
				return this._viewState;
			}
		}
		#endregion ViewState

		#endregion

		#region IStateManager Members
		bool IStateManager.IsTrackingViewState 
		{
			get { return this._isTrackingViewState; }
		}

		void IStateManager.LoadViewState( object savedState ) 
		{
			if( savedState != null ) 
				this.OnLoadViewState( savedState );
		}

		/// <summary>
		/// Restores view-state information from a previous request that was saved with the <see cref="WebControl.SaveViewState"/> method.
		/// </summary>
		/// <param name="savedState">An <see cref="Object"/> that represents the control state to be restored.</param>
		protected virtual void OnLoadViewState( object savedState ) 
		{
			object[] states = savedState as object[];
			// A state that is not an array, or has fewer than three slots, is ignored silently
			// instead of throwing.
			if ( states != null && states.Length >= 3 )
			{
				// Slot order is bag, default image, selected image, matching OnSaveViewState.
				if( states[0] != null ) 
					((IStateManager)this.ViewState).LoadViewState( states[0] ); 

				if( states[1] != null ) 
					((IStateManager)this.DefaultImage).LoadViewState(states[1] );

				if( states[2] != null ) 
					((IStateManager)this.SelectedImage).LoadViewState(states[2] );
			}
		}

		object IStateManager.SaveViewState() 
		{

			ArrayList stateList = new ArrayList();

			// The state list is cast back to ArrayList. An override of OnSaveViewState must return
			// an ArrayList, or this cast fails.
			object[] arrState = ((ArrayList)this.OnSaveViewState( stateList )).ToArray();

			// Loop through the items and do some checking
			int length = arrState.Length;
			// This counts the slots that are not null. For example, [null, x, null] leaves a count
			// of 1, so the array is returned.
			for ( int i = 0; i <  arrState.Length ;i++)
			{
				if(arrState[i] == null)
					length --;
			}
			if ( length != 0 ) 
			{
				return (object)arrState;
			}

			// When all slots are null, the result is null. The owner's slot then stays null and
			// loading skips it.
			return null;
		}

		/// <summary>
		/// Saves any state that was modified after the <see cref='WebControl.TrackViewState()'/> method was invoked. 
		/// </summary>
		/// <param name="stateList">The <b>IList</b> representing the list of view states.</param>
		/// <returns>Returns an <b>IList</b> with the view states.</returns>
		protected virtual IList OnSaveViewState( IList stateList ) 
		{
			object objState = null; 
			// Reading ViewState here creates the bag if it does not exist yet. An empty bag
			// contributes a null slot.
			if( this.ViewState.Count > 0 ) 
			{
				objState = ((IStateManager)this.ViewState).SaveViewState();
			}

			// A slot is always added, even when null, so the positions stay fixed at three.
			stateList.Add(objState);

			object objDefaultImage = null;
			if( this._defaultImage != null ) 
			{
				objDefaultImage = ((IStateManager)this.DefaultImage).SaveViewState();
			}
			stateList.Add(objDefaultImage);

			object objSelectedImage= null;
			if( this._selectedImage != null ) 
			{
				objSelectedImage = ((IStateManager)this.SelectedImage).SaveViewState();
			}
			stateList.Add(objSelectedImage);

			return stateList;

		}

		void IStateManager.TrackViewState() 
		{
			this._isTrackingViewState = true;

			this.OnTrackViewState();
		}

		/// <summary>
		/// Causes tracking of view-state changes on the images to be saved as part of the saved view state.
		/// </summary>
		protected virtual void OnTrackViewState() 
		{
			if( this._viewState != null )
				((IStateManager)this._viewState).TrackViewState();

			if( this._defaultImage != null )
				((IStateManager)this._defaultImage).TrackViewState();

			if( this._selectedImage != null )
				((IStateManager)this._selectedImage).TrackViewState();
		}

		/// <summary>
		/// Only the images are marked dirty. Entries in this object's own bag are left as they are.
		/// </summary>
		internal void SetDirty() 
		{
			if( this._defaultImage != null ) 
				this._defaultImage.SetDirty();

			if( this._selectedImage != null ) 
				this._selectedImage.SetDirty();

		}

		#endregion

	}
}
