/*
 * Lists thirty-one bar symbol shapes, with None as zero. The Editor attribute names, by string,
 * the UITypeEditor that a property grid uses to pick one. Values follow declaration order, so
 * inserting a member shifts the number of every later member, including any stored or serialized
 * as integers.
 */
using System.Drawing.Design;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    [Editor( "QUAVANIA.Views.Gantt.Windows.Forms.BarSymbolShapeEditor", typeof( UITypeEditor ) )]
    public enum BarSymbolShape
    {
        None,
        UpPentagon,
        DownPentagon,
        Circle,
        Diamond,
        UpTriangle,
        DownTriangle,
        RightTriangle,
        LeftTriangle,
        RightStrightTriangle,
        LeftStrightTriangle,
        ThinRightStrightTriangle,
        ThinLeftStrightTriangle,
        Square,
        SmallSquare,
        DownArrow,
        UpArrow,
        CircleUpArrow,
        FilledCircleUpArrow,
        CircleDownArrow,
        FilledCircleDownArrow,
        SmallUpPentagon,
        SmallDownPentagon,
        VerticalBar,
        Star,
        CircleUpTriangle,
        FilledCircleUpTriangle,
        CircleDownTriangle,
        FilledCircleDownTriangle,
        CircleDiamond,
        FilledCircleDiamond,
    }
}
