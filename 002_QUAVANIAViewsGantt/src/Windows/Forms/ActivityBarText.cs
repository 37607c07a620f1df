/*
 * Holds the text settings of an activity bar style (an expression string, horizontal and vertical
 * alignment, and two colors) and evaluates the expression against an activity or reservation to
 * produce the text shown on the bar. Every setter that changes a value calls OnStyleChanged on the
 * owning style, and colors left empty fall back to that style's colors. GetText keeps one
 * evaluation context per instance, binds the object and format provider to it for each call, and
 * clears them afterward. Clone gives the copy its own parsed expression and no context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Internal.Expressions;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	public class ActivityBarText : ICloneable
	{
		private ActivityBarStyle  _style;
		private StringAlignment   _textAlignment;
		private StringAlignment   _textPosition;
		private string            _value;
		/// <summary>
		/// Always the parsed form of Value; it is replaced by a newly parsed expression whenever
		/// Value changes.
		/// </summary>
		private Expression        _expression = new Expression();
		/// <summary>
		/// Cached between calls and rebuilt only when the object kind switches between activity and
		/// reservation.
		/// </summary>
		private GanttEvaluationContext _context;
		private IFormatProvider	  _formatInfo;
		private Color             _selectedTextColor = Color.Empty;
		private Color             _textColor         = Color.Empty;

		internal ActivityBarText(ActivityBarStyle style)
		{
			_style = style;
			_value = null;
			_formatInfo = null;
		}

		public object Clone()
		{
			ActivityBarText t = (ActivityBarText) this.MemberwiseClone();

			// MemberwiseClone copies references, so without these two lines the copy would share
			// the original's context and expression.
			t._context = null;
			t._expression = new Expression();

			if (t.Value != null)
			{
				t._expression.Value = t.Value;
			}

			t._expression.Parse();

			return t;
		}

		public string GetText(Object obj)
		{
			// With no expression set, the result is null and the object's type is not checked.
			if (_value == null)
			{
				return null;
			}

			string s;

			if (obj is IActivity)
			{
				IActivity activity = (IActivity) obj;

				if (_context == null || !(_context is ActivityEvaluationContext))
				{
					_context = new ActivityEvaluationContext(activity);
				}
				else
				{
					_context.Object = activity;
				}
			}
			else if (obj is IReservation)
			{
				IReservation activity = (IReservation) obj;

				if (_context == null || !(_context is ReservationEvaluationContext))
				{
					_context = new ReservationEvaluationContext(activity);
				}
				else
				{
					_context.Object = activity;
				}
			}
			else
			{
				// Any other object, including null, is rejected here.
				throw new InvalidCastException("object is not an IActivity neither an IReservation reference");
			}

			_context.FormatInfo = this.FormatInfo;

			// Evaluation errors of these four kinds become the text "Bad Format", and any other
			// exception is rethrown.
			try
			{
				s = _expression.EvalString(_context);
			}
			catch (FormatException)
			{
				s = "Bad Format";
			}
			catch (ArgumentException)
			{
				s = "Bad Format";
			}
			catch (InvalidCastException)
			{
				s = "Bad Format";
			}
			catch (DivideByZeroException)
			{
				s = "Bad Format";
			}
			catch
			{
				throw;
			}
			finally
			{
				// Unbinding in finally stops the cached context from keeping the object or format
				// provider alive between calls.
				_context.Object = null;
				_context.FormatInfo = null;
			}

			// Multi-line results are flattened onto one line, so the lines "Start" and "End"
			// become "Start ; End".
			return s.Replace(Environment.NewLine, " ; ");
		}

		[DefaultValue(null), 
        Browsable(false)]
		public IFormatProvider FormatInfo
		{
			get
			{
				return _formatInfo;
			}
			set
			{
				// When no provider is set yet, this always assigns and raises a change, even when
				// null is assigned again.
				if (_formatInfo == null || !(_formatInfo.Equals(value)))
				{
					_formatInfo = value;
					_style.OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		[Description("The color used to draw the selected text."),
		Localizable(false),
		AmbientValue(typeof(Color), "")]
		public Color SelectionTextColor
		{
			get
			{
				// An empty color means this text inherits the style's color.
				if (!_selectedTextColor.IsEmpty)
				{
					return _selectedTextColor;
				}
				else
				{
					return _style.SelectionTextColor;
				}
			}
			set
			{
				if (value != _selectedTextColor)
				{
					_selectedTextColor = value;
					_style.OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		private bool ShouldSerializeSelectionTextColor()
		{
			return _selectedTextColor != Color.Empty;
		}

		/// <summary>
		/// Replaces the style that is notified of changes and used for color fallback.
		/// </summary>
		internal ActivityBarStyle Style
		{
			set
			{
				_style = value;
			}
		}

		[Localizable(false),
		Description("The horizontal alignment used to draw the text."),
		DefaultValue(StringAlignment.Near)]
		public StringAlignment TextAlign
		{
			get
			{
				return _textAlignment;
			}
			set
			{
				if (_textAlignment != value)
				{
					_textAlignment = value;
					_style.OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		[Description("The color used to draw the text."),
		Localizable(false),
		AmbientValue(typeof(Color), "")]
		public Color TextColor
		{
			get
			{
				if (!_textColor.IsEmpty)
				{
					return _textColor;
				}
				else
				{
					return _style.TextColor;
				}
			}
			set
			{
				if (value != _textColor)
				{
					_textColor = value;
					_style.OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		private bool ShouldSerializeTextColor()
		{
			return _textColor != Color.Empty;
		}

		[Localizable(false),
		Description("The vertical alignment used to draw the text."),
		DefaultValue(StringAlignment.Near)]
		public StringAlignment TextPosition
		{
			get
			{
				return _textPosition;
			}
			set
			{
				if (_textPosition != value)
				{
					_textPosition = value;
					_style.OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		[DefaultValue(null), 
		Localizable(false),
		Browsable(true)]
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				if (value != _value)
				{
					// A null Value is parsed as an empty string, and parsing runs before
					// assignment, so a Parse exception leaves the old value and expression in
					// place.
					Expression exp = new Expression((value != null) ? value : "");
					exp.Parse();

					_value = value;
					_expression = exp;

					_style.OnStyleChanged(EventArgs.Empty);
				}
			}
		}
	}
}
