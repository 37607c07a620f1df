using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using QUAVANIA.Views.Windows.Forms.Printing;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Printing{
	/// <summary>
	/// Printing document for Gantt chart.
	/// </summary>
	[DesignTimeVisible(false),ToolboxItem(false)]
	public class GanttPrintDocument:ExtendedPrintDocument{
		
		/// <summary>
		/// Parameterless form for the designer; Chart must be assigned before printing, since every
		/// layout step reads _chart.
		/// </summary>
		public GanttPrintDocument()
		{
			_ganttTableAreaBounds=RectangleF.Empty;
			_ganttTableGridAreaBounds=RectangleF.Empty;
			_ganttTableHeaderAreaBounds=RectangleF.Empty;
			_timeScaleAreaBounds=RectangleF.Empty;
			_ganttSheetAreaBounds=RectangleF.Empty;
			_ganttTableGridBounds=RectangleF.Empty;
			_ganttTableHeaderBounds=RectangleF.Empty;
			_timeScaleBounds=RectangleF.Empty;
			_ganttSheetBounds=RectangleF.Empty;
			_pagesPerBand=2;
			_printAllTimeRange=true;
			_columnNumber=2;
			_vPages=1;
			_chart=null;
			_firstDate=DateTime.Now;
			_lastDate=DateTime.Now;
			MustPrintFrame=true;
		}

		
		/// <summary>
		/// The chart is dereferenced at once to seed the visible date range, so a null chart throws
		/// here.
		/// </summary>
		public GanttPrintDocument(HierarchyChart chart)
		{
			_ganttTableAreaBounds=RectangleF.Empty;
			_ganttTableGridAreaBounds=RectangleF.Empty;
			_ganttTableHeaderAreaBounds=RectangleF.Empty;
			_timeScaleAreaBounds=RectangleF.Empty;
			_ganttSheetAreaBounds=RectangleF.Empty;
			_ganttTableGridBounds=RectangleF.Empty;
			_ganttTableHeaderBounds=RectangleF.Empty;
			_timeScaleBounds=RectangleF.Empty;
			_ganttSheetBounds=RectangleF.Empty;
			_pagesPerBand=2;
			_printAllTimeRange=true;
			_columnNumber=2;
			_vPages=1;
			_chart=chart;
			_firstDate=chart.FirstVisibleTime;
			_lastDate=chart.LastVisibleTime;
			MustPrintFrame=true;
		}

		
		/// <summary>
		/// The sheet shifts left by the horizontal page position and up by the rows already printed
		/// on earlier vertical pages.
		/// </summary>
		private void ApplyGanttSheetTransformer(Graphics g)
		{
			// Apply pageOffsets.
			g.TranslateTransform(
				ComputePageOffsetX(),
				ComputeGanttSheetPageOffsetY());
		}// 

		
		private void ApplyGanttTableGridTransformer(Graphics g)
		{
			// Apply pageOffsets.
			g.TranslateTransform(
				_ganttTableGridAreaBounds.X,
				ComputeGanttTableGridPageOffsetY());
		}// 

		
		private void ApplyGanttTableHeaderTransformer(Graphics g)
		{
			// Apply pageOffsets.
			g.TranslateTransform(
				_ganttTableAreaBounds.X,
				_ganttTableAreaBounds.Y);
		}// 

		
		private void ApplyTimeScaleTransformer(Graphics g)
		{
			// Apply pageOffsets.
			g.TranslateTransform(
				ComputePageOffsetX(),
				_timeScaleAreaBounds.Y);
		}// 


		/// <summary>
		/// Returns the height of grid content that fits on the current vertical page, clamped to
		/// the table area height, so the last row is not cut in half.
		/// </summary>
		private float ComputeActualHeightClip()
		{
			float actualHeightClip;
			// Over-then-down numbers pages row by row, with PagesPerBand pages per band; otherwise
			// pages run down a column of _vPages first.
			int pageIndex=IsOverThenDownOrder?this.PageIndex/PagesPerBand:this.PageIndex%_vPages;
			int firstRowIndex=(int)_firstRowsIndices[pageIndex];

			if(pageIndex+1<_firstRowsIndices.Count)
			{
				GanttTable table=Chart.GanttTable;
				int nextPageFirstRowIndex=(int)_firstRowsIndices[pageIndex+1];

			
				// Both pages start on the same row only when one row is taller than a page, so the
				// page shows a full page height of that row.
				if(nextPageFirstRowIndex==firstRowIndex)
				{// Si le tronçon de la grille est plus grand que la page
					actualHeightClip=table.GetRowPosition(firstRowIndex)+
						_ganttTableGridAreaBounds.Height;
				}// 
				else
				{
					actualHeightClip=table.GetRowPosition(nextPageFirstRowIndex);
				}// 
			}// 
			else
			{
				// table.Height
				actualHeightClip=_chart.GanttTable.GetRowHeightSum();

				// + Position of first row
				actualHeightClip+=_chart.GanttTable.GetRowPosition(0);
			}// 

			float offsetY=_chart.GanttTable.GetRowPosition(firstRowIndex);
			
			float clippedHeight=actualHeightClip-offsetY;
			
			if(clippedHeight>_ganttTableAreaBounds.Height)
			{
				return _ganttTableAreaBounds.Height;
			}// 
			
			return clippedHeight;
		}// 

		/// <summary>
		/// Computes the Y page offset based on the page index for Gantt sheet and table.
		/// </summary>
		/// <returns>Computed offset value.</returns>
		private float ComputeDeltaPageOffsetY(int vIndex)
		{
			
			int vp=(int)_firstRowsIndices[vIndex];
			float total=this._chart.GanttTable.GetRowPosition(vp)
				-_chart.GanttTable.GetRowPosition(0)
				;
			for(int i=vIndex-1;i>=0 && vp==(int)_firstRowsIndices[i];i--)
			{
				total+=_ganttTableGridAreaBounds.Height;
			}// 
			return total;
		}// 

		private void ComputeGanttSheetAreaBounds()
		{
			_ganttSheetAreaBounds.X=_timeScaleAreaBounds.X;
			_ganttSheetAreaBounds.Y=_timeScaleAreaBounds.Bottom;
			_ganttSheetAreaBounds.Width=_timeScaleAreaBounds.Width;
			_ganttSheetAreaBounds.Height=_ganttTableGridAreaBounds.Height;
		}// 

		private void ComputeGanttSheetBounds()
		{
			_ganttSheetBounds.X=0;
			_ganttSheetBounds.Y=0;
			_ganttSheetBounds.Width=_timeScaleBounds.Width;
			_ganttSheetBounds.Height=_ganttTableGridBounds.Height;
		}// 

		/// <summary>
		/// On the last vertical page the clip is left generous so the sheet's remaining rows are
		/// not cut; other pages use the computed row-aligned height.
		/// </summary>
		private float ComputeGanttSheetClipHeight()
		{
			int vIndex=this.IsOverThenDownOrder?PageIndex/this.PagesPerBand:PageIndex%_vPages;
			// If last vbox
			if(vIndex==_vPages-1)
			{
				return _ganttSheetAreaBounds.Height*(vIndex+1);
			}// 

			return _actualClipHeight;
		}// 

		private float ComputeGanttSheetPageOffsetY()
		{
			float offset=_ganttSheetAreaBounds.Y;
			int vIndex=this.IsOverThenDownOrder?PageIndex/this.PagesPerBand:PageIndex%_vPages;
			return offset-ComputeDeltaPageOffsetY(vIndex);
		}// 

		
		/// <summary>
		/// Width is the row headers plus at most TableColumnCount columns, never wider than the
		/// printing area; it is 0 on pages that omit the table.
		/// </summary>
		private float ComputeGanttTableAreaWidth()
		{
			// Si on ne doit pas imprimer la grille
			if(MustPrintGanttTable()==false)
			{
				return 0;
			}// 

			// Largeur des en-têtes de lignes
			float total=_chart.RowHeadersVisible?
				this._chart.RowHeaderWidth:
				0;

			int max=Math.Min(_columnNumber,_chart.TableColumns.Count);
			// Pour chaque colonne de la grille
			for(int i=0;i<max;i++)
			{
				// Ajouter sa largeur
				total+=_chart.TableColumns[i].Width;
			}// 

			return Math.Min(total,ClientPrintingArea.Width);
		}// 
		
		private void ComputeGanttTableGridBounds()
		{
			_ganttTableGridBounds.X=0;
			_ganttTableGridBounds.Y=0;
			_ganttTableGridBounds.Width=_ganttTableAreaBounds.Width;
			// Hauteur des lignes

			_ganttTableGridBounds.Height=_chart.GanttTable.GetRowHeightSum();
		}// 

		private float ComputeGanttTableGridClipHeight()
		{
			return _chart.GanttTable.ColumnHeaderHeight+_actualClipHeight;
		}// 

		private float ComputeGanttTableGridPageOffsetY()
		{
			int vIndex=IsOverThenDownOrder?this.PageIndex/this.PagesPerBand:PageIndex%_vPages;

			return _ganttTableGridAreaBounds.Y
				-this.GetFirstRowOffset()
				-ComputeDeltaPageOffsetY(vIndex);
		}// 
		
		private void ComputeGanttTableHeaderBounds()
		{
			_ganttTableHeaderBounds.X=0;
			_ganttTableHeaderBounds.Y=0;
			_ganttTableHeaderBounds.Width=this._ganttTableAreaBounds.Width;
			_ganttTableHeaderBounds.Height=_chart.GanttTable.ColumnHeaderHeight;
		}// 

		/// <summary>
		/// Computes the pages count for Gantt document based on properties 
		/// PrintAllTimeRange, StartTime and EndTime.
		/// </summary>
		public void ComputeNumberOfPages()
		{
			ComputeTableAreaBounds();
			UpdatePages();
		}// 

		
		/// <summary>
		/// Returns the X translation that brings this page's horizontal slice of the wide time
		/// scale under the printing area.
		/// </summary>
		private float ComputePageOffsetX()
		{
			float x=_timeScaleAreaBounds.X;
			int hIndex=IsOverThenDownOrder?
				PageIndex%PagesPerBand:
				PageIndex/_vPages;
			
			/////////////////
			//    RTL      //
			/////////////////
			if(_chart.GanttSheet.IsRightToLeft())
			{
				// Calculate
				float deltaPageX=RepeatTable
					?_timeScaleAreaBounds.Width
					:ClientPrintingArea.Width;
				return x-(PagesPerBand-1-hIndex)*deltaPageX;
			}// 
			/////////////////
			//    RTL      //
			/////////////////

			
			// Si on doit répeter la table,
			// alors la zone gantt sheet est à sa largeur initiale
			if(RepeatTable)
			{
				return x-hIndex*_timeScaleAreaBounds.Width;
			}// 

			// Sinon,
			// TimeScaleAreaBounds prend en compte la Table
			x-=hIndex*ClientPrintingArea.Width;

			if(hIndex>0)
			{
				x+=_ganttTableAreaWidth;
			}// 
			
			return x;
		}// 

		
		private void ComputeTableAreaBounds()
		{
			// Printing area
			RectangleF printingArea=ClientPrintingArea;

			// Width
			_ganttTableAreaBounds.Width=ComputeGanttTableAreaWidth();

			// Height
			_ganttTableAreaBounds.Height=ClientPrintingArea.Height;

			// X
			this._ganttTableAreaBounds.X=
				_chart.GanttSheet.IsRightToLeft()?printingArea.Right-_ganttTableAreaBounds.Width:printingArea.X;

			
			// Y
			_ganttTableAreaBounds.Y=printingArea.Y;

			// Headers bounds (same as table area bounds)
			_ganttTableHeaderAreaBounds=_ganttTableAreaBounds;
			_ganttTableHeaderAreaBounds.Height=_chart.GanttTable.ColumnHeaderHeight;
			
			// Grid area bounds
				_ganttTableGridAreaBounds.X=_ganttTableHeaderAreaBounds.X;
				_ganttTableGridAreaBounds.Y=_ganttTableHeaderAreaBounds.Bottom;
				_ganttTableGridAreaBounds.Width=_ganttTableHeaderAreaBounds.Width;
				_ganttTableGridAreaBounds.Height=
					Math.Max(
					0,
					_ganttTableAreaBounds.Height-_ganttTableHeaderAreaBounds.Height);
		}// ComputeTableAreaBounds

		
		private void ComputeTimeScaleAreaBounds()
		{
			// Can be 0 when no table
			_timeScaleAreaBounds.X=
				_chart.GanttSheet.IsRightToLeft()?
				ClientPrintingArea.X
				:
				_ganttTableAreaBounds.X+
				((_ganttTableAreaBounds.Width==0)?0:(_ganttTableAreaBounds.Width+1));
			
			
			_timeScaleAreaBounds.Y=_ganttTableAreaBounds.Y;
			_timeScaleAreaBounds.Width=ComputeTimeScaleAreaWidth();
			_timeScaleAreaBounds.Height=_ganttTableHeaderAreaBounds.Height;
		}// ComputeTimeScaleAreaBounds()
		
		private float ComputeTimeScaleAreaWidth()
		{
			// Compute remaining width
			float remainingWidth=this.ClientPrintingArea.Width;
			if(MustPrintGanttTable())
			{
				remainingWidth-=_ganttTableAreaBounds.Width+1;
			}// 

			return remainingWidth;
		}// 

		
		private void ComputeTimeScaleBounds()
		{
			_timeScaleBounds.X=0;
			_timeScaleBounds.Y=0;
			_timeScaleBounds.Width=ComputeTimeScaleWidth();
			_timeScaleBounds.Height=_timeScaleAreaBounds.Height;
		}// 

		
		/// <summary>
		/// Full width of the time scale across one band; with a repeated table each page loses the
		/// table width, otherwise only the first page does. For example, 2 pages of 1000 with a 300
		/// table give 1400 or 1700.
		/// </summary>
		private float ComputeTimeScaleWidth()
		{
			return ClientPrintingArea.Width*PagesPerBand
				-
				(this.RepeatTable
				? _ganttTableAreaBounds.Width*PagesPerBand
				: _ganttTableAreaBounds.Width
				);
		}// 

		
		/// <summary>
		/// Fills _firstRowsIndices with the first row of each vertical page and sets _vPages. A row
		/// taller than a page takes several entries with the same index, one for each slice.
		/// </summary>
		private void ComputeVerticalPagesCount()
		{
			// Initialisa Y indexex array
			_firstRowsIndices=new ArrayList();
			// 1 vbox at least
			this._vPages=1;

			// GanttTable
			GanttTable table=_chart.GanttTable;

			// Add first row index
			_firstRowsIndices.Add(0);

			// From first item
			int fromIndex=0;

			// Printed table grid height
			float total=this._ganttTableGridAreaBounds.Height;

			
			
			// A zero grid height, with a header that fills the page, would loop forever, so
			// everything stays on one page.
			if(total!=0)
			{
				// Compute delta height
				int i=1;
				int max=table.RowCount;
				while(i<max)
				{
					// Compute delta
					int delta=table.GetRowPosition(i)-table.GetRowPosition(fromIndex);
					
					// Be sure it is ok
					while(delta<total && i<max)
					{
						i++;
						// i can reach RowCount here, so GetRowPosition must accept the index just
						// past the last row.
						delta=table.GetRowPosition(i)-table.GetRowPosition(fromIndex);
					}// 

					
					// If row height bigger than page, more pages than this required to print it
					if(
						(table.GetRowPosition(i)-table.GetRowPosition(i-1))>total
						)
					{
						int j=1;
						for(; delta>j*total; j++)
						{
							// The index of first row
							// mapping the page is the fromIndex
							_firstRowsIndices.Add(fromIndex);
						}// 

						// j contains the count of additionnal pages
						// we need to print the bigger row
						// Add the count to the initial vbox count
						_vPages+=j;

						// Compute new fromIndex
						fromIndex=i;

						// Add first row index for following page
						_firstRowsIndices.Add(fromIndex);
					}
					// If the portion height bigger than 
					// the printing area
					// Or themselves
					// Case of less subgroups that the page can hold
					// don't insert
					else if(delta>=total)
					{
						// Compute the next index from the fromIndex
						fromIndex=(delta==total)?i:i-1;
						
						// Add first row index for following page
						_firstRowsIndices.Add(fromIndex);

						// Add it
						_vPages++;
					}// 
				}// while
				
				// Si on a encore des éléments à imprimer pour le Gantt
				int lastRowsHeight=0
					+ table.GetRowPosition(0)
					+ table.GetRowHeightSum()
					- table.GetRowPosition(i);

				if(lastRowsHeight>total)
				{
					int k=1;
					for(; lastRowsHeight>k*total; k++)
					{
						_firstRowsIndices.Add(i);
					}// 
					_vPages+=k;
				}// 
			}// 
		}// ComputeVerticalPagesCount

		/// <summary>
		/// Gets the offset (column header height) for first row.
		/// </summary>
		/// <returns>
		/// The height of header if ColumnHeadersVisible is true;
		/// otherwise 0.
		/// </returns>
		private float GetFirstRowOffset()
		{
			GanttTable table=_chart.GanttTable;

			if(!table.ColumnHeadersVisible)
			{
				return 0;
			}// 

			return table.ColumnHeaderHeight;
		}// 

		
		/// <summary>
		/// Bounds are recomputed on every page because table width depends on the page column.
		/// Content sizes, page count and time context are fixed once for each print job.
		/// </summary>
		private void InitializeAreas()
		{
			// First of all, compute table area bounds.
			ComputeTableAreaBounds();
			ComputeTimeScaleAreaBounds();
			ComputeGanttSheetAreaBounds();

			if(!_initialized)
			{
				_initialized=true;

				// Init table area width
				_ganttTableAreaWidth=_ganttTableAreaBounds.Width;

				// Compute grid,sheet and timescale sizes
				// using the table old area bounds and new content.
				ComputeGanttTableHeaderBounds();
				ComputeGanttTableGridBounds();
				ComputeTimeScaleBounds();
				ComputeGanttSheetBounds();

				// Update the pages count.
				UpdatePages();
				InitTimeContext();
			}// 
			
			// Once all bounds are known, compute actual heights clip to 
			// draw only visible part of the content and prevent from GDI 
			// exceptions.
			
			_actualClipHeight=ComputeActualHeightClip();
			// When a page ends early on a row boundary, the frame is shortened to match so the
			// frame and splitter stop at the last printed row.
			if(_actualClipHeight!=_ganttSheetAreaBounds.Height)
			{// It indicates that we'll go to the next V band.
				// If the page is not the last vertical page
				int vIndex=this.IsOverThenDownOrder?PageIndex/this.PagesPerBand:PageIndex%_vPages;
				if(vIndex!=_vPages-1)
				{
					// ClientPrintingArea
					// Just increase the height to print the best visual output.
					RectangleF copy=new RectangleF(
						ClientPrintingArea.Location,
						ClientPrintingArea.Size
						);

					copy.Height+=_actualClipHeight-_ganttSheetAreaBounds.Height;

					// Set the FrameSize
					FrameSize=copy;
				}// 
			}// 
		}// InitializeAreas
		
		/// <summary>
		/// Builds the time axis mapped onto the full sheet width of one band.
		/// </summary>
		private void InitTimeContext()
		{
			DateTime startTime=FirstDate,endTime=LastDate;
			
			// The available width in pixels
			float pixels=_ganttSheetBounds.Width;

			// Create time context
			_timeContext=new TimePrintContext(
				new DateTimeInterval(startTime,endTime),
				pixels);

			LinearTimeLine lineContext=_timeContext.TimeLine as LinearTimeLine;
			if(lineContext!=null)
			{
				lineContext.MinZoom=0;
				lineContext.MaxZoom=float.MaxValue;
			}// 


			/////////////////////////
			// PRINT WHOLE RANGE   //
			/////////////////////////

			if(!PrintAllTimeRange)
			{
				return;
			}// 

			// Margin
			int margin=this._chart.GanttSheet.TimeMargin;
				
			// Compute times
			double endBoundTicks=endTime.Ticks;
			// Widens the range so TimeMargin pixels of padding sit on both sides. Solving start -
			// m*k = S and start + (p-m)*k = E, with k = (end-start)/p, gives this start. With
			// p=1000 and m=50, the range grows by about 11%.
			double startBoundTicks=startTime.Ticks;

			double startTicks=
				( margin*endBoundTicks + (margin-pixels) * startBoundTicks)/
				(2*margin-pixels);

			// The end mirrors the start about the original range, keeping the data centred.
			double endTicks=endBoundTicks + startBoundTicks - startTicks;

			startTime=new DateTime((long)startTicks);
			endTime=new DateTime((long)endTicks);

			// Update
			this._timeContext.TimeLine.SetTimeInterval(
				startTime,
				endTime,
				pixels);

			_timeContext._interval=new DateTimeInterval(startTime,endTime);
		}// 

		/// <summary>
		/// Indicates whether the current page is the first column.
		/// </summary>
		/// <returns>false if page is not the first column.</returns>
		private bool IsFirstColumn()
		{
			int pageIndex=IsOverThenDownOrder?PageIndex%PagesPerBand:PageIndex/_vPages;
			return pageIndex==0;
		}// 

		
		/// <summary>
		/// Indicates whether gantt table must be printed.
		/// </summary>
		/// <returns>
		/// false if
		/// TableColumnCount==0 or RepeatTable==false and current page is not the first column;
		/// otherwise true.
		/// </returns>
		private bool MustPrintGanttTable()
		{
			if(TableColumnCount==0
				||
				_chart.TableColumns.Count==0
				)
			{
				return false;
			}// 

			return RepeatTable || IsFirstColumn();
		}// 

		
		/// <summary>
		/// Resetting here makes each new print job redo the one-time layout in InitializeAreas.
		/// </summary>
		protected override void OnBeginPrint(PrintEventArgs ev)
		{
			// Call base impelmentation
			base.OnBeginPrint(ev);

			_initialized=false;
		}// 

		protected override void OnPrintPageContent(PrintPageEventArgs ppea)
		{
			// Call to base implementation!
			base.OnPrintPageContent(ppea);
			
			// Must run before any drawing; it sets the bounds, clip height and FrameSize that the
			// print calls read.
			this.InitializeAreas();
			
			Graphics g=ppea.Graphics;

			GraphicsState saveState;

			///////////////
			// TABLE     //
			///////////////
			saveState=g.Save();
			if(MustPrintGanttTable())
			{
				PrintGanttGridTable(ppea);
				PrintGanttHeaderTable(ppea);
			}// 

			///////////////
			// TIME      //
			///////////////
			PrintTimeScale(ppea);

			
			///////////////
			// GANTT     //
			///////////////
			PrintGanttSheet(ppea);
			// The splitter is drawn after the restore so it is not clipped to any area.
			g.Restore(saveState);


			PrintSplitterLine(ppea);
		}// 

		
		private void PrintGanttGridTable(PrintPageEventArgs ppea)
		{
			// Init graphics
			Graphics g=ppea.Graphics;
			// Save previous state
			GraphicsState state=g.Save();
			
			try
			{
				// Ensure painting is done within the allowed clip.
				RectangleF clip=new RectangleF(
					_ganttTableAreaBounds.X,
					_ganttTableAreaBounds.Y,
					_ganttTableAreaBounds.Width,
					ComputeGanttTableGridClipHeight()
					);
				
				g.IntersectClip(clip);

				// Apply transformations to painter
				// Table Grid
				ApplyGanttTableGridTransformer(g);

				// Print grid table within grid table area
				_chart.GanttTable.PrintGrid(
					ppea,
					_ganttTableGridBounds);
			}// 
			finally
			{
				// Restore the saved state
				g.Restore(state);
			}// 
		}// PrintGanttGridTable()


		private void PrintGanttHeaderTable(PrintPageEventArgs ppea)
		{
			// Init graphics
			Graphics g=ppea.Graphics;
			// Save previous state
			GraphicsState state=g.Save();
			
			try
			{
				// Ensure painting is done within the allowed clip.
				g.IntersectClip(_ganttTableHeaderAreaBounds);
				
				// Apply transformations to painter
				// Header
				ApplyGanttTableHeaderTransformer(g);

				// Print grid table within grid table area
				_chart.GanttTable.PrintColumnsHeaders(
						ppea,_ganttTableHeaderBounds);
			}// 
			finally
			{
				// Restore the saved state
				g.Restore(state);
			}// 
		}// 

		
		private void PrintGanttSheet(PrintPageEventArgs ppea)
		{
			// Init graphics
			Graphics g=ppea.Graphics;
			// Save previous state
			GraphicsState state=g.Save();
			
			try
			{
				// Ensure painting is done within the allowed clip.
				RectangleF clip=new RectangleF(
					_ganttSheetAreaBounds.X,
					_ganttSheetAreaBounds.Y,
					_ganttSheetAreaBounds.Width,
					ComputeGanttSheetClipHeight()
					);
		
				g.IntersectClip(clip);

				// Apply transformations to painter
				// Gantt
				ApplyGanttSheetTransformer(g);

				// Bounds for gantt
				RectangleF ganttBounds=this._ganttSheetBounds;
				int pageIndex=IsOverThenDownOrder?PageIndex/PagesPerBand:PageIndex%_vPages;
				if(pageIndex==_vPages-1)
				{
					// On the last vertical page the sheet is given extra height so bars below the
					// clip are still laid out; the clip hides them.
					ganttBounds.Height=clip.Height*2;
				}// 
	
				// Print gantt sheet within gantt sheet area
				_chart.GanttSheet.Print(
					ppea,
					this.TimePrintContext,
					ganttBounds);
			}// 
			finally
			{
				// Restore the saved state
				g.Restore(state);
			}// 
		}// 

		
		private void PrintSplitterLine(PrintPageEventArgs ppea)
		{
			//////////////////
			// Splitter line bewteen items area and timeScale area
			//////////////////
			if(MustPrintGanttTable())
			{
				Graphics g=ppea.Graphics;
				// Splitter X
				float x=
					_chart.GanttSheet.IsRightToLeft()?
					_ganttTableAreaBounds.X-1:
					_ganttTableAreaBounds.Right;

				// Print line
				g.DrawLine(
					Pens.Black,
					x,_ganttTableAreaBounds.Top,
					x,FrameSize.Bottom
					);
			}// 
		}// 
		
		private void PrintTimeScale(PrintPageEventArgs ppea)
		{
			// Init graphics
			Graphics g=ppea.Graphics;
			// Save previous state
			GraphicsState state=g.Save();
			
			try
			{
				// Ensure painting is done within the allowed clip.
				g.IntersectClip(_timeScaleAreaBounds);
				
				// Apply transformations to painter
				ApplyTimeScaleTransformer(g);

				// Print timescale then
				this._chart.TimeScale.Print(
					ppea,
					TimePrintContext,
					_timeScaleBounds);
			}// 
			finally
			{
				// Restore the saved state
				g.Restore(state);
			}// 
		}
		
		private void UpdatePages()
		{
			// Compute
			ComputeVerticalPagesCount();

			// Set
			this.SetPages(PagesPerBand*this._vPages);
		}// 

		#region Properties
		/// <summary>The associated HierarchyChart.</summary>
		[
		Description("The associated HierarchyChart."),
		Browsable(true),Category("Data")
		]
		public HierarchyChart Chart
		{
			get{return this._chart;}
			set
			{
				_chart=value;
				// Setting null throws here, because the date range is read from the new chart.
				_firstDate=_chart.FirstVisibleTime;
				_lastDate=_chart.LastVisibleTime;
			}
		}// 
		
		/// <summary>
		/// When PrintAllTimeRange is set this ignores the stored value and follows the chart's time
		/// bounds.
		/// </summary>
		[Browsable(false)]
		public DateTime FirstDate
		{
			get
			{
				if( _printAllTimeRange )
				{
					return _chart.TimeBounds.StartTime;
				}// 
				return _firstDate;
			}
			
			set{this._firstDate=value;}
		}// FirstDate

		[Browsable(false)]
		internal RectangleF GanttSheetAreaBounds
		{
			get{return _ganttSheetAreaBounds;}
		}// 
		
		[Browsable(false)]
		internal RectangleF GanttTableAreaBounds
		{
			get{return _ganttTableAreaBounds;}
		}// 
		
		[Browsable(false)]
		public DateTime LastDate
		{
			get
			{
				if( _printAllTimeRange )
				{
					return _chart.GanttSheet.TimeBounds.EndTime;
				}// 
				return _lastDate;
			}
			
			set{this._lastDate=value;} 
		}// LastDate

		/// <summary>
		/// The number of horizontal pages for the sheet.
		/// </summary>
		[
		Description("The number of horizontal pages for the sheet."),
		Browsable(true),Category("Appearance")
		]
		public int PagesPerBand
		{
			get{return this._pagesPerBand;}
			set
			{
				if(value<=0){throw new ArgumentOutOfRangeException("PagesPerBand");}
				this._pagesPerBand=value;
			}
		}// 
		
		/// <summary>
		/// Indicates whether the whole range of dates must be printed.
		/// </summary>
		[
		Description("Indicates whether the whole range of dates must be printed."),
		Browsable(true),Category("Appearance"),
		DefaultValue(true)
		]
		public bool PrintAllTimeRange
		{
			get{return this._printAllTimeRange;}
			set{this._printAllTimeRange=value;}
		}// PrintAllTimeRange
		
		/// <summary>
		/// Indicates whether the table should be printed repeatedly on every page.
		/// </summary>
		[
		Description("Indicates whether the table should be printed repeatedly on every page."),
		Browsable(true),Category("Appearance"),
		DefaultValue(false)
		]
		public bool RepeatTable
		{
			get{return _repeatTable;}
			set{_repeatTable=value;}
		}// 
		
		/// <summary>The number of columns to be printed.</summary>
		[
		Description("The number of columns to be printed."),
		Browsable(true),Category("Appearance"),
		DefaultValue(2)
		]
		public int TableColumnCount
		{
			get{return _columnNumber;}
			set
			{
				if(value<0)
				{
					throw new ArgumentOutOfRangeException("ColumnsNumber");
				}// 
				_columnNumber=value;
			}
		}// 
		
		[Browsable(false)]
		private TimePrintContext TimePrintContext
		{
			get{return _timeContext;}
		}// 
		
		[Browsable(false)]
		internal RectangleF TimeScaleAreaBounds
		{
			get{return this._timeScaleAreaBounds;}
		}// 
		#endregion
		
		#region Members
		// Values
		private float _actualClipHeight;
		private HierarchyChart _chart;
		private int _columnNumber;
		private DateTime _firstDate;
		
		// Vertical indices for main painting
		private ArrayList _firstRowsIndices;

		private RectangleF _ganttSheetAreaBounds;
		private RectangleF _ganttSheetBounds;
		private RectangleF _ganttTableAreaBounds;
		// Used to update table area when range is not printed
		private float _ganttTableAreaWidth;
		private RectangleF _ganttTableGridAreaBounds;
		private RectangleF _ganttTableGridBounds;
		private RectangleF _ganttTableHeaderAreaBounds;
		private RectangleF _ganttTableHeaderBounds;
		private bool _initialized;
		private DateTime _lastDate;
		private int _pagesPerBand;
		private bool _printAllTimeRange=true;
		private bool _repeatTable=false;
		private TimePrintContext _timeContext;

		private RectangleF _timeScaleAreaBounds;
		private RectangleF _timeScaleBounds;
		private int _vPages;
		#endregion
	}// 

	internal class NamespaceDoc
	{
		public NamespaceDoc()
		{
		}// 
	}// 
}// 
