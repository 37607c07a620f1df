/*
 * Shows a date indicator that follows the system clock. A private WinForms timer sets Time to
 * DateTime.Now on every tick. The timer runs only while the indicator is attached to a
 * TimeControl. Time is refreshed whenever the control changes.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms {
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;

  public class CurrentDateIndicator : DateIndicator {

    private CurrentDateTimer _timer;

    public CurrentDateIndicator() {
      this._timer = new CurrentDateTimer(this);
      this.Time = DateTime.Now;
      // The update interval is in milliseconds; 60000 matches the DefaultValue declared on
      // UpdateInterval.
      this.UpdateInterval = 60000; // 1 minute
    }

    protected internal override void SetTimeControl(TimeControl tc) {
      base.SetTimeControl(tc);
      this.Time = DateTime.Now;
      // A null TimeControl means the indicator was detached, so ticking stops until it is attached
      // again.
      if (tc == null) {
        this._timer.Stop();
      } else {
        this._timer.Start();
      }
    }

    /// <summary>
    /// Hidden from the designer because the value is always overwritten with the current time at
    /// run time.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override DateTime Time {
      get {
        return base.Time;
      }
      set {
        base.Time = value;
      }
    }
    
    [DefaultValue(60 * 1000)]
    public int UpdateInterval {
      get {
        return this._timer.Interval;
      }
      set {
        this._timer.Interval = value;
      }
    }

    private class CurrentDateTimer : System.Windows.Forms.Timer {
      CurrentDateIndicator _indicator;

      public CurrentDateTimer(CurrentDateIndicator indicator) {
        this._indicator = indicator;
      }

      /// <summary>
      /// Replaces the indicator's time with the clock on each tick rather than advancing it by the
      /// interval.
      /// </summary>
      protected override void OnTick(EventArgs e) {
        this._indicator.Time = DateTime.Now;
      }
    }
  }
}
