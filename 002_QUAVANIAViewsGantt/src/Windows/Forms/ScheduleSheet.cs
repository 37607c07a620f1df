namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;

	using QUAVANIA.Views.Gantt.Data;
	using QUAVANIA.Views.Internal;
	using QUAVANIA.Views.Internal.Collections;
	using QUAVANIA.Views.Internal.Drawing;

	/// <summary>
	/// <para>Displays a chart where each line represents activity bars for the
	/// reservations of a resource along the time.</para>
	/// </summary>
	[ Description( "Displays a chart where each line represents activity bars for the reservations of a resource along the time. The component must be connected to a resource table." ) ]
	public partial class ScheduleSheet : GanttSheet
	{
		/// <summary>
		/// The edit action found under the mouse at mouse down. It decides whether a drag moves the
		/// bar or moves one of its ends.
		/// </summary>
		private ActivityBarStyle.EditAction _activityInteractionMode;

		private static readonly object EVENT_ACTIVITYLAYOUT = new object();
		private static readonly object EVENT_BEFORE_MOVERESERVATION = new object();

		private static readonly object EVENT_CANCOPYRESERVATION = new object();
		private static readonly object EVENT_CANMOVERESERVATION = new object();
		private static readonly object EVENT_COPYRESERVATION_CURSOR = new object();
		private static readonly object EVENT_MOVERESERVATION_CURSOR = new object();

		private ActivityLayoutStyle _activityLayout;
		private bool _cancelInteraction;

		private Point _clickPoint;
		private DateTime _clickTime;
		private Cursor _copyReservationCursor;

		/// <summary>
		/// A bit set of the Flag constants. GetFlag is true only when every bit of the given mask
		/// is set.
		/// </summary>
		private ushort _flags;
		private float _ghostHeight;
		private DateTimeInterval _ghostTimeInterval;
		private float _ghostY;
		private DateTimeInterval _initialTimeInterval;
		private readonly LevelComparer _levelComparer;
		/// <summary>
		/// The reservation being dragged. It is non-null only between a mouse down on a bar and
		/// StopInteraction.
		/// </summary>
		private IReservation _movedReservation;

		//internal information used by the sheet for edit operations
		//we store here this information since we need it after a
		//mouse up of a click on an event
		private ActivityBarStyle.HitTestInfo _movedReservationBarStyleInfo;

		private Cursor _moveReservationCursor;

		private bool _oldTimeLineAdjusting;
		private QueryReservationZOrderEventArgs _queryZOrderArgs;
		/// <summary>
		/// Maps each reservation to its ReservationGraphicInfo across all rows. The rows add and
		/// remove entries, and GetReservationGraphic reads them.
		/// </summary>
		private Hashtable _reservations;
		private RowLayoutStyleEventArgs _rowLayoutStyleEventArgs;

		/// <summary>
		/// The row where the selection drag started, or -1 when no drag selection is in progress.
		/// </summary>
		private int _selectionAnchor;
		private readonly StartTimeComparer _startTimeComparer;
		private IResource _toResource;
		private readonly ZOrderComparer _zOrderComparer;

		private const ushort FlagCanCopyReservation = 16;

		private const ushort FlagCanMoveReservation = 8;

		private const ushort FlagCopyingReservation = 6;

		private const ushort FlagInteractionStart = 64;

		private const ushort FlagMovingActivity = 1;

		private const ushort FlagMovingReservation = 2;

		private const ushort FlagSelectingRows = 32;

		private const int WmCancelMode = 0x001F;

		private const int WmContextMenu = 0x007B;

		/// <summary>
		/// <para>Initializes a new instance of the <see cref="ScheduleSheet"/> 
		/// class.</para>
		/// </summary>
		public ScheduleSheet()
		{
			_activityLayout = ActivityLayoutStyle.Pretty;
			_levelComparer = new LevelComparer();
			_startTimeComparer = new StartTimeComparer();
			_zOrderComparer = new ZOrderComparer();

			// The load factor of 0.5 trades memory for fewer collisions on the per-reservation
			// lookups made during hit testing and painting.
			_reservations = new Hashtable(10, 0.5f);
			_selectionAnchor = -1;
			_rows = new ScheduleSheetRowCollection(this);
			// The default cursors are compared again in the ShouldSerialize and Reset methods, so
			// they must stay the same values.
			_moveReservationCursor = SizeNSCursor;
			_copyReservationCursor = SizeNSPlusCursor;
			// These go through the setters so that the flag bits start out set and the Changed
			// events fire.
			this.CanMoveReservation = true;
			this.CanCopyReservation = true;
		}

		/// <summary>
		/// <para>Occurs when the <see cref="ActivityLayoutStyle"/>
		/// property is changed on the control.</para>
		/// </summary>
		[ Category( "Property Changed" ), Description( "Occurs when the ActivityLayoutStyle property is changed on the control." ) ]
		public event EventHandler ActivityLayoutStyleChanged
		{
			add
			{
				this.Events.AddHandler( EVENT_ACTIVITYLAYOUT, value );
			}
			remove
			{
				this.Events.RemoveHandler( EVENT_ACTIVITYLAYOUT, value );
			}
		}

		/// <summary>
		/// <para>Occurs when a reservation is about to be moved to a new resource using
		/// the mouse pointer.</para>
		/// </summary>
		[ Category( "Behavior" ), Description( "Event fired before a reservation is moved to another resource using the mouse pointer." ) ]
		public event BeforeMoveReservationEventHandler BeforeMoveReservation;

		/// <summary>
		/// <para>Occurs when the <see cref="CanCopyReservation"/>
		/// property is changed on the control.</para>
		/// </summary>
		[ Category("Property Changed"), Description("Occurs when the CanCopyReservation property is changed on the control.") ]
		public event EventHandler CanCopyReservationChanged
		{
			add
			{
				this.Events.AddHandler(EVENT_CANCOPYRESERVATION, value);
			}
			remove
			{
				this.Events.RemoveHandler(EVENT_CANCOPYRESERVATION, value);
			}
		}

		/// <summary>
		/// <para>Occurs when the <see cref="CanMoveReservation"/>
		/// property is changed on the control.</para>
		/// </summary>
		[ Category("Property Changed"), Description("Occurs when the CanMoveReservation property is changed on the control.") ]
		public event EventHandler CanMoveReservationChanged
		{
			add
			{
				this.Events.AddHandler(EVENT_CANMOVERESERVATION, value);
			}
			remove
			{
				this.Events.RemoveHandler(EVENT_CANMOVERESERVATION, value);
			}
		}

		/// <summary>
		/// <para>Occurs when the <see cref="CopyReservationCursor"/>
		/// property is changed on the control.</para>
		/// </summary>
		[ Description("Occurs when the CopyReservationCursor property is changed on the control."), Category("Property Changed") ]
		public event EventHandler CopyReservationCursorChanged
		{
			add
			{
				this.Events.AddHandler(EVENT_COPYRESERVATION_CURSOR, value);
			}
			remove
			{
				this.Events.RemoveHandler(EVENT_COPYRESERVATION_CURSOR, value);
			}
		}

		/// <summary>
		/// <para>Occurs when the layout of the activities of a resource should be
		/// performed.</para>
		/// </summary>
		[ Category( "Appearance" ), Description( "Event fired to layout reservations in a row." ) ]
		public event LayoutReservationsEventHandler LayoutReservations;

		/// <summary>
		/// <para>Occurs when the <see cref="MoveReservationCursor"/>
		/// property is changed on the control.</para>
		/// </summary>
		[ Category("Property Changed"), Description("Occurs when the MoveReservationCursor property is changed on the control.") ]
		public event EventHandler MoveReservationCursorChanged
		{
			add
			{
				this.Events.AddHandler(EVENT_MOVERESERVATION_CURSOR, value);
			}
			remove
			{
				this.Events.RemoveHandler(EVENT_MOVERESERVATION_CURSOR, value);
			}
		}

		/// <summary>
		/// <para>Occurs when the z-order layout of the reservations in a row must
		/// be computed.</para>
		/// </summary>
		[ Category( "Appearance" ), Description( "Event fired to query the z-order of a reservation in a row." ) ]
		public event QueryReservationZOrderEventHandler QueryReservationZOrder;

		/// <summary>
		/// <para>Occurs when the layout for a <see cref="ScheduleSheet"/> row 
		/// should be queried.</para>
		/// </summary>
		[ Category( "Appearance" ), Description( "Event fired to query the layout style that will be used to layout the reservation of a specified resource." ) ]
		public event RowLayoutStyleEventHandler RowLayoutStyle;

		// event handling code

		private void ActivitiesChanged( object sender, ActivitiesChangeEventArgs e )
		{
			// A finished insert needs no action, because the rows learn about the new bars through
			// the reservation events.
			switch (e.Action)
			{
				case ActivitiesAction.InsertComplete:
					break;

				case ActivitiesAction.RemoveComplete:
					ActivitiesRemoved(e.Children);
					break;

				case ActivitiesAction.SetComplete:
					OnActivityPropertyChanged(e);
					break;

				// Any other change may affect every bar, so the whole style cache and the control
				// are reset.
				default:
					ResetActivityBarStylesCache();
					InternalInvalidate();
					break;
			}
		}

		private void ActivitiesChanging( object sender, ActivitiesChangeEventArgs e )
		{
			if ( e.Action == ActivitiesAction.SetComplete )
				OnActivityPropertyChanging(e);
		}

		private void ActivitiesRemoved( ICollection activities )
		{
			foreach( IActivity activity in activities )
			{
				// Removing an activity removes its children too, so their cached styles are
				// dropped recursively.
				ResetActivityBarStyleCache( activity.Reservations );

				if ( activity.ChildActivities.Count > 0 )
					ActivitiesRemoved( activity.ChildActivities );
			}
		}

		// Helpers

		private bool CanDropReservation(IActivity activity, IResource resource)
		{
			foreach( IReservation reservation in resource.Reservations )
			{
				if ( reservation.Activity == activity )
					return false;
			}

			return true;
		}

		/// <summary>
		/// <para>Creates the default activity bar styles for activities in
		/// schedule sheets. Five activity bar styles are created:</para>
		///	<para>normal: <see cref="StyleFor"/> property equals to 
		///	<c>Normal</c>, <see cref="InsideText"/> property's value is
		///	<c>Name</c>.</para>
		/// <para>overdue: <see cref="StyleFor"/> 
		///	property equals to <c>Normal && (EndTime &lt;= #today#) && WorkComplete &lt; 1</c>,
		///	<see cref="InsideText"/> property's
		///	value is <c>Name</c> and <see cref="ActivityBar.Color" />  property is red.</para>
		///	<para>progress:
		///	<see cref="StyleFor"/> property equals to <c>Normal</c>,
		///	<see cref="InsideText"/> property's value is
		///	<c>Name</c> and <see cref="ActivityBar.Color" />  property is gray.</para>
		/// <para>summary: <see cref="StyleFor"/> property value equals to <c>IsSummary</c>, <see cref="ActivityBar.Color"/>
		/// and <see cref="ActivityBar.BorderColor"/> equals to brown, and 
		///	<see cref="ActivityBar.StartSymbol"/> and
		///	<see cref="ActivityBar.EndSymbol"/> are downward facing pentagons.</para>
		/// <para>milestone: <see cref="StyleFor"/> property value equals to <c>Milestone</c>,
		/// <see cref="ActivityBarStyle.ToProperty"/> property is set to <c>StartTime</c>,
		/// <see cref="ActivityBar.TopMargin"/> property's value is 1 (lower to match with the other
		/// activities that have an outside text at the top), the <see cref="ActivityBar.StartSymbol"/>'s
		/// <see cref="BarSymbol.Shape"/> property is <see cref="BarSymbolShape.Diamond"/> and the color
		/// of this symbol is <b>brown</b>.</para>
		/// </summary>
		protected override void CreateDefaultBarStyles()
		{
			ActivityBarStyle normal = new ActivityBarStyle();
			normal.InsideText.Value = "Name";
			normal.Name = GanttResourceManager.GetString("ActivityStyleName");
			normal.StyleFor = "Normal";
			ActivityBarStyles.Add(normal);

			ActivityBarStyle overdue = new ActivityBarStyle();
			overdue.InsideText.Value = "Name";
			overdue.Name = GanttResourceManager.GetString("OverdueStyleName");
			overdue.Bar.Color = Color.OrangeRed;
			// The overdue cutoff is fixed when the styles are created. The expression does not
			// move forward while the control stays open.
			overdue.StyleFor = "Normal && (EndTime<=#" + DateTime.Now.ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "#) && (WorkComplete<1)";
			ActivityBarStyles.Add(overdue);

			ActivityBarStyle progress = new ActivityBarStyle();
			progress.InsideText.Value = "Name";
			progress.Name = GanttResourceManager.GetString("ProgressStyleName");
			progress.StyleFor = "Normal";
			progress.ToProperty = "WorkComplete";
			progress.Bar.Color = Color.LightGray;
			ActivityBarStyles.Add(progress);

			ActivityBarStyle summary = new ActivityBarStyle();
			summary.Name = GanttResourceManager.GetString("SummaryStyleName");
			summary.StyleFor = "IsSummary";
			summary.Bar.Color = Color.Brown;
			summary.Bar.BorderColor = Color.Brown;
			summary.Bar.BottomMargin = 0.5f;
			summary.StartSymbol.Color = Color.Brown;
			summary.StartSymbol.BorderColor = Color.Brown;
			summary.EndSymbol.Color = Color.Brown;
			summary.EndSymbol.BorderColor = Color.Brown;
			summary.StartSymbol.Shape = BarSymbolShape.DownPentagon;
			summary.EndSymbol.Shape = BarSymbolShape.DownPentagon;
			ActivityBarStyles.Add(summary);

			ActivityBarStyle m = new ActivityBarStyle();
			m.Name = GanttResourceManager.GetString("MilestoneStyleName");
			m.ToProperty = "StartTime";
			m.StyleFor = "Milestone";
			// The milestone diamond sits one unit lower, so it lines up with the bars that carry
			// text at the top.
			m.Bar.TopMargin = 1f;	// to make it smaller than the maximum of the other activity
									// bars (which have an outside text at the top)
			m.StartSymbol.Color = Color.Brown;
			m.StartSymbol.BorderColor = Color.Brown;
			m.StartSymbol.Shape = BarSymbolShape.Diamond;
			ActivityBarStyles.Add(m);
		}

		/// <summary>
		/// <para>Creates the default <see cref="ITimeRange"/> object for the
		/// control.</para>
		/// </summary>
		/// <seealso cref="GanttSheet.CreateDefaultTimeRange"/>
		protected override ITimeRange CreateDefaultTimeRange()
		{
			return new ReservationsTimeRange(GanttModel);
		}

		private void DoLayoutReservations( ScheduleSheetRow row )
		{
			if ( this.LayoutReservations != null )
			{
				LayoutReservationsEventArgs e = new LayoutReservationsEventArgs( row );
				this.LayoutReservations( this, e );
			}
		}

		private void FireEvent( object key, EventArgs e )
		{
			EventHandler handler= (EventHandler) this.Events[ key ];
			if( handler != null )
				handler( this, e );
		}

		/// <summary>
		/// <para>Returns the bounds of the activity bar for a given reservation 
		/// in the schedule sheet's coordinates.</para>
		/// </summary>
		/// <param name="reservation">The reservation that contains the 
		/// activity whose bounds will be reported.</param>
		/// <returns>A <see cref="RectangleF"/> that specifies the bounds of 
		/// the activity bar. The actual width and height of the activity bar
		/// could be different from the width and height of the rectangle.</returns>
		/// <remarks>The activity bar's bounds don't include the activity bar's 
		/// text even if they are painted inside the activity bar.</remarks>
		public RectangleF GetActivityBarBounds( IReservation reservation )
		{
			using( Graphics g = CreateGraphics() )
			{
				return this.GetActivityBarBounds( g, reservation );
			}
		}

		/// <summary>
		/// <para>Returns the bounds of the bar for a given reservation in the 
		/// schedule sheet's coordinates in a <see cref="RectangleF"/> object.
		/// </para>
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> that will be used to compute the 
		/// bounds of the items inside the <see cref="ActivityBarStyle"/> that corresponds
		/// with the <paramref name="reservation"/> argument.</param>
		/// <param name="reservation">The reservation that contains the activity whose
		/// bounds will be reported.</param>
		/// <returns>A <see cref="Rectangle"/> that specifies the bounds of 
		/// the activity bar.</returns>
		/// <remarks>The bounds end at the activity's end time + 
		/// <see cref="BarSymbol.Width" /> property's value + <see cref="BarSymbol.BorderSize"/>
		/// property value of the activity bar style is used if the activity bar style has a
		/// non <b>null</b> <see cref="ActivityBarStyle.EndSymbol"/> property value.</remarks>
		public RectangleF GetActivityBarBounds( Graphics g, IReservation reservation )
		{
			ReservationGraphicInfo graphic = this.GetReservationGraphic( reservation );

			if ( graphic == null )
				return RectangleF.Empty;

			return graphic.GetBarBounds( g );
		}

		/// <summary>
		/// <para>Returns the bounds of the activity's outer bounds in the schedule
		/// sheet's coordinates in a <see cref="RectangleF"/> object.</para>
		/// </summary>
		/// <param name="reservation">The reservation that contains the 
		/// activity whose bounds will be reported.</param>
		/// <returns>A <see cref="RectangleF"/> that specifies the bounds of 
		/// the activity.</returns>
		/// <remarks>The outer bounds include the bounds of the borders and also
		/// the bounds of the text inside the activity bar (if any).</remarks>
		public RectangleF GetActivityBounds( IReservation reservation )
		{
			using( Graphics g = CreateGraphics() )
			{
				return this.GetActivityBounds( g, reservation );
			}
		}

		/// <summary>
		/// <para>Returns the bounds of the activity bar's bounds in the schedule
		/// sheet's coordinates in a <see cref="RectangleF"/> object.</para>
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> that will be used to compute the 
		/// bounds of the items inside the <see cref="ActivityBarStyle"/> that corresponds
		/// with the <paramref name="reservation"/> argument.</param>
		/// <param name="reservation">The reservation that contains the 
		/// activity whose bounds will be reported.</param>
		/// <returns>A <see cref="RectangleF"/> that specifies the bounds of 
		/// the activity.</returns>
		/// <remarks>The bounds include the bounds of the borders and also
		/// the bounds of the text inside the activity bar.</remarks>
		public RectangleF GetActivityBounds( Graphics g, IReservation reservation )
		{
			ReservationGraphicInfo graphic = this.GetReservationGraphic( reservation );

			if ( graphic == null )
				return RectangleF.Empty;

			return graphic.GetBounds( g );
		}

		/// <summary>
		/// Returns the rectangle of the drag ghost. A ghost narrower than 6 pixels is widened on
		/// both sides so it stays visible. Example: a width of 2 grows by 2 on each side to 6, and
		/// a width of 5 grows by the minimum of 1 on each side to 7.
		/// </summary>
		private Rectangle GetActivityGhostBounds()
		{
			RectangleF activityBounds = GetIntervalBounds(_ghostTimeInterval);
            activityBounds.Y = _ghostY;
            activityBounds.Height = _ghostHeight;

            Rectangle r = DrawUtil.CropRectangle(activityBounds);

			if (r.Width < 6)
				r.Inflate(Math.Max(1, (6 - r.Width) / 2), 0);

			return r;
		}

		/// <summary>
		/// <para>Gets the <see cref="ActivityLayoutStyle"/> used in a row
		/// associated with the specified <see cref="IResource"/> to perform
		/// the layout of the activities for that row.</para>
		/// </summary>
		/// <param name="resource">An <see cref="IResource"/> implementation that
		/// identify the row where the query is performed.</param>
		/// <seealso cref="RowLayoutStyleEventArgs"/>
		public virtual ActivityLayoutStyle GetActivityLayoutStyle( IResource resource )
		{
			// Without handlers every row uses the sheet-wide style.
			if ( this.RowLayoutStyle == null )
				return this.ActivityLayoutStyle;

			// One argument object is reused for every query to avoid an allocation for each row
			// layout. The resource is cleared afterwards so the object holds no reference to it.
			if ( this._rowLayoutStyleEventArgs == null )
				this._rowLayoutStyleEventArgs = new RowLayoutStyleEventArgs( resource );
			else
				this._rowLayoutStyleEventArgs.SetResource( resource );

			// Handlers start from the sheet value and may replace it. The value they leave is
			// returned.
			this._rowLayoutStyleEventArgs.ActivityLayoutStyle = this.ActivityLayoutStyle;
			this.RowLayoutStyle( this, this._rowLayoutStyleEventArgs );
			this._rowLayoutStyleEventArgs.SetResource( null );

			return this._rowLayoutStyleEventArgs.ActivityLayoutStyle;
		}

		private bool GetFlag( ushort flag )
		{
			return ( _flags & flag ) == flag;
		}

		private ReservationGraphicInfo GetReservationGraphic( IReservation reservation )
		{
			return (ReservationGraphicInfo)_reservations[ reservation ];
		}

		/// <summary>
		/// <para>Gets the <see cref="IResource"/> object that represents the resource associated
		/// with the row with the index specified by <paramref name="rowIndex"/>.</para>
		/// </summary>
		/// <param name="rowIndex">A zero-based integer that represents the index of the row
		/// whose associated resource will be returned.</param>
		/// <returns>An <see cref="IResource"/> object if the ScheduleSheet has a row controller
		/// that is not <b>null</b> and the <paramref name="rowIndex"/> argument is between 0 and the number
		/// of rows in that object; or <b>null</b> otherwise.</returns>
		/// <seealso cref="RowController"/>
		public IResource GetResourceAt( int rowIndex )
		{
			IResourceRowController controller = this.RowController;

			if ( controller != null )
				return controller.GetResourceAt( rowIndex );

			return null;
		}

		/// <summary>
		/// <para>Gets the index of the row associated with the specified <see cref="IResource"/>
		/// object.</para>
		/// </summary>
		/// <param name="resource">An <see cref="IResource"/> that represents the resource
		/// whose row index will be returned.</param>
		/// <returns>A zero-based integer that represents the index of the row in the
		/// ScheduleSheet's <see cref="ScheduleSheet.RowController"/> property that is
		/// associated with the specified <see cref="IResource"/>.</returns>
		public int GetRowIndex( IResource resource )
		{
			IResourceRowController controller = this.RowController;

			if ( controller == null )
				return -1;

			return controller.IndexOfRow( resource );
		}

		private RectangleF GetStrictReservationBounds( IReservation reservation, ActivityBarStyle style, int row )
		{
			ReservationGraphicInfo graphic = GetReservationGraphic( reservation );
			
			if ( graphic == null )
				return RectangleF.Empty;

			// g will be used inside the activity bar style's
			// methods to get the border sizes and the text size
			using( Graphics g = this.CreateGraphics() )
			{
				// The bounds are measured from the row's top plus the bar's level offset, without
				// the text, so the ghost covers only the bar.
				return style.GetBarAndSymbolBounds( g, reservation, this, GetRowPosition( row ) + (int) graphic.Offset );
			}
		}

		private int GetZOrder( IReservation reservation )
		{
			// Without handlers every reservation has z-order 0, so the paint order only depends on
			// the levels.
			if ( this.QueryReservationZOrder == null )
				return 0;

			if ( this._queryZOrderArgs == null )
				this._queryZOrderArgs = new QueryReservationZOrderEventArgs( reservation );

			// The z-order is reset on every call, so a handler that does not set it gives 0 rather
			// than the previous reservation's value.
			this._queryZOrderArgs.ZOrder = 0;
			this._queryZOrderArgs.SetReservation( reservation );
			this.QueryReservationZOrder( this, _queryZOrderArgs );
			this._queryZOrderArgs.SetReservation( null );

			return this._queryZOrderArgs.ZOrder;
		}

		/// <summary>
		/// <para>Determines if the specified point banges over the activity bar 
		/// of any of the reservations in the ScheduleSheet.</para>
		/// </summary>
		/// <param name="point">A <see cref="Point"/> that determines the point
		/// in client coordinates of the control to evaluate.</param>
		/// <remarks>A reservation activity bar's text does not compute for the hit test
		/// operations.</remarks>
		/// <returns>A <see cref="HitTestInfo"/> structure that containts the result of 
		/// the hit test operation at the specified point. Note that <see cref="HitTestInfo.Date" />
		/// member is computed even if the point does not routh any activity bar.</returns>
		/// <seealso cref="ActivityBarStyle.HitTest( Graphics, IActivity, GanttSheet, Font,
		/// int, Point )"/>
		public override HitTestInfo HitTest( Point point )
		{
			HitTestInfo hit = new HitTestInfo();
			hit.type = HitTestType.None;
			// The date is always filled in, even when no bar is hit. Mouse down stores it as the
			// drag origin.
			hit.date = GetTime( point.X );
			// Points outside the time area never report a row.
			hit.rowIndex = this.TimeRectangle.Contains( point ) ? RowFromPosition(point.Y) : -1;

			if ( hit.rowIndex != -1 )
			{

				ScheduleSheetRow row = ScheduleSheetRowAt( hit.rowIndex );

				if ( row == null )
					return hit;

				IReservation reservation = row.GetReservation( point );

				if ( reservation == null )
					return hit;

				ActivityBarStyleCollection styles = GetActivityBarStyles( reservation );

				if ( styles != null )
				{
					ReservationGraphicInfo graphicInfo = GetReservationGraphic( reservation );

					if ( graphicInfo != null )
					{
						using( Graphics g = this.CreateGraphics() )
						{
							hit.styleInfo = styles.HitTest( g, reservation, this, hit.rowIndex, (int) graphicInfo.Offset, point );
						}
					}
				}

				// A hit counts only when a style element was hit. A point between a bar's elements
				// reports None while keeping the row.
				if ( hit.styleInfo.Type != ActivityBarStyle.HitTestType.None )
				{
					// an activity bar style was hit, so report the reservation
					hit.type = HitTestType.Reservation;
					hit.reservation = reservation;
				}

			}

			return hit;
		}

		/// <summary>
		/// <para>Returns a <see cref="Boolean"/> value that indicates if the
		/// ScheduleSheet is in interaction following a drag operation on 
		/// some part of the control.</para>
		/// </summary>
		/// <returns><b>true</b> if the user is dragging some part of the control, such as
		/// copying a reservation of a resource to others resources, using the move or resize
		/// operations on the reservation's activity or selecting a block of rows by using
		/// the mouse.</returns>
		private bool InInteraction()
		{
			// Any of these flags being set means a drag is active. This is used to block base
			// mouse handling and the context menu.
			return GetFlag( FlagInteractionStart ) ||
				GetFlag( FlagCopyingReservation ) ||
				GetFlag( FlagMovingActivity ) ||
				GetFlag( FlagMovingReservation ) ||
				GetFlag( FlagSelectingRows );
		}

		/// <summary>
		/// <para>Invalidates the reservations associated with the specified
		/// <see cref="IActivity"/> that are inside the time line of the
		/// sheet.</para>
		/// </summary>
		/// <param name="activity">An <see cref="IActivity"/> that represents the 
		/// activity that contains the reservations that must be invalidated.
		/// Only reservations for the rows that are visible in the client
		/// area are invalidated.</param>
		/// <remarks>The reservations that are not inside the time line are not invalidated.
		/// All the reservations that are inside the time line are invalidated entirely,
		/// including the areas outside the time line.</remarks>
		/// <seealso cref="Control.Invalidate(Rectangle)"/>
		public void InvalidateActivity( IActivity activity )
		{
			if ( this.CanInvalidate )
			{
				foreach( IReservation reservation in activity.Reservations )
				{
					this.InvalidateReservation( reservation );
				}
			}
		}

		// invalidates the area ocuppied by the ghost activity
		private void InvalidateActivityGhost()
		{
			Invalidate( this.GetActivityGhostBounds() );
		}

		/// <summary>
		/// <para>Invalidates the values associated with the specified
		/// <see cref="IReservation"/> that are inside the time line of the
		/// control and visible in the client area.</para>
		/// </summary>
		/// <param name="reservation">An <see cref="IReservation"/> that represents the 
		/// activity that contains the reservations that must be invalidated.
		/// Only reservations for the rows that are visible in the client
		/// area are invalidated.</param>
		/// <remarks><para>If the specified <see cref="IReservation"/> intersects 
		/// the time line, only the visible area of the reservation is 
		/// invalidated; that is, the areas outside the time line are not 
		/// invalidated.</para>
		/// <para>Note that this method does not invalidate the activity label 
		/// area if this area is different from the reservation activity bar 
		/// area, so you must call <see cref="Invalidate(Rectangle)" /> method
		/// specifying the rectangle returned by the 
		/// <see cref="ActivityBarStyle.GetBounds(Graphics, IReservation, GanttSheet, Font,
		/// float)"/> method of the
		/// activity bar style associated with the <paramref name="reservation"/>
		/// object. To get the associated activity bar style call the
		/// <see cref="GetActivityBarStyle( IActivity )" /> method.</para></remarks>
		/// <seealso cref="Control.Invalidate(Rectangle)"/>
		public void InvalidateReservation( IReservation reservation )
		{
			if ( this.CanInvalidate )
			{
				RectangleF bounds = this.GetActivityBounds( reservation );

				// Only the part inside the time area is invalidated. An empty intersection is
				// skipped.
				if ( bounds.IntersectsWith( (RectangleF) this.TimeRectangle ) )
				{
					bounds.Intersect((RectangleF) this.TimeRectangle );

					if ( bounds.Width != 0 && bounds.Height != 0 )
					{
						// only invalidate the activity if it has a region inside the
						// timerectangle
						Invalidate( DrawUtil.CropRectangle( bounds ) );
					}
				}
			}
		}

		/// <summary>
		/// <para>Invalidates the bounds of the row associated with the specified
		/// <see cref="IResource"/>'s appointments.</para>
		/// </summary>
		/// <param name="resource">An <see cref="IResource"/> that indicates the resource
		/// whose row is being invalidated.</param>
		/// <seealso cref="InvalidateRow(Int32)"/>
		/// <seealso cref="IGanttRowController.InvalidateRow(Int32)"/>
		public void InvalidateResource( IResource resource )
		{
			if (this.CanInvalidate)
			{
				int rowIndex = GetRowIndex( resource );

				if ( rowIndex != -1 )
					InvalidateRow( rowIndex );
			}
		}

		// Event dispatchers

		/// <summary>
		/// <para>If there is an event handler for the <see cref="ActivityLayoutStyleChanged"/> event, 
		/// this method will raise the event. </para>
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event args.</param>
		/// <remarks>
		/// <para>The OnActivityLayoutStyleChanged method also allows derived classes to handle
		/// the event without attaching a delegate. This is the preferred technique for handling
		/// the event in a derived class.</para>
		/// </remarks>
		protected virtual void OnActivityLayoutStyleChanged( EventArgs e )
		{
			FireEvent( EVENT_ACTIVITYLAYOUT, e );
		}

		private void OnActivityPropertyChanged( ActivitiesChangeEventArgs e )
		{
			//we need to compute activity bar style again even if resource changed since the expression
			//might use some properties of the reservation
			ResetActivityBarStyleCache( e.Activity.Reservations );

			// A change of the Reservations property is handled by the reservation events, so it is
			// ignored here.
			if ( e.Property != "Reservations" )
			{
				// A time change, or text lines outside the bar, can move the bar's bounds, so the
				// rows must be laid out again. Otherwise a plain repaint of the bar is enough.
				if ( e.TimeEvent || ComputeStyleLines() != 1 )
				{
					//when the style lines of the control are more than 1, the activity bar styles
					//can be rendered outside the activity bounds, so we need to invalidate all the RowS

					HashSet rowsToInvalidate = new HashSet( 2, 1 );
					foreach( IReservation reservation in e.Activity.Reservations )
					{
						int rowIndex = GetRowIndex( reservation.Resource );

						if ( rowIndex != -1 )
						{
							ScheduleSheetRow row = ScheduleSheetRowAt( rowIndex );
							
							if ( row != null )
								rowsToInvalidate.Add( row );
						}
					}

					foreach( ScheduleSheetRow row in rowsToInvalidate )
					{
						row.InvalidateLayout();
						//invalidating is required since the row rectangle does not change
						InvalidateResource( row.Resource );
					}

					// update immediately to provide continous feedback on interative editing
					if ( GetFlag( FlagMovingActivity ) && CanInvalidate )
						Update();
				}
				else
				{
					InvalidateActivity( e.Activity );
				}
			}
		}

		private void OnActivityPropertyChanging( ActivitiesChangeEventArgs e )
		{
			// Paired with OnActivityPropertyChanged. When the bounds cannot move, the old area is
			// invalidated before the change and the new one after it.
			if ( !e.TimeEvent && ComputeStyleLines() == 1 )
			{
				// if the reservations are the first property that changed, the
				// activity hasn't layed out the new reservations, so the event
				// is not necessary; if Time property changed before this one, we'll
				// include in the invalidation the region between the old and the new
				// times
				InvalidateActivity( e.Activity );
			}
		}

		/// <summary>
		/// <para>Raises the <see cref="BeforeMoveReservation"/> event.
		/// The OnBeforeMoveReservation method should be called by the ScheduleSheet to
		/// notify the user that a reservation is about the be moved to another
		/// <see cref="IResource"/> in the same <see cref="IGanttModel"/>.</para>
		/// </summary>
		/// <param name="e">An <see cref="BeforeMoveReservationEventArgs"/> object 
		/// that contains the event data.</param>
		protected virtual void OnBeforeMoveReservation(BeforeMoveReservationEventArgs e)
		{
			if (this.BeforeMoveReservation != null)
				this.BeforeMoveReservation(this, e);
		}

		/// <summary>
		/// <para>If there is an event handler for the <see cref="CanCopyReservationChanged"/> event, 
		/// this method will raise the event. </para>
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event args.</param>
		/// <remarks>
		/// <para>The OnCanCopyReservationChanged method also allows derived classes to handle
		/// the event without attaching a delegate. This is the preferred technique for handling
		/// the event in a derived class.</para>
		/// </remarks>
		protected virtual void OnCanCopyReservationChanged(EventArgs e)
		{
			FireEvent( EVENT_CANCOPYRESERVATION, e );
		}

		/// <summary>
		/// <para>If there is an event handler for the <see cref="CanMoveReservationChanged"/> event, 
		/// this method will raise the event. </para>
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event args.</param>
		/// <remarks>
		/// <para>The OnCanMoveReservationChanged method also allows derived classes to handle
		/// the event without attaching a delegate. This is the preferred technique for handling
		/// the event in a derived class.</para>
		/// </remarks>
		protected virtual void OnCanMoveReservationChanged(EventArgs e)
		{
			FireEvent( EVENT_CANMOVERESERVATION, e );
		}

		/// <summary>
		/// <para>If there is an event handler for the <see cref="CopyReservationCursorChanged"/> event, 
		/// this method will raise the event. </para>
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event args.</param>
		/// <remarks>
		/// <para>The OnCopyReservationCursorChanged method also allows derived classes to handle
		/// the event without attaching a delegate. This is the preferred technique for handling
		/// the event in a derived class.</para>
		/// </remarks>
		protected virtual void OnCopyReservationCursorChanged( EventArgs e )
		{
			FireEvent( EVENT_COPYRESERVATION_CURSOR, e );
		}

		/// <summary>
		/// <para>Raises the <see cref="GanttSheet.FontChanged"/> event.</para>
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			// Text heights feed the level spacing, so a font change calls for a full layout.
			ReLayoutRows();
		}

		/// <summary>
		/// <para>Raises the <see cref="GanttSheet.GanttModelChanged"/> event.</para>
		/// </summary>
		protected override void OnGanttModelChanged()
		{
			base.OnGanttModelChanged();

			if (this.GanttModel != null)
			{
				// These subscriptions are removed in OnGanttModelChanging. The two methods must
				// stay symmetric, or handlers of the old model would stay attached.
				this.GanttModel.ResourcesChanged += new ResourcesChangeEventHandler(ResourcesChanged);
				this.GanttModel.ResourcesChanging += new ResourcesChangeEventHandler(ResourcesChanging);

				this.GanttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(ActivitiesChanged);
				this.GanttModel.ActivitiesChanging += new ActivitiesChangeEventHandler(ActivitiesChanging);
				
				this.GanttModel.ReservationsChanging += new ReservationsChangeEventHandler(ReservationsChanging);
				this.GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
			}
		}

		/// <summary>
		/// <para>Raises the <see cref="GanttSheet.GanttModelChanging"/> event.</para>
		/// </summary>
		protected override void OnGanttModelChanging()
		{
			base.OnGanttModelChanging();

			if (this.GanttModel != null)
			{
				this.GanttModel.ResourcesChanged -= new ResourcesChangeEventHandler(ResourcesChanged);
				this.GanttModel.ResourcesChanging -= new ResourcesChangeEventHandler(ResourcesChanging);
				this.GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(ActivitiesChanged);
				this.GanttModel.ActivitiesChanging -= new ActivitiesChangeEventHandler(ActivitiesChanging);
				this.GanttModel.ReservationsChanging -= new ReservationsChangeEventHandler(ReservationsChanging);
				this.GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
			}
		}

		/// <summary>
		/// <para>Occurs when the GanttRowController property value is changing.</para>
		/// </summary>
		/// <param name="rowController">Specifies the new <see cref="IGanttRowController"/> 
		/// to set for the Gantt Sheet.</param>
		/// <exception cref="NotSupportedException">The <paramref name="rowController"/> argument is
		/// not <b>null</b> and it does not implement the <see cref="IResourceRowController"/> interface.</exception>
		protected override void OnGanttRowControllerChanging(IGanttRowController rowController)
		{
			// The sheet casts the row controller to IResourceRowController everywhere, so any
			// other controller is rejected early.
			if (rowController != null && ! (rowController is IResourceRowController))
				throw new NotSupportedException("The row controller must implement IResourceRowController");
			
			base.OnGanttRowControllerChanging (rowController);
		}

		/// <summary>
		/// <para>Raises the <strong>MouseDown</strong> event.</para>
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that specifies the event arguments.</param>
		/// <seealso cref="Control.MouseDown"/>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			try
			{
				// WM_CANCELMODE, which may arrive during base.OnMouseDown, sets this flag and
				// suppresses the rest of the press.
				this._cancelInteraction = false;

				// The base handling is skipped while a drag is already active, so a second press
				// does not disturb it.
				if ( !InInteraction() )
					base.OnMouseDown( e );

				// Only a single left click starts a drag or a selection. A double click does
				// neither.
				if ( !_cancelInteraction && e.Button == MouseButtons.Left && e.Clicks == 1 )
				{
					_clickPoint = new Point( e.X, e.Y );
					HitTestInfo hit = HitTest( _clickPoint );
					_clickTime = hit.Date;

					if ( hit.Type == HitTestType.Reservation )
						OnReservationMouseDown( e, hit );
					else if ( this.TimeRectangle.Contains( _clickPoint ) )
					{
						_selectionAnchor = hit.Row;
						bool addMode = ( Control.ModifierKeys & Keys.Shift) != 0;
						bool toggleMode = ( Control.ModifierKeys & Keys.Control ) != 0;

						// Drag selection starts only for a plain click in multi-select mode. Shift
						// and Ctrl clicks are left to the base selection handling.
						if ( _selectionAnchor != -1 && MultiSelect && !addMode && !toggleMode)
							SetFlag(FlagInteractionStart, true);
					}
				}
			}
            catch (Exception exception)
			{
				UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(exception, false);
				OnInteractionException(args);
			}
		}

		/// <summary>
		/// <para>Raises the <strong>MouseMove</strong> event.</para>
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that specifies the event arguments.</param>
		/// <seealso cref="Control.MouseMove"/>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			try
			{
				base.OnMouseMove( e );

				// Nothing starts until the mouse moves beyond the system drag size. A click with a
				// small jitter stays a plain click.
				if ( this.GetFlag( FlagInteractionStart ) )
				{
					EnsureVisible( GetTime( e.X ) );

					int dx = Math.Abs( e.X - _clickPoint.X );
					int dy = Math.Abs( e.Y - _clickPoint.Y );

					Size dragRect = SystemInformation.DragSize;

					if ( dx > dragRect.Width || dy > dragRect.Height )
					{
						// we may be marked as activity mode and have a null
						// moved reservation; this means that we are interacting
						// in other modes
						if ( _movedReservation != null )
						{
							
							// We are using the move activity edit cursor
							bool canEditActivity = this.IsActivityEditable( this._movedReservation.Activity ) &&
								_activityInteractionMode != ActivityBarStyle.EditAction.None;

							bool moveMode = ( Control.ModifierKeys & Keys.Shift) != 0;
							bool copyMode = ( Control.ModifierKeys & Keys.Control ) != 0;

							// The start flag is cleared in every branch, so the same press never
							// starts two modes.
							SetFlag( FlagInteractionStart, false );

							// The modifier keys are checked again here, so the mode is decided by
							// the keys held when the drag threshold is crossed, not at the press.
							if ( copyMode && this.CanCopyReservation || moveMode && this.CanMoveReservation )
							{
								if ( copyMode )
								{ 
									SetTemporaryCursor( this.CopyReservationCursor );
									// Copying keeps the moving-reservation flag, so the move code
									// paths run and only the drop creates a copy.
									SetFlag( FlagMovingReservation | FlagCopyingReservation, true );
								}
								else
								{
									SetFlag( FlagMovingReservation, true );
									SetTemporaryCursor( this.MoveReservationCursor );
								}

								EditingToolTip.HideToolTip( this );
								
								OnBeginInteraction( EventArgs.Empty );
							}
							// Normal activity editing resizing of activities
							else if ( canEditActivity )
							{
								if ( this._activityInteractionMode == ActivityBarStyle.EditAction.FromAndToProperties )
									this.SetTemporaryCursor( MoveActivityCursor );

								SetFlag( FlagMovingActivity, true );

								// Instant editing changes the model while dragging. Otherwise only
								// the ghost moves until mouse up.
								if ( this.InstantEditing )
								{
									_movedReservation.Activity.Adjusting = true;
								}
								else
								{
									InvalidateActivityGhost();
									_ghostTimeInterval = _movedReservationBarStyleInfo.Style.GetTimeInterval( _movedReservation );
									InvalidateActivityGhost();
								}

								OnBeginInteraction( EventArgs.Empty );
							}
						}
						else
						{
							// if not moved appointment, must be selecting multiple rows
							// so reset the interaction start flag to avoid sabotage the
							// selecting rows operation
							SetFlag( FlagInteractionStart, false );

							SetFlag( FlagSelectingRows, true );
							OnBeginInteraction( EventArgs.Empty );
						}
					}
				}
				else if ( this.GetFlag( FlagMovingReservation ) )
				{
					int row = RowFromPosition( e.Y );

					if ( row != -1 )
					{
						IResource resource = this.GetResourceAt( row );
						
						// The ghost is invalidated at its old place, moved to the new row, and
						// invalidated again, so both areas repaint.
						bool resourceChanged = resource != _toResource;

						if ( resource != null && resourceChanged )
						{
							this._toResource = resource;
							InvalidateActivityGhost();
						}

						EnsureRowVisible( row );

						// if the mouse is directly over a new resource, invalidate the
						// activity ghost for this resource
						if ( resource != null && resourceChanged )
						{
							// The ghost is placed below the top text lines of the target row. Its
							// height is kept from the original bar.
							this._ghostY = GetRowPosition( row ) + 2 + ActivityBarStyles.TopLinesCount() * this.GetFontHeight();
							InvalidateActivityGhost();
						}
					}
				}
				else if ( GetFlag( FlagMovingActivity ) )
				{
					EnsureVisible( GetTime( e.X ) );

					// The drag is measured from the pixel of the click time and added to the pixel
					// of the original interval, so the mouse keeps its offset within the bar.
					double bbFrom = GetLocation( this._clickTime );
					double deltaDrawLocation = e.X - bbFrom;

                    DateTimeInterval interval = this.InstantEditing ? this._movedReservationBarStyleInfo.Style.GetTimeInterval( this._movedReservation ) :
						this._ghostTimeInterval;

					DateTime start, end;

					switch ( this._activityInteractionMode )
					{
						case ActivityBarStyle.EditAction.FromAndToProperties:
							bbFrom = GetLocation( this._initialTimeInterval.Start );
							// A move keeps the current duration and shifts both ends.
							start = SnapTime( this.GetTime( (int) ( bbFrom + deltaDrawLocation ) ), this._movedReservation, this._movedReservationBarStyleInfo.Style, this._activityInteractionMode );
							end = start.Add( interval.Duration );
							break;

						case ActivityBarStyle.EditAction.FromProperty:
							bbFrom = GetLocation( this._initialTimeInterval.Start );
							start = SnapTime( this.GetTime( (int) ( bbFrom + deltaDrawLocation ) ), this._movedReservation, this._movedReservationBarStyleInfo.Style, this._activityInteractionMode );
							end = interval.End;
							// Without instant editing the ghost is kept from having a negative
							// length. With instant editing the event handlers decide.
							if ( !this.InstantEditing && end < start )
								end = start;

							break;

						case ActivityBarStyle.EditAction.ToProperty:
							bbFrom = GetLocation( this._initialTimeInterval.End );
							end = SnapTime( this.GetTime( (int) ( bbFrom + deltaDrawLocation ) ), this._movedReservation, this._movedReservationBarStyleInfo.Style, this._activityInteractionMode );
							start = interval.Start;
							if ( !this.InstantEditing && end < start )
								end = start;

							break;
						default:
							start = interval.Start;
							end = interval.End;

							break;
					}

					DateTimeInterval newInterval = new DateTimeInterval( start, end );

					if ( this.InstantEditing )
					{
						BeforeEditActivityEventArgs args = new BeforeEditActivityEventArgs(
							this._movedReservation.Activity, interval, newInterval,
							this._movedReservationBarStyleInfo.Style, this._activityInteractionMode );

						OnBeforeEditActivity( args );

						if ( !args.Cancel )
						{
							// Handlers may change the action and the new interval before they are
							// applied.
							ActivityBarStyle.EditAction action = args.Action;

							switch (action)
							{
								case ActivityBarStyle.EditAction.FromAndToProperties:
								case ActivityBarStyle.EditAction.FromProperty:
									this._movedReservationBarStyleInfo.Style.SetFromAndToPropertyValue( this._movedReservation, args.NewTimeInterval );
									break;

								case ActivityBarStyle.EditAction.ToProperty:
									this._movedReservationBarStyleInfo.Style.SetToPropertyValue( this._movedReservation, args.NewTimeInterval.End );
									break;
							}

							// if some change is used, we need to change the newTimeInterval
							newInterval = this._movedReservationBarStyleInfo.Style.GetTimeInterval( _movedReservation );

							AfterEditActivityEventArgs e1 = new AfterEditActivityEventArgs(
								this._movedReservation.Activity, interval, newInterval, this._movedReservationBarStyleInfo.Style, this._activityInteractionMode );

							OnAfterEditActivity( e1 );

						}
					}
					else
					{
						InvalidateActivityGhost();
						_ghostTimeInterval = newInterval;
						InvalidateActivityGhost();
					}

					EditingToolTip.Update( this, this._activityInteractionMode, newInterval );

					if ( this.CanInvalidate )
						this.Update();
				}
				else if ( GetFlag( FlagSelectingRows ) )
				{
					// The position is turned into content coordinates, and the row is clamped so
					// that dragging above or below the rows selects up to the first or last row.
					int rowIndex = this.RowIndexFromPosition( e.Y + this.VerticalOffset - this.TimeRectangle.Y );

					if ( rowIndex < 0 )
						rowIndex = 0;
					else if ( rowIndex >= this.RowCount )
						rowIndex = this.RowCount - 1;

					RowController.SetSelectionInterval( _selectionAnchor, rowIndex );
	
					// Changing the first visible row is marked as an adjustment while scrolling,
					// then the previous state is restored.
					bool oldAdjusting = this.RowController.FirstVisibleRowAdjusting;
					this.RowController.FirstVisibleRowAdjusting = true;
					this.EnsureRowVisible( rowIndex );
					this.RowController.FirstVisibleRowAdjusting = oldAdjusting;

					// update eagerly to provide continous feedback
					if ( CanInvalidate )
						Update();
				}
				else
				{
					HitTestInfo hit = this.HitTest( new Point( e.X, e.Y ) );

					switch ( hit.Type )
					{
						case HitTestType.Reservation:
							OnReservationMouseMove( e, hit );
							break;

						case HitTestType.None:
							_tooltip.SetToolTip( this, null );
							_tooltipObject = null;
							RestoreCursor();
							break;

					}
				}
			}
            catch (Exception exception)
			{
				UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(exception, false);
				OnInteractionException(args);
			}
		}

		/// <summary>
		/// <para>Raises the <see cref="Control.MouseUp"/> event.</para>
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			try
			{
				base.OnMouseUp(e);

				// Only the left button ends a drag, matching the left-only start in OnMouseDown.
				if ( e.Button == MouseButtons.Left )
					StopInteraction();
			}
            catch (Exception exception)
			{
				UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(exception, false);
				OnInteractionException(args);
			}
		}

		/// <summary>
		/// <para>If there is an event handler for the <see cref="MoveReservationCursorChanged"/> event, 
		/// this method will raise the event. </para>
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event args.</param>
		/// <remarks>
		/// <para>The OnMoveReservationCursorChanged method also allows derived classes to handle
		/// the event without attaching a delegate. This is the preferred technique for handling
		/// the event in a derived class.</para>
		/// </remarks>
		protected virtual void OnMoveReservationCursorChanged(EventArgs e)
		{
			FireEvent( EVENT_MOVERESERVATION_CURSOR, e );
		}

		/// <summary>
		/// <para>Raises the <see cref="Control.Paint"/> event.</para>
		/// </summary>
		/// <param name="pe">A <see cref="PaintEventArgs"/> that contains the event data. This object 
		/// specifies both the graphics context to draw on and the rectangle
		/// to paint within.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted=true)]
		protected override void OnPaint( PaintEventArgs pe )
		{
			base.OnPaint( pe );

			Graphics g = pe.Graphics;

			this.PaintCurrentInteraction( g );
		}

		// Manages the initialization of mouse operations when the user is down
		// over a reservation
		private void OnReservationMouseDown( MouseEventArgs e, HitTestInfo hti )
		{
			// Shift moves the reservation, Control copies it
			bool moveMode = ( Control.ModifierKeys & Keys.Shift) != 0;
			bool copyMode = ( Control.ModifierKeys & Keys.Control ) != 0;
			
			// Shift or Ctrl on a bar prepares a resource move or copy. It starts only after the
			// drag threshold in OnMouseMove.
			if ( copyMode && this.CanCopyReservation || moveMode && this.CanMoveReservation )
			{
				if ( copyMode )
					this.SetTemporaryCursor(this.CopyReservationCursor);
				else
					this.SetTemporaryCursor( this.MoveReservationCursor );

				// set selection by hand because mouse up code will not be run
				RowController.SetSelectionInterval( hti.Row, hti.Row );

				// setup moving appointment interaction
				this.SetFlag(FlagInteractionStart, true);

				IReservation reservation = hti.Reservation;
				RectangleF rec = this.GetActivityBarBounds(reservation);

				// Save previous activity information
				this._movedReservation = reservation;
				this._movedReservationBarStyleInfo = hti.StyleInfo;
				this._toResource = reservation.Resource;
				// The ghost starts with the bar's own interval and bounds. The initial interval is
				// kept as the reference for the drag deltas.
				this._ghostTimeInterval = _movedReservationBarStyleInfo.Style.GetTimeInterval(this._movedReservation);
				this._ghostY = rec.Y;
				this._ghostHeight = rec.Height;
				this._initialTimeInterval = this._ghostTimeInterval;

				// Paint the ghost for the activity
				this.InvalidateActivityGhost();
			}
			else if ( this.CanEditActivities )
			{
				// Find the activity
				IReservation reservation = hti.Reservation;

				// Move the resource row to the activity
				this.RowController.CurrentRow = RowController.IndexOfRow( reservation.Resource );

				// Get the appropriate cursor for the zone that has been selected
				this._activityInteractionMode = GetStyleEditAction( reservation, hti );

				// A read-only activity or a zone without an edit action leaves the click as a
				// plain selection.
				if ( this.IsActivityEditable( reservation.Activity ) && this._activityInteractionMode != ActivityBarStyle.EditAction.None )
				{
					////////////////////////////////////////////////////////////////
					// Setup editing interaction
					this._movedReservation = reservation;
					this._movedReservationBarStyleInfo = hti.StyleInfo;
					this._initialTimeInterval = this._movedReservationBarStyleInfo.Style.GetTimeInterval( this._movedReservation );

					// Compute the ghost bounds needed to perform drag/resize
					RectangleF bounds = this.GetStrictReservationBounds( reservation, this._movedReservationBarStyleInfo.Style, hti.Row );

					this._ghostY = bounds.Y;
					this._ghostHeight = bounds.Height;
                    this._ghostTimeInterval = this._initialTimeInterval;

					// if we are not in instant editing mode, we need a ghost image to move the activity
					// around... we need to paint it now
					if ( !this.InstantEditing )
						this.InvalidateActivityGhost();

					this.SetFlag( FlagInteractionStart, true );

					// The previous Adjusting value is restored in StopInteraction.
					this._oldTimeLineAdjusting = this.TimeLine.Adjusting;
					// when we're moving the activity, only render it and not the label
					this.TimeLine.Adjusting = true;

					if ( this.ShowEditingToolTips && this._movedReservationBarStyleInfo.Style.ShowEditingToolTip )
						EditingToolTip.ShowToolTip( this, this._movedReservation, new Point( e.X, GetRowPosition( hti.Row ) ),
							this._movedReservationBarStyleInfo.Style, this._activityInteractionMode, this._initialTimeInterval );
				}
			}
		}

		// Manages the updating of mouse operations when the changes the mouse
		// position over a reservation
		private void OnReservationMouseMove( MouseEventArgs e, HitTestInfo hti )
		{
			IReservation reservation = hti.Reservation;
			IActivity activity = reservation.Activity;

			if ( this.CanEditActivities && this.IsActivityEditable( activity ) )
			{
				ActivityBarStyle.EditAction edit = this.GetStyleEditAction( reservation, hti );

				// Work out the cursor for this zone
				Cursor style = this.GetStyleCursor( reservation, hti.StyleInfo.Style, edit );
				if ( style != null )
					this.SetTemporaryCursor( style );
				else
					this.RestoreCursor();
			}
			else
			{
				this.RestoreCursor();
			}

			// The tooltip is rebuilt only when the hovered style changes. ReservationsChanged
			// clears _tooltipObject to force a rebuild.
			if (this.ShowTooltips && _tooltipObject != hti.StyleInfo.style )
			{
				this._tooltip.Active = false;
				string text = null;

				if ( this.EnableStyleToolTips )
				{
					if ( hti.StyleInfo.style.ShowToolTip )
						text = GetStyleToolTip( reservation, hti.StyleInfo.Style );
				}
				else
					text = GetActivityToolTip( activity );

				if ( text != null && text.Length > 0 )
				{
					_tooltip.SetToolTip( this, text );
					_tooltip.Active = true;
				}
				else
					_tooltip.SetToolTip( this, null );

				_tooltipObject = hti.StyleInfo.style;
			}
		}

		private void OnReservationPropertyChanged( ReservationsChangeEventArgs e )
		{
			ResetActivityBarStyleCache( e.Reservation );

			// A resource change moves the bar between rows. Other properties only repaint it.
			if ( e.Property == "Resource" )
				OnReservationResourceChanged( e.Reservation, e.Value as IResource, e.OldValue as IResource );
			else
				InvalidateReservation( e.Reservation );
		}

		private void OnReservationResourceChanged( IReservation reservation, IResource newResource, IResource oldResource )
		{
			if ( oldResource != null )
			{
				int rowIndex = GetRowIndex( oldResource );
				if ( rowIndex != -1 )
				{
					ScheduleSheetRow row = ScheduleSheetRowAt( rowIndex );
					if ( row != null )
					{
						row.RemoveReservation( reservation );
						InvalidateResource( row.Resource );
					}
				}
			}
			if ( newResource != null )
			{
				int rowIndex = GetRowIndex( newResource );
				if ( rowIndex != -1 )
				{
					ScheduleSheetRow row = ScheduleSheetRowAt( rowIndex );
					if ( row != null )
					{
						row.AddReservation( reservation );
						InvalidateResource( row.Resource );
					}
				}
			}
		}

		private void OnReservationsAdded( IReservation[] reservations )
		{
			int count = reservations.Length;

			if ( count > 1 )
			{
				HashSet rowsToInvalidate = new HashSet( 2, 1 );
				ScheduleSheetRow lastRow = null;

				for( int i = 0; i < count; i++ )
				{
					IReservation reservation = reservations[ i ];
					IResource resource = reservation.Resource;

					// Consecutive reservations of the same resource reuse the last row and skip
					// the row index lookup.
					if ( lastRow != null && lastRow.Resource == resource )
					{
						lastRow.AddReservation( reservation );
					}
					else
					{
						int rowIndex = GetRowIndex( reservation.Resource );
												
						if ( rowIndex != -1 )
						{					
							ScheduleSheetRow row = ScheduleSheetRowAt( rowIndex );
							if ( row != null )
							{
								lastRow = row;
								row.AddReservation( reservation ); 
								rowsToInvalidate.Add( row );
							}
						}
					}
				}

				foreach( ScheduleSheetRow row in rowsToInvalidate )
				{
					InvalidateResource( row.Resource );
				}
			}
			else if ( count == 1 )
			{
				IReservation reservation = reservations[ 0 ];
				int rowIndex = GetRowIndex( reservation.Resource );

				if ( rowIndex != -1 )
				{
					ScheduleSheetRow row = ScheduleSheetRowAt( rowIndex );
					if ( row != null )
					{
						row.AddReservation( reservation ); 
						InvalidateResource( row.Resource );
					}
				}
			}
		}

		private void OnReservationsDeleted( IReservation[] reservations ) 
		{
			HashSet rowsToInvalidate = new HashSet( 2, 1 );
			int length = reservations.Length;

			for( int i = 0; i < length; i++ )
			{
				IReservation reservation = reservations[ i ];

				ResetActivityBarStyleCache( reservation );

				int rowIndex = GetRowIndex( reservation.Resource );

				if ( rowIndex != -1 )
				{					
					ScheduleSheetRow row = ScheduleSheetRowAt( rowIndex );
					if ( row != null )
					{
						row.RemoveReservation( reservation );
						rowsToInvalidate.Add( row );
					}
				}
				else if ( GetReservationGraphic( reservation ) != null )
					RemoveReservationGraphic( reservation );

				// invalidate the rows that contained the deleted reservations
				foreach( ScheduleSheetRow row in rowsToInvalidate )
				{
					InvalidateResource( row.Resource );
				}
			}
		}

		private void OnReservationsDeleting( IReservation[] reservations )
		{
			// Invalidate the rows each appointment belongs to
			int length = reservations.Length;
			for( int i = 0; i < length; i++ )
			{
				IReservation reservation = reservations[i];
				InvalidateResource( reservation.Resource );
			}
		}

		private void OnReservationsReset()
		{
			this.ResetActivityBarStylesCache();

			// The table is cleared before the rows reset, so every reservation can be registered
			// again.
			this._reservations.Clear();

			int count = this.RowCount;

			for ( int i = 0; i < count; i++ )
			{
				ScheduleSheetRow row = this.ScheduleSheetRowAt( i );

				if ( row != null )
					row.Reset();
			}
			
			InternalInvalidate();
		}

		// Paint the ghost image when appointment being dragged

		private void PaintCurrentInteraction( Graphics g )
		{
			// The ghost is drawn while moving to another resource, and during a move or resize
			// without instant editing.
			if ( GetFlag( FlagMovingReservation ) || !InstantEditing && ( GetFlag( FlagMovingActivity ) || GetFlag( FlagInteractionStart ) ) )
			{
				using( Pen p = new Pen( new HatchBrush( HatchStyle.Percent50, SystemColors.WindowText, Color.Transparent ), 2 ) )
				{
					Rectangle r = GetActivityGhostBounds();		// Calculate the ghost rectangle
					// The 2-pixel pen is centred on the outline, so the rectangle is shrunk by one
					// pixel to keep the line inside the invalidated ghost bounds.
					r.Inflate( -1, -1 );
					g.DrawRectangle( p, r );
				}
			}
		}

		internal protected override void PaintRow( Graphics g, int rowIndex, Rectangle rowBounds, 
			Font font, Brush fore, Brush back, bool rightToLeft )
		{
			ScheduleSheetRow row = ScheduleSheetRowAt( rowIndex );
			if ( row != null )
			{
				row.Paint( g, rowIndex, rowBounds, font, fore, back, rightToLeft );
				// Paint runs the layout, so a row that proves too short after its layout is
				// enlarged after the first paint.
				if ( row.MinHeight > 0 && row.Height < row.MinHeight )
				{
					// ensure the row is at least big enough to render all the bar styles
					this._rowController.SetRowHeight( rowIndex, row.MinHeight );
				}
			}
		}
		
		/// <summary>
		/// <para>Forces layout recalculation on all the <see cref="ScheduleSheetRow"/>
		/// rows in the ScheduleSheet.</para>
		/// </summary>
		public void ReLayoutRows()
		{
			int count = this.RowCount;
			for( int i = 0; i < count; i++)
			{
				ScheduleSheetRow srow = this.ScheduleSheetRowAt( i );

				if ( srow != null )
					srow.InvalidateLayout();
			}
			InternalInvalidate();
		}

		private void RemoveReservationGraphic( IReservation reservation)
		{
			this._reservations.Remove( reservation );
		}

		private void ReservationsChanged( object sender, ReservationsChangeEventArgs e )
		{
			_tooltipObject = null; // force reevaluation of tooltip template expression
			switch ( e.Action )
			{
				case ReservationsAction.Add:
					OnReservationsAdded( e.Reservations );
					break;

				case ReservationsAction.Delete:
					OnReservationsDeleted( e.Reservations );
					break;

				case ReservationsAction.SetComplete:
					OnReservationPropertyChanged( e );
					break;

				case ReservationsAction.Reset:
					OnReservationsReset();
					break;
			}
		}

		private void ReservationsChanging( object sender, ReservationsChangeEventArgs e )
		{
			switch ( e.Action )
			{
				case ReservationsAction.Delete:
					OnReservationsDeleting( e.Reservations );
					break;

				case ReservationsAction.SetComplete:
					// The old area cannot be worked out once the resource changes, so resource
					// changes are handled after the change.
					if ( e.Property != "Resource" )
					{
						// if the reservation changed the resource, the control is not able
						// to calculate the rectangle to paint correctly, so it is
						// invalidated in the OnReservationePropertyChanged event handler
						InvalidateReservation( e.Reservation );
					}
					break;
			}
		}
		internal void ResetCopyReservationCursor()
		{
			this._copyReservationCursor = SizeNSPlusCursor;
		}

		internal void ResetMoveReservationCursor()
		{
			this._moveReservationCursor = SizeNSCursor;
		}

		private void ResourcesChanged( object sender, ResourcesChangeEventArgs e )
		{
			// Stops any drag whose reservation left the model, because its later steps would act
			// on a detached object.
			if ( this._movedReservation != null && !this._movedReservation.IsInModel )
				StopInteraction();

			if ( e.Action == ResourcesAction.SetComplete )
			{
				// need to recompute activity bar styles since now it may use
				// many properties of the resource
				ResetActivityBarStyleCache( e.Resource.Reservations );
				InvalidateResource( e.Resource );
			}
		}

		private void ResourcesChanging( object sender, ResourcesChangeEventArgs e )
		{
		}

		private ScheduleSheetRow ScheduleSheetRowAt( int index )
		{
			return this.GetRow( index ) as ScheduleSheetRow;
		}

		private void SetFlag( ushort flag, bool value )
		{
			if ( value )
				_flags |= flag;
			else
				_flags &= (ushort) ~flag;
		}

		private void SetReservationGraphic( IReservation reservation,
			ReservationGraphicInfo info )
		{
			_reservations[ reservation ] = info;
		}

		internal bool ShouldSerializeCopyReservationCursor()
		{
			return this._copyReservationCursor != SizeNSPlusCursor;
		}

		internal bool ShouldSerializeMoveReservationCursor()
		{
			return this._moveReservationCursor != SizeNSCursor;
		}

		private void StopInteraction()
		{
			StopInteraction( true );
		}

		private void StopInteraction( bool validate )
		{
			bool someInteraction = false;

			try
			{
				// Covers a press that never passed the drag threshold. There is nothing to apply,
				// and no EndInteraction is raised because no BeginInteraction was raised.
				if ( GetFlag( FlagInteractionStart ) )
				{
					SetFlag( FlagInteractionStart, false );
					this.TimeLine.Adjusting = this._oldTimeLineAdjusting;
					// remove the ghost activity
					InvalidateActivityGhost();
					this._movedReservation = null;
					this._movedReservationBarStyleInfo.Reset();
				}
				else if ( GetFlag( FlagMovingReservation ) )
				{
					someInteraction = true;
					bool copyMode = GetFlag( FlagCopyingReservation );

					if ( GetFlag( FlagCopyingReservation ) )
						SetFlag( FlagCopyingReservation, false );
					else
						SetFlag( FlagMovingReservation, false );
					
					// Remove the activity ghost
					InvalidateActivityGhost();

					// Validation is skipped on cancel mode. Dropping on the reservation's own
					// resource, or outside any resource, changes nothing.
					if ( validate && _toResource != null && _movedReservation.Resource != _toResource )
					{
						BeforeMoveReservationEventArgs evtArgs = new BeforeMoveReservationEventArgs(
							this._movedReservation, this._toResource, copyMode );
						OnBeforeMoveReservation( evtArgs );
						
						if ( !evtArgs.Cancel )
						{
							// A copy onto a resource that already has the activity is skipped. A
							// move onto such a resource removes the moved reservation instead, so
							// the activity is not listed twice.
							bool canDrop = CanDropReservation( this._movedReservation.Activity, this._toResource );

							if ( copyMode )
							{
								if ( canDrop )
								{
									IReservation newReservation = GanttModel.NewReservation( this._movedReservation.Activity, _toResource );
									GanttModel.Reservations.Add( newReservation );
								}
							}
							else
							{
								if ( canDrop )
									_movedReservation.Resource = _toResource;
								else
									GanttModel.Reservations.Remove( this._movedReservation );
							}
						}
					}

					// Reset activity we are moving and the bounds of the activity to move

					this._movedReservation = null;

					// The hit info is reset together with the reservation, so
					// InteractiveBarStyleInfo never points at a finished drag.
					this._movedReservationBarStyleInfo.Reset();

					_toResource = null;
				}
				else if ( GetFlag( FlagMovingActivity ) )
				{
					someInteraction = true;

					SetFlag( FlagMovingActivity, false );

					this.TimeLine.Adjusting = this._oldTimeLineAdjusting;
				
					// it is not in instant editing, so we're using the new activity bounds
					// as the real bounds of the appointment; only this is called at the
					// end of the dragging... otherwise the appointment appears to
					// lock after assigning the new rectangle; when the user was interacting
					// the ghost appointments was being rendered, not the real appointment
					if ( !this.InstantEditing )
					{
						this.InvalidateActivityGhost();

						// A cancelled drag, with validate false, only removes the ghost and keeps
						// the model as it was.
						if ( validate )
						{
							BeforeEditActivityEventArgs evtArgs = new BeforeEditActivityEventArgs(
								_movedReservation.Activity, _initialTimeInterval, this._ghostTimeInterval,
								this._movedReservationBarStyleInfo.Style, this._activityInteractionMode );

							OnBeforeEditActivity( evtArgs );

							if ( !evtArgs.Cancel )
							{
								switch( evtArgs.Action )
								{
									case ActivityBarStyle.EditAction.FromAndToProperties:
										this._movedReservationBarStyleInfo.Style.SetFromAndToPropertyValue( this._movedReservation, evtArgs.NewTimeInterval );
										break;

									case ActivityBarStyle.EditAction.FromProperty:
										this._movedReservationBarStyleInfo.Style.SetFromPropertyValue( this._movedReservation, evtArgs.NewTimeInterval.Start );
										break;

									case ActivityBarStyle.EditAction.ToProperty:
										this._movedReservationBarStyleInfo.Style.SetToPropertyValue( this._movedReservation, evtArgs.NewTimeInterval.End );
										break;
								}
							}
						}
					}
					else
					{
						// setting adjusting to false forces the appointment to repaint, so we
						// don't need to call to invalidate or update
						_movedReservation.Activity.Adjusting = false;
					}

					_movedReservation = null;
					this._movedReservationBarStyleInfo.Reset();
				}
				else if ( GetFlag( FlagSelectingRows ) )
				{
					someInteraction = true;
					_selectionAnchor = -1;
					SetFlag( FlagSelectingRows, false );
				}
			}
			finally
			{
				// The tooltip is always hidden and EndInteraction is raised, even if applying the
				// edit throws.
				EditingToolTip.HideToolTip( this );

				if ( someInteraction )
					OnEndInteraction( EventArgs.Empty );
			}
		}

		/// <summary>
		/// <para>Overrides <see cref="Control.WndProc"/> to stop the current interaction
		/// when the mode is cancelled and to suppress the context menu while interacting.</para>
		/// </summary>
		/// <param name="m">A <see cref="Message"/> Windows message.</param>
		protected override void WndProc(ref Message m)
		{
			// Losing the mouse capture cancels the drag without applying it. The flag also stops
			// the pending mouse down from starting a new one.
			if ( m.Msg == WmCancelMode )
			{
				if ( InInteraction() )
				{
					StopInteraction( false );
					InternalInvalidate();
				}

				_cancelInteraction = true;
			}
			else if ( m.Msg == WmContextMenu && InInteraction() )
			{
				// prevent showing the context menu while in interaction
				return;
			}

			base.WndProc (ref m);
		}
		//
		// Properties
		//

		/// <summary>
		/// <para>Gets or sets the style of layout for activities in the
		/// reservations of a resource in the ScheduleSheet.</para>
		/// </summary>
		/// <value>
		/// <para>One of the <see cref="QUAVANIA.Views.Gantt.Windows.Forms.ActivityLayoutStyle"/> values that 
		/// identify the style to use to layout the sheet.</para>
		/// <para>The default is <see cref="QUAVANIA.Views.Gantt.Windows.Forms.ActivityLayoutStyle.Pretty"/>.</para>
		/// </value>
		/// <seealso cref="QUAVANIA.Views.Gantt.Windows.Forms.ActivityLayoutStyle"/>
		/// <seealso cref="RowLayoutStyle"/>
		[Category( "Appearance" ), Description( "The style of layout for activities in a schedule sheet row."  ) ]
		[DefaultValue(ActivityLayoutStyle.Pretty)]
		[Localizable(true)]
		[Browsable(true)]
		public ActivityLayoutStyle ActivityLayoutStyle
		{
			get 
			{ 
				return _activityLayout; 
			}
			set
			{
				if( value != this._activityLayout )
				{
                    _activityLayout = value;
					// All rows depend on the layout style, so each of them is laid out again.
					this.ReLayoutRows();
					this.OnActivityLayoutStyleChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// <para>Indicates whether reservations can be copied to other resources 
		/// interactively.</para>
		/// </summary>
		/// <value>
		/// <para><b>true</b> if the users can copy reservations to different 
		/// resources interactively. The default is <b>true</b>.</para>
		/// </value>
		/// <seealso cref="CanMoveReservation"/>
		/// <seealso cref="QUAVANIA.Views.Gantt.Windows.Forms.ActivityLayoutStyle"/>
		/// <seealso cref="ActivityLayoutStyle"/>
		[ Category("Behavior"), Description("Indicates whether reservations can be copied to other resources interactively.")]
		[DefaultValue(true)]
		public bool CanCopyReservation
		{
			get
			{
				return GetFlag(FlagCanCopyReservation);
			}
			set
			{
				if(value!=CanCopyReservation)
				{
					SetFlag(FlagCanCopyReservation, value);
					OnCanCopyReservationChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Indicates whether reservations can have their resource changed 
		/// interactively.</para>
		/// </summary>
		/// <value>
		/// <para><b>true</b> if the users can change the resource of a 
		/// reservation interactively. The default is <b>true</b>.</para>
		/// </value>
		/// <seealso cref="ActivityLayoutStyle"/>
		/// <seealso cref="QUAVANIA.Views.Gantt.Windows.Forms.ActivityLayoutStyle"/>
		/// <seealso cref="CanCopyReservation"/>
		[ Category("Behavior"), Description("Indicates whether reservations can have their resource changed interactively.")]
		[DefaultValue(true)]
		public bool CanMoveReservation
		{
			get
			{
				return GetFlag(FlagCanMoveReservation);
			}
			set
			{
				if(value!=CanMoveReservation)
				{
					SetFlag(FlagCanMoveReservation, value);
					OnCanMoveReservationChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Gets or sets the cursor used when copying a 
		/// reservation.</para>
		/// </summary>
		/// <value>
		/// <para>Specifies the cursor image to be displayed for performing
		/// a copy of a activity to another resource of in the sheet.</para>
		/// </value>
		/// <remarks>If the cursor is moved over the activity's bar, the app 
		/// will follow the cursor, and display a special cursor over the 
		/// ScheduleSheet.</remarks>
		/// <seealso cref="MoveReservationCursor"/>
		[ Category("Appearance"), Description("The cursor used when copying a reservation.")]
		[Browsable(true)]
		public Cursor CopyReservationCursor
		{
			get
			{
				return this._copyReservationCursor;
			}
			set
			{
				// Setting null throws here, because Equals is called on the new value.
				if ( !value.Equals( this._copyReservationCursor ) )
				{
					this._copyReservationCursor = value;
					this.OnCopyReservationCursorChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// <para>Gets the <see cref="ActivityBarStyle.HitTestInfo"/> of the activity that is currently
		/// being moved or resized interactively.</para>
		/// </summary>
		[ Browsable(false)]
		public ActivityBarStyle.HitTestInfo InteractiveBarStyleInfo
		{
			get 
			{ 
				return _movedReservationBarStyleInfo; 
			}
		}

		/// <summary>
		/// <para>Gets the <see cref="IReservation"/> that is currently being moved or resized
		/// interactively.</para>
		/// </summary>
		[Browsable(false)]
		public IReservation InteractiveReservation
		{
			get 
			{ 
				return _movedReservation;
			}
		}

		/// <summary>
		/// <para>Gets or sets the cursor used when changing the resource of a 
		/// reservation.</para>
		/// </summary>
		/// <value>
		/// <para>Specifies the cursor to display on the ScheduleSheet if the 
		/// ScheduleSheet is interacting moving one or more
		/// reservations to new resources.</para>
		/// </value>
		/// <remarks>If the cursor is moved over the activity's bar, 
		/// the app will follow the cursor, and display a special cursor
		/// over the ScheduleSheet. If the cursor is dropped over another
		/// resource, the reservation is assigned to that resource.</remarks>
		/// <seealso cref="CopyReservationCursor"/>
		[ Browsable(true), Category("Appearance"), Description("The cursor used when changing the resource of a reservation.") ]
		public Cursor MoveReservationCursor
		{
			get
			{
				return this._moveReservationCursor;
			}
			set
			{
				if ( !value.Equals( this._moveReservationCursor ) )
				{
					this._moveReservationCursor = value;
					this.OnMoveReservationCursorChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// <para>Gets or sets the <see cref="IResourceRowController"/> that provides
		/// the rows for the ScheduleSheet.</para>
		/// </summary>
		/// <exception cref="NotSupportedException">The row controller specified 
		/// does not implement <see cref="IResourceRowController"/>.</exception>
		[Category("Data"), DefaultValue(null), Description("The row controller for this schedule sheet.")]
		public new IResourceRowController RowController
		{
			get
			{
				// The cast holds because OnGanttRowControllerChanging rejects other controller
				// types.
				return (IResourceRowController) base.RowController;
			}
			set
			{
				base.RowController = value;
			}
		}
	}
}
