using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Shared;

namespace Infragistics.Web.UI.GridControls
{
	/// <summary>
	/// Base class for field captions defined in columns.
	/// </summary>
    public class FieldCaption : ObjectBase, ITemplatedGridObject, IXPathDataNavigableObject, IXPathDataNavigableChild
    {
        /// <summary>
        /// These short keys name the stored values for Text, TemplateId and Tooltip; changing one
        /// breaks any state already saved under the old key.
        /// </summary>
        private const string TEXT = "FC1";
        private const string TEMPLATEID = "FC2";
        private const string TOOLTIP = "FC31";

		private ControlDataField _ownerField;

		private Hashtable _xmlAttributes;

        private ITemplate _template;
        private TemplateContainer _templateContainer;

		#region Constructors

		/// <summary>
		/// Without an owner, FieldKey is null and Index is -1; IsHeaderCaption and the XPath Parent
		/// would throw because they dereference OwnerField.
		/// </summary>
		public FieldCaption()
		{
		}
		/// <summary>
		/// Matches the owner's view-state tracking, so that values set from now on are tracked the
		/// same way as the owner's.
		/// </summary>
		public FieldCaption( ControlDataField ownerField ) : base( ((IStateManager)ownerField).IsTrackingViewState)
		{
			_ownerField = ownerField;

            _templateContainer = null;
		}

		#endregion // Constructors

		#region base class overrides

		[
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
		Browsable( false )
		]
		public ControlDataField OwnerField
		{
			get
			{
				return _ownerField;
			}
		}

		/// <summary>
		/// Gets the key from the owner field
		/// </summary>
		[
		Browsable( false ),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
		]		
		public string FieldKey
		{
			get 
			{
				if ( _ownerField != null )
					return _ownerField.Key;

				return null;
			}
		}

		#endregion // base class overrides

        [
		DefaultValue( "" )
		]
        public virtual string Text
        {
            get
            {
                // An unset value reads as an empty string, which matches the DefaultValue
                // attribute.
                return base.GetValue( TEXT, string.Empty );
            }
            set
            {
                base.SetValue( TEXT, value, string.Empty );
            }
        }

        [
        DefaultValue( "" )
        ]
        public virtual string Tooltip
        {
            get
            {
                return base.GetValue( TOOLTIP, string.Empty );
            }
            set
            {
                base.SetValue( TOOLTIP, value, string.Empty );
            }
        }

        internal bool IsHeaderCaption
        {
            get
            {
                // This is a reference comparison, so it is true only for the very caption object
                // the owner holds as its header.
                return ( this.OwnerField.HeaderCaption == this );
            }
        }

        /// <summary>
        /// The template container is shared rather than copied, so both captions then refer to the
        /// same control tree.
        /// </summary>
        public virtual void CopyPropertiesTo( FieldCaption caption )
        {
            caption.TemplateId = this.TemplateId;
            caption.Text = this.Text;
            caption.Tooltip = this.Tooltip;

            // A null container is not copied, which leaves any existing container on the target in
            // place.
            if ( _templateContainer != null )
            {
                caption._templateContainer = _templateContainer;
            }
        }

        [
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        public int Index
        {
            get
            {
                // Returns -1 for a caption that has no owner field, mirroring the "not found"
                // convention used by IndexOf.
                if ( this.OwnerField == null )
                    return -1;

                return this.OwnerField.Index;
            }
        }

        #region old

        /// <summary>
		/// used to read specific Xml attributes attached to this grid. This attributes is not used for encoding/decoding parts of the grid to a ProxyObject.
		/// </summary>
		protected internal Hashtable XmlAttributes
		{
			get 
			{
				// Created lazily with a capacity of 10 entries; callers that only test for it
				// should use HasXmlAttributes so nothing is allocated.
				if ( _xmlAttributes == null )
					_xmlAttributes = new Hashtable( 10 );

				return _xmlAttributes;
			}
		}

		/// <summary>
		/// Determines if the _xmlAttributes field has been initialized.
		/// </summary>
		protected bool HasXmlAttributes
		{
			get 
			{
				return ( _xmlAttributes != null );
			}
		}

		IXPathDataNavigable IXPathDataNavigableObject.Xml
		{
			get 
			{
				return null;
			}
		}


		protected virtual IXPathDataNavigableObject GetTextNode()
		{
			return null;
		}

		void IXPathDataNavigableObject.Reset()
		{
			// Do nothing.
		}

		public override string ToString()
		{
			// For example, a caption of field "Name" at index 2 reads "Caption 2 - Name".
			return "Caption " + this.Index.ToString() + " - " + this.FieldKey;
		}

        #endregion // old

        #region Template support

        /// <summary>
        /// Gets or sets the ID of the associated <see cref="GridFieldTemplate"/>
        /// that will be displayed in the control.   
        /// </summary>
        /// <remarks>
        /// <p class="body">
        /// The control uses the template ID to locate
        /// the instance of the <see cref="GridFieldTemplate"/> 
        /// in the <see cref="GridFieldTemplateCollection"/> 
        /// which will be displayed in the given cell.
        /// </p>
        /// </remarks>
        /// <seealso cref="ControlDataField.TemplateId"/> 
        /// <seealso cref="GridFieldTemplate"/> 
        /// <seealso cref="GridFieldTemplateCollection"/> 
        /// 
        [
        DefaultValue( "" )
        ]
        public string TemplateId
        {
            get
            {
                return base.GetValue( TEMPLATEID, string.Empty );
            }
            set
            {
                base.SetValue( TEMPLATEID, value, string.Empty );
            }
        }

        [
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        ITemplate ITemplatedGridObject.Template
        {
            get
            {
                return _template;
            }
            set
            {
                _template = value;
            }
        }

        [
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
        Browsable( false ),
        TemplateContainer( typeof( Infragistics.Web.UI.GridControls.TemplateContainer ) )
        ]
        public virtual TemplateContainer TemplateContainer
        {
            get
            {
                // Reading this property creates the container, and from then on HasTemplate is
                // true, even if no template is ever assigned.
                if ( _templateContainer == null )
                {
                    _templateContainer = new TemplateContainer( this );
                }

                return _templateContainer;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="FieldCaption"/>
        /// has a template associated with it.   
        /// </summary>
        [
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
        Browsable( false )
        ]
        public bool HasTemplate
        {
            get
            {
                // This checks whether the container exists, not whether a template is set, so it
                // must not go through the TemplateContainer getter.
                return ( _templateContainer != null );
            }
        }

        protected internal void ResetTemplateContainer()
        {
            if ( _templateContainer != null )
            {
                // Clears the child controls before dropping the container, so that a reused
                // container carries no stale controls.
                _templateContainer.Controls.Clear();
                _templateContainer = null;
            }
        }

        /// <summary>
        /// Searches the current naming container for the specified identifier.
        /// </summary>
        /// <param name="id">The identifier for the control that is to be resolved.</param>
        /// <returns></returns>
        public virtual Control FindControl( string id )
        {
            // Checks HasTemplate first, so that a lookup does not create an empty container as a
            // side effect.
            if ( this.HasTemplate )
            {
                return this.TemplateContainer.FindControl( id );
            }

            return null;
        }

        #endregion //Template support

        #region IXPathDataNavigableChild Members

        IXPathDataNavigableParent IXPathDataNavigableChild.Parent
        {
            get
            {
                // A caption that is not its owner's header caption is treated as a footer caption.
                if ( this == this.OwnerField.HeaderCaption )
                    return this.OwnerField.OwnerCollection.Grid.HeaderCaptions;

                return this.OwnerField.OwnerCollection.Grid.FooterCaptions;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        int IXPathDataNavigableChild.ChildIndex
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }
}
