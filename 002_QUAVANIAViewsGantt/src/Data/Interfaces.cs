/*
 * Defines the contract of a Gantt data model made of activities, resources, constraints between
 * two activities and reservations pairing an activity with a resource and a number of units.
 * Activities and resources each form a tree through Parent and a child collection, and every item
 * can reach its owning IGanttModel. IGanttModel declares methods to create, look up and move
 * items, a Changing and a Changed event for each of the four kinds of item, and a BeginUpdate and
 * EndUpdate pair.
 */
using System;
using System.Collections;

namespace QUAVANIA.Views.Gantt.Data {
	// Interfaces
	public interface IActivity {
		// Properties
		bool Adjusting { get; set; }
		IActivityCollection ChildActivities { get; }
		TimeSpan Duration { get; set; }
		DateTime EndTime { get; set; }
		ICollection FromConstraints { get; }
		IGanttModel GanttModel { get; }
		string ID { get; set; }
		string Info { get; set; }
		bool IsInModel { get; }
		/// <summary>
		/// IsSummary has only a getter while Milestone has a setter, so summary status cannot be
		/// set through this interface.
		/// </summary>
		bool IsSummary { get; }
		bool Milestone { get; set; }
		string Name { get; set; }
		IActivity Parent { get; }
		ICollection Reservations { get; }
		DateTime StartTime { get; set; }
		DateTimeInterval TimeInterval { get; set; }
		ICollection ToConstraints { get; }
		float WorkComplete { get; set; }
		string Status { get; set; }
	}
	public interface IActivityCollection: ICollection {
		// Methods
		int Add(IActivity activity);
		void AddRange(IActivity[] activities);
		void Clear();
		bool Contains(IActivity activity);
		int IndexOf(IActivity activity);
		void Insert(int index, IActivity activity);
		void InsertRange(int index, IActivity[] activities);
		void Remove(IActivity activity);
		void RemoveRange(int index, int count);
	
		// Properties
		IActivity Activity { get; }
		IGanttModel GanttModel { get; }
		IActivity this[int index] { get; }
	}
	public interface IConstraint {
		// Properties
		IActivity FromActivity { get; }
		IGanttModel GanttModel { get; }
		string Info { get; set; }
		bool IsInModel { get; }
		IActivity ToActivity { get; }
		ConstraintType Type { get; set; }
	}
	public interface IConstraintCollection: ICollection {
		// Methods
		void Add(IConstraint constraint);
		void AddRange(IConstraint[] constraints);
		void Clear();
		bool Contains(IConstraint constraint);
		void Remove(IConstraint constraint);
		void RemoveRange(IConstraint[] constraints);
	
		// Properties
		IGanttModel GanttModel { get; }
	}
	public interface IGanttModel {
		// Events
		event ActivitiesChangeEventHandler ActivitiesChanged;
		event ActivitiesChangeEventHandler ActivitiesChanging;
		event ConstraintsChangeEventHandler ConstraintsChanged;
		event ConstraintsChangeEventHandler ConstraintsChanging;
		event ReservationsChangeEventHandler ReservationsChanged;
		event ReservationsChangeEventHandler ReservationsChanging;
		event ResourcesChangeEventHandler ResourcesChanged;
		event ResourcesChangeEventHandler ResourcesChanging;

		// Methods
		void BeginUpdate();
		void EndUpdate();
		IActivity FindActivity(string id);
		/// <summary>
		/// Constraints and reservations have no ID of their own, so they are looked up by the pair
		/// of IDs of the items they join.
		/// </summary>
		IConstraint FindConstraint(
			string fromActivityID, string toActivityID);
		IReservation FindReservation(string activityID, string resourceID);
		IResource FindResource(string id);
		void MoveActivity(IActivity activity, IActivity parent, int index);
		void MoveResource(IResource resource, IResource parent, int index);
		IActivity NewActivity();
		IConstraint NewConstraint(
			IActivity fromActivity, IActivity toActivity, 
			ConstraintType type);
		IReservation NewReservation(IActivity activity, IResource resource);
		IResource NewResource();

		// Properties
		IActivityCollection Activities { get; }
		IConstraintCollection Constraints { get; }
		IReservationCollection Reservations { get; }
		IResourceCollection Resources { get; }
	}
	public interface IReservation {
		// Properties
		IActivity Activity { get; }
		IGanttModel GanttModel { get; }
		string Info { get; set; }
		bool IsInModel { get; }
		/// <summary>
		/// Resource has a setter while Activity is read-only, so through this interface a
		/// reservation can change its resource but not its activity.
		/// </summary>
		IResource Resource { get; set; }
		float Units { get; set; }
	}
	public interface IReservationCollection: ICollection {
		// Methods
		void Add(IReservation reservation);
		void AddRange(IReservation[] reservations);
		void Clear();
		bool Contains(IReservation reservation);
		void Remove(IReservation reservation);
		void RemoveRange(IReservation[] reservations);
	
		// Properties
		IGanttModel GanttModel { get; }
	}
	public interface IResource {
		/// <summary>
		/// Unlike the Reservations property, this takes a DateTimeInterval, and how it uses the
		/// interval is left to implementations.
		/// </summary>
		ICollection GetReservations(DateTimeInterval interval);

		// Properties
		IResourceCollection ChildResources { get; }
		IGanttModel GanttModel { get; }
		string ID { get; set; }
		string Info { get; set; }
		bool IsInModel { get; }
		float MaxUnits { get; set; }
		string Name { get; set; }
		IResource Parent { get; }
		ICollection Reservations { get; }
	}
	public interface IResourceCollection: ICollection {
		// Methods
		int Add(IResource resource);
		void AddRange(IResource[] resources);
		void Clear();
		bool Contains(IResource resource);
		int IndexOf(IResource resource);
		void Insert(int index, IResource resource);
		void InsertRange(int index, IResource[] resources);
		void Remove(IResource resource);
		void RemoveRange(int index, int count);
	
		// Properties
		IGanttModel GanttModel { get; }
		IResource this[int index] { get; }
		IResource Resource { get; }
	}
}
