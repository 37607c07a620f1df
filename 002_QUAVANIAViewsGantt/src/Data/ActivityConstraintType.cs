/*
 * Declares eight activity constraint kinds, valued 0 through 7 in listed order, with
 * AsSoonAsPossible as the default zero.
 */
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Data
{
    public enum ActivityConstraintType
    {
        AsSoonAsPossible,
        AsLateAsPossible,
        FinishNoLaterThan,
        FinishNoEarlierThan,
        StartNoEarlierThan,
        StartNoLaterThan,
        FinishOn,
        StartOn,
    }
}
