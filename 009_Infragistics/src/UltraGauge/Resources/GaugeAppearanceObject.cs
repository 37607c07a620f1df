using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Web.UI;
using System.Globalization;
using System.Resources;

namespace Infragistics.UltraGauge.Resources
{
	#region GaugeAppearanceObject

	/// <summary>
	/// Represents an object on the gauge.
	/// </summary>
	[TypeConverter(typeof(GaugeAppearanceObject.GaugeAppearanceObjectTypeConverter))]
	public abstract class GaugeAppearanceObject
	{
		#region Member Variables

		// The gauge component differs for each gauge, so it is kept per instance.
		private IGaugeComponent		_GaugeComponent;

		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// Called from the derived constructor to create a new GaugeAppearanceObject instance.
		/// </summary>
		/// <param name="gaugeComponent"></param>
		protected GaugeAppearanceObject( IGaugeComponent gaugeComponent )
		{
			// The component may be null, for example when an annotation is built with its
			// parameterless constructor. It can be set later through SetComponent.
			_GaugeComponent = gaugeComponent;
		} 

		#endregion // Constructor

		#region Base Class Overrides

		/// <summary>
		/// GaugeAppearanceObject type converter.
		/// </summary>
		internal class GaugeAppearanceObjectTypeConverter : ExpandableObjectConverter
		{
			#region Base Class Overrides

			// Since these settings are not Browsable, we need to return an instance descriptor
			// from the type converter, so the serializer is aware how to construct the objects
			// and call the property setters on them.
			//
			public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
			{
				// Reporting support for InstanceDescriptor lets the designer serializer ask this
				// converter how to rebuild the object.
				if ( typeof( System.ComponentModel.Design.Serialization.InstanceDescriptor ) == destinationType )
					return true;

				return base.CanConvertTo( context, destinationType );
			}

			/// <summary>
			/// Adds an instance descriptor.
			/// </summary>
			/// <param name="value"></param>
			/// <returns></returns>
			protected virtual System.ComponentModel.Design.Serialization.InstanceDescriptor CreateInstanceDescriptor( object value )
			{
				// This looks up a public parameterless constructor and returns it with no
				// arguments. The descriptor is marked incomplete (false), so the serializer still
				// emits the property setters. A type without such a constructor yields a null
				// member.
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor( 
					( (MemberInfo)value.GetType( ).GetConstructor( new Type[0] ) ), new object[0], false );
			}

			public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, 
				object value, Type destinationType )
			{
				if ( typeof( System.ComponentModel.Design.Serialization.InstanceDescriptor ) == destinationType )
				{
					// Only the InstanceDescriptor target is handled here. Every other destination
					// type goes to the base converter.
					return CreateInstanceDescriptor( value );
				}

				return base.ConvertTo( context, culture, value, destinationType );
			}

			/// <summary>
			/// Gets the properties
			/// </summary>
			/// <param name="context"></param>
			/// <param name="value"></param>
			/// <param name="attributes"></param>
			/// <returns></returns>
			public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
			{
				// Sort the property descriptors in the order given by the object.
				//
				PropertyDescriptorCollection props = base.GetProperties( context, value, attributes );
				// Values that are not gauge appearance objects keep the base order. So do objects
				// whose SortedPropertyNames returns null, which is the default here.
				GaugeAppearanceObject ae = value as GaugeAppearanceObject;
				if ( null != ae )
					props = props.Sort( ae.SortedPropertyNames );

				return props;
			}

			/// <summary>
			/// The ToString will return the current instance name.
			/// </summary>
			/// <returns>The current type name.</returns>
			public override string ToString()
			{
				// This override belongs to the converter, so it returns the converter's type name,
				// not the converted object's.
				return this.GetType().Name;
			}

			#endregion // Base Class Overrides
		}

		#endregion // Base Class Overrides

		#region Internal Members

		/// <summary>
		/// The base object never has anything to persist. Subclasses extend this check with OR, so
		/// any one setting that differs from its default makes the object serialize.
		/// </summary>
		internal virtual bool ShouldSerialize()
		{
			return false;
		}

		#endregion // Internal Members

		#region Methods

		#region Public Methods

		/// <summary>
		/// Called to set the parent gauge component object.
		/// </summary>
		/// <param name="gaugeComponent"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void SetComponent( IGaugeComponent gaugeComponent )
		{
			// Unlike the property setters, this does not call Invalidate.
			_GaugeComponent = gaugeComponent;
		}
		#endregion // Public Methods

		#region Protected Methods

		/// <summary>
		/// Invalidates the content of the gauge control.
		/// </summary>
		protected virtual void Invalidate()
		{
			// Without a gauge component there is nothing to invalidate.
			if ( null == GaugeComponent )
				return;

			// Invalidation is forwarded to the owning component, so the setters that call this
			// have no visible effect until an owner is attached.
			GaugeComponent.Invalidate();
		}

		/// <summary>
		/// Property names sorted in the order they should appear in the property grid.
		/// </summary>
		protected virtual string[] SortedPropertyNames
		{
			// Null means the property grid keeps the base converter's order.
			get { return null; }
		}

		#endregion // Protected Methods

		#endregion // Methods

		#region Properties

		/// <summary>
		/// Returns the parent gauge component object.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual IGaugeComponent GaugeComponent
		{
			get
			{
				// This returns null until a component is supplied by the constructor or by
				// SetComponent.
				return _GaugeComponent;
			}
		}

		#endregion // Properties
	}
	#endregion // GaugeAppearanceObject

	#region GaugeCollectionObject

	/// <summary>
	/// Base class for appearance objects that can be added to the Annotations or Elements collections.
	/// </summary>
	public abstract class GaugeCollectionObject : GaugeAppearanceObject, ICloneable
	{
		#region Member Variables

		/// <summary>
		/// A null Key is the default and is left out of serialization. An empty string is not null,
		/// so it is still serialized.
		/// </summary>
		private string _Key;


		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// Called from the derived constructor to create a new GaugeCollectionObject instance.
		/// </summary>
		/// <param name="gaugeComponent"></param>
		protected GaugeCollectionObject( IGaugeComponent gaugeComponent )
            : base( gaugeComponent )
		{
		} 
		#endregion // Constructor
        
		#region Public Properties

		/// <summary>
		/// Gets or Sets a key that can be used to identitfy the object later. If not provided, defaults to null.
		/// </summary>
		[LocalizedDescription("SR_GaugeCollectionObject_Key")]
		[DefaultValue(null)]
		public virtual string Key
		{
			get
			{
				return _Key;
			}
			set
			{
				_Key = value;
			}
		}

		#endregion Public Properties

		#region Base Class Overrides

		object ICloneable.Clone( )
		{
			// The interface call goes to OnClone, so each subclass returns its own copy.
			return OnClone();
		}

		internal override bool ShouldSerialize()
		{
			// A key that is set, even an empty one, is enough to require serialization.
			return null != _Key;
		}

		#endregion //Base Class Overrides

        #region OnClone

        /// <summary>
		/// Derived classes override this method to Clone themselves.
		/// </summary>
        protected internal abstract GaugeCollectionObject OnClone();

        #endregion //OnClone
	}
	#endregion // GaugeCollectionObject

	#region Annotations

	/// <summary>
	/// Base class for annotation objects. Annotation objects are non-data dependent objects added to the gauge and are visible all the time.
	/// </summary>
	public abstract class GaugeAnnotation : GaugeCollectionObject
	{
		#region Member Variables 

		/// <summary>
		/// Visible defaults to true, so only false needs persisting. The ShouldSerialize override
		/// below checks for exactly that.
		/// </summary>
		private bool _Visible = true;

		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// Called from the derived constructor to create a new GaugeAnnotation instance.
		/// </summary>
		/// <param name="gaugeComponent"></param>
		protected GaugeAnnotation( IGaugeComponent gaugeComponent )
            : base( gaugeComponent )
		{
		} 
		#endregion // Constructor

		#region Public Methods 

		/// <summary>
		/// Called to generate drawing primitives.
		/// </summary>
		/// <param name="scene">The rendering engine primitive collection that is used to plot primitives inthe scene.</param>
		/// <param name="sourceRect">The bounds of a rectangle defined in normalized gauge coordinates that specify where in the gauge the annotation is located.</param>
		public abstract void Render( PrimitiveCollection scene, Rectangle sourceRect );

		#endregion // Public Methods 

		#region Public Properties

		/// <summary>
		/// Gets or Sets whether the object is visible. defaults to true.
		/// </summary>
		[LocalizedDescription("SR_GaugeAnnotation_Visible")]
		[DefaultValue(true)]
		public virtual bool Visible
		{
			get
			{
				return _Visible;
			}
			set
			{
				_Visible = value;
				// Only the owning component is invalidated. Without an owner, the change takes
				// effect on the next render.
				Invalidate();
			}
		}
		#endregion Public Properties

		#region Base Class Overrides

		internal override bool ShouldSerialize()
		{
			// Visible is persisted only when it is false, matching its default of true.
			return base.ShouldSerialize() || !_Visible;
		}

		#endregion //Base Class Overrides
	}	

	/// <summary>
	/// Base class for bounded annotations like boxes, ellipses, images, etc...
	/// </summary>
	public abstract class BoundedAnnotation : GaugeAnnotation
	{
		#region Member Variables 

		private Measure					_BoundsMeasure;
		/// <summary>
		/// The collection is created up front and only read through a getter, so BrushElements is
		/// never null here.
		/// </summary>
		private BrushElementCollection	_BrushElements		= new BrushElementCollection();
		private StrokeElement			_StrokeElement;
		/// <summary>
		/// Bounds defaults to all zeros. GetBounds then sizes the annotation to fit its label text.
		/// </summary>
		private Rectangle				_Bounds				= Rectangle.Empty;


		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// Called from the derived constructor to create a new BoundedAnnotation instance.
		/// </summary>
		/// <param name="gaugeComponent"></param>
		protected BoundedAnnotation( IGaugeComponent gaugeComponent )
            : base( gaugeComponent )
		{
			// The stroke gets the same possibly-null component as this annotation. A later
			// SetComponent passes the new one on.
			_StrokeElement = new StrokeElement( gaugeComponent );
		} 


		#endregion // Constructor
        
		#region Public Properties

		/// <summary>
		/// Gets or Sets the object bounds. Default to a rectangle of 0,0,0,0
		/// </summary>
		[DefaultValue( typeof( Rectangle ), "0, 0, 0, 0" )]
		[LocalizedDescription( "SR_BoundedAnnotation_Bounds" )]
		public virtual Rectangle Bounds
		{
			get
			{
				return _Bounds;
			}
			set
			{
				// The rectangle is kept as given. Percent or pixel meaning comes from
				// BoundsMeasure when the annotation is rendered.
				_Bounds = value;
				Invalidate();
			}
		}
        
		/// <summary>
		/// Gets or sets the unit in which the Bounds are measured. Defaults to Pixels.
		/// </summary>
		[DefaultValue( Measure.Pixels )]
		[LocalizedDescription( "SR_BoundedAnnotation_Measure" )]
		public virtual Measure BoundsMeasure
		{
			get
			{
				return _BoundsMeasure;
			}
			set
			{
				_BoundsMeasure = value;
				Invalidate();
			}
		}

		#endregion Public Properties

		#region Methods

		#region Protected Methods

		/// <summary>
		/// Called to calculate the bounds of represented object.
		/// </summary>
		/// <param name="text">The string that is to be displayed inside the object.</param>
		/// <param name="font">The object's font.</param>
		/// <param name="sourceRect">The Normalized bounds of the gauge.</param>
		/// <returns>Object's bounds.</returns>
		protected virtual Rectangle GetBounds( string text, Font font, Rectangle sourceRect )
		{
			// bounds of the annotation
			Rectangle bounds;

			// In Percent mode, Bounds holds percentages of sourceRect. For example, with
			// sourceRect (0,0,200,100) and Bounds (10,20,50,50), the result is (20,20,100,50).
			// Each part is truncated by the int cast.
			if ( this.BoundsMeasure == Measure.Percent )
				bounds = new Rectangle( (int)( sourceRect.Left + sourceRect.Width * ( Bounds.Left / 100.0d ) ),
					(int)( sourceRect.Top + sourceRect.Height * ( Bounds.Top / 100.0d ) ),
					(int)( sourceRect.Width * ( Bounds.Width / 100.0d ) ),
					(int)( sourceRect.Height * ( Bounds.Height / 100.0d ) ) );
			else
				bounds = Bounds;

			// inflate to account for rotation.
			SizeF labelBounds = Geometry.Inflate( Platform.GetStringSizePixels( text, font ), 1.1f );

			// A zero height, whether given directly or produced by truncating a percentage, falls
			// back to the inflated label height, rounded up.
			if ( bounds.Height == 0 )
				bounds.Height = (int)Math.Ceiling( labelBounds.Height );

			// A zero width likewise falls back to the inflated label width, so an annotation with
			// empty Bounds wraps its text.
			if ( bounds.Width == 0 )
				bounds.Width = (int)Math.Ceiling( labelBounds.Width );

			return bounds;
		} 

		#endregion // Protected Methods 

		#endregion // Methods

		#region Properties 
        
		/// <summary>
		/// Gets or sets the brush element to use for rendering the annotation.
		/// </summary>
		[LocalizedDescription( "SR_BoundedAnnotation_BrushElement" )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public virtual BrushElement BrushElement
		{
			get
			{
				// The single-brush view is the first item of the collection. It is null when the
				// collection is empty.
				if ( null != this.BrushElements && this.BrushElements.Count > 0 )
					return this.BrushElements[0];

				return null;
			}
			set
			{
				// Setting this replaces every brush in the collection with one item. Setting null
				// clears the collection and then adds null as its only item.
				this.BrushElements.Clear( );
				this.BrushElements.Add( value );

				// A new brush takes this annotation's current component so that it invalidates the
				// same gauge.
				if ( null != value )
					value.SetComponent( this.GaugeComponent );

				this.Invalidate( );
			}
		}

		/// <summary>
		/// Collection of BrushElement objects which are lightweight objects that 
		/// describe a brush.
		/// </summary>
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public BrushElementCollection BrushElements
		{
			get
			{
				return _BrushElements;
			}
		}

		/// <summary>
		/// Indicates whether or not the BrushElements property should be serialized.
		/// </summary>
		/// <returns>
		/// True if BrushElements should be serialized, False otherwise.  
		/// </returns>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public bool ShouldSerializeBrushElements( )
		{
			// The null check cannot fail for the field as shown. It is kept alongside the
			// collection's own serialization check.
			return null != _BrushElements && _BrushElements.ShouldSerialize( );
		}

		/// <summary>
		/// Gets or sets the StrokeElement object that describes the appearance of lines.
		/// </summary>
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[LocalizedDescription( "SR_BoundedAnnotation_StrokeElement" )]
		public virtual StrokeElement StrokeElement
		{
			get
			{
				return _StrokeElement;
			}
			set
			{
				// The stroke is stored as given. The new element is not given this annotation's
				// component here, unlike the BrushElement setter.
				_StrokeElement = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates whether or not the StrokeElement property should be serialized.
		/// </summary>
		/// <returns>
		/// True if StrokeElement should be serialized, False otherwise.  
		/// </returns>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public bool ShouldSerializeStrokeElement()
		{
			// A null stroke is not persisted.
			return _StrokeElement != null && _StrokeElement.ShouldSerialize();
		}
        
		#endregion // Properties
        
		#region Base Class Overrides

		internal override bool ShouldSerialize()
		{
			// Any one change from its default makes the annotation persist: a key, Visible set to
			// false, brushes, stroke, non-empty bounds, or a non-pixel measure.
			return base.ShouldSerialize() || ShouldSerializeBrushElements() || ShouldSerializeStrokeElement()
				|| !_Bounds.IsEmpty || _BoundsMeasure != Measure.Pixels;
		}

		/// <summary>
		/// Overridden. Called to set the parent gauge component object.
		/// </summary>
		/// <param name="gaugeComponent">New containing gauge component object.</param>
		protected internal override void SetComponent( IGaugeComponent gaugeComponent )
		{
			// The base sets the field first, so this annotation's brush and stroke are then
			// updated with the same component.
			base.SetComponent( gaugeComponent );

			// Only the first brush, through BrushElement, is updated. Any other items in
			// BrushElements keep their old component.
			BrushElement brushElement = this.BrushElement;
			if ( null != brushElement )
				brushElement.SetComponent( gaugeComponent );

			StrokeElement strokeElement = this.StrokeElement;
			if ( null != strokeElement )
				strokeElement.SetComponent( gaugeComponent );
		}

		#endregion //Base Class Overrides
	}

	/// <summary>
	/// Represents a box annotation.
	/// </summary>
	public class BoxAnnotation : BoundedAnnotation
	{
		#region Member Variables 

		/// <summary>
		/// The corner extent is stored without range checks, and zero is the default.
		/// </summary>
		private double							_CornerExtent;
		private LabelAppearance					_Label;


		#endregion // Member Variables 

		#region Constructor

		/// <summary>
		/// Constructs a box annotation.
		/// </summary>
		public BoxAnnotation( ) : this( null )
		{
		}

		/// <summary>
		/// Called from the derived constructor to create a new BoxAnnotation instance.
		/// </summary>
		/// <param name="gaugeComponent"></param>
		protected internal BoxAnnotation( IGaugeComponent gaugeComponent )
            : base( gaugeComponent )
		{
			// The label shares this annotation's component, possibly null. SetComponent passes a
			// later one on.
			_Label = new LabelAppearance( gaugeComponent );
		}
		#endregion // Constructor

		#region Public Methods 

		/// <summary>
		/// Called to generate drawing primitives.
		/// </summary>
		/// <param name="scene">The rendering engine primitive collection that is used to plot primitives inthe scene.</param>
		/// <param name="sourceRect">The bounds of a rectangle defined in normalized gauge coordinates that specify where in the gauge the annotation is located.</param>
		public override void Render( PrimitiveCollection scene, Rectangle sourceRect )
		{
			// Keywords in the label format string are replaced before sizing, so GetBounds
			// measures the text that is actually drawn.
			string str = LabelFormatter.ReplaceKeywords( GaugeComponent, null, Label.FormatString );

			// bounds of the annotation
			Rectangle bounds = GetBounds( str, Label.Font, sourceRect );

			// add box
			Box box = new Box( );
			// Element links the primitive back to this annotation, which lets renderer hits be
			// traced to it.
			box.Element = this;
			box.BrushElement = this.BrushElement;
			box.StrokeElement = this.StrokeElement;
			box.Bounds = bounds;
			box.CornerExtent = this.CornerExtent;
			// The box is added before the text, so the label is drawn on top of its background.
			scene.Add( box );

			// add text
			Text text = new Text( );
			// The text shares the box bounds, so the label is laid out within the same rectangle.
			text.Bounds = bounds;
			text.BrushElement = this.Label.BrushElement;
			text.TextString = str;
			text.Font = Label.Font;
			text.Element = this;
			text.RotationAngle = Label.RotationAngle;
			scene.Add( text );
		} 

		#endregion // Public Methods 

		#region Public Properties 

		/// <summary>
		/// Gets or Sets the corner extents as a percentage of the box height.
		/// </summary>
		[LocalizedDescription( "SR_BoxAnnotation_CornerExtent" )]
		[DefaultValue( 0d )]
		public virtual double CornerExtent
		{
			get
			{
				return _CornerExtent;
			}
			set
			{
				_CornerExtent = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the label appearance.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("SR_BoxAnnotation_Label")]
		public virtual LabelAppearance Label
		{
			get
			{
				return _Label;
			}
		}

		/// <summary>
		/// Indicates whether or not the Label property should be serialized.
		/// </summary>
		/// <returns>
		/// True if Label should be serialized, False otherwise.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeLabel()
		{
			return _Label != null && _Label.ShouldSerialize();
		}
		#endregion // Public Properties 

		#region Base Class Overrides

		/// <summary>
		/// Clones the BoxAnnotation.
		/// </summary>
		public virtual BoxAnnotation Clone( )
		{
			// The copy starts with no component. SetComponent below attaches this annotation's
			// component to the copy and to its cloned brush and stroke.
			BoxAnnotation cloned = new BoxAnnotation( null );

			cloned.Bounds = Bounds;
			cloned.BoundsMeasure = BoundsMeasure;
			// The brush is copied with OnClone so the copy does not share it. Only the first brush
			// is copied.
			if ( null != this.BrushElement )
				cloned.BrushElement = this.BrushElement.OnClone( ) as BrushElement;

			if ( null != StrokeElement )
				cloned.StrokeElement = StrokeElement.Clone( );

			// This runs before the Visible and CornerExtent setters, so their Invalidate calls
			// reach the same component as the original.
			cloned.SetComponent( GaugeComponent );

			// Visible and Key are copied after SetComponent, so the setters below invalidate the
			// attached gauge.
			cloned.Visible = Visible;
			cloned.Key = Key;

			// This assigns the field directly, replacing the label made in the constructor. The
			// cloned label is not passed through SetComponent here.
			cloned._Label = this.Label.Clone( );
			cloned.CornerExtent = this.CornerExtent;

			return cloned;
		}

		/// <summary>
		/// Overridden. Called by Clone ICloneable interface member.
		/// </summary>
		/// <returns></returns>
		protected internal override GaugeCollectionObject OnClone( )
		{
			return this.Clone( );
		}

		/// <summary>
		/// The ToString will return the current instance name.
		/// </summary>
		/// <returns>The current type name.</returns>
		public override string ToString()
		{
			string ret = "Box Annotation";
			// A null or empty key leaves the plain type label.
			if ( null != Key && Key.Length > 0 )
				ret = ret + ": " + Key;
			return ret;
		}

		/// <summary>
		/// Overridden. Called to set the parent gauge component object.
		/// </summary>
		/// <param name="gaugeComponent"></param>
		protected internal override void SetComponent( IGaugeComponent gaugeComponent )
		{
			base.SetComponent( gaugeComponent );

			// The label is not covered by the base override, so it has to be updated here.
			this.Label.SetComponent( gaugeComponent );
		}

		internal override bool ShouldSerialize()
		{
			// A non-zero corner extent, or a label that differs from its defaults, is enough to
			// persist the box.
			return base.ShouldSerialize() || ShouldSerializeLabel() || _CornerExtent != 0;
		}

		#endregion //Base Class Overrides
	}
    
	/// <summary>
	/// Represents an ellipse annotation.
	/// </summary>
	public class EllipseAnnotation : BoundedAnnotation
	{
		#region Member Variables 

		private LabelAppearance					_Label;


		#endregion // Member Variables 

		#region Constructor

		/// <summary>
		/// Constructs an ellipse annotation.
		/// </summary>
		public EllipseAnnotation( ) : this( null )
		{
		}

		/// <summary>
		/// Called from the derived constructor to create a new EllipseAnnotation instance.
		/// </summary>
		/// <param name="gaugeComponent"></param>
		protected internal EllipseAnnotation( IGaugeComponent gaugeComponent )
            : base( gaugeComponent )
		{
			// The label shares this annotation's component, possibly null.
			_Label = new LabelAppearance( gaugeComponent );
		}
		#endregion // Constructor

		#region Public Methods 

		/// <summary>
		/// Called to generate drawing primitives.
		/// </summary>
		/// <param name="scene">The rendering engine primitive collection that is used to plot primitives inthe scene.</param>
		/// <param name="sourceRect">The bounds of a rectangle defined in normalized gauge coordinates that specify where in the gauge the annotation is located.</param>
		public override void Render( PrimitiveCollection scene, Rectangle sourceRect )
		{
			// Keywords are replaced before measuring, as in the box annotation.
			string str = LabelFormatter.ReplaceKeywords( GaugeComponent, null, Label.FormatString );

			// bounds of the annotation
			Rectangle bounds = GetBounds( str, Label.Font, sourceRect );

			// add ellipse
			Ellipse ellipse = new Ellipse( );
			ellipse.Element = this;
			ellipse.BrushElement = this.BrushElement;
			ellipse.StrokeElement = this.StrokeElement;
			ellipse.Bounds = bounds;
			// The ellipse is added before the text, so the label is drawn on top of the shape.
			scene.Add( ellipse );

			// add text
			Text text = new Text( );
			text.Bounds = bounds;
			text.BrushElement = this.Label.BrushElement;
			text.TextString = str;
			text.Font = Label.Font;
			text.Element = this;
			text.RotationAngle = Label.RotationAngle;
			scene.Add( text );
		} 

		#endregion // Public Methods 

		#region Public Properties 

		/// <summary>
		/// Gets or sets the label appearance.
		/// </summary>
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[LocalizedDescription( "SR_EllipseAnnotation_Label" )]
		public virtual LabelAppearance Label
		{
			get
			{
				return _Label;
			}
		}
        
		/// <summary>
		/// Indicates whether or not the Label property should be serialized.
		/// </summary>
		/// <returns>
		/// True if Label should be serialized, False otherwise.  
		/// </returns>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public bool ShouldSerializeLabel()
		{
			return _Label != null && _Label.ShouldSerialize();
		}
		#endregion // Public Properties 

		#region Base Class Overrides

		/// <summary>
		/// Clones the EllipseAnnotation.
		/// </summary>
		public virtual EllipseAnnotation Clone( )
		{
			// The copy starts with no component. SetComponent attaches this annotation's component
			// before Visible and Key are set.
			EllipseAnnotation cloned = new EllipseAnnotation( null );

			cloned.Bounds = Bounds;
			cloned.BoundsMeasure = BoundsMeasure;
			if ( null != this.BrushElement )
				cloned.BrushElement = this.BrushElement.OnClone( ) as BrushElement;

			if ( null != StrokeElement )
				cloned.StrokeElement = StrokeElement.Clone( );

			cloned.SetComponent( GaugeComponent );

			cloned.Visible = Visible;
			cloned.Key = Key;

			// This replaces the constructor-made label directly without passing it through
			// SetComponent. The ellipse has no corner extent to copy.
			cloned._Label = this.Label.Clone( );

			return cloned;
		}

		/// <summary>
		/// Overridden. Called by Clone ICloneable interface member.
		/// </summary>
		/// <returns></returns>
		protected internal override GaugeCollectionObject OnClone( )
		{
			return this.Clone( );
		}

		/// <summary>
		/// The ToString will return the current instance name.
		/// </summary>
		/// <returns>The current type name.</returns>
		public override string ToString()
		{
			string ret = "Ellipse Annotation";
			// A null or empty key leaves the plain type label.
			if ( null != Key && Key.Length > 0 )
				ret = ret + ": " + Key;
			return ret;
		}

		/// <summary>
		/// Overridden. Called to set the parent gauge component object.
		/// </summary>
		/// <param name="gaugeComponent"></param>
		protected internal override void SetComponent( IGaugeComponent gaugeComponent )
		{
			base.SetComponent( gaugeComponent );

			// The base override handles the brush and stroke. The label is updated here.
			this.Label.SetComponent( gaugeComponent );
		}

		internal override bool ShouldSerialize()
		{
			// Unlike the box, the ellipse has no corner extent, so only the base settings and the
			// label decide persistence.
			return base.ShouldSerialize() || ShouldSerializeLabel();
		}

		#endregion //Base Class Overrides
	}	

	#endregion // Annotations
}
