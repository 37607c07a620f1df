/*
 * Adds to IRowController a settable IGanttModel, plus events named for before and after that model
 * changes.
 */
using System;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public interface IGanttRowController : IRowController
    {
        event EventHandler GanttModelChanged;
        event EventHandler GanttModelChanging;

        IGanttModel GanttModel { get; set; }
    }
}
