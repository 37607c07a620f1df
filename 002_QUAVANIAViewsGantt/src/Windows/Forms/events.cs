/*
 * Defines the argument objects passed to the Gantt control's editing events: creating a constraint
 * between two activities, changing an activity's time interval before and after the edit, and
 * moving or copying a reservation to another resource. Each object is created only inside the
 * library through an internal constructor, with Cancel starting as false. Handlers read the
 * participants through read-only properties and may set Cancel. The constraint type, the edit
 * action and the new interval also have setters, so a handler can replace those values on the
 * object. The objects share no state with each other.
 */
using System;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
   /// <summary>
   /// Provides information for the BeforeCreateConstraint event.
   /// </summary>
   public class BeforeCreateConstraintEventArgs : EventArgs
   {
      #region Internal Constructors

      /// <summary>
      /// from and to are the two activities the new constraint would join, and type is its kind.
      /// They are stored as given, with no null checks.
      /// </summary>
      internal BeforeCreateConstraintEventArgs(IActivity from, IActivity to, ConstraintType type)
      {
         _fromActivity = from;
         _toActivity = to;
         _constraintType = type;
         _cancel = false;
      }

      #endregion

      #region Public Properties

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforecreateconstraint/cancel/*'/>
      public bool Cancel
      {
         get
         {
            return _cancel;
         }
         set
         {
            _cancel = value;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforecreateconstraint/constrainttype/*'/>
      public ConstraintType ConstraintType
      {
         get
         {
            return _constraintType;
         }
         // A handler may replace the constraint type stored here; the two activities cannot be
         // changed.
         set
         {
            _constraintType = value;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforecreateconstraint/fromactivity/*'/>
      public IActivity FromActivity
      {
         get
         {
            return _fromActivity;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforecreateconstraint/toactivity/*'/>
      public IActivity ToActivity
      {
         get
         {
            return _toActivity;
         }
      }

      #endregion

      #region Private Fields

      private bool _cancel;
      private ConstraintType _constraintType;
      private IActivity _fromActivity;
      private IActivity _toActivity;

      #endregion
   }

   /// <summary>
   /// Provides information for the BeforeEditActivity event.
   /// </summary>
   public class BeforeEditActivityEventArgs : EventArgs
   {
      #region Internal Constructors

      /// <summary>
      /// oldInterval is the activity's interval before the edit and newInterval the proposed one.
      /// style identifies the bar style being edited and action identifies which part of the
      /// interval the edit changes.
      /// </summary>
      internal BeforeEditActivityEventArgs(IActivity activity, DateTimeInterval oldInterval, DateTimeInterval newInterval, ActivityBarStyle style, ActivityBarStyle.EditAction action)
      {
         _activity = activity;
         _oldInterval = oldInterval;
         _newInterval = newInterval;
         _style = style;
         _action = action;
         _cancel = false;
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets or sets the edit action.
      /// </summary>
      public ActivityBarStyle.EditAction Action
      {
         get
         {
            return _action;
         }
         set
         {
            _action = value;
         }

      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforeeditactivity/activity/*'/>
      public IActivity Activity
      {
         get
         {
            return _activity;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforeeditactivity/cancel/*'/>
      public bool Cancel
      {
         get
         {
            return _cancel;
         }
         set
         {
            _cancel = value;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforeeditactivity/newinterval/*'/>
      public DateTimeInterval NewTimeInterval
      {
         get
         {
            return _newInterval;
         }
         // The new interval can be replaced by a handler, while the old interval stays read-only.
         set
         {
            _newInterval = value;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforeeditactivity/oldinterval/*'/>
      public DateTimeInterval OldTimeInterval
      {
         get
         {
            return _oldInterval;
         }
      }

      [Obsolete("Use the Style and EditAction properties instead.")]
      public string Property
      {
         get
         {
            // The edit action is mapped to a property name: FromProperty gives "StartTime",
            // ToProperty gives "EndTime", and every other action gives "TimeInterval".
            switch(_action)
            {
               case ActivityBarStyle.EditAction.FromProperty:
                  return "StartTime";

               case ActivityBarStyle.EditAction.ToProperty:
                  return "EndTime";

               default:
                  return "TimeInterval";
            }
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforeeditactivity/style/*'/>
      public ActivityBarStyle Style
      {
         get
         {
            return _style;
         }
      }

      #endregion

      #region Private Fields

      ActivityBarStyle.EditAction _action;
      IActivity _activity;
      private bool _cancel;
      private DateTimeInterval _newInterval;
      private DateTimeInterval _oldInterval;
      private ActivityBarStyle _style;

      #endregion
   }

   /// <summary>
   /// Provides information for the AfterEditActivity event.
   /// </summary>
   public class AfterEditActivityEventArgs : EventArgs
   {
      #region Internal Constructors

      /// <summary>
      /// Takes the same values as the before-edit arguments: the edited activity, the old and new
      /// intervals, the bar style and the edit action.
      /// </summary>
      internal AfterEditActivityEventArgs(IActivity activity, DateTimeInterval oldInterval, DateTimeInterval newInterval, ActivityBarStyle style, ActivityBarStyle.EditAction action)
      {
         _activity = activity;
         _oldInterval = oldInterval;
         _newInterval = newInterval;
         _style = style;
         _action = action;
         _cancel = false;
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets or sets the edit action.
      /// </summary>
      public ActivityBarStyle.EditAction Action
      {
         get
         {
            return _action;
         }
         set
         {
            _action = value;
         }

      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/aftereditactivity/activity/*'/>
      public IActivity Activity
      {
         get
         {
            return _activity;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/aftereditactivity/cancel/*'/>
      public bool Cancel
      {
         get
         {
            return _cancel;
         }
         set
         {
            _cancel = value;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/aftereditactivity/newinterval/*'/>
      public DateTimeInterval NewTimeInterval
      {
         get
         {
            return _newInterval;
         }
         set
         {
            _newInterval = value;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/aftereditactivity/oldinterval/*'/>
      public DateTimeInterval OldTimeInterval
      {
         get
         {
            return _oldInterval;
         }
      }

      [Obsolete("Use the Style and EditAction properties instead.")]
      public string Property
      {
         get
         {
            // Uses the same mapping as the before-edit event: FromProperty gives "StartTime",
            // ToProperty gives "EndTime", and anything else gives "TimeInterval".
            switch(_action)
            {
               case ActivityBarStyle.EditAction.FromProperty:
                  return "StartTime";

               case ActivityBarStyle.EditAction.ToProperty:
                  return "EndTime";

               default:
                  return "TimeInterval";
            }
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/aftereditactivity/style/*'/>
      public ActivityBarStyle Style
      {
         get
         {
            return _style;
         }
      }

      #endregion

      #region Private Fields

      ActivityBarStyle.EditAction _action;
      IActivity _activity;
      private bool _cancel;
      private DateTimeInterval _newInterval;
      private DateTimeInterval _oldInterval;
      private ActivityBarStyle _style;

      #endregion
   }

   /// <summary>
   /// Provides information for the BeforeMoveReservation event.
   /// </summary>
   public class BeforeMoveReservationEventArgs : EventArgs
   {
      #region Internal Constructors

      /// <summary>
      /// resource is the destination and is exposed as ToResource. copy tells whether the
      /// reservation is to be copied rather than moved.
      /// </summary>
      internal BeforeMoveReservationEventArgs(IReservation reservation, IResource resource, bool copy)
      {
         _reservation = reservation;
         _toResource = resource;
         _cancel = false;
         _copy = copy;
      }

      #endregion

      #region Public Properties

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforemovereservation/cancel/*'/>
      public bool Cancel
      {
         get
         {
            return _cancel;
         }
         set
         {
            _cancel = value;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforemovereservation/copyreservation/*'/>
      public bool CopyReservation
      {
         // Read-only: a handler can see whether this is a copy but can only cancel it, not switch
         // between copy and move.
         get
         {
            return _copy;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforemovereservation/reservation/*'/>
      public IReservation Reservation
      {
         get
         {
            return _reservation;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/beforemovereservation/toresource/*'/>
      public IResource ToResource
      {
         get
         {
            return _toResource;
         }
      }

      #endregion

      #region Private Fields

      private bool _cancel;
      private bool _copy;
      private IReservation _reservation;
      private IResource _toResource;

      #endregion
   }
}
