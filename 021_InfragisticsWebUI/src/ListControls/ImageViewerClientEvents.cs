/*
 * Exposes the image viewer's client-side event handlers as string properties that the page author
 * sets to the name of a script function. Each property reads and writes its value through the base
 * class's GetProperty and SetProperty, keyed by a numeric ID declared in this class. The
 * constructor hands the nine event names to the base class with AddNames. The only behaviour
 * beyond storage is the PostBackAction override. It makes the ImageSelected event post back to the
 * server when the owning viewer has a selected-index-changed handler, and leaves every other event
 * to the base class's rule.
 */
#region Using
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI;


using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.GridControls;
#endregion // Using

namespace Infragistics.Web.UI.ListControls
{
	/// <summary>
	/// Summary description for ImageViewerClientEvents.
	/// </summary>
	public class ImageViewerClientEvents : ClientEventsBase
	{
		#region Constants

		/// <summary>
		/// IDs run without gaps from 3 to 11, counting the three declared further down. Their order
		/// matches the order of names in _namesLocal, so ImageMouseOver (3) is first in the array
		/// and ImageItemInserted (11) is last. Changing one value or reordering the array breaks
		/// that match.
		/// </summary>
		private const int ImageMouseOverID		= 3;
		private const int ImageMouseOutID		= 4;
		private const int ImageClickID			= 5;
		private const int NextButtonClickedID	= 6;
		private const int PrevButtonClickedID  = 7;
        private const int ImageSelectedId       = 8;

		/// <summary>
		/// Counts the nine events declared in this class. NumberOfProperties is 12, which is the
		/// highest ID here (11) plus one.
		/// </summary>
		private const int NumberOfPropertiesLocal = 9;
		protected const int NumberOfProperties = 12;

		/// <summary>
		/// Holds nine entries, one per ID from 3 to 11, in the same order. A new event needs an
		/// entry here, an ID constant and a property.
		/// </summary>
		private static string[] _namesLocal = new string[]
		{
			"ImageMouseOver",
			"ImageMouseOut",
			"ImageClick",
			"NextButtonClicked",
			"PrevButtonClicked",
			"ImageSelected",
			"ImageItemAdded",
			"ImageItemRemoved",
			"ImageItemInserted"
		};

		#endregion //Constants

		#region Constructor
		/// <summary>
		/// The owner is typed as WebImageViewer, which lets PostBackAction cast Owner back to that
		/// type.
		/// </summary>
		protected internal ImageViewerClientEvents(WebImageViewer owner, bool trackViewState)
			: base(owner, trackViewState)
		{
			// Registers the names during construction, before any property get or set can run.
			this.AddNames(_namesLocal);
		}
		#endregion //Constructor

		#region Properties

		/// <summary>
		/// The value is the name of a client script handler, and it defaults to an empty string.
		/// The mouse-over and mouse-out events pass plain EventArgs, while ImageClick and
		/// ImageSelected pass ImageViewerEventArgs.
		/// </summary>
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer",
			   "eventArgs", "Infragistics.Web.UI.EventArgs")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_CV_ImageMouseOver")]
		public string ImageMouseOver
		{
			get
			{
				// Reads the stored value for ID 3. Every getter in this class follows the same
				// pattern with its own ID, and each setter writes through SetProperty with that
				// same ID.
				return base.GetProperty(ImageMouseOverID);
			}
			set
			{
				base.SetProperty(ImageMouseOverID, value);
			}
		}

		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer",
			   "eventArgs", "Infragistics.Web.UI.EventArgs")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_CV_ImageMouseOut")]
		public string ImageMouseOut
		{
			get
			{
				return base.GetProperty(ImageMouseOutID);
			}
			set
			{
				base.SetProperty(ImageMouseOutID, value);
			}
		}

		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", 
			  "eventArgs", "Infragistics.Web.UI.ImageViewerEventArgs")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_CV_ImageClick")]
		public string ImageClick
		{
			get
			{
				return base.GetProperty(ImageClickID);
			}
			set
			{
				base.SetProperty(ImageClickID, value);
			}
		}

		/// <summary>
		/// The two navigation-button events (IDs 6 and 7) pass ImageViewerButtonEventArgs instead
		/// of ImageViewerEventArgs.
		/// </summary>
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", 
			"eventArgs", "Infragistics.Web.UI.ImageViewerButtonEventArgs")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_CV_NextButtonClicked")]
		public string NextButtonClicked
		{
			get
			{
				return base.GetProperty(NextButtonClickedID);
			}
			set
			{
				base.SetProperty(NextButtonClickedID, value);
			}
		}

		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer", 
				   "eventArgs", "Infragistics.Web.UI.ImageViewerButtonEventArgs")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_CV_PrevButtonClicked")]
		public string PrevButtonClicked
		{
			get
			{
				return base.GetProperty(PrevButtonClickedID);
			}
			set
			{
				base.SetProperty(PrevButtonClickedID, value);
			}
		}

		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer",
				  "eventArgs", "Infragistics.Web.UI.ImageViewerEventArgs")]
		[SwitchToDesignView(true)]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_CV_ImageSelected")]
		public string ImageSelected
		{
			get
			{
				return base.GetProperty(ImageSelectedId);
			}
			set
			{
				base.SetProperty(ImageSelectedId, value);
			}
		}

		#endregion // Properties

		#region Properties (private)

		/// <summary>
		/// These three item-change events sit after ImageSelectedId (8) and continue the sequence
		/// at 9, 10 and 11. They match the last three entries of _namesLocal.
		/// </summary>
		private const int ImageItemAddedID	   = 9;
		private const int ImageItemRemovedID   = 10;
		private const int ImageItemInsertedID  = 11;

		#endregion // Properties (private)

		#region Properties (protected)

		#region ImageItemAdded

        /// <summary>
        /// Public like the properties above, even though it sits in the protected region. It is
        /// stored under ID 9.
        /// </summary>
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer",
                  "eventArgs", "Infragistics.Web.UI.ImageViewerEventArgs")]
        [SwitchToDesignView(true)]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
            typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedDescription("LD_CV_ImageItemAdded")]
        public string ImageItemAdded
        {
            get
            {
                return base.GetProperty(ImageItemAddedID);
            }
            set
            {
                base.SetProperty(ImageItemAddedID, value);
            }
        }

        #endregion // ImageItemAdded

        #region ImageItemRemoved

        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer",
                  "eventArgs", "Infragistics.Web.UI.ImageViewerEventArgs")]
        [SwitchToDesignView(true)]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
            typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedDescription("LD_CV_ImageItemRemoved")]
        public string ImageItemRemoved
        {
            get
            {
                return base.GetProperty(ImageItemRemovedID);
            }
            set
            {
                base.SetProperty(ImageItemRemovedID, value);
            }
        }

        #endregion // ImageItemRemoved  
    
        #region ImageItemInserted

        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebImageViewer",
                  "eventArgs", "Infragistics.Web.UI.ImageViewerEventArgs")]
        [SwitchToDesignView(true)]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedDescription("LD_CV_ImageItemInserted")]
        public string ImageItemInserted
        {
            get
            {
                return base.GetProperty(ImageItemInsertedID);
            }
            set
            {
                base.SetProperty(ImageItemInsertedID, value);
            }
        }

        #endregion // ImageItemInserted  


	    #endregion // Properties (protected)

		#region Methods

		/// <summary>
		/// The argument is compared directly against the ID constants. For example, index 8 with
		/// HasSelectedIndexChanged set to true returns On. Index 8 without that handler, or index 5
		/// (ImageClick) in any case, falls through to the base class's decision.
		/// </summary>
		protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
		{
		    // if the client event is the selected image item changed event and 
            // there is a bound event
			if (indexOfClientEventName == ImageSelectedId && ((WebImageViewer)this.Owner).HasSelectedIndexChanged)
				return AutoPostBackFlag.On;

			// otherwise default
			return base.PostBackAction(indexOfClientEventName);
		}

		#endregion // Methods
	}
}
