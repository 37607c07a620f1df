/*
 * Declares the handler signatures for the change events, each taking the sender and an args object
 * of the matching type.
 */
namespace QUAVANIA.Views.Gantt.Data {
	// Delegates
	public delegate void ActivitiesChangeEventHandler(
		object sender, ActivitiesChangeEventArgs e);
	public delegate void ConstraintsChangeEventHandler(
		object sender, ConstraintsChangeEventArgs e);
	public delegate void GanttModelAdapterEventHandler(
		object sender, GanttModelAdapterEventArgs e);
	public delegate void ReservationsChangeEventHandler(
		object sender, ReservationsChangeEventArgs e);
	public delegate void ResourcesChangeEventHandler(
		object sender, ResourcesChangeEventArgs e);
}
