/*
 * Matches activities or reservations to a bar drawing and turns their properties into on-screen
 * geometry. The StyleFor text is parsed once into a filter that Accept evaluates against an
 * evaluation context built for each object. FromProperty and ToProperty are read through cached
 * property descriptors, falling back from a reservation to its activity, to give a time interval.
 * GetNormalBarBounds maps that interval to a rectangle; bounds, hit tests and painting place
 * symbols and texts around it, mirrored in right-to-left sheets. Drags run the other way:
 * GetEditAction picks what a drag changes, and the Set methods convert the dragged dates back into
 * the property types.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Internal.Expressions;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// How the activities (or reservations) that match the StyleFor filter are drawn in a gantt
	/// sheet: a bar from the FromProperty date to the ToProperty value, a symbol at each end and
	/// texts above, below, inside, left and right of the bar. The bar can be dragged to edit
	/// those properties.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class ActivityBarStyle : Component, ICloneable
	{
		/// <summary>
		/// Which dates of an activity a mouse drag on its bar changes.
		/// </summary>
		public enum EditAction
		{
			None,
			/// <summary>
			/// GetCursor treats this like FromProperty. GetEditAction in this class never returns
			/// it.
			/// </summary>
			StartProperty,
			FromProperty,
			ToProperty,
			FromAndToProperties
		}

		/// <summary>
		/// Which part of a bar lies under a point.
		/// </summary>
		public enum HitTestType
		{
			None,
			Bar,
			StartSymbol,
			EndSymbol,
			/// <summary>
			/// HitTest here never yields Text; only the type returned by a HitTestBarStyle handler
			/// can carry it.
			/// </summary>
			Text
		}

		/// <summary>
		/// The result of a hit test of a bar: what was hit, in which style, and where. A value
		/// type, so an empty result is its default.
		/// </summary>
		public struct HitTestInfo
		{
			/// <summary>
			/// These fields are internal so the style can fill in barBounds and point after
			/// construction; GetEditAction reads both to find the bar edges and the pointer x.
			/// </summary>
			internal HitTestType type;
			internal ActivityBarStyle style;
			internal RectangleF barBounds;
			internal Point point;

			/// <summary>
			/// Chains to the two-argument constructor with a null style.
			/// </summary>
			public HitTestInfo(HitTestType type) : this(type, null)
			{
			}

			public HitTestInfo(HitTestType type, ActivityBarStyle style)
			{
				this.type = type;
				this.style = style;
				this.barBounds = RectangleF.Empty;
				// A struct constructor must assign every field, so the geometry is set to empty
				// explicitly.
				this.point = Point.Empty;
			}

			public HitTestType Type
			{
				get { return type; }
			}

			public ActivityBarStyle Style
			{
				get { return style; }
			}

			public RectangleF BarBounds
			{
				get { return barBounds; }
			}

			/// <summary>
			/// Puts every field back to the same values a default HitTestInfo holds: type None, no
			/// style, empty bounds and point.
			/// </summary>
			public void Reset()
			{
				type = HitTestType.None;
				style = null;
				barBounds = RectangleF.Empty;
				point = Point.Empty;
			}
		}

		/// <summary>
		/// What painting a bar needs: the sheet, the row, the object, the brushes and the top of
		/// the drawing area; the collection fills in the bar bounds of each style.
		/// </summary>
		public class ActivityBarStylePaintContext
		{
			/// <summary>
			/// The fields are internal so the style and its collection can write barBounds after
			/// construction and read the rest without going through the properties.
			/// </summary>
			internal GanttSheet sheet;
			internal int rowIndex;
			internal object activity;
			internal Font font;
			internal Brush foreBrush;
			internal Brush backBrush;
			internal int verticalPos;
			internal RectangleF barBounds;
			internal object topTextClip;
			internal object bottomTextClip;
			/// <summary>
			/// When false, Paint skips the top text and draws everything else.
			/// </summary>
			internal bool paintTopText = true;

			/// <summary>
			/// barBounds and the clip fields are not set here; barBounds stays empty until filled,
			/// and Paint draws nothing while its height is zero or less.
			/// </summary>
			public ActivityBarStylePaintContext(GanttSheet sheet, int rowIndex, object obj, Font font, Brush fore, Brush back, int verticalPos)
			{
				this.sheet = sheet;
				this.rowIndex = rowIndex;
				this.activity = obj;
				this.font = font;
				this.foreBrush = fore;
				this.backBrush = back;
				this.verticalPos = verticalPos;
			}

			public GanttSheet GanttSheet { get { return sheet; } }
			public int RowIndex { get { return rowIndex; } }
			public object Object { get { return activity; } }
			public Font Font { get { return font; } }
			public Brush ForegroundBrush { get { return foreBrush; } }
			public Brush BackgroundBrush { get { return backBrush; } }
			public int VerticalPosition { get { return verticalPos; } }
			public RectangleF BarBounds { get { return barBounds; } }
		}

		// Pixels on each side of a bar end that count as that end for resizing.
		private const int EdgeWidth = 3;

		private string _name = string.Empty;
		private string _styleFor = string.Empty;
		/// <summary>
		/// The parsed form of _styleFor. It is null when the text is empty, and Accept then matches
		/// every object.
		/// </summary>
		private Expression _filter;
		private string _fromProperty = "StartTime";
		private string _toProperty = "EndTime";
		/// <summary>
		/// Cache of property descriptors keyed by "full type name|property name". Only successful
		/// lookups are stored, so a property that is missing is searched again on every call.
		/// </summary>
		private Hashtable _descriptors = new Hashtable();
		private ActivityBar _bar;
		private BarSymbol _startSymbol;
		private BarSymbol _endSymbol;
		private ActivityBarText _topText;
		private ActivityBarText _bottomText;
		private ActivityBarText _insideText;
		private ActivityBarText _leftText;
		private ActivityBarText _rightText;
		private Color _textColor = Color.Empty;
		private Color _selectionTextColor = Color.Empty;
		private bool _interactive = true;
		private bool _ownerDraw;
		private bool _allowConstraintLinkConnection = true;
		private bool _canEditFromProperty = true;
		private bool _canEditToProperty = true;
		private bool _canMove = true;
		private bool _showToolTip = true;
		private bool _showEditingToolTip = true;
		private string _toolTip;
		private Cursor _fromPropertyCursor;
		private Cursor _toPropertyCursor;
		private Cursor _moveCursor;
		/// <summary>
		/// One args object per style is reused for every owner-draw raise: it is initialized before
		/// each raise and cleaned in a finally block afterwards.
		/// </summary>
		private DrawBarStyleEventArgs _drawArgs = new DrawBarStyleEventArgs();
		private HitTestBarStyleEventArgs _hitTestArgs = new HitTestBarStyleEventArgs();

		public event EventHandler StyleChanged;
		public event DrawBarStyleEventHandler DrawBarStyle;
		public event HitTestBarStyleEventHandler HitTestBarStyle;

		/// <summary>
		/// Each part gets Style = this so it can reach its owner; Clone repeats this wiring on the
		/// copied parts.
		/// </summary>
		public ActivityBarStyle()
		{
			_bar = new ActivityBar();
			_bar.Style = this;
			_startSymbol = new BarSymbol();
			_startSymbol.Style = this;
			_endSymbol = new BarSymbol();
			_endSymbol.Style = this;
			_topText = new ActivityBarText(this);
			_bottomText = new ActivityBarText(this);
			_insideText = new ActivityBarText(this);
			_leftText = new ActivityBarText(this);
			_rightText = new ActivityBarText(this);
		}

		#region Properties

		[Category("Appearance"), DefaultValue(""), Localizable(true)]
		public string Name
		{
			get { return _name; }
			// A null name is stored as an empty string, so ToString falls back to the type name.
			set { _name = value == null ? string.Empty : value; OnStyleChanged(EventArgs.Empty); }
		}

		/// <summary>
		/// The filter expression an object must match to be drawn with this style, for example
		/// "Normal && (EndTime&lt;=#3/7/2024#)". Empty matches every object.
		/// </summary>
		[Category("Behavior"), DefaultValue("")]
		public string StyleFor
		{
			get { return _styleFor; }
			set
			{
				// Parse runs before any field is assigned, so if it throws, the old text and
				// filter stay and no StyleChanged is raised.
				Expression filter = null;
				if (!string.IsNullOrEmpty(value))
				{
					filter = new Expression(value);
					filter.Parse();
				}
				_styleFor = value == null ? string.Empty : value;
				_filter = filter;
				OnStyleChanged(EventArgs.Empty);
			}
		}

		[Category("Behavior"), DefaultValue("StartTime")]
		public string FromProperty
		{
			get { return _fromProperty; }
			// Changing the property name clears the descriptor cache and raises StyleChanged.
			set { _fromProperty = value; ResetPropertyDescriptors(); OnStyleChanged(EventArgs.Empty); }
		}

		/// <summary>
		/// The property where the bar ends: a date, a duration from the start, or a fraction of
		/// the object's duration (such as WorkComplete).
		/// </summary>
		[Category("Behavior"), DefaultValue("EndTime")]
		public string ToProperty
		{
			get { return _toProperty; }
			set { _toProperty = value; ResetPropertyDescriptors(); OnStyleChanged(EventArgs.Empty); }
		}

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ActivityBar Bar
		{
			get { return _bar; }
		}

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BarSymbol StartSymbol
		{
			get { return _startSymbol; }
		}

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BarSymbol EndSymbol
		{
			get { return _endSymbol; }
		}

		[Category("Text"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ActivityBarText TopText { get { return _topText; } }

		[Category("Text"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ActivityBarText BottomText { get { return _bottomText; } }

		[Category("Text"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ActivityBarText InsideText { get { return _insideText; } }

		[Category("Text"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ActivityBarText LeftText { get { return _leftText; } }

		[Category("Text"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ActivityBarText RightText { get { return _rightText; } }

		[Category("Text"), AmbientValue(typeof(Color), "")]
		public Color TextColor
		{
			// An empty color means the system color; the getter never returns Color.Empty.
			get { return _textColor.IsEmpty ? SystemColors.WindowText : _textColor; }
			set { _textColor = value; OnStyleChanged(EventArgs.Empty); }
		}

		[Category("Text"), AmbientValue(typeof(Color), "")]
		public Color SelectionTextColor
		{
			get { return _selectionTextColor.IsEmpty ? SystemColors.HighlightText : _selectionTextColor; }
			set { _selectionTextColor = value; OnStyleChanged(EventArgs.Empty); }
		}

		[Category("Behavior"), DefaultValue(true)]
		public bool Interactive
		{
			get { return _interactive; }
			set { _interactive = value; OnStyleChanged(EventArgs.Empty); }
		}

		/// <summary>
		/// When set, the DrawBarStyle and HitTestBarStyle handlers draw and hit-test the bar.
		/// </summary>
		[Category("Behavior"), DefaultValue(false)]
		public bool OwnerDraw
		{
			get { return _ownerDraw; }
			set { _ownerDraw = value; OnStyleChanged(EventArgs.Empty); }
		}

		[Category("Behavior"), DefaultValue(true)]
		public bool AllowConstraintLinkConnection
		{
			get { return _allowConstraintLinkConnection; }
			set { _allowConstraintLinkConnection = value; OnStyleChanged(EventArgs.Empty); }
		}

		[Category("Behavior"), DefaultValue(true)]
		public bool CanEditFromProperty
		{
			get { return _canEditFromProperty; }
			// Unlike the appearance setters, this setter and the other edit, tooltip and cursor
			// setters below raise no StyleChanged.
			set { _canEditFromProperty = value; }
		}

		[Category("Behavior"), DefaultValue(true)]
		public bool CanEditToProperty
		{
			get { return _canEditToProperty; }
			set { _canEditToProperty = value; }
		}

		[Category("Behavior"), DefaultValue(true)]
		public bool CanMove
		{
			get { return _canMove; }
			set { _canMove = value; }
		}

		[Category("Behavior"), DefaultValue(true)]
		public bool ShowToolTip
		{
			get { return _showToolTip; }
			set { _showToolTip = value; }
		}

		[Category("Behavior"), DefaultValue(true)]
		public bool ShowEditingToolTip
		{
			get { return _showEditingToolTip; }
			set { _showEditingToolTip = value; }
		}

		/// <summary>
		/// A text expression for the tooltip of the bars, such as "Name + ' ' + StartTime"; null
		/// lets the sheet use its own tooltip.
		/// </summary>
		[Category("Behavior"), DefaultValue(null)]
		public string ToolTip
		{
			get { return _toolTip; }
			set { _toolTip = value; }
		}

		[Category("Behavior"), DefaultValue(null)]
		public Cursor FromPropertyCursor
		{
			get { return _fromPropertyCursor; }
			set { _fromPropertyCursor = value; }
		}

		[Category("Behavior"), DefaultValue(null)]
		public Cursor ToPropertyCursor
		{
			get { return _toPropertyCursor; }
			set { _toPropertyCursor = value; }
		}

		[Category("Behavior"), DefaultValue(null)]
		public Cursor MoveCursor
		{
			get { return _moveCursor; }
			set { _moveCursor = value; }
		}

		/// <summary>
		/// One line for the top text when it has a value.
		/// </summary>
		internal int TopLinesCount
		{
			// It checks the text's Value setting, not the text produced for one object, so every
			// bar of the style sits the same distance below verticalPos.
			get { return string.IsNullOrEmpty(_topText.Value) ? 0 : 1; }
		}

		internal int BottomLinesCount
		{
			get { return string.IsNullOrEmpty(_bottomText.Value) ? 0 : 1; }
		}

		#endregion

		#region Change notification

		protected internal virtual void OnStyleChanged(EventArgs e)
		{
			if (StyleChanged != null)
				StyleChanged(this, e);
		}

		public object Clone()
		{
			// The copy gets new parts from the constructor, which are then replaced by clones of
			// this style's parts and pointed back at the copy.
			ActivityBarStyle style = new ActivityBarStyle();
			style._name = _name;
			// Set through the property so the copy parses its own filter instead of sharing this
			// expression; the other fields are copied directly so that no events or cache resets
			// happen.
			style.StyleFor = _styleFor;
			style._fromProperty = _fromProperty;
			style._toProperty = _toProperty;
			style._bar = (ActivityBar)_bar.Clone();
			style._bar.Style = style;
			style._startSymbol = (BarSymbol)_startSymbol.Clone();
			style._startSymbol.Style = style;
			style._endSymbol = (BarSymbol)_endSymbol.Clone();
			style._endSymbol.Style = style;
			style._topText = CloneText(_topText, style);
			style._bottomText = CloneText(_bottomText, style);
			style._insideText = CloneText(_insideText, style);
			style._leftText = CloneText(_leftText, style);
			style._rightText = CloneText(_rightText, style);
			style._textColor = _textColor;
			style._selectionTextColor = _selectionTextColor;
			style._interactive = _interactive;
			style._ownerDraw = _ownerDraw;
			style._allowConstraintLinkConnection = _allowConstraintLinkConnection;
			style._canEditFromProperty = _canEditFromProperty;
			style._canEditToProperty = _canEditToProperty;
			style._canMove = _canMove;
			style._showToolTip = _showToolTip;
			style._showEditingToolTip = _showEditingToolTip;
			style._toolTip = _toolTip;
			// Cursors are copied by reference. Event handlers and the descriptor cache are not
			// carried over, so the copy starts with an empty cache.
			style._fromPropertyCursor = _fromPropertyCursor;
			style._toPropertyCursor = _toPropertyCursor;
			style._moveCursor = _moveCursor;
			return style;
		}

		/// <summary>
		/// The cloned text must point at the new owner, or it would keep reporting to the source
		/// style.
		/// </summary>
		private static ActivityBarText CloneText(ActivityBarText text, ActivityBarStyle owner)
		{
			ActivityBarText clone = (ActivityBarText)text.Clone();
			clone.Style = owner;
			return clone;
		}

		#endregion

		#region Filter and properties

		/// <summary>
		/// Only activities and reservations get a context. Any other object makes Accept return
		/// false and GetToolTip return an empty string.
		/// </summary>
		private static GanttEvaluationContext CreateContext(object obj)
		{
			if (obj is IActivity)
				return new ActivityEvaluationContext((IActivity)obj);
			if (obj is IReservation)
				return new ReservationEvaluationContext((IReservation)obj);
			return null;
		}

		/// <summary>
		/// True when obj matches the StyleFor filter.
		/// </summary>
		public virtual bool Accept(object obj)
		{
			// Without a filter even objects that are neither activities nor reservations match.
			// With a filter they never do.
			if (_filter == null)
				return true;
			GanttEvaluationContext context = CreateContext(obj);
			if (context == null)
				return false;
			// Format, cast and argument errors while evaluating count as no match. Any other
			// exception type propagates to the caller.
			try
			{
				return _filter.EvalBoolean(context);
			}
			catch (FormatException)
			{
				return false;
			}
			catch (InvalidCastException)
			{
				return false;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		/// <summary>
		/// Forgets the property descriptors found so far, for example after the custom properties
		/// of the model changed.
		/// </summary>
		internal void ResetPropertyDescriptors()
		{
			_descriptors.Clear();
		}

		/// <summary>
		/// The object that holds property name and its descriptor: obj itself, or the activity of
		/// a reservation that does not have the property.
		/// </summary>
		private object GetTarget(object obj, string name, out PropertyDescriptor pd)
		{
			pd = null;
			if (obj == null || string.IsNullOrEmpty(name))
				return null;
			// The type name is part of the key because two types can expose properties with the
			// same name but different descriptors.
			string key = obj.GetType().FullName + "|" + name;
			pd = (PropertyDescriptor)_descriptors[key];
			if (pd == null)
			{
				pd = TypeDescriptor.GetProperties(obj).Find(name, false);
				if (pd != null)
					_descriptors[key] = pd;
			}
			if (pd != null)
				return obj;
			// The fallback lets a reservation style name activity properties such as StartTime
			// when the reservation itself has no such property.
			IReservation reservation = obj as IReservation;
			if (reservation != null && reservation.Activity != null)
				return GetTarget(reservation.Activity, name, out pd);
			return null;
		}

		private object GetValue(object obj, string name)
		{
			PropertyDescriptor pd;
			object target = GetTarget(obj, name, out pd);
			// GetTarget returns a target only together with a non-null descriptor, so pd is set
			// whenever it is dereferenced.
			return target == null ? null : pd.GetValue(target);
		}

		private static DateTimeInterval GetObjectInterval(object obj)
		{
			IActivity activity = obj as IActivity;
			if (activity == null && obj is IReservation)
				activity = ((IReservation)obj).Activity;
			// An object with no activity gives DateTimeInterval.Empty, which makes the fraction
			// branches measure from an empty interval.
			return activity == null ? DateTimeInterval.Empty : activity.TimeInterval;
		}

		/// <summary>
		/// The interval the bar covers: from the FromProperty date to the ToProperty date, or to
		/// the start plus a duration, or to the start plus a fraction of the object's duration.
		/// </summary>
		public virtual DateTimeInterval GetTimeInterval(object obj)
		{
			// A From value that is not a DateTime (null, missing property) yields Empty, which
			// GetNormalBarBounds treats as no bar at all.
			object fromValue = GetValue(obj, _fromProperty);
			if (!(fromValue is DateTime))
				return DateTimeInterval.Empty;
			DateTime from = (DateTime)fromValue;
			object toValue = GetValue(obj, _toProperty);
			DateTime to;
			if (toValue is DateTime)
				to = (DateTime)toValue;
			else if (toValue is TimeSpan)
				to = from + (TimeSpan)toValue;
			else if (toValue is IConvertible && !(toValue is string))
			{
				// The fraction is measured along the object's own interval, not from the From
				// date. Example: activity 10:00–14:00 with WorkComplete 0.25 gives to = 11:00; a
				// value of 1.5 is clamped to 1 and gives 14:00.
				DateTimeInterval interval = GetObjectInterval(obj);
				double fraction = Math.Max(0, Math.Min(1, Convert.ToDouble(toValue)));
				to = interval.Start + TimeSpan.FromTicks((long)(interval.Duration.Ticks * fraction));
				// If the fraction point lies before the From date, the bar collapses to zero width
				// at From.
				if (from > to)
					to = from;
			}
			else
				to = from;
			// Swapping keeps Start <= End. For example, a negative TimeSpan of −2 h from 10:00
			// gives 08:00–10:00.
			return from <= to ? new DateTimeInterval(from, to) : new DateTimeInterval(to, from);
		}

		/// <summary>
		/// The value of ToProperty that puts the end of the bar at end.
		/// </summary>
		public virtual object GetToPropertyValue(object obj, DateTime end)
		{
			PropertyDescriptor pd;
			object target = GetTarget(obj, _toProperty, out pd);
			// When the To property cannot be found, the date itself is returned.
			if (target == null)
				return end;
			Type type = pd.PropertyType;
			if (type == typeof(DateTime))
				return end;
			object fromValue = GetValue(obj, _fromProperty);
			if (type == typeof(TimeSpan))
				return fromValue is DateTime ? end - (DateTime)fromValue : TimeSpan.Zero;
			DateTimeInterval interval = GetObjectInterval(obj);
			// The inverse of the fraction branch of GetTimeInterval. Example: activity 10:00–14:00
			// and end 13:00 give 3/4 = 0.75. A zero-length activity gives 1, and the result is
			// clamped to 0..1 before conversion to the property's type.
			double fraction = interval.Duration.Ticks == 0 ? 1 : (double)(end - interval.Start).Ticks / interval.Duration.Ticks;
			fraction = Math.Max(0, Math.Min(1, fraction));
			return Convert.ChangeType(fraction, type);
		}

		public virtual void SetFromPropertyValue(object obj, DateTime start)
		{
			PropertyDescriptor pd;
			object target = GetTarget(obj, _fromProperty, out pd);
			// A missing or read-only property is left alone without any error.
			if (target == null || pd.IsReadOnly)
				return;
			// An activity keeps its end when its start moves.
			if (_fromProperty == "StartTime" && target is IActivity)
			{
				// If the new start passes the end, the end is pulled up to it. Example:
				// 10:00–14:00 with the start dragged to 15:00 becomes 15:00–15:00.
				IActivity activity = (IActivity)target;
				DateTime end = activity.EndTime;
				activity.TimeInterval = new DateTimeInterval(start, end < start ? start : end);
				return;
			}
			pd.SetValue(target, start);
		}

		public virtual void SetToPropertyValue(object obj, DateTime end)
		{
			PropertyDescriptor pd;
			object target = GetTarget(obj, _toProperty, out pd);
			if (target == null || pd.IsReadOnly)
				return;
			// The dragged date goes through GetToPropertyValue, so a duration or fraction property
			// receives a value of its own type.
			pd.SetValue(target, GetToPropertyValue(obj, end));
		}

		public virtual void SetFromAndToPropertyValue(object obj, DateTimeInterval interval)
		{
			PropertyDescriptor pd;
			object target = GetTarget(obj, _fromProperty, out pd);
			// With the standard names, the start and end are written in one TimeInterval
			// assignment rather than two. This also applies when a reservation lacks StartTime,
			// because the target is then its activity.
			if (target is IActivity && _fromProperty == "StartTime" && _toProperty == "EndTime")
			{
				((IActivity)target).TimeInterval = interval;
				return;
			}
			SetFromPropertyValue(obj, interval.Start);
			SetToPropertyValue(obj, interval.End);
		}

		/// <summary>
		/// Lets the style move a dragged time to its own grid; false leaves it to the sheet.
		/// </summary>
		public virtual bool SnapTime(object obj, EditAction action, ref DateTime time)
		{
			// The base style never snaps, so the sheet's own snapping always applies.
			return false;
		}

		public virtual Cursor GetCursor(object obj, EditAction action)
		{
			switch (action)
			{
				case EditAction.FromProperty:
				case EditAction.StartProperty:
					return _fromPropertyCursor;
				case EditAction.ToProperty:
					return _toPropertyCursor;
				case EditAction.FromAndToProperties:
					return _moveCursor;
			}
			// It returns null for None and for an action whose cursor was never set.
			return null;
		}

		public virtual string GetToolTip(object obj)
		{
			// No text is an empty string, not null: the web charts read its Length.
			if (string.IsNullOrEmpty(_toolTip))
				return string.Empty;
			// The tooltip expression is parsed again on every call, and any parse or evaluation
			// exception propagates; unlike Accept, nothing is caught here.
			GanttEvaluationContext context = CreateContext(obj);
			if (context == null)
				return string.Empty;
			Expression expression = new Expression(_toolTip);
			expression.Parse();
			return expression.EvalString(context);
		}

		/// <summary>
		/// What a drag that starts at the hit point edits: with allowResize, the end of the bar it
		/// is near (when that end can be edited); otherwise the whole bar moves. A bar that ends
		/// at a fraction (such as WorkComplete) is edited only with canEditComplete.
		/// </summary>
		public virtual EditAction GetEditAction(object obj, HitTestInfo hti, bool allowResize, bool canEditComplete)
		{
			if (hti.type == HitTestType.None)
				return EditAction.None;
			RectangleF bar = hti.barBounds;
			int x = hti.point.X;
			// Only a DateTime To property counts as a date; a TimeSpan or numeric To takes the
			// early return below, like a fraction.
			bool toIsDate = IsDateProperty(obj, _toProperty);
			// In that case the position of the pointer does not matter: the whole drag edits the
			// end, and only when both flags allow it.
			if (!toIsDate)
				return (_canEditToProperty && canEditComplete) ? EditAction.ToProperty : EditAction.None;
			// The right edge is tested before the left, so on a narrow bar the end wins. Example:
			// a bar from 100 to 104 with x = 102 gives |102−104| = 2 ≤ 3, so ToProperty.
			if (allowResize && _canEditToProperty && Math.Abs(x - bar.Right) <= EdgeWidth)
				return EditAction.ToProperty;
			if (allowResize && _canEditFromProperty && Math.Abs(x - bar.Left) <= EdgeWidth)
				return EditAction.FromProperty;
			// Moving needs the From property to be editable, but not the To property.
			if (_canMove && _canEditFromProperty)
				return EditAction.FromAndToProperties;
			return EditAction.None;
		}

		private bool IsDateProperty(object obj, string name)
		{
			PropertyDescriptor pd;
			return GetTarget(obj, name, out pd) != null && pd.PropertyType == typeof(DateTime);
		}

		#endregion

		#region Bounds

		/// <summary>
		/// The bar rectangle in the sheet: the time interval on the x axis, the bar height below
		/// the top text line.
		/// </summary>
		internal RectangleF GetNormalBarBounds(Graphics g, object obj, GanttSheet sheet, int verticalPos, bool rightToLeft)
		{
			// An Empty interval means no bar. A zero-length interval still gives a rectangle of
			// width 0 that the symbols can mark.
			DateTimeInterval interval = GetTimeInterval(obj);
			if (interval.Equals(DateTimeInterval.Empty))
				return RectangleF.Empty;
			// Only X and Width come from the sheet. Example: verticalPos 40, font height 13 and a
			// top text give top = 53.
			RectangleF x = sheet.GetIntervalBounds(interval.Start, interval.End);
			int top = verticalPos + TopLinesCount * sheet.GetFontHeight();
			return new RectangleF(x.X, top, x.Width, sheet.ActivityBarHeight);
		}

		/// <summary>
		/// The bar as the ActivityBar draws it (with its margins).
		/// </summary>
		public RectangleF GetBarBounds(Graphics g, object obj, GanttSheet sheet, int verticalPos)
		{
			RectangleF bounds = GetNormalBarBounds(g, obj, sheet, verticalPos, sheet.IsRightToLeft());
			if (bounds.Height <= 0)
				return bounds;
			return _bar.GetBounds(g, obj, bounds);
		}

		/// <summary>
		/// The bar together with its end symbols.
		/// </summary>
		internal RectangleF GetBarAndSymbolBounds(Graphics g, object obj, GanttSheet sheet, int verticalPos)
		{
			RectangleF bounds = GetNormalBarBounds(g, obj, sheet, verticalPos, sheet.IsRightToLeft());
			if (bounds.Height <= 0)
				return bounds;
			// A zero-width bar adds no bar area, leaving only its symbols.
			RectangleF result = bounds.Width > 0 ? _bar.GetBounds(g, obj, bounds) : RectangleF.Empty;
			bool rtl = sheet.IsRightToLeft();
			RectangleF start = SymbolRect(bounds, !rtl);
			RectangleF end = SymbolRect(bounds, rtl);
			if (_startSymbol.Shape != BarSymbolShape.None)
				result = result.IsEmpty ? _startSymbol.GetBounds(start) : RectangleF.Union(result, _startSymbol.GetBounds(start));
			if (_endSymbol.Shape != BarSymbolShape.None)
				result = result.IsEmpty ? _endSymbol.GetBounds(end) : RectangleF.Union(result, _endSymbol.GetBounds(end));
			// The fallback is at least 1 pixel wide, so a zero-length bar without symbols can
			// still be hit.
			if (result.IsEmpty)
				result = new RectangleF(bounds.X, bounds.Y, Math.Max(1, bounds.Width), bounds.Height);
			return result;
		}

		private static RectangleF SymbolRect(RectangleF bar, bool atLeft)
		{
			// A square as tall as the bar, centered on the bar end. Example: X = 100 and height 10
			// give 95..105.
			float x = atLeft ? bar.X : bar.Right;
			return new RectangleF(x - bar.Height / 2, bar.Y, bar.Height, bar.Height);
		}

		/// <summary>
		/// The bar, its symbols and all its texts.
		/// </summary>
		internal RectangleF GetBounds(Graphics g, object obj, GanttSheet sheet, Font font, int verticalPos)
		{
			RectangleF result = GetBarAndSymbolBounds(g, obj, sheet, verticalPos);
			// The inside text is left out because it is clipped to the bar when painted.
			foreach (ActivityBarText text in new ActivityBarText[] { _topText, _bottomText, _leftText, _rightText })
			{
				RectangleF r = GetBounds(g, obj, sheet, font, verticalPos, false, text);
				if (!r.IsEmpty)
					result = result.IsEmpty ? r : RectangleF.Union(result, r);
			}
			return result;
		}

		/// <summary>
		/// The rectangle of one text of the bar; empty when the text has no value.
		/// </summary>
		internal RectangleF GetBounds(Graphics g, object obj, GanttSheet sheet, Font font, int verticalPos, bool unused, ActivityBarText text)
		{
			string s = text.GetText(obj);
			if (string.IsNullOrEmpty(s))
				return RectangleF.Empty;
			RectangleF bar = GetNormalBarBounds(g, obj, sheet, verticalPos, sheet.IsRightToLeft());
			if (bar.Height <= 0)
				return RectangleF.Empty;
			// Without a font from the caller, the sheet's font is used.
			return GetTextRect(g, text, s, font != null ? font : sheet.Font, bar, sheet.GetFontHeight(), sheet.IsRightToLeft());
		}

		private RectangleF GetTextRect(Graphics g, ActivityBarText text, string s, Font font, RectangleF bar, int lineHeight, bool rtl)
		{
			SizeF size = g.MeasureString(s, font);
			// Half the bar height is the reach of an end symbol; the extra 2 pixels keep side
			// texts off it. Example: height 10 gives 7.
			float symbolHalf = bar.Height / 2 + 2;
			if (text == _topText)
				return new RectangleF(AlignX(bar, size.Width, text.TextAlign), bar.Y - lineHeight, size.Width, lineHeight);
			if (text == _bottomText)
				return new RectangleF(AlignX(bar, size.Width, text.TextAlign), bar.Bottom, size.Width, lineHeight);
			if (text == _insideText)
				return new RectangleF(AlignX(bar, size.Width, text.TextAlign), bar.Y, size.Width, bar.Height);
			// In right-to-left sheets the left and right texts swap sides.
			bool atLeft = (text == _leftText) != rtl;
			if (atLeft)
				return new RectangleF(bar.X - symbolHalf - size.Width, bar.Y + (bar.Height - size.Height) / 2, size.Width, size.Height);
			return new RectangleF(bar.Right + symbolHalf, bar.Y + (bar.Height - size.Height) / 2, size.Width, size.Height);
		}

		private static float AlignX(RectangleF bar, float width, StringAlignment align)
		{
			switch (align)
			{
				case StringAlignment.Center:
					return bar.X + (bar.Width - width) / 2;
				case StringAlignment.Far:
					return bar.Right - width;
			}
			// Near and any other value align with the bar's left edge; this is not mirrored for
			// right-to-left.
			return bar.X;
		}

		#endregion

		#region Hit testing

		/// <summary>
		/// Tests the bar with its symbols at point.
		/// </summary>
		public HitTestInfo HitTest(Graphics g, object obj, GanttSheet sheet, int row, int verticalPos, Point point)
		{
			// The result always names this style, even when nothing is hit.
			HitTestInfo info = new HitTestInfo(HitTestType.None, this);
			RectangleF bar = GetNormalBarBounds(g, obj, sheet, verticalPos, sheet.IsRightToLeft());
			// Without a bar, the result has empty bounds and type None, so GetEditAction returns
			// None.
			if (bar.Height <= 0)
				return info;
			info.barBounds = bar;
			info.point = point;
			RectangleF hit = GetBarAndSymbolBounds(g, obj, sheet, verticalPos);
			// The widening matches the EdgeWidth tolerance of GetEditAction, so a press just
			// outside an end still counts and can resize it.
			hit.Inflate(EdgeWidth, 0);
			if (hit.Contains(point))
			{
				bool rtl = sheet.IsRightToLeft();
				// The start symbol is tested first, so on a zero-width bar, where both symbol
				// squares coincide, the start symbol wins.
				if (_startSymbol.Shape != BarSymbolShape.None && SymbolRect(bar, !rtl).Contains(point))
					info.type = HitTestType.StartSymbol;
				else if (_endSymbol.Shape != BarSymbolShape.None && SymbolRect(bar, rtl).Contains(point))
					info.type = HitTestType.EndSymbol;
				else
					info.type = HitTestType.Bar;
			}
			return info;
		}

		internal HitTestInfo OwnerDrawHitTest(Graphics g, object obj, GanttSheet sheet, int row, int verticalPos, Point point)
		{
			// Without a handler this falls back to the normal hit test.
			if (HitTestBarStyle == null)
				return HitTest(g, obj, sheet, row, verticalPos, point);
			_hitTestArgs.Initialize(g, this, obj, sheet, row, verticalPos, point);
			try
			{
				HitTestBarStyle(this, _hitTestArgs);
				HitTestInfo result = _hitTestArgs.HitTestInfo;
				// Only the hit type comes from the handler. The style, bar bounds and point are
				// this style's own, so GetEditAction works on the normal geometry.
				HitTestInfo copy = new HitTestInfo(result.type, this);
				copy.barBounds = GetNormalBarBounds(g, obj, sheet, verticalPos, sheet.IsRightToLeft());
				copy.point = point;
				return copy;
			}
			finally
			{
				// The shared args are cleaned even when the handler throws.
				_hitTestArgs.Clean();
			}
		}

		#endregion

		#region Painting

		/// <summary>
		/// Paints the bar, its symbols and its texts; context.barBounds holds the bar rectangle.
		/// </summary>
		internal void Paint(Graphics g, ActivityBarStylePaintContext context)
		{
			RectangleF bar = context.barBounds;
			if (bar.Height <= 0)
				return;
			RectangleF clip = g.ClipBounds;
			bool rtl = context.sheet.IsRightToLeft();
			// A row counts as selected only when the sheet has a row controller and the row index
			// is not negative.
			bool selected = context.sheet.RowController != null && context.rowIndex >= 0 && context.sheet.RowController.IsSelected(context.rowIndex);
			if (bar.Width > 0)
				_bar.Paint(g, context.activity, bar);
			RectangleF barForSymbols = bar;
			// An even height loses one pixel, e.g. 12 becomes 11, so the symbol squares always
			// have odd sides.
			if (barForSymbols.Height % 2 == 0)
				barForSymbols.Height--;
			if (_startSymbol.Shape != BarSymbolShape.None)
				_startSymbol.Paint(g, Internal.Drawing.DrawUtil.CropRectangle(SymbolRect(barForSymbols, !rtl)), context.backBrush);
			if (_endSymbol.Shape != BarSymbolShape.None)
				_endSymbol.Paint(g, Internal.Drawing.DrawUtil.CropRectangle(SymbolRect(barForSymbols, rtl)), context.backBrush);
			// Texts are painted after the bar and symbols, so they are drawn over them.
			PaintInsideText(g, context, null, null, clip, rtl, selected);
			PaintLeftOrRightText(g, context, true, null, null, clip, rtl, selected);
			PaintLeftOrRightText(g, context, false, null, null, clip, rtl, selected);
			if (context.paintTopText)
				PaintTopOrBottomText(g, context, true, null, null, clip, rtl, selected);
			PaintTopOrBottomText(g, context, false, null, null, clip, rtl, selected);
		}

		internal void OwnerDrawPaint(Graphics g, ActivityBarStylePaintContext context)
		{
			// Without a handler the style paints itself.
			if (DrawBarStyle == null)
			{
				Paint(g, context);
				return;
			}
			_drawArgs.Initialize(g, this, context);
			try
			{
				DrawBarStyle(this, _drawArgs);
			}
			finally
			{
				_drawArgs.Clean();
			}
		}

		private void PaintText(Graphics g, ActivityBarStylePaintContext context, ActivityBarText text, Font font, Brush brush, RectangleF clip, bool rtl, bool selected)
		{
			string s = text.GetText(context.activity);
			if (string.IsNullOrEmpty(s))
				return;
			if (font == null)
				font = context.font != null ? context.font : context.sheet.Font;
			RectangleF r = GetTextRect(g, text, s, font, context.barBounds, context.sheet.GetFontHeight(), rtl);
			if (text == _insideText)
				r = RectangleF.Intersect(r, context.barBounds);
			// Empty rectangles and texts wholly left or right of the clip are skipped; the
			// vertical position is not tested.
			if (r.Width <= 0 || r.Height <= 0 || r.X > clip.Right || r.Right < clip.X)
				return;
			// A brush from the caller is never disposed here; only a brush made here is disposed.
			// The inside text always uses the normal text color, even when the row is selected.
			bool ownBrush = brush == null;
			if (ownBrush)
				brush = new SolidBrush(selected && text != _insideText ? text.SelectionTextColor : text.TextColor);
			try
			{
				using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
				{
					// Single line with an ellipsis when the rectangle is too narrow for the text.
					format.Trimming = StringTrimming.EllipsisCharacter;
					format.LineAlignment = StringAlignment.Center;
					if (rtl)
						format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					g.DrawString(s, font, brush, r, format);
				}
			}
			finally
			{
				if (ownBrush)
					brush.Dispose();
			}
		}

		internal void PaintInsideText(Graphics g, ActivityBarStylePaintContext context, Font font, Brush brush, RectangleF clip, bool rtl, bool selected)
		{
			PaintText(g, context, _insideText, font, brush, clip, rtl, selected);
		}

		internal void PaintLeftOrRightText(Graphics g, ActivityBarStylePaintContext context, bool left, Font font, Brush brush, RectangleF clip, bool rtl, bool selected)
		{
			PaintText(g, context, left ? _leftText : _rightText, font, brush, clip, rtl, selected);
		}

		internal void PaintTopOrBottomText(Graphics g, ActivityBarStylePaintContext context, bool top, Font font, Brush brush, RectangleF clip, bool rtl, bool selected)
		{
			PaintText(g, context, top ? _topText : _bottomText, font, brush, clip, rtl, selected);
		}

		#endregion

		public override string ToString()
		{
			// An unnamed style shows its type name.
			return string.IsNullOrEmpty(_name) ? GetType().Name : _name;
		}
	}
}
