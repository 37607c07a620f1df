/*
 * Carries the model, the time interval and the optional resource for an activity the user is
 * creating. DefaultCreateActivity builds that activity. In a ProjectSchedulingModel the interval
 * becomes a start-no-earlier-than constraint plus a work duration. In other models the interval is
 * assigned directly. In both cases the activity is added to the model, and a reservation is added
 * when a resource was given.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms {
  using System;
  
  using QUAVANIA.Views.Gantt.Data;

  public sealed class CreateActivityEventArgs : EventArgs {
    private DateTimeInterval interval;
    private IGanttModel model;
    private IResource resource;

    internal CreateActivityEventArgs(IGanttModel model, DateTimeInterval interval, IResource resource) {
      this.model = model;
      this.interval = interval;
      this.resource = resource;
    }

    public void DefaultCreateActivity() {
      IActivity activity = this.GanttModel.NewActivity();
      // The cast assumes that NewActivity on a scheduling model returns a SchedulingActivity.
      if (this.GanttModel is ProjectSchedulingModel) {
        SchedulingActivity sa = (SchedulingActivity)activity;
        sa.Constraint = ActivityConstraintType.StartNoEarlierThan;
        sa.ConstraintDate = this.TimeInterval.Start;
        // The duration is the working time the model's calendar counts between the interval's
        // start and end, which is not necessarily the raw elapsed span.
        sa.Duration = sa.GanttModel.Calendar.WorkBetween(this.TimeInterval.Start, this.TimeInterval.End);

        // Adding the activity and its reservation happens inside one schedule session, and the
        // finally block ends it even when an add fails.
        sa.GanttModel.BeginScheduleSession();
        try {
          this.GanttModel.Activities.Add(activity);
          if (this.Resource != null) {
            IReservation r = this.GanttModel.NewReservation(activity, this.resource);
            this.GanttModel.Reservations.Add(r);
          }
        }
        finally {
          sa.GanttModel.EndScheduleSession();
        }
      } else {
        activity.TimeInterval = this.TimeInterval;
        this.GanttModel.Activities.Add(activity);
        if (this.Resource != null) {
          IReservation r = this.GanttModel.NewReservation(activity, this.resource);
          this.GanttModel.Reservations.Add(r);
        }
      } 

    }

    public IGanttModel GanttModel {
      get {
        return this.model;
      }
    }

    public IResource Resource {
      get {
        return this.resource;
      }
    }

    public DateTimeInterval TimeInterval {
      get {
        return this.interval;
      }
    }
  }
}
