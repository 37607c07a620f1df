/*
 * Declares an internal choice among three selection kinds, with Period as zero and None placed
 * last.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    enum SelectionType
    {
        Period,
        DayOfWeek,
        None,
    }
}
