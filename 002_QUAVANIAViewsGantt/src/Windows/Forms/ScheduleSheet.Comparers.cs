/*
 * Lays out and paints the reservation bars of one resource row of the schedule sheet. Each row
 * keeps a list of ReservationGraphicInfo objects, one per reservation, and registers each one in
 * the sheet's reservation-to-graphic map, so a reservation belongs to at most one row. Layout is
 * lazy. Adding, removing or clearing reservations marks the row invalid, and the next Layout call,
 * from painting, hit testing or a bounds query, does the work. That call sorts by start time,
 * stacks overlapping bars into levels, lets LayoutReservations handlers adjust the result and
 * re-sorts the list into paint order.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	using System;
	using System.Collections;
	using System.Drawing;

	using QUAVANIA.Views.Gantt.Data;
	using QUAVANIA.Views.Internal;

	partial class ScheduleSheet
	{
		/// <summary>
		/// Paint order for the Pretty layout: lower zOrder first, and within an equal zOrder the
		/// lower YLevel first, so higher levels and higher z-orders are painted later, on top.
		/// </summary>
		private class LevelComparer : IComparer
		{

			public int Compare( object x, object y)
			{
				ReservationGraphicInfo a = (ReservationGraphicInfo) x;
				ReservationGraphicInfo b = (ReservationGraphicInfo) y;

				int zOrderA = a.zOrder;
				int zOrderB = b.zOrder;

				if ( zOrderA == zOrderB )
					return a.YLevel.CompareTo( b.YLevel );
				else
				{
					if ( zOrderA < zOrderB )
						return -1;
					else
						return 1;
				}
			}

		}

		/// <summary>
		/// Layout state for one reservation bar: YLevel is its stacking level in the row, Offset
		/// the vertical pixel shift derived from it, Levels the level count of its group of
		/// overlapping bars, and zOrder the value queried from the sheet during layout.
		/// </summary>
		internal sealed class ReservationGraphicInfo
		{
			private int _levels;
			private float _offset;
			private IReservation _reservation;
			private ScheduleSheetRow _row;
			private ScheduleSheet _sheet;
			private int _yLevel;

			internal int zOrder;

			public ReservationGraphicInfo( ScheduleSheetRow row, IReservation reservation )
			{
				this._sheet = row.Sheet;
				this._row = row;
				this._reservation = reservation;
			}

			// Returns true if and only if the point is over reservation image area
			public bool ContainsBar(Graphics g, Point point)
			{
				return GetBarBounds(g).Contains( point );
			}

			public ActivityBarStyleCollection GetActivityBarStyles()
			{
				return this._sheet.GetActivityBarStyles( this._reservation );
			}

			/// <summary>
			/// Lays out the owning row first so Offset is current, then measures from the top of
			/// the row of the reservation's resource plus the offset truncated to whole pixels; a
			/// reservation without bar styles has empty bounds.
			/// </summary>
			public RectangleF GetBarBounds( Graphics g )
			{
				if ( !this._row.LayoutValid )
					this._row.Layout();

				ActivityBarStyleCollection styles = this._sheet.GetActivityBarStyles( this._reservation );

				if ( styles == null )
					return Rectangle.Empty;

				return styles.GetBarAndSymbolBounds( g, this._reservation, this._sheet,
					this._sheet.GetRowPosition(this._sheet.GetRowIndex( this._reservation.Resource ) ) + (int) _offset );
			}

			public RectangleF GetBounds( Graphics g )
			{
				if ( !this._row.LayoutValid )
					this._row.Layout();

				ActivityBarStyleCollection styles = this._sheet.GetActivityBarStyles( this._reservation );

				if ( styles == null )
					return RectangleF.Empty;

				return styles.GetBounds( g, this._reservation, this._sheet, this._sheet.Font,
					this._sheet.GetRowPosition(this._sheet.GetRowIndex( this._reservation.Resource ) ) + (int) _offset );
			}


			/// <summary>
			/// Uses the same row position and offset as GetBarBounds; top selects the text above
			/// the bar instead of below it.
			/// </summary>
			public RectangleF GetTextBounds( Graphics g, bool top)
			{
				if ( !this._row.LayoutValid )
					this._row.Layout();

				ActivityBarStyleCollection styles = this._sheet.GetActivityBarStyles( this._reservation );

				if ( styles == null )
					return Rectangle.Empty;

				return styles.GetTextBounds( g, this._reservation, this._sheet, this._sheet.Font,
					this._sheet.GetRowPosition(this._sheet.GetRowIndex( this._reservation.Resource ) ) + (int) _offset,
					top );
			}

			public void Paint( Graphics g, int rowIndex, Rectangle rowBounds,
				Font font, Brush fore, Brush back, object nextAboveTextBBox, object nextBelowTextBBox )
			{
				ActivityBarStyleCollection styles = this._sheet.GetActivityBarStyles( this._reservation );

				if ( styles != null )
				{
					ActivityBarStyle.ActivityBarStylePaintContext context = new ActivityBarStyle.ActivityBarStylePaintContext(
						this._sheet, rowIndex, this._reservation, font, fore, back, rowBounds.Y + (int) _offset );

					context.topTextClip = nextAboveTextBBox;
					context.bottomTextClip = nextBelowTextBBox;
					// Top text is drawn for TightFit rows, for bars on level 0 or below, or when
					// the offset is at least one style height per level; for example, YLevel 2
					// with a style height of 18 needs an offset of 36 or more.
					context.paintTopText = this._sheet.GetActivityLayoutStyle( this._reservation.Resource ) == ActivityLayoutStyle.TightFit ||
						_yLevel <= 0 || _offset >= _yLevel * this._sheet.GetStyleHeight( 2 );

					styles.Paint( g, context );
				}
			}

			//
			// Properties
			//
			public IActivity Activity
			{
				get 
				{
					return this._reservation.Activity; 
				}
			}

			public int Levels
			{
				get
				{ 
					return this._levels;
				}
				set
				{
					this._levels = value;
				}
			}

			public float Offset
			{
				get 
				{ 
					return this._offset; 
				}
				set
				{
					this._offset = value;
				}
			}

			public IReservation Reservation
			{
				get 
				{ 
					return this._reservation;
				}
			}

			public ScheduleSheetRow Row
			{
				get 
				{ 
					return this._row; 
				}
			}

			public int YLevel
			{
				get 
				{ 
					return this._yLevel; 
				}
				set
				{ 
					this._yLevel = value; 
				}
			}

		}

		internal class ScheduleSheetRow : GanttSheetRow
		{
			private bool _distributionValid;

			private ArrayList _graphics;										// ReservationGraphicInfo's
			private bool _layoutValid;
			private IResource _resource;

			/// <summary>
			/// Smallest height that fits all stacked levels, raised during layout; the sheet's
			/// PaintRow grows the row to it.
			/// </summary>
			internal int MinHeight;

			/// <summary>
			/// Creates and registers a graphic for each reservation of the resource, skipping any
			/// already registered by another row.
			/// </summary>
			public ScheduleSheetRow( ScheduleSheet sheet, int height, IResource resource ) : base( sheet, height, resource )
			{
				this._resource = resource;

				ICollection reservations = resource.Reservations;

				int count = reservations.Count;
				_graphics = new ArrayList( count );

				foreach( IReservation reservation in reservations )
				{
					AddReservation( reservation );
				}
			}

			public void AddReservation( IReservation reservation )
			{
				// The sheet's map is the ownership check: a reservation already mapped, in this
				// row or any other, is not added again.
				if ( Sheet.GetReservationGraphic( reservation ) == null )
				{
					ReservationGraphicInfo info = new ReservationGraphicInfo( this, reservation );
					_graphics.Add( info );
					Sheet.SetReservationGraphic( reservation, info );
					InvalidateLayout();
				}
			}

			/// <summary>
			/// Batch form of AddReservation: the same ownership check, but the list grows once and
			/// layout is invalidated only if something was added.
			/// </summary>
			public void AddReservations(ICollection reservations)
			{
				ArrayList list = new ArrayList( reservations.Count );
				foreach( IReservation reservation in reservations )
				{
					if (Sheet.GetReservationGraphic( reservation ) == null)
					{
						ReservationGraphicInfo info = new ReservationGraphicInfo( this, reservation );
						list.Add( info );
						Sheet.SetReservationGraphic( reservation, info );
					}
				}

				if ( list.Count > 0 )
				{
					_graphics.AddRange( list );
					InvalidateLayout();
				}
			}

			/// <summary>
			/// Unregisters every reservation from the sheet's map before emptying the list, so
			/// those reservations can be added to a row again.
			/// </summary>
			public void Clear()
			{
				foreach( ReservationGraphicInfo info in _graphics )
				{
                    Sheet.RemoveReservationGraphic( info.Reservation );
				}
				this._graphics.Clear();
				InvalidateLayout();
			}

			/// <summary>
			/// Returns the vertical spacing per level and raises MinHeight to fit the levels. With
			/// a style height of 18 and 3 levels, MinHeight grows to at least 56 (18 * 3 + 2) and
			/// the result is 18. With zero levels, MinHeight is reset to 0 and the offset is 0.
			/// </summary>
			private float ComputeActivityGraphicOffset( int levels )
			{
				if ( levels > 0 )
				{
					int desiredHeight = Sheet.GetStyleHeight(2) * levels + 2;

					if ( MinHeight < desiredHeight )
						MinHeight = desiredHeight;

					return Sheet.GetStyleHeight(2);
				}
				else
				{
					MinHeight = 0;
					return 0f;
				}
			}

			/// <summary>
			/// Gives each bar from start to end, inclusive, the offset spacing times its YLevel,
			/// and the group's level count.
			/// </summary>
			private void DistributeReservations( int start, int end, int levels )
			{
				float offset = ComputeActivityGraphicOffset( levels );

				for(; start <= end; start++ )
				{
					ReservationGraphicInfo info = (ReservationGraphicInfo) _graphics[ start ];
					info.Offset = offset * info.YLevel;
					info.Levels = levels;
				}
			}

			// From top to down
			private void DoLayout()
			{
				int count = this._graphics.Count;

				if (count == 0)
					return;
				
				// Each layout starts from scratch: offsets and levels are zeroed and z-orders
				// queried again before any sorting.
				for(int i = 0; i < count; i++)
				{
                    ReservationGraphicInfo reservationInfo = (ReservationGraphicInfo) _graphics[ i ];
					reservationInfo.Offset = 0;
					reservationInfo.YLevel = 0;
					reservationInfo.zOrder = Sheet.GetZOrder( reservationInfo.Reservation );
				}
			
				// The level algorithm needs the list in start-time order.
				MergeSort.Sort( _graphics, Sheet._startTimeComparer );

				ActivityLayoutStyle layoutStyle = Sheet.GetActivityLayoutStyle(this.Resource);

				// TightFit skips stacking, so every bar keeps level 0 and offset 0.
				if ( layoutStyle != ActivityLayoutStyle.TightFit )
					this.LayoutReservations();

				// Handlers run after the built-in stacking and before the paint-order sort.
				this.Sheet.DoLayoutReservations( this ); 

				// The final order is the paint order: Paint draws from the front of the list and
				// GetReservation hit tests from the end, so the last item is on top. Pretty sorts
				// by z-order and then level; the other styles sort by z-order only.
				IComparer comparer = layoutStyle != ActivityLayoutStyle.Pretty ?
					(IComparer) Sheet._zOrderComparer : (IComparer) Sheet._levelComparer;
				MergeSort.Sort( _graphics, comparer );
			}

			private float GetChannelHeight()
			{
				return Math.Max(0, Height - 4);
			}

			/// <summary>
			/// Widens the visible interval by its own length on each side, so bars just outside the
			/// view are still painted and hit tested; a visible 10:00 to 12:00 becomes 08:00 to
			/// 14:00.
			/// </summary>
			private DateTimeInterval GetPaintInterval()
			{
				DateTimeInterval interval = Sheet.VisibleTimeInterval;

				TimeSpan duration = interval.Duration;

				interval.SetInterval( 
					interval.Start.Subtract( duration ),
					interval.End.Add( duration ) );

				return interval;
			}

			// returns the reservation that is under the specified point, if any;
			// or null if none
			public IReservation GetReservation( Point p )
			{
				if ( !this.LayoutValid )
					this.Layout();

				// check them in reverse z-order to check the reservation that are painted
				// to the top of others first
				using( Graphics g = Sheet.CreateGraphics() )
				{
					DateTimeInterval paintInterval = GetPaintInterval();

					// Walks from the end of the list, the bar painted last, so the topmost bar
					// wins where bars overlap.
					for( int i = this._graphics.Count - 1; i >= 0; i-- )
					{
						ReservationGraphicInfo info = (ReservationGraphicInfo) this._graphics[ i ];

						if ( info.Reservation.Activity.TimeInterval.Overlaps( paintInterval ) && info.ContainsBar( g,p ) )
							return info.Reservation;
					}

					return null;
				}

			}

			//
			// Methods
			//

			public void InvalidateLayout()
			{
				this._layoutValid = false;
			}

			public void InvalidateLayoutDistribution()
			{
				this._distributionValid = false;
			}

			/// <summary>
			/// A full layout rebuilds levels and offsets, so the offset-only pass runs only when
			/// the layout is still valid but the distribution is not.
			/// </summary>
			internal void Layout()
			{
				if ( !this._layoutValid )
					DoLayout();
				else if (!this._distributionValid)
					UpdateReservationsDistribution();

				this._layoutValid = true;
				this._distributionValid = true;
			}

			// paper machine algorithm
			private void LayoutReservations()
			{
				// Greedy level assignment over the start-sorted list. A group of overlapping bars
				// ends when a bar starts after minEnd, the latest end seen so far, and the
				// finished group is distributed with its level count. Each channel holds the
				// latest end on its level; a bar takes the first channel, searched from lastLevel,
				// whose end is not after its start, or else opens a new channel. Example: 8-10,
				// 9-11 and 10-12 get levels 0, 1 and 0 and form one group of 2 levels.
				ArrayList channels = new ArrayList( 5 );
				int startLayout = -1;
				int count = this._graphics.Count;
				int lastLevel = 0;
				DateTime minEnd = DateTime.MinValue;
				DateTime lastStart = DateTime.MinValue;

				for( int i = 0; i < count; i++ )
				{
					ReservationGraphicInfo info = (ReservationGraphicInfo) this._graphics[ i ];
					IActivity a = info.Activity;
					DateTime curStart = a.StartTime;

					if ( curStart > minEnd )
					{
						if ( startLayout >= 0 )
							DistributeReservations( startLayout, i - 1, channels.Count );

						lastLevel = 0;
						startLayout = i;
						channels.Clear();
					}
					else
					{	
						// The search restarts at level 0 for a group's first bar or when the start
						// time moves forward; bars sharing a start time continue from the previous
						// bar's level.
						if ( startLayout == i || curStart > lastStart )
							lastLevel = 0;
					}

					int j = lastLevel;
					int size = channels.Count;

					for(; j < size; j++ )
					{
						DateTime channelEnd = (DateTime) channels[ j ];

						if ( curStart >= channelEnd )
						{
							break;
						}
					}
					info.YLevel = j;

					lastLevel = j;
					lastStart = curStart;
					DateTime end = a.EndTime;

					if ( j < size )
					{
						if ( end > (DateTime) channels[ j ] )
						{
							channels[ j ] = end;
						}
					}
					else
					{
						channels.Add( end );
					}

					if ( end > minEnd )
					{
						minEnd = end;
					}

				}

				// Distributes the last group, which the loop never closes; with an empty list,
				// startLayout stays -1 and nothing is distributed.
				if ( startLayout >= 0 )
					DistributeReservations( startLayout, count - 1, channels.Count );
			}

			/// <summary>
			/// A height change keeps levels and order and only recomputes offsets and MinHeight on
			/// the next layout.
			/// </summary>
			protected override void OnRowHeightChanged()
			{
				InvalidateLayoutDistribution();
			}

			public void Paint( Graphics g, int rowIndex, Rectangle rowBounds,
				Font font, Brush fore, Brush back, bool rightToLeft )
			{
				if (!this.LayoutValid)
					Layout();

				// Text lines above and below the bars; when both counts are zero, no text clipping
				// is looked up.
				int topLinesCount = this.Sheet.ActivityBarStyles.TopLinesCount();
				int bottomLinesCount = this.Sheet.ActivityBarStyles.BottomLinesCount();

				// paintJinterval has the interval of time to paint
				DateTimeInterval paintInterval = GetPaintInterval();

				// Now let's paint	
				int last = this._graphics.Count;

				for(int i = 0; i < last; i++)
				{
					ReservationGraphicInfo info = (ReservationGraphicInfo) _graphics[i];

					// if no levels, no text is painted, and no need to process more
					object nextAboveTextBBox = null;
					object nextBelowTextBBox = null;
					if ( topLinesCount != 0 || bottomLinesCount != 0 )
					{
						// obtain the next activity to clip the text bounds, if any
						// this loop check the next activities in the row, until one
						// with overlapping text is found. if none is found, nextAboveTextBBox or
						// nextBelowTextBBox are going to be null at the end of the
						// loop
						int j = i + 1;
						// A side without text lines counts as already found, so the search ends
						// once the side that has lines is resolved.
						bool aboveClippingFound = topLinesCount == 0;
						bool belowClippingFound = bottomLinesCount == 0;

						for(; j < last; j++)
						{
							ReservationGraphicInfo nextInfo = (ReservationGraphicInfo) _graphics[ j ];
							IActivity nextActivity = nextInfo.Activity;
							// The scan for clipping neighbours stops at the first following bar
							// outside the paint interval.
							if ( !nextActivity.TimeInterval.Overlaps( paintInterval ) )
								break;

							// they must have exactly the same offset, since the text is 
							// rendered in the same row, so it won't clip if they are not
							// overlapped in the row layout
							if ( nextInfo.Offset == info.Offset )
							{
								ActivityBarStyleCollection styles = nextInfo.GetActivityBarStyles();

								if ( !aboveClippingFound && styles != null && styles.HasTopOrBottomText( nextActivity, true ) )
								{ 
									nextAboveTextBBox = nextInfo.GetTextBounds( g, true );
									aboveClippingFound = true;
								}

								if ( !belowClippingFound && styles != null && styles.HasTopOrBottomText( nextActivity, false ) )
								{
									nextBelowTextBBox = nextInfo.GetTextBounds( g, false );
									belowClippingFound = true;
								}
							}

							if ( aboveClippingFound && belowClippingFound )
								break;
						}
					}

					// The neighbour search runs before this check, but bars outside the paint
					// interval are not drawn.
					if ( !info.Activity.TimeInterval.Overlaps( paintInterval ) )
						continue;

					info.Paint( g, rowIndex, rowBounds,
						font, fore, back, nextAboveTextBBox, nextBelowTextBBox );

				}
			}
				
			/// <summary>
			/// Removes only the first matching graphic and unregisters it; an unknown reservation
			/// changes nothing.
			/// </summary>
			public void RemoveReservation( IReservation reservation )
			{
				for( int i = 0; i < _graphics.Count; i++ )
				{
					if ( ((ReservationGraphicInfo) this._graphics[ i ]).Reservation == reservation )
					{

						_graphics.RemoveAt(i);
						Sheet.RemoveReservationGraphic( reservation );
						InvalidateLayout();
						break;
					}
				}
			}

			/// <summary>
			/// Rebuilds the row from the resource's current reservations. Clear must unregister the
			/// old graphics first, or the ownership check in AddReservations would skip every
			/// reservation.
			/// </summary>
			public void Reset()
			{
				Clear();

				ICollection reservations = this._resource.Reservations;

				int count = reservations.Count;

				_graphics = new ArrayList( count );

				this.AddReservations( reservations );
				this.InvalidateLayout();
			}

			// Don't sort or calc levels, but count levels and height.

			private void UpdateReservationsDistribution()
			{
				// Reuses each bar's Levels and YLevel from the last full layout, so order and
				// levels stay unchanged.
				int count = _graphics.Count;
				for( int i = 0; i < count; i++ )
				{
					ReservationGraphicInfo info = (ReservationGraphicInfo) _graphics[ i ];
					float offset = ComputeActivityGraphicOffset( info.Levels );
					info.Offset = offset * info.YLevel;
				}
			}

			public IList Graphics
			{
				get 
				{ 
					return this._graphics;
				}
			}
			
			/// <summary>
			/// True only when both the full layout and the offset distribution are current.
			/// </summary>
			public bool LayoutValid
			{
				get 
				{ 
					return this._layoutValid && this._distributionValid;
				}
			}

			public IResource Resource
			{
				get 
				{ 
					return _resource;
				}
			}

			public new ScheduleSheet Sheet
			{
				get 
				{ 
					return (ScheduleSheet)base.sheet;
				}
			}

		}

		class ScheduleSheetRowCollection : GanttSheetRowCollection
		{
			public ScheduleSheetRowCollection(ScheduleSheet sheet) : base(sheet)
			{
			}

			/// <summary>
			/// Only resource nodes get schedule rows; other nodes get plain rows, which the indexer
			/// and ScheduleSheetRowAt report as null.
			/// </summary>
			public override GanttSheetRow NewInstance(int height, object node )
			{
				if ( node is IResource )
					return new ScheduleSheetRow( this.Sheet, height, (IResource) node );	
				
				return new GanttSheetRow( this.Sheet, height, node );
			}

			/// <summary>
			/// Clearing all rows drops the whole reservation-to-graphic map at once.
			/// </summary>
			protected override void OnClearComplete ()
			{
				this.Sheet._reservations.Clear();
			}

			/// <summary>
			/// Unregisters the removed row's reservations so they can be added to another row;
			/// non-schedule rows are ignored.
			/// </summary>
			protected override void OnRemove(int index, object value)
			{
				ScheduleSheetRow row = this[ index ];

				if ( row != null )
					row.Clear();
			}

			protected override void OnRemoveRange ( int index, ICollection value )
			{
				foreach( object o in value )
				{
					ScheduleSheetRow row = o as ScheduleSheetRow;

					if ( row != null )
						row.Clear();
				}
			}

			public new ScheduleSheetRow this[int index]
			{
				get 
				{ 
					return List[index] as ScheduleSheetRow;
				}
				set 
				{ 
					List[index] = value;
				}
			}

			public new ScheduleSheet Sheet
			{
				get 
				{ 
					return (ScheduleSheet) base.Sheet; 
				}
			}
		}

		/// <summary>
		/// Orders bars by their activity's start time, the order LayoutReservations requires.
		/// </summary>
		private class StartTimeComparer : IComparer
		{
			public int Compare( object x, object y)
			{
				ReservationGraphicInfo a = (ReservationGraphicInfo) x;
				ReservationGraphicInfo b = (ReservationGraphicInfo) y;

				return a.Activity.StartTime.CompareTo( b.Activity.StartTime );
			}
		}

		/// <summary>
		/// Ascending z-order. x and y are swapped into b and a, and the comparison swaps them back,
		/// so it compares x's z-order with y's; lower z-orders come first and are painted
		/// underneath.
		/// </summary>
		private class ZOrderComparer : IComparer
		{
			public int Compare( object x, object y)
			{
				ReservationGraphicInfo a = (ReservationGraphicInfo) y;
				ReservationGraphicInfo b = (ReservationGraphicInfo) x;

				return b.zOrder.CompareTo( a.zOrder );
			}
		}
	}
}
