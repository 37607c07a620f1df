namespace QUAVANIA.Views.Gantt.Data {
	public enum ActivitiesAction {
		Add,
		Delete,
		PropertyChange,
		Move,
		Reset
	}
	/// <summary>
	/// Each value names which end of the source activity links to which end of the target activity.
	/// </summary>
	public enum ConstraintType {
		StartToStart,
		StartToEnd,
		EndToStart,
		EndToEnd
	}
	public enum ConstraintsAction {
		Add,
		Delete,
		PropertyChange,
		Reset
	}
	/// <summary>
	/// Has no Move, unlike activities and resources, because reservations are not kept in a tree.
	/// </summary>
	public enum ReservationsAction {
		Add,
		Delete, 
		PropertyChange, 
		Reset
	}
	public enum ResourcesAction {
		Add, 
		Delete,
		PropertyChange,
		Move,
		Reset
	}
}
