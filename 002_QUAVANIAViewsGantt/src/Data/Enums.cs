namespace QUAVANIA.Views.Gantt.Data {
	public enum ActivitiesAction {
		Add,
		Delete,
		PropertyChange,
		Move,
		Reset,
		// Other names the files use for the same actions.
		Added = Add, Insert = Add, InsertComplete = Add,
		Remove = Delete, Removed = Delete, RemoveComplete = Delete,
		Change = PropertyChange, Changed = PropertyChange, Changing = PropertyChange, PropertyChanged = PropertyChange,
		ModifyCell = PropertyChange, Set = PropertyChange, SetComplete = PropertyChange,
		Moved = Move, ActivityMoved = Move,
		Clear = Reset, Cleared = Reset, Refresh = Reset
	}
	/// <summary>
	/// Each value names which end of the source activity links to which end of the target activity.
	/// </summary>
	public enum ConstraintType {
		StartToStart,
		StartToEnd,
		EndToStart,
		EndToEnd,
		// Other names the files use for the same links (Finish is End).
		SS = StartToStart, StartStart = StartToStart,
		SE = StartToEnd, SF = StartToEnd, StartEnd = StartToEnd, StartToFinish = StartToEnd,
		ES = EndToStart, FS = EndToStart, EndStart = EndToStart, FinishStart = EndToStart, FinishToStart = EndToStart,
		EE = EndToEnd, FF = EndToEnd, EndEnd = EndToEnd, FinishToFinish = EndToEnd
	}
	public enum ConstraintsAction {
		Add,
		Delete,
		PropertyChange,
		Reset,
		// Other names the files use for the same actions.
		Insert = Add,
		Remove = Delete,
		Change = PropertyChange, ChangeProperty = PropertyChange, ModifyCell = PropertyChange,
		Clear = Reset, Cleared = Reset
	}
	/// <summary>
	/// Has no Move, unlike activities and resources, because reservations are not kept in a tree.
	/// </summary>
	public enum ReservationsAction {
		Add,
		Delete, 
		PropertyChange, 
		Reset,
		// Other names the files use for the same actions.
		Added = Add, Insert = Add,
		Remove = Delete, Removed = Delete,
		Change = PropertyChange, Changed = PropertyChange, ChangeProperty = PropertyChange, AddProperty = PropertyChange,
		Set = PropertyChange, SetComplete = PropertyChange,
		Clear = Reset, Cleared = Reset
	}
	public enum ResourcesAction {
		Add, 
		Delete,
		PropertyChange,
		Move,
		Reset,
		// Other names the files use for the same actions.
		Insert = Add, InsertAction = Add,
		Remove = Delete, RemoveAction = Delete,
		Change = PropertyChange, ChangeProperty = PropertyChange, UpdateAction = PropertyChange,
		Set = PropertyChange, SetComplete = PropertyChange,
		MoveAction = Move,
		Clear = Reset, Refresh = Reset
	}
}
