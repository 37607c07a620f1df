/*
 * Lays out a WinForms ScrollBar's two arrow buttons, track and slider from its client rectangle,
 * range, value and the system arrow size. That one layout drives hit-testing, click handling that
 * changes Value, and painting with visual styles or a classic fallback. The layout is recomputed
 * on every call from the scrollbar's current state, so nothing is cached between calls. Any
 * scrollbar that is not an HScrollBar is laid out vertically. Dispose only drops the reference to
 * the scrollbar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace QUAVANIA.Views.Internal.Drawing
{
	class ScrollBarWrapper : IDisposable
	{
		private ScrollBar _sb;
		private IntPtr _theme = IntPtr.Zero;
		/// <summary>
		/// Smallest slider length in pixels, and also the shortest track that gets a slider at all.
		/// </summary>
		private static readonly int SCROLLBAR_MIN_SLIDER_SIZE = 8;

		public ScrollBarWrapper(ScrollBar sb)
		{
			if (sb == null)
			{
				throw new ArgumentNullException("sb");
			}
			_sb = sb;
		}

		public void ComputeBBox(out Rectangle arrow1, out Rectangle track,
			out Rectangle slider, out Rectangle arrow2)
		{
			Rectangle rect = _sb.ClientRectangle;
			if (_sb is HScrollBar)
			{
				int h1 = SystemInformation.HorizontalScrollBarArrowWidth;
				int h2 = rect.Height;
				// Too narrow for two full arrows: each arrow takes half the width, and there is no
				// track or slider. For width 25, both arrows are 12 wide and the second starts at
				// X + 13, leaving the middle pixel uncovered.
				if (2 * h1 >= rect.Width)
				{
					arrow1 = arrow2 = slider = track = rect;
					arrow1.Width = rect.Width / 2;
					arrow2.Width = rect.Width / 2;
					arrow2.X += rect.Width / 2 + rect.Width % 2;
					track = slider = Rectangle.Empty;
				}
				else
				{
					// For example, width 200 with 17-pixel arrows leaves a 166-pixel track
					// starting at X + 17.
					int trackWidth = rect.Width - 2 * h1;
					arrow1 = new Rectangle(rect.X, rect.Y, h1, h2);
					arrow2 = arrow1;
					arrow2.X = rect.Right - h1;
					track = new Rectangle(rect.X + h1, rect.Y, trackWidth, h2);
					slider = track;
					if (trackWidth >= SCROLLBAR_MIN_SLIDER_SIZE && _sb.Enabled)
					{
						int max = _sb.Maximum;
						int min = _sb.Minimum;
						int large = _sb.LargeChange;
						// When LargeChange spans the whole range, the slider fills the track.
						if (large < max - min)
						{
							// The slider length matches LargeChange's share of the range: track
							// 100, range 200 and LargeChange 50 give 25 pixels.
							int sliderWidth = (int)(track.Width * (large / (double)(max - min)));
							if (sliderWidth < SCROLLBAR_MIN_SLIDER_SIZE)
							{
								sliderWidth = SCROLLBAR_MIN_SLIDER_SIZE;
								large = (int)((max - min) * sliderWidth / (double)track.Width);
							}
							// normMax is the span of values spread over the free track. Continuing
							// the example, normMax is 920, so Value 460 puts the slider (100 - 8)
							// * 0.5 = 46 pixels in.
							int normMax = max - min - large;
							int posX = (normMax == 0) ?
								0 : (int)((track.Width - sliderWidth) * ((_sb.Value - min) / (double)normMax));
							if (_sb.RightToLeft == RightToLeft.Yes)
							{
								// Right-to-left mirrors the offset from the right edge and clamps
								// at the left edge of the track.
								posX = track.Right - posX - sliderWidth;
								if (posX < track.X)
								{
									posX = track.X;
								}
							}
							else
							{
								posX += track.X;
								// The clamp keeps the slider inside the track when Value lies
								// beyond normMax.
								if (posX + sliderWidth > track.Right)
								{
									posX = track.Right - sliderWidth;
								}
							}
							slider = new Rectangle(posX, rect.Y, sliderWidth, rect.Height);
						}
						else
						{
							slider = track;
						}
					}
					else
					{
						// A zero-width slider is neither painted nor hit by HitTest, so clicks on
						// the track only page.
						slider.Width = 0;
					}
				}
			}
			else
			{
				// The vertical layout repeats the horizontal one with heights and has no
				// right-to-left mirroring.
				int arrowHeight = SystemInformation.VerticalScrollBarArrowHeight;
				int arrowWidth = rect.Width;
				if (2 * arrowHeight >= rect.Height)
				{
					arrow1 = arrow2 = slider = track = rect;
					arrow1.Height = rect.Height / 2;
					arrow2.Height = rect.Height / 2;
					arrow2.Y += rect.Height / 2 + rect.Height % 2;
					track = slider = Rectangle.Empty;
				}
				else
				{
					int trackHeight = rect.Height - 2 * arrowHeight;
					arrow1 = new Rectangle(rect.X, rect.Y, arrowWidth, arrowHeight);
					arrow2 = arrow1;
					arrow2.Y = rect.Bottom - arrowHeight;
					track = new Rectangle(rect.X, rect.Y + arrowHeight, arrowWidth, trackHeight);
					slider = track;
					if (trackHeight >= SCROLLBAR_MIN_SLIDER_SIZE && _sb.Enabled)
					{
						int max = _sb.Maximum;
						int min = _sb.Minimum;
						int large = _sb.LargeChange;
						if (large < max - min)
						{
							int sliderHeight = (int)(track.Height * (large / (double)(max - min)));
							if (sliderHeight < SCROLLBAR_MIN_SLIDER_SIZE)
							{
								sliderHeight = SCROLLBAR_MIN_SLIDER_SIZE;
								large = (int)((max - min) * sliderHeight / (double)track.Height);
							}
							int normMax = max - min - large;
							int posY = track.Y;
							if (normMax != 0)
							{
								posY += (int)((track.Height - sliderHeight) * ((_sb.Value - min) / ((double)normMax)));
							}
							if (posY + sliderHeight > track.Bottom)
							{
								posY = track.Bottom - sliderHeight;
							}
							slider = new Rectangle(rect.X, posY, rect.Width, sliderHeight);
						}
						else
						{
							slider = track;
						}
					}
					else
					{
						slider.Height = 0;
					}
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			_sb = null;
		}

		~ScrollBarWrapper()
		{
			Dispose(false);
		}

		/// <summary>
		/// Tests the arrows first, then the slider before the track, because the slider lies inside
		/// the track. A point outside all parts returns EndScroll.
		/// </summary>
		public ScrollEventType HitTest(Point pt)
		{
			Rectangle arrow1, track, slider, arrow2;
			ComputeBBox(out arrow1, out track, out slider, out arrow2);
			if (arrow1.Contains(pt))
			{
				return ScrollEventType.SmallDecrement;
			}
			else if (arrow2.Contains(pt))
			{
				return ScrollEventType.SmallIncrement;
			}
			else if (slider.Contains(pt))
			{
				return ScrollEventType.ThumbTrack;
			}
			else if (track.Contains(pt))
			{
				// The side of the slider decides the direction: left of or above it pages down in
				// value, and anything else pages up.
				if ((_sb is HScrollBar && pt.X < slider.X) ||
					(_sb is VScrollBar && pt.Y < slider.Y))
				{
					return ScrollEventType.LargeDecrement;
				}
				else
				{
					return ScrollEventType.LargeIncrement;
				}
			}
			else
			{
				return ScrollEventType.EndScroll;
			}
		}

		public void OnClick(Point pt)
		{
			switch (HitTest(pt))
			{
				case ScrollEventType.SmallDecrement:
					// Each step is clamped. The upper bound is Maximum - LargeChange + 1, the
					// highest value WinForms lets user scrolling reach. ThumbTrack and EndScroll
					// leave Value unchanged.
					_sb.Value = Math.Max(_sb.Minimum, _sb.Value - _sb.SmallChange);
					break;
				case ScrollEventType.SmallIncrement:
					_sb.Value = Math.Min(_sb.Maximum - _sb.LargeChange + 1, _sb.Value + _sb.SmallChange);
					break;
				case ScrollEventType.LargeDecrement:
					_sb.Value = Math.Max(_sb.Minimum, _sb.Value - _sb.LargeChange);
					break;
				case ScrollEventType.LargeIncrement:
					_sb.Value = Math.Min(_sb.Maximum - _sb.LargeChange + 1, _sb.Value + _sb.LargeChange);
					break;
			}
		}

		public void Paint(Graphics g)
		{
			Paint(g, new Point(0, 0));
		}

		/// <summary>
		/// Shifts every part by p before drawing. The track is drawn first, so the slider, drawn
		/// last, sits on top of it.
		/// </summary>
		public void Paint(Graphics g, Point p)
		{
			Rectangle arrow1, track, slider, arrow2;
			ComputeBBox(out arrow1, out track, out slider, out arrow2);
			arrow1.Offset(p);
			track.Offset(p);
			slider.Offset(p);
			arrow2.Offset(p);
			PaintTrack(g, track);
			PaintArrow(g, arrow1, true);
			PaintArrow(g, arrow2, false);
			PaintSlider(g, slider);
		}

		/// <summary>
		/// Empty rectangles from the narrow layout are skipped. The visual-style state is chosen
		/// from orientation, side and Enabled, and ControlPaint is used when visual styles are
		/// unavailable.
		/// </summary>
		private void PaintArrow(Graphics g, Rectangle rect, bool topOrLeft)
		{
			if (rect.Width != 0 && rect.Height != 0)
			{
				if (Application.RenderWithVisualStyles && ScrollBarRenderer.IsSupported)
				{
					ScrollBarArrowButtonState state;
					if (_sb.Enabled)
					{
						state = topOrLeft ?
							(_sb is HScrollBar ? ScrollBarArrowButtonState.LeftNormal : ScrollBarArrowButtonState.UpNormal) :
							(_sb is HScrollBar ? ScrollBarArrowButtonState.RightNormal : ScrollBarArrowButtonState.DownNormal);
					}
					else
					{
						state = topOrLeft ?
							(_sb is HScrollBar ? ScrollBarArrowButtonState.LeftDisabled : ScrollBarArrowButtonState.UpDisabled) :
							(_sb is HScrollBar ? ScrollBarArrowButtonState.RightDisabled : ScrollBarArrowButtonState.DownDisabled);
					}
					ScrollBarRenderer.DrawArrowButton(g, rect, state);
				}
				else
				{
					ScrollButton button = topOrLeft ?
						(_sb is HScrollBar ? ScrollButton.Left : ScrollButton.Up) :
						(_sb is HScrollBar ? ScrollButton.Right : ScrollButton.Down);
					ButtonState state = _sb.Enabled ? ButtonState.Normal : ButtonState.Inactive;
					ControlPaint.DrawScrollButton(g, rect, button, state);
				}
			}
		}

		/// <summary>
		/// With visual styles the thumb follows orientation and Enabled, while the classic fallback
		/// always draws a normal button.
		/// </summary>
		private void PaintSlider(Graphics g, Rectangle rect)
		{
			if (rect.Width != 0 && rect.Height != 0)
			{
				if (Application.RenderWithVisualStyles && ScrollBarRenderer.IsSupported)
				{
					ScrollBarState state = _sb.Enabled ? ScrollBarState.Normal : ScrollBarState.Disabled;
					if (_sb is HScrollBar)
					{
						ScrollBarRenderer.DrawHorizontalThumb(g, rect, state);
					}
					else
					{
						ScrollBarRenderer.DrawVerticalThumb(g, rect, state);
					}
				}
				else
				{
					ControlPaint.DrawButton(g, rect, ButtonState.Normal);
				}
			}
		}

		private void PaintTrack(Graphics g, Rectangle rect)
		{
			if (rect.Width != 0 && rect.Height != 0)
			{
				if (Application.RenderWithVisualStyles && ScrollBarRenderer.IsSupported)
				{
					ScrollBarState state = _sb.Enabled ? ScrollBarState.Normal : ScrollBarState.Disabled;
					if (_sb is HScrollBar)
					{
						// The whole track is drawn as one left or upper track part, not split at
						// the slider.
						ScrollBarRenderer.DrawLeftHorizontalTrack(g, rect, state);
					}
					else
					{
						ScrollBarRenderer.DrawUpperVerticalTrack(g, rect, state);
					}
				}
				else
				{
					g.FillRectangle(SystemBrushes.ControlLightLight, rect);
				}
			}
		}
	}
}
