using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views;
using QUAVANIA.Views.Internal.Expressions;

using EvaluationContext = QUAVANIA.Views.Gantt.Data.ActivityEvaluationContext;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// This class represents a display style for the calendar view bars
	/// </summary>
	[TypeConverter(typeof(CalendarViewBarStyleConverter))]
	public class CalendarViewBarStyle
	{
		#region Public Events
		/// <summary>
		/// Occurs whenever <see cref="BarRounding"/> changes
		/// </summary>
		public event EventHandler	BarRoundingChanged;
		/// <summary>
		/// Occurs whenever the style changes
		/// </summary>
		public event EventHandler	StyleChanged;
		/// <summary>
		/// Occurs whenever <see cref="StyleFor"/> changes
		/// </summary>
		public event EventHandler	StyleForChanged;
		#endregion
		
		#region Public Constructor
		/// <summary>
		/// initializes a blank instance of the <see cref="CalendarViewBarStyle"/> class
		/// </summary>
		public CalendarViewBarStyle()
		{
			// Setting through the property rather than the field parses the default text
			// expression, so GetText works on a fresh instance without any further setup.
			DisplayedText	= "Name";
			_barRounding	= true;
		}
		#endregion
		
		#region public virtual bool Accept(IActivity activity)
		/// <summary>
		/// Checks to see if this style applies, taking into account any <see cref="StyleFor"/> settings
		/// </summary>
		/// <param name="activity"></param>
		/// <returns></returns>
		public virtual bool Accept(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			// An empty or null filter matches every activity, and no expression is evaluated for
			// it.
			if((_styleFor == null) || (_styleFor.Length == 0))
				return (true);
			
			try
			{
				// The evaluation context is created once and reused for every activity, so this
				// method and GetText share state and are not meant to run at the same time on one
				// instance.
				if(_context == null)
					_context = new EvaluationContext(activity);
				else
					_context.Object = activity;
				
				// The filter expression was parsed when StyleFor was set, so here it is only
				// evaluated against the current activity.
				return (_expression.EvalBoolean(_context));
			}
			catch(FormatException)
			{
				// A filter that fails on format, argument or cast errors counts as not matching
				// instead of breaking the redraw; any other exception is passed on.
				return (false);
			}
			catch(ArgumentException)
			{
				return (false);
			}
			catch(InvalidCastException)
			{
				return (false);
			}
			catch
			{
				throw;
			}
			finally
			{
				// Clearing the object stops the shared context from holding the last activity
				// between calls.
				_context.Object		= null;
			}
		}
		#endregion
		#region public string GetText(QUAVANIA.Views.Gantt.Data.IActivity activity)
		/// <summary>
		/// Obtain the text to display for a given activity,
		/// as a result of evaluating the text expression supplied
		/// in <see cref="DisplayedText"/>
		/// </summary>
		/// <param name="activity"></param>
		/// <returns></returns>
		public string GetText(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			// A null DisplayedText gives null, while an empty string still reaches the evaluation
			// step.
			if(_text == null)
				return (null);
			
			if(_context == null)
				_context = new EvaluationContext(activity);
			else
				_context.Object = activity;
			
			// The format provider is put on the context only for this call and is cleared again in
			// the finally block.
			_context.FormatInfo	= _formatInfo;
			
			try
			{
				return (_dexpression.EvalString(_context));
			}
			catch(FormatException)
			{
				// Evaluation errors show up as this fixed text on the bar, so one bad expression
				// does not stop the whole view from drawing.
				return ("Bad Format");
			}
			catch(ArgumentException)
			{
				return ("Bad Format");
			}
			catch(InvalidCastException)
			{
				return ("Bad Format");
			}
			catch
			{
				throw;
			}
			finally
			{
				_context.Object		= null;
				_context.FormatInfo	= null;
			}
		}
		#endregion

		#region protected virtual void OnBarRoundingChanged(EventArgs e)
		/// <summary>
		/// Causes the <see cref="BarRoundingChanged"/> event to be raised
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected virtual void OnBarRoundingChanged(EventArgs e)
		{
			if(BarRoundingChanged != null)
				BarRoundingChanged(this, e);
		}
		#endregion
		#region protected virtual void OnStyleChanged(EventArgs e)
		/// <summary>
		/// Causes the <see cref="StyleChanged"/> event to be raised
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected virtual void OnStyleChanged(EventArgs e)
		{
			if(StyleChanged != null)
				StyleChanged(this, e);
		}
		#endregion
		#region protected virtual void OnStyleForChanged(EventArgs e)
		/// <summary>
		/// Causes the <see cref="StyleForChanged"/> event to be raised
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected virtual void OnStyleForChanged(EventArgs e)
		{
			if(StyleForChanged != null)
				StyleForChanged(this, e);
		}
		#endregion
		
		#region private void ResetSecondColor()
		private void ResetSecondColor()
		{
			// Empty means "not set", so SecondColor falls back to Color and HatchBackColor falls
			// back to Transparent.
			SecondColor	= System.Drawing.Color.Empty;
		}
		#endregion
		#region private bool ShouldSerializeSecondColor()
		private bool ShouldSerializeSecondColor()
		{
			// The designer writes SecondColor out only when it was set explicitly, not when the
			// getter is just returning Color.
			return (_secondColor != Color.Empty);
		}
		#endregion
		
		#region public override string ToString()
		/// <summary>
		/// Returns an appropriate string representation for this instance
		/// </summary>
		/// <returns>A <see cref="String"/></returns>
		public override string ToString()
		{
			// StyleFor never returns null, so its Length is always safe to read here.
			if(StyleFor.Length != 0)
				return (StyleFor);
			
			return "All";
		}
		#endregion

		#region Public - Properties
		#region public bool BarRounding { get; set; }
		/// <summary>
		/// Should the bar rounding be applied.
		/// If so, the activity start and end times are rounded to the beginning and end of the day.
		/// </summary>
		[DefaultValue(true)]
		[Localizable(true)]
		[Category("Appearance")]
		[Description("Indicates whether the start and end time of the bars are rounded to the beginning and end of a day.")]
		public bool BarRounding
		{
			get {return (_barRounding);}
			set
			{
				if(BarRounding != value)
				{
					_barRounding	= value;
					// Rounding has its own event because it moves bar ends to day boundaries,
					// which changes layout and not only appearance.
					OnBarRoundingChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region public Color BorderColor { get; set; }
		/// <summary>
		/// Gets or sets the color of the bar borders
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[Localizable(true)]
		[Category("Appearance")]
		public Color BorderColor
		{
			get {return (_borderColor);}
			set
			{
				if((_borderColor != value))
				{
					_borderColor				= value;
					
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region public Color Color { get; set; }
		/// <summary>
		/// Gets or sets the color of the activity bars
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "LightSkyBlue")]
		[RefreshProperties(RefreshProperties.All)]
		[Localizable(true)]
		public Color Color
		{
			get {return (_color);}
			set
			{
				if(value != _color)
				{
					_color = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region public string DisplayedText { get; set; }
		/// <summary>
		/// Obtains or sets the expression which controls what is displayed as the
		/// text of the activity when it is drawn.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("Name")]
		[Browsable(true)]
		[Category("Appearance")]
		public string DisplayedText
		{
			get {return (_text);}
			set
			{
				if(value != _text)
				{
					_text				= value;
					// A null value is parsed as an empty expression, while _text keeps the null so
					// GetText returns null.
					_dexpression.Value	= (value != null) ? value: string.Empty;
					_dexpression.Parse();
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region public CalendarBarFillStyle FillStyle { get; set; }
		/// <summary>
		/// Gets or sets the fill style of the activities
		/// </summary>
		[Localizable(true)]
		[DefaultValue(CalendarBarFillStyle.Solid)]
		[Category("Appearance")]
		public CalendarBarFillStyle FillStyle
		{
			get {return (_fillStyle);}
			set
			{
				if(value != _fillStyle)
				{
					_fillStyle = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region public Color ForeColor { get; set; }
		/// <summary>
		/// Gets or sets the forecolor of the text (in <see cref="DisplayedText"/>.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(typeof(Color), "Black")]
		[Category("Appearance")]		
		public Color ForeColor
		{
			get {return (_foreColor);}
			set
			{
				if(_foreColor != value)
				{
					_foreColor = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion

		#region public System.IFormatProvider FormatInfo { get; set; }
		/// <summary>
		/// When <see cref="DisplayedText"/> contains additional or custom tokens
		/// (those starting with/ '@'), this value represents the additional culture
		/// specific formatting needed to format times and/or dates or more, as an
		/// <see cref="IFormatProvider"/> object which supplies it.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		public IFormatProvider FormatInfo
		{
			get {return (_formatInfo);}
			set
			{
				// Once a provider is set, assigning an equal one raises nothing. While the field
				// is null, every assignment raises StyleChanged, including assigning null again.
				if((_formatInfo == null) || (!_formatInfo.Equals(value)))
				{
					_formatInfo = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region public Color HatchBackColor { get; }
		/// <summary>
		/// Reads, the background color of the hash (uses the second color)
		/// </summary>
		[Browsable(false)]
		public Color HatchBackColor
		{
			get
			{
				// The hatch background uses the stored field, not the SecondColor getter, so an
				// unset second colour gives a transparent background instead of the bar colour.
				if(_secondColor != System.Drawing.Color.Empty)
					return (_secondColor);
				
				return (System.Drawing.Color.Transparent);
			}
		}
		#endregion
		#region public System.Drawing.Drawing2D.HatchStyle HatchStyle { get; set; }
		/// <summary>
		/// Gets or sets the hatch style of the activity bars
		/// </summary>
		[DefaultValue(System.Drawing.Drawing2D.HatchStyle.Percent50)]
		[Localizable(true)]
		[Category("Appearance")]
		public System.Drawing.Drawing2D.HatchStyle HatchStyle
		{
			get {return (_hatchstyle);}
			set
			{
				if(value != _hatchstyle)
				{
					_hatchstyle = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region public Color SecondColor { get; set; }
		/// <summary>
		/// Gets or sets the background color of the activity bars
		/// </summary>
		[Localizable(true)]
		[Category("Appearance")]
		public Color SecondColor
		{
			get
			{
				if(_secondColor != System.Drawing.Color.Empty)
					return (_secondColor);

				// With no explicit second colour the getter returns Color, so reading it never
				// gives Empty.
				return Color;
			}
			set
			{
				if(value != _secondColor)
				{
					_secondColor = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region public string StyleFor { get; set; }
		/// <summary>
		/// Obtains or sets the expression which controls what activities this
		/// style applies to.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[Category("Style For")]
		public string StyleFor
		{
			// Null is reported as empty so that callers and ToString can use Length without a
			// check.
			get {return (_styleFor != null ? _styleFor: string.Empty);}
			set
			{
				if(_styleFor != value)
				{
					_styleFor				= value;
					_expression.Value		= (value != null) ? value: "";
					_expression.Parse();
					// StyleFor raises its own event instead of StyleChanged, because changing the
					// filter can change which activities use this style.
					OnStyleForChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#endregion

		#region Private - Data Members
		private bool									_barRounding;
		private EvaluationContext						_context;
		private Color									_borderColor	= Color.Black;
		private Color									_color			= Color.LightSkyBlue;
		private Expression								_dexpression	= new Expression();
		private Expression								_expression		= new Expression();
		private CalendarBarFillStyle					_fillStyle		= CalendarBarFillStyle.Solid;
		private Color									_foreColor		= Color.Black;
		private IFormatProvider							_formatInfo;
		private System.Drawing.Drawing2D.HatchStyle		_hatchstyle		= System.Drawing.Drawing2D.HatchStyle.Percent50;
		private Color									_secondColor	= Color.Empty;
		private string									_styleFor;
		private string									_text;
		#endregion
	}
}
