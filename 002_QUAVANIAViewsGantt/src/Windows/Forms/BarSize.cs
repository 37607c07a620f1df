/*
 * Declares an internal set of eight bar sizes, edited in designers through the UITypeEditor that
 * the Editor attribute names by string.
 */
using System.Drawing.Design;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    [Editor( "QUAVANIA.Views.Gantt.Windows.Forms.BarSizeEditor", typeof( UITypeEditor ) )]
    enum BarSize
    {
        None,
        Normal,
        HalfUp,
        HalfDown,
        HalfCenter,
        ThirdUp,
        ThirdDown,
        ThirdCenter,
    }
}
