/*
 * Records changes of a Gantt data model as undo commands and replays their inverses for undo and
 * redo. The manager listens to the model's activity, resource, constraint and reservation change
 * events, and keeps non-synthetic event arguments as commands in an undo list; Undo applies a
 * command's inverse to the model. The model events raised by that inverse land in the redo list,
 * because the manager switches its state while replaying. Redo replays those entries back into the
 * undo list the same way. Sentinel objects bracket macro groups, so a BeginMacro/EndMacro span or
 * an activity drag signalled through its Adjusting property undoes as one step, and a static table
 * lets internal callers drive every manager attached to one model.
 */
using QUAVANIA.Views.Internal.Collections;
using System;
using System.Collections;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Both lists keep the newest entry last. CanUndo, CanRedo and the limit count sentinel entries
	/// as well as real commands, so CanUndo is true inside an open macro even though Undo throws
	/// there.
	/// </summary>
	[DefaultProperty("GanttModel"), DefaultEvent("UndoRedoChanged"), Description("Handles Gantt model events to provide undo/redo.")]
	public class GanttModelUndoManager : MarshalByValueComponent
	{
		/// <summary>
		/// Macro nesting depth. Only the outermost BeginMacro pushes an opening sentinel, and only
		/// the return to zero closes the group.
		/// </summary>
		private int _inMacro;
		private int _limit;
		/// <summary>
		/// The Adjusting=true activity change that opened a macro automatically, kept so
		/// ShouldStopMacro can end the group when that activity leaves the model; null for macros
		/// opened by a direct BeginMacro call.
		/// </summary>
		private object _macroCommand;
		private IGanttModel _model;
		private LinkedList _redo;
		/// <summary>
		/// In Record, model events become new undo commands. In Undo and Redo, the events raised by
		/// replay go to the opposite list. In Rollback they are discarded.
		/// </summary>
		private GanttModelUndoManager.UndoManagerState _state;
		/// <summary>
		/// Set when a non-undoable change reset history inside a macro; it suppresses all recording
		/// until the outermost EndMacro clears it.
		/// </summary>
		private bool _stopRecording;
		private LinkedList _undo;
		/// <summary>
		/// Sentinels are compared by identity. In the undo list a group reads _BeginMacro, its
		/// commands, then _EndMacro. In the redo list the group lies reversed, with _EndMacro below
		/// and _BeginMacro on top.
		/// </summary>
		private static object _BeginMacro = new object();
		private static object _EndMacro = new object();
		/// <summary>
		/// Maps each model to an ArrayList of the managers listening to it, shared by all
		/// instances; the GanttModel setter and Dispose keep it current.
		/// </summary>
		private static Hashtable _UndoManagers = new Hashtable();
		[Category("Data"), Description("Occurs when commands have been added or removed from the undo/redo manager.")]
		public event EventHandler UndoRedoChanged;
		[Browsable(false)]
		public bool CanRedo
		{
			get
			{
				return this._redo.Count != 0;
			}
		}
		[Browsable(false)]
		public bool CanUndo
		{
			get
			{
				return this._undo.Count != 0;
			}
		}
		[DefaultValue(null), Description("The Gantt data model to listen to."), Category("Data")]
		public IGanttModel GanttModel
		{
			get
			{
				return this._model;
			}
			set
			{
				if (this._model != value)
				{
					// Both lists are cleared before the switch, since recorded commands refer to
					// objects of the old model; assigning the same model skips all of this.
					this.ResetUndoCommands();
					this.ResetRedoCommands();
					if (this._model != null)
					{
						// Must run before the field changes, because the static table is keyed by
						// the current GanttModel value.
						GanttModelUndoManager.UnRegisterUndoManager(this);
						this.Disconnect(this._model);
					}
					this._model = value;
					if (this._model != null)
					{
						this.Connect(this._model);
						// Runs after the assignment for the same reason: registration reads the
						// new GanttModel.
						GanttModelUndoManager.RegisterUndoManager(this);
					}
					this.OnUndoRedoChanged(EventArgs.Empty);
				}
			}
		}
		[Browsable(false)]
		public bool IsInMacro
		{
			get
			{
				return this._inMacro != 0;
			}
		}
		internal int Limit
		{
			get
			{
				return this._limit;
			}
			set
			{
				// Lowering the limit below the current undo count trims the oldest entries at
				// once, even while a macro is open.
				this._limit = value;
				if (this._undo.Count > this._limit)
				{
					this.TrimToLimit();
				}
			}
		}
		private bool UndoLimitReached
		{
			get
			{
				// Strictly greater, so the list may hold exactly _limit entries, sentinels
				// included.
				return this._undo.Count > this._limit;
			}
		}
		public GanttModelUndoManager()
			: this(null)
		{
		}
		public GanttModelUndoManager(IGanttModel model)
		{
			this._undo = new LinkedList();
			this._redo = new LinkedList();
			this._limit = 1073741823;
			// Going through the setter connects and registers when a model is given.
			this.GanttModel = model;
		}
		private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
		{
			this.OnGanttModelChanged(e);
		}
		public void BeginMacro()
		{
			// Nested calls only raise the depth, so a group opened inside another merges into the
			// outer one.
			if (this._inMacro == 0)
			{
				this.PushUndoCommand(GanttModelUndoManager._BeginMacro);
			}
			this._inMacro++;
		}
		internal static void BeginMacro(IGanttModel model)
		{
			// Opens a macro on every manager registered for the model; does nothing when none is
			// registered.
			ArrayList arrayList = (ArrayList)GanttModelUndoManager._UndoManagers[model];
			if (arrayList != null)
			{
				foreach (object current in arrayList)
				{
					((GanttModelUndoManager)current).BeginMacro();
				}
			}
		}
		/// <summary>
		/// Merges two consecutive changes of the same property on the same activity. For example, X
		/// 1→2 then 2→3 becomes one command built from the first's old value 1 and the second's
		/// value 3. X 1→2 then 2→1 cancels out: command is null and both entries vanish.
		/// </summary>
		private bool CompressUndoCommands(ActivitiesChangeEventArgs command1, ActivitiesChangeEventArgs command2, out ActivitiesChangeEventArgs command)
		{
			if (command1.Activity == command2.Activity && command1.Action == command2.Action && command1.Action == ActivitiesAction.Change && command1.Property == command2.Property)
			{
				bool flag = (command1.Value == null && command2.OldValue == null) || (command1.Value != null && command1.Value.Equals(command2.OldValue));
				bool flag2 = (command1.OldValue == null && command2.Value == null) || (command1.OldValue != null && command1.OldValue.Equals(command2.Value));
				if (flag && flag2)
				{
					command = null;
				}
				else
				{
					command = new ActivitiesChangeEventArgs(command1.Activity, command1.Property, command2.Value, command1.OldValue);
				}
				return true;
			}
			command = null;
			return false;
		}
		/// <summary>
		/// Constraint, reservation and resource commands are never merged; these overloads always
		/// return false.
		/// </summary>
		private bool CompressUndoCommands(ConstraintsChangeEventArgs command1, ConstraintsChangeEventArgs command2, out ConstraintsChangeEventArgs command)
		{
			command = null;
			return false;
		}
		private bool CompressUndoCommands(ReservationsChangeEventArgs command1, ReservationsChangeEventArgs command2, out ReservationsChangeEventArgs command)
		{
			command = null;
			return false;
		}
		private bool CompressUndoCommands(ResourcesChangeEventArgs command1, ResourcesChangeEventArgs command2, out ResourcesChangeEventArgs command)
		{
			command = null;
			return false;
		}
		private bool CompressUndoCommands(object command1, object command2, out object command)
		{
			// Fails when the undo list is empty (null top) or its top is a sentinel, whose type is
			// plain object and so never matches an event-args type.
			if (command1 == null || command2 == null || command1.GetType() != command2.GetType())
			{
				command = null;
				return false;
			}
			if (command1 is ActivitiesChangeEventArgs)
			{
				ActivitiesChangeEventArgs activitiesChangeEventArgs;
				if (this.CompressUndoCommands(command1 as ActivitiesChangeEventArgs, command2 as ActivitiesChangeEventArgs, out activitiesChangeEventArgs))
				{
					command = activitiesChangeEventArgs;
					return true;
				}
			}
			else
			{
				if (command1 is ResourcesChangeEventArgs)
				{
					ResourcesChangeEventArgs resourcesChangeEventArgs;
					if (this.CompressUndoCommands(command1 as ResourcesChangeEventArgs, command2 as ResourcesChangeEventArgs, out resourcesChangeEventArgs))
					{
						command = resourcesChangeEventArgs;
						return true;
					}
				}
				else
				{
					if (command1 is ConstraintsChangeEventArgs)
					{
						ConstraintsChangeEventArgs constraintsChangeEventArgs;
						if (this.CompressUndoCommands(command1 as ConstraintsChangeEventArgs, command1 as ConstraintsChangeEventArgs, out constraintsChangeEventArgs))
						{
							command = constraintsChangeEventArgs;
							return true;
						}
					}
					else
					{
						ReservationsChangeEventArgs reservationsChangeEventArgs;
						if (command1 is ReservationsChangeEventArgs && this.CompressUndoCommands(command1 as ReservationsChangeEventArgs, command2 as ReservationsChangeEventArgs, out reservationsChangeEventArgs))
						{
							command = reservationsChangeEventArgs;
							return true;
						}
					}
				}
			}
			command = null;
			return false;
		}
		private void Connect(IGanttModel model)
		{
			// Handlers for all four change kinds funnel into OnGanttModelChanged, and a model that
			// is a component also detaches itself when disposed.
			if (model is IComponent)
			{
				((IComponent)model).Disposed += new EventHandler(this.DetachGanttModel);
			}
			model.ActivitiesChanged += new ActivitiesChangeEventHandler(this.ActivitiesChanged);
			model.ResourcesChanged += new ResourcesChangeEventHandler(this.ResourcesChanged);
			model.ConstraintsChanged += new ConstraintsChangeEventHandler(this.ConstraintsChanged);
			model.ReservationsChanged += new ReservationsChangeEventHandler(this.ReservationsChanged);
		}
		private void ConstraintsChanged(object sender, ConstraintsChangeEventArgs e)
		{
			this.OnGanttModelChanged(e);
		}
		private void DetachGanttModel(object sender, EventArgs e)
		{
			// Going through the setter unregisters, disconnects, clears both lists and raises
			// UndoRedoChanged.
			this.GanttModel = null;
		}
		private void Disconnect(IGanttModel model)
		{
			if (model is IComponent)
			{
				((IComponent)model).Disposed -= new EventHandler(this.DetachGanttModel);
			}
			// Removing freshly created delegates works because delegates compare equal by target
			// and method.
			model.ActivitiesChanged -= new ActivitiesChangeEventHandler(this.ActivitiesChanged);
			model.ResourcesChanged -= new ResourcesChangeEventHandler(this.ResourcesChanged);
			model.ConstraintsChanged -= new ConstraintsChangeEventHandler(this.ConstraintsChanged);
			model.ReservationsChanged -= new ReservationsChangeEventHandler(this.ReservationsChanged);
		}
		protected override void Dispose(bool disposing)
		{
			// Unlike the setter, this leaves both lists untouched and raises no UndoRedoChanged.
			if (disposing && this._model != null)
			{
				GanttModelUndoManager.UnRegisterUndoManager(this);
				this.Disconnect(this._model);
				this._model = null;
			}
			base.Dispose(disposing);
		}
		public void EndMacro()
		{
			// Only the outermost call closes the group; inner calls just lower the depth.
			if (!this.IsInMacro)
			{
				throw new InvalidOperationException("Undo manager not in macro mode !");
			}
			this._inMacro--;
			if (this._inMacro == 0)
			{
				this._macroCommand = null;
				// This ends the suppression set after a history reset inside the macro.
				this._stopRecording = false;
				// If nothing was recorded since the opening sentinel, the empty group is removed
				// instead of closed, so no empty undo step appears.
				if (this.PeekUndoCommand() != GanttModelUndoManager._BeginMacro)
				{
					this.PushUndoCommand(GanttModelUndoManager._EndMacro);
				}
				else
				{
					this.PopUndoCommand();
				}
				// Trimming is deferred while a macro is open so a partial group is never cut; it
				// runs once the group is whole.
				this.TrimToLimit();
				this.OnUndoRedoChanged(EventArgs.Empty);
			}
		}
		internal static void EndMacro(IGanttModel model)
		{
			ArrayList arrayList = (ArrayList)GanttModelUndoManager._UndoManagers[model];
			if (arrayList != null)
			{
				// Closes one level on each registered manager that is in a macro, skipping the
				// others instead of letting them throw.
				foreach (GanttModelUndoManager ganttModelUndoManager in arrayList)
				{
					if (ganttModelUndoManager.IsInMacro)
					{
						ganttModelUndoManager.EndMacro();
					}
				}
			}
		}
		private bool IsUndoable(ActivitiesChangeEventArgs e)
		{
			// Clear actions are refused because UndoActivitiesCommand has no inverse for them.
			return e.Action != ActivitiesAction.Clear;
		}
		private bool IsUndoable(ConstraintsChangeEventArgs e)
		{
			return e.Action != ConstraintsAction.Clear;
		}
		private bool IsUndoable(ReservationsChangeEventArgs e)
		{
			return e.Action != ReservationsAction.Clear;
		}
		private bool IsUndoable(ResourcesChangeEventArgs e)
		{
			return e.Action != ResourcesAction.Clear;
		}
		/// <summary>
		/// Unrecognised command types throw ArgumentException; MustIgnoreCommand, ShouldStartMacro,
		/// ShouldStopMacro and UndoCommand dispatch the same way.
		/// </summary>
		protected virtual bool IsUndoable(object command)
		{
			if (command is ActivitiesChangeEventArgs)
			{
				return this.IsUndoable(command as ActivitiesChangeEventArgs);
			}
			if (command is ResourcesChangeEventArgs)
			{
				return this.IsUndoable(command as ResourcesChangeEventArgs);
			}
			if (command is ConstraintsChangeEventArgs)
			{
				return this.IsUndoable(command as ConstraintsChangeEventArgs);
			}
			if (!(command is ReservationsChangeEventArgs))
			{
				throw new ArgumentException("Unknown command !");
			}
			return this.IsUndoable(command as ReservationsChangeEventArgs);
		}
		private bool MustIgnoreCommand(ActivitiesChangeEventArgs e)
		{
			return e.Synthetic;
		}
		private bool MustIgnoreCommand(ConstraintsChangeEventArgs e)
		{
			return e.Synthetic;
		}
		private bool MustIgnoreCommand(ReservationsChangeEventArgs e)
		{
			return e.Synthetic;
		}
		private bool MustIgnoreCommand(ResourcesChangeEventArgs e)
		{
			return e.Synthetic;
		}
		/// <summary>
		/// Synthetic events are skipped in every state, since OnGanttModelChanged tests this before
		/// looking at _state.
		/// </summary>
		protected virtual bool MustIgnoreCommand(object command)
		{
			if (command is ActivitiesChangeEventArgs)
			{
				return this.MustIgnoreCommand(command as ActivitiesChangeEventArgs);
			}
			if (command is ResourcesChangeEventArgs)
			{
				return this.MustIgnoreCommand(command as ResourcesChangeEventArgs);
			}
			if (command is ConstraintsChangeEventArgs)
			{
				return this.MustIgnoreCommand(command as ConstraintsChangeEventArgs);
			}
			if (!(command is ReservationsChangeEventArgs))
			{
				throw new ArgumentException("Unknown command !");
			}
			return this.MustIgnoreCommand(command as ReservationsChangeEventArgs);
		}
		protected virtual void OnGanttModelChanged(object command)
		{
			// A replayed inverse raises ordinary model events; the state switch below decides
			// which list receives them.
			if (!this._stopRecording && !this.MustIgnoreCommand(command))
			{
				switch (this._state)
				{
				case GanttModelUndoManager.UndoManagerState.Undo:
					// Events produced while undoing fill the redo list with no compression and no
					// trimming.
					this.PushRedoCommand(command);
					this.OnUndoRedoChanged(EventArgs.Empty);
					return;
				case GanttModelUndoManager.UndoManagerState.Redo:
					// PushUndoCommand compresses only inside a macro, so during a normal Redo each
					// event is stored as is.
					this.PushUndoCommand(command);
					if (!this.IsInMacro)
					{
						this.TrimToLimit();
					}
					this.OnUndoRedoChanged(EventArgs.Empty);
					return;
				case GanttModelUndoManager.UndoManagerState.Rollback:
					break;
				default:
					if (this.IsUndoable(command))
					{
						// An Adjusting=true activity change opens a macro and becomes
						// _macroCommand, so the drag that follows undoes as one step.
						if (this.ShouldStartMacro(command))
						{
							this._macroCommand = command;
							this.BeginMacro();
						}
						// Any new edit discards every redo entry.
						this.ResetRedoCommands();
						// Inside a macro this may merge with the previous command. For example,
						// Adjusting false→true followed directly by true→false cancels out,
						// leaving _BeginMacro on top, so EndMacro then drops the empty group.
						this.PushUndoCommand(command);
						if (this.IsInMacro)
						{
							// Ends the macro when an Adjusting=false arrives for any activity, or
							// when the activity that opened it has left the model. EndMacro
							// already raises UndoRedoChanged, hence the early return.
							if (this.ShouldStopMacro(command))
							{
								this.EndMacro();
								this._macroCommand = null;
								return;
							}
						}
						else
						{
							// Outside a macro every push trims at once.
							this.TrimToLimit();
						}
						this.OnUndoRedoChanged(EventArgs.Empty);
					}
					else
					{
						// A drag-opened level is dropped: its closing Adjusting=false would not be recorded.
						int inMacro = (this._macroCommand != null) ? (this._inMacro - 1) : this._inMacro;
						// A non-undoable change discards both lists and all macro state, and Reset
						// raises UndoRedoChanged. For example, depth 2 whose inner level came from
						// a drag leaves depth 1 to restore.
						this.Reset();
						if (inMacro != 0)
						{
							// The surviving depth gets a fresh opening sentinel so EndMacro and
							// RollbackMacro still find one. Recording stays off until the
							// outermost EndMacro, which then drops the empty group.
							this._inMacro = inMacro;
							this.PushUndoCommand(GanttModelUndoManager._BeginMacro);
							this._stopRecording = true;
						}
					}
					break;
				}
			}
		}
		protected virtual void OnUndoRedoChanged(EventArgs e)
		{
			if (this.UndoRedoChanged != null)
			{
				this.UndoRedoChanged(this, e);
			}
		}
		private object PeekRedoCommand()
		{
			if (this._redo.Count == 0)
			{
				return null;
			}
			return this._redo.Last.Value;
		}
		private object PeekUndoCommand()
		{
			// Null signals an empty list, since PushUndoCommand never stores null.
			if (this._undo.Count == 0)
			{
				return null;
			}
			return this._undo.Last.Value;
		}
		private object PopRedoCommand()
		{
			object result = this.PeekRedoCommand();
			if (result != null)
			{
				this._redo.RemoveCell(this._redo.Last);
			}
			return result;
		}
		private object PopUndoCommand()
		{
			object result = this.PeekUndoCommand();
			if (result != null)
			{
				this._undo.RemoveCell(this._undo.Last);
			}
			return result;
		}
		private void PushRedoCommand(object command)
		{
			this._redo.Append(command);
		}
		private void PushUndoCommand(object command)
		{
			this.PushUndoCommand(command, this.IsInMacro);
		}
		/// <summary>
		/// compress is true only inside a macro, through the one-argument overload. A merge
		/// replaces the top entry, and a null merge result removes it and stores nothing.
		/// </summary>
		private void PushUndoCommand(object command, bool compress)
		{
			object obj;
			if (compress && this.CompressUndoCommands(this.PeekUndoCommand(), command, out obj))
			{
				this.PopUndoCommand();
				command = obj;
			}
			if (command != null)
			{
				this._undo.Append(command);
			}
		}
		public void Redo()
		{
			// Throws inside a macro and does nothing on an empty redo list. Redo entries are
			// events captured during Undo, so redoing applies their inverses, whose events land
			// back on the undo list.
			if (this.IsInMacro)
			{
				throw new InvalidOperationException("Cannot redo : Undo manager is in macro mode !");
			}
			object obj = this.PopRedoCommand();
			if (obj != null)
			{
				GanttModelUndoManager.UndoManagerState state = this._state;
				this._state = GanttModelUndoManager.UndoManagerState.Redo;
				// The top of a redo group is _BeginMacro. It moves to undo first, then each
				// captured command is inverted in turn until _EndMacro, which closes the rebuilt
				// group.
				if (obj == GanttModelUndoManager._BeginMacro)
				{
					this.PushUndoCommand(obj);
					for (obj = this.PopRedoCommand(); obj != GanttModelUndoManager._EndMacro; obj = this.PopRedoCommand())
					{
						this.UndoCommand(obj);
					}
					this.PushUndoCommand(obj);
				}
				else
				{
					this.UndoCommand(obj);
				}
				this._state = state;
				this.OnUndoRedoChanged(EventArgs.Empty);
			}
		}
		private static void RegisterUndoManager(GanttModelUndoManager undoManager)
		{
			// Keyed by the current GanttModel, so this must run after the field is set.
			ArrayList arrayList = (ArrayList)GanttModelUndoManager._UndoManagers[undoManager.GanttModel];
			if (arrayList == null)
			{
				arrayList = new ArrayList();
				GanttModelUndoManager._UndoManagers[undoManager.GanttModel] = arrayList;
			}
			arrayList.Add(undoManager);
		}
		/// <summary>
		/// Removes the oldest entry, or a whole group when the oldest is an opening sentinel. For
		/// example, with limit 3 the list [B, c1, E, d] holds 4 entries, so B, c1 and E go, leaving
		/// [d].
		/// </summary>
		private void RemoveUndoHead()
		{
			if (this._undo.Count != 0)
			{
				object value = this._undo.First.Value;
				this._undo.RemoveCell(this._undo.First);
				if (value == GanttModelUndoManager._BeginMacro)
				{
					while (this._undo.Count != 0 && value != GanttModelUndoManager._EndMacro)
					{
						value = this._undo.First.Value;
						this._undo.RemoveCell(this._undo.First);
					}
				}
			}
		}
		private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
		{
			this.OnGanttModelChanged(e);
		}
		public void Reset()
		{
			// Also abandons any open macro without replaying it and returns to Record state.
			this.ResetUndoCommands();
			this.ResetRedoCommands();
			this._inMacro = 0;
			this._stopRecording = false;
			this._state = GanttModelUndoManager.UndoManagerState.Record;
			this._macroCommand = null;
			this.OnUndoRedoChanged(EventArgs.Empty);
		}
		internal static void Reset(IGanttModel model)
		{
			// Resets every manager registered for the model; does nothing when none is registered.
			ArrayList arrayList = (ArrayList)GanttModelUndoManager._UndoManagers[model];
			if (arrayList != null)
			{
				foreach (object current in arrayList)
				{
					((GanttModelUndoManager)current).Reset();
				}
			}
		}
		private void ResetRedoCommands()
		{
			this._redo.Clear();
		}
		private void ResetUndoCommands()
		{
			this._undo.Clear();
		}
		private void ResourcesChanged(object sender, ResourcesChangeEventArgs e)
		{
			this.OnGanttModelChanged(e);
		}
		public void RollbackMacro()
		{
			// Inverts everything recorded since the opening sentinel, newest first, under Rollback
			// state so the resulting events are discarded. The sentinel itself is consumed, and
			// the depth drops to zero whatever the nesting was.
			if (!this.IsInMacro)
			{
				throw new InvalidOperationException("Cannot roll back macro : Undo manager is not in macro mode !");
			}
			GanttModelUndoManager.UndoManagerState state = this._state;
			this._state = GanttModelUndoManager.UndoManagerState.Rollback;
			// Depends on _BeginMacro being in the list: an empty list yields null, which
			// UndoCommand rejects with ArgumentException.
			for (object obj = this.PopUndoCommand(); obj != GanttModelUndoManager._BeginMacro; obj = this.PopUndoCommand())
			{
				this.UndoCommand(obj);
			}
			this._inMacro = 0;
			this._macroCommand = null;
			this._state = state;
			this.OnUndoRedoChanged(EventArgs.Empty);
		}
		internal static void RollbackMacro(IGanttModel model)
		{
			ArrayList arrayList = (ArrayList)GanttModelUndoManager._UndoManagers[model];
			if (arrayList != null)
			{
				foreach (GanttModelUndoManager ganttModelUndoManager in arrayList)
				{
					if (ganttModelUndoManager.IsInMacro)
					{
						ganttModelUndoManager.RollbackMacro();
					}
				}
			}
		}
		private void SetPropertyValue(object instance, string property, object value)
		{
			// The property is looked up by name through TypeDescriptor, so any property an event
			// names can be restored; a read-only property is left unchanged without error.
			PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
			if (!propertyDescriptor.IsReadOnly)
			{
				propertyDescriptor.SetValue(instance, value);
			}
		}
		private bool ShouldStartMacro(ActivitiesChangeEventArgs e)
		{
			// Only an activity's Adjusting property going true opens a macro automatically.
			return e.Action == ActivitiesAction.Change && e.Property == "Adjusting" && (bool)e.Value;
		}
		private bool ShouldStartMacro(ConstraintsChangeEventArgs e)
		{
			return false;
		}
		private bool ShouldStartMacro(ReservationsChangeEventArgs e)
		{
			return false;
		}
		private bool ShouldStartMacro(ResourcesChangeEventArgs e)
		{
			return false;
		}
		private bool ShouldStartMacro(object command)
		{
			if (command is ActivitiesChangeEventArgs)
			{
				return this.ShouldStartMacro(command as ActivitiesChangeEventArgs);
			}
			if (command is ResourcesChangeEventArgs)
			{
				return this.ShouldStartMacro(command as ResourcesChangeEventArgs);
			}
			if (command is ConstraintsChangeEventArgs)
			{
				return this.ShouldStartMacro(command as ConstraintsChangeEventArgs);
			}
			if (!(command is ReservationsChangeEventArgs))
			{
				throw new ArgumentException("Unknown command !");
			}
			return this.ShouldStartMacro(command as ReservationsChangeEventArgs);
		}
		private bool ShouldStopMacro(ActivitiesChangeEventArgs e)
		{
			// Either test suffices; the second does not check which activity's Adjusting went
			// false.
			return (this._macroCommand is ActivitiesChangeEventArgs && !((ActivitiesChangeEventArgs)this._macroCommand).Activity.IsInModel) || (e.Action == ActivitiesAction.Change && e.Property == "Adjusting" && !(bool)e.Value);
		}
		private bool ShouldStopMacro(ConstraintsChangeEventArgs e)
		{
			return false;
		}
		private bool ShouldStopMacro(ReservationsChangeEventArgs e)
		{
			return false;
		}
		private bool ShouldStopMacro(ResourcesChangeEventArgs e)
		{
			return false;
		}
		private bool ShouldStopMacro(object command)
		{
			if (command is ActivitiesChangeEventArgs)
			{
				return this.ShouldStopMacro(command as ActivitiesChangeEventArgs);
			}
			if (command is ResourcesChangeEventArgs)
			{
				return this.ShouldStopMacro(command as ResourcesChangeEventArgs);
			}
			if (command is ConstraintsChangeEventArgs)
			{
				return this.ShouldStopMacro(command as ConstraintsChangeEventArgs);
			}
			if (!(command is ReservationsChangeEventArgs))
			{
				throw new ArgumentException("Unknown command !");
			}
			return this.ShouldStopMacro(command as ReservationsChangeEventArgs);
		}
		private void TrimToLimit()
		{
			// Calls RemoveUndoHead until at most _limit entries remain.
			while (this.UndoLimitReached)
			{
				this.RemoveUndoHead();
			}
		}
		public void Undo()
		{
			// Throws inside a macro, and an empty list is a no-op. The previous state is restored
			// afterwards so the routing in OnGanttModelChanged returns to what it was.
			if (this.IsInMacro)
			{
				throw new InvalidOperationException("Cannot undo : Undo manager is in macro mode !");
			}
			object obj = this.PopUndoCommand();
			if (obj != null)
			{
				GanttModelUndoManager.UndoManagerState state = this._state;
				this._state = GanttModelUndoManager.UndoManagerState.Undo;
				// A group is undone newest first. _EndMacro goes to redo first and _BeginMacro
				// last, so the redo list holds the group reversed, ready for Redo.
				if (obj == GanttModelUndoManager._EndMacro)
				{
					this.PushRedoCommand(obj);
					for (obj = this.PopUndoCommand(); obj != GanttModelUndoManager._BeginMacro; obj = this.PopUndoCommand())
					{
						this.UndoCommand(obj);
					}
					this.PushRedoCommand(obj);
				}
				else
				{
					this.UndoCommand(obj);
				}
				this._state = state;
				this.OnUndoRedoChanged(EventArgs.Empty);
			}
		}
		/// <summary>
		/// For Insert and Remove, e.Activity is the parent, with null meaning the top-level list,
		/// and Index with Children locates the block. Every inverse raises a model event that
		/// OnGanttModelChanged routes by state; other actions do nothing.
		/// </summary>
		private void UndoActivitiesCommand(ActivitiesChangeEventArgs e)
		{
			switch (e.Action)
			{
			case ActivitiesAction.Insert:
				((e.Activity == null) ? this.GanttModel.Activities : e.Activity.ChildActivities).RemoveRange(e.Index, e.Children.Length);
				return;
			case ActivitiesAction.Remove:
				((e.Activity == null) ? this.GanttModel.Activities : e.Activity.ChildActivities).InsertRange(e.Index, e.Children);
				return;
			case ActivitiesAction.Change:
				this.SetPropertyValue(e.Activity, e.Property, e.OldValue);
				return;
			case ActivitiesAction.Move:
				this.GanttModel.MoveActivity(e.Activity, e.OldParent, e.OldIndex);
				return;
			default:
				return;
			}
		}
		/// <summary>
		/// Dispatches to the inverse for the command's kind; a sentinel or an unknown type throws
		/// ArgumentException.
		/// </summary>
		protected virtual void UndoCommand(object command)
		{
			if (command is ActivitiesChangeEventArgs)
			{
				this.UndoActivitiesCommand(command as ActivitiesChangeEventArgs);
				return;
			}
			if (command is ResourcesChangeEventArgs)
			{
				this.UndoResourcesCommand(command as ResourcesChangeEventArgs);
				return;
			}
			if (command is ConstraintsChangeEventArgs)
			{
				this.UndoConstraintsCommand(command as ConstraintsChangeEventArgs);
				return;
			}
			if (!(command is ReservationsChangeEventArgs))
			{
				throw new ArgumentException("Unknown command !");
			}
			this.UndoReservationsCommand(command as ReservationsChangeEventArgs);
		}
		/// <summary>
		/// Constraint inverses add or remove the recorded set with no index or parent, unlike
		/// activities and resources.
		/// </summary>
		private void UndoConstraintsCommand(ConstraintsChangeEventArgs e)
		{
			switch (e.Action)
			{
			case ConstraintsAction.Insert:
				this.GanttModel.Constraints.RemoveRange(e.Constraints);
				return;
			case ConstraintsAction.Remove:
				this.GanttModel.Constraints.AddRange(e.Constraints);
				return;
			case ConstraintsAction.Change:
				this.SetPropertyValue(e.Constraint, e.Property, e.OldValue);
				return;
			default:
				return;
			}
		}
		private void UndoReservationsCommand(ReservationsChangeEventArgs e)
		{
			switch (e.Action)
			{
			case ReservationsAction.Insert:
				this.GanttModel.Reservations.RemoveRange(e.Reservations);
				return;
			case ReservationsAction.Remove:
				this.GanttModel.Reservations.AddRange(e.Reservations);
				return;
			case ReservationsAction.Change:
				this.SetPropertyValue(e.Reservation, e.Property, e.OldValue);
				return;
			default:
				return;
			}
		}
		/// <summary>
		/// Mirrors UndoActivitiesCommand, using resources and their ChildResources.
		/// </summary>
		private void UndoResourcesCommand(ResourcesChangeEventArgs e)
		{
			switch (e.Action)
			{
			case ResourcesAction.Insert:
				((e.Resource == null) ? this.GanttModel.Resources : e.Resource.ChildResources).RemoveRange(e.Index, e.Children.Length);
				return;
			case ResourcesAction.Remove:
				((e.Resource == null) ? this.GanttModel.Resources : e.Resource.ChildResources).InsertRange(e.Index, e.Children);
				return;
			case ResourcesAction.Change:
				this.SetPropertyValue(e.Resource, e.Property, e.OldValue);
				return;
			case ResourcesAction.Move:
				this.GanttModel.MoveResource(e.Resource, e.OldParent, e.OldIndex);
				return;
			default:
				return;
			}
		}
		private static void UnRegisterUndoManager(GanttModelUndoManager undoManager)
		{
			// Must run while GanttModel still holds the registered model. It throws when no list
			// exists for that model and removes the list once it is empty.
			ArrayList arrayList = (ArrayList)GanttModelUndoManager._UndoManagers[undoManager.GanttModel];
			if (arrayList == null)
			{
				throw new InvalidOperationException("Can unregister undo manager : Not registered");
			}
			arrayList.Remove(undoManager);
			if (arrayList.Count == 0)
			{
				GanttModelUndoManager._UndoManagers.Remove(undoManager.GanttModel);
			}
		}
		/// <summary>
		/// Record is the starting state, since it is the first member and _state begins at zero.
		/// </summary>
		private enum UndoManagerState
		{
			Record,
			Undo,
			Redo,
			Rollback
		}
	}
}
