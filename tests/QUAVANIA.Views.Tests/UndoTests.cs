/*
 * Tests GanttModelUndoManager attached to a SimpleGanttModel; it records changes made after it is
 * created and steps through them backwards and forwards. Macros group changes into one step, and
 * an Adjusting drag merges its intermediate edits. RollbackMacro discards an open group. A reset
 * from BeginUpdate and EndUpdate clears the history but leaves the caller's macro open until
 * EndMacro.
 */
using System;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    public class UndoTests
    {
        private static readonly DateTime Monday = new DateTime(2024, 3, 4);

        [Fact]
        public void UndoAndRedoPropertyChangesAdditionsAndMacros()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            GanttModelUndoManager undo = new GanttModelUndoManager(model);
            IActivity a = model.NewActivity();
            a.Name = "A";
            model.Activities.Add(a);
            IActivity b = model.NewActivity();
            model.Activities.Add(b);
            model.Constraints.Add(model.NewConstraint(a, b, ConstraintType.EndToStart));

            a.Name = "Renamed";
            // Undo reverts only the latest change, the rename.
            undo.Undo();
            Assert.Equal("A", a.Name);
            undo.Redo();
            Assert.Equal("Renamed", a.Name);

            // A macro is undone and redone as one step.
            undo.BeginMacro();
            a.TimeInterval = new DateTimeInterval(Monday, TimeSpan.FromDays(1));
            a.Info = "moved";
            model.Resources.Add(model.NewResource());
            undo.EndMacro();
            undo.Undo();
            // All three changes in the macro are reverted together, while the earlier rename
            // stays.
            Assert.Equal(DateTimeInterval.Empty, a.TimeInterval);
            Assert.Equal("", a.Info);
            Assert.Equal(0, model.Resources.Count);
            Assert.Equal("Renamed", a.Name);
            undo.Redo();
            Assert.Equal("moved", a.Info);
            Assert.Equal(1, model.Resources.Count);

            // Undoing a removal brings the activity back with its link.
            model.Activities.Remove(b);
            // Removing B also removed its link.
            Assert.Equal(0, model.Constraints.Count);
            undo.Undo();
            undo.Undo();
            Assert.Same(b, model.FindActivity(b.ID));
            // Both B and its link are back after the two undo steps, and redo is still possible.
            Assert.Equal(1, model.Constraints.Count);
            Assert.True(undo.CanRedo);
        }

        [Fact]
        public void DraggingIsOneStepAndRollbackLeavesNoRedo()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            GanttModelUndoManager undo = new GanttModelUndoManager(model);
            IActivity a = model.NewActivity();
            a.TimeInterval = new DateTimeInterval(Monday, TimeSpan.FromDays(1));
            model.Activities.Add(a);

            // Adjusting brackets an interactive drag; the intermediate steps merge.
            a.Adjusting = true;
            a.StartTime = Monday.AddDays(1);
            a.StartTime = Monday.AddDays(2);
            a.Adjusting = false;
            // One undo returns to Monday, skipping the intermediate day-1 position.
            undo.Undo();
            Assert.Equal(Monday, a.StartTime);
            undo.Redo();
            Assert.Equal(Monday.AddDays(2), a.StartTime);

            undo.BeginMacro();
            a.Name = "temp";
            // Undo is refused while a macro is open.
            Assert.Throws<InvalidOperationException>(() => undo.Undo());
            // Rolling back reverts "temp" and closes the macro without leaving a redo entry.
            undo.RollbackMacro();
            Assert.Equal("", a.Name);
            Assert.False(undo.IsInMacro);
            Assert.False(undo.CanRedo);
        }

        [Fact]
        public void AModelResetInsideAMacroKeepsTheMacroOpenUntilEndMacro()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            GanttModelUndoManager undo = new GanttModelUndoManager(model);
            IActivity a = model.NewActivity();
            a.TimeInterval = new DateTimeInterval(Monday, TimeSpan.FromDays(1));
            model.Activities.Add(a);

            // EndUpdate reports a reset, which clears the history; the caller's macro stays open.
            undo.BeginMacro();
            model.BeginUpdate();
            a.Name = "loaded";
            // EndUpdate reports a reset, which clears the history.
            model.EndUpdate();
            a.Info = "inside";
            undo.EndMacro();
            Assert.False(undo.IsInMacro);
            // Even the Info change made after the reset leaves nothing to undo once the macro
            // closes.
            Assert.False(undo.CanUndo);
            a.Name = "after";
            undo.Undo();
            // Only the rename made after the macro is undone.
            Assert.Equal("loaded", a.Name);

            // A reset during a drag ends the drag's group, so recording goes on afterwards.
            a.Adjusting = true;
            a.StartTime = Monday.AddDays(1);
            // A reset arrives in the middle of the drag.
            model.BeginUpdate();
            model.EndUpdate();
            a.Adjusting = false;
            Assert.False(undo.IsInMacro);
            a.Name = "dragged";
            undo.Undo();
            // After the drag ends, the rename is recorded again, and undoing it restores "loaded".
            Assert.Equal("loaded", a.Name);
        }
    }
}
