using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Visual component that can host an activity sheet, and scroll it horizontally in sync with a timescale.
    /// </summary>
    [Designer("QUAVANIA.Views.Gantt.Windows.Forms.Design.ScrollActivitySheetDesigner")]
    [Description("Displays a TimeScale and a ActivitySheet synchronized in time.")]
    public class ScrollActivitySheet : ScrollGanttSheet
    {

        /// <summary>
        /// Initializes a new instance of the ScrollActivitySheet class. Default values are used.
        /// </summary>
        public ScrollActivitySheet()
            : base()
        {
        }

        /// <summary>
        /// Creates the activity sheet hosted by this control.
        /// </summary>
        /// <returns>A new activity sheet.</returns>
        protected override GanttSheet CreateGanttSheet()
        {
            // The hosted sheet must be an ActivitySheet, because the GanttSheet property below
            // casts base.GanttSheet to that type and throws InvalidCastException otherwise.
            return new QUAVANIA.Views.Gantt.Windows.Forms.ActivitySheet();
        }

        /// <summary>
        /// Gets the hosted activity sheet.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new QUAVANIA.Views.Gantt.Windows.Forms.ActivitySheet GanttSheet
        {
            get
            {
                // The cast holds only because CreateGanttSheet returns an ActivitySheet; every
                // forwarding member in this class reads the sheet through this property.
                return (QUAVANIA.Views.Gantt.Windows.Forms.ActivitySheet)base.GanttSheet;
            }
        }

        /// <include file='Doc/ActivitySheet.xml' path='Doc/Member[@name="P:RowController"]/*'/>
        [Category("Data"), DefaultValue(null)]
        [Description("The row controller for this activity sheet.")]
        public new IActivityRowController RowController
        {
            get
            {
                // The setter passes the value to the base property unchanged, so reading back is
                // an IActivityRowController or null as long as only this setter writes the
                // controller; a controller of another type set through the base class makes this
                // cast throw.
                return (IActivityRowController)base.RowController;
            }
            set
            {
                base.RowController = value;
            }

        }
        
        /// <summary>
        /// Occurs before a constraint is created using the mouse.
        /// </summary>
		[Category("Behavior")]
        [Description("Event fired before a constraint is created using the mouse.")]
        public event BeforeCreateConstraintEventHandler BeforeCreateConstraint
        {
            add
            {
                // Handlers are attached to the hosted sheet, not to this control, so the sender
                // seen by a handler is whatever the sheet passes, not this ScrollActivitySheet.
                GanttSheet.BeforeCreateConstraint += value;
            }

            remove
            {
                // Removal must use the same delegate as the add, because the handler lives in the
                // sheet's invocation list.
                GanttSheet.BeforeCreateConstraint -= value;
            }
        }

        /// <summary>
        /// Gets or sets whether constraints can be created using the mouse.
        /// </summary>
        /// <include file='Doc/ActivitySheet.xml' path='Doc/Member[@name="P:CanCreateConstraint"]/*'/>
		[Category("Behavior"), DefaultValue(true)]
        [Description("Indicates whether constraints can be created using the mouse.")]
        public bool CanCreateConstraint
        {
            get
            {
                // No value is stored here; the sheet is the single owner of the state, so the
                // DefaultValue attribute above is right only while it matches the sheet's own
                // default.
                return GanttSheet.CanCreateConstraint;
            }

            set
            {
                GanttSheet.CanCreateConstraint = value;
            }
        }

        /// <summary>
        /// Occurs when the CanCreateConstraint property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the CanCreateConstraint property is changed on the control.")]
        public event EventHandler CanCreateConstraintChanged
        {
            add
            {
                // Change notifications come from the sheet, so they fire whether the property is
                // set through this control or directly on GanttSheet.
                GanttSheet.CanCreateConstraintChanged += value;
            }

            remove
            {
                GanttSheet.CanCreateConstraintChanged -= value;
            }
        }

        #region ConstraintLinkStyle Property
        /// <summary>
        /// Gets or sets the style of constraint link drawn between activities.
        /// </summary>
        [Category("Appearance"), DefaultValue(ConstraintLinkStyle.RightToLeft)]
        [Description("The style of constraint links between activities.")]
        public ConstraintLinkStyle ConstraintLinkStyle
        {
            get
            {
                return GanttSheet.ConstraintLinkStyle;
            }

            set
            {
                GanttSheet.ConstraintLinkStyle = value;
            }
        }

        /// <summary>
        /// Occurs when the ConstraintLinkStyle property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the ConstraintLinkStyle property is changed on the control.")]
        public event EventHandler ConstraintLinkStyleChanged
        {
            add
            {
                GanttSheet.ConstraintLinkStyleChanged += value;
            }

            remove
            {
                GanttSheet.ConstraintLinkStyleChanged -= value;
            }
        }
        #endregion

        #region ConstraintsColor Property
        /// <summary>
        /// Gets or sets the color of constraint links.
        /// </summary>
        [Category("Colors"), AmbientValue(typeof(Color), "")]
        [Description("The color of constraint links.")]
        public Color ConstraintsColor
        {
            get
            {
                // AmbientValue of an empty Color means an unset colour is treated as ambient, so
                // what the sheet returns when no colour is set is decided by the sheet.
                return GanttSheet.ConstraintsColor;
            }

            set
            {
                GanttSheet.ConstraintsColor = value;
            }
        }

        /// <summary>
        /// The designer finds this method by name through reflection; it defers to the sheet, which
        /// decides whether the colour differs from its default and must be written to designer
        /// code.
        /// </summary>
        private bool ShouldSerializeConstraintsColor()
        {
            return GanttSheet.ShouldSerializeConstraintsColor();
        }

        /// <summary>
        /// Occurs when the ConstraintsColor property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the ConstraintsColor property is changed on the control.")]
        public event EventHandler ConstraintsColorChanged
        {
            add
            {
                GanttSheet.ConstraintsColorChanged += value;
            }

            remove
            {
                GanttSheet.ConstraintsColorChanged -= value;
            }
        }
        #endregion

        #region ConstraintsOwnerDraw Property
        /// <summary>
        /// Gets or sets whether the control draws constraint links or the user will handle the painting.
        /// </summary>
        [Category("Behavior"), DefaultValue(false), Localizable(true)]
        [Description("Indicates if the user will handle the painting of constraint links.")]
        public bool ConstraintsOwnerDraw
        {
            get
            {
                // Owner draw is forwarded; when true, links are expected to be painted by
                // DrawConstraintLink handlers and hit tested by HitTestConstraintLink handlers.
                return GanttSheet.ConstraintsOwnerDraw;
            }

            set
            {
                GanttSheet.ConstraintsOwnerDraw = value;
            }
        }

        /// <summary>
        /// Occurs when the ConstraintsOwnerDraw property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the ConstraintsOwnerDraw property is changed on the control.")]
        public event EventHandler ConstraintsOwnerDrawChanged
        {
            add
            {
                GanttSheet.ConstraintsOwnerDrawChanged += value;
            }

            remove
            {
                GanttSheet.ConstraintsOwnerDrawChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when the activity sheet draws constraint links in owner draw mode.
        /// </summary>
		/// <include file='Doc/ActivitySheet.xml' path='Doc/Member[@name="DI:DrawConstraintLink"]/*'/>
        [Category("Behavior")]
        [Description("Occurs when the activity sheet draws constraint links in owner draw mode.")]
        public event DrawConstraintLinkEventHandler DrawConstraintLink
        {
            add
            {
                // Subscribing here is the same as subscribing on GanttSheet; unsubscribing from
                // either removes the one handler.
                GanttSheet.DrawConstraintLink += value;
            }

            remove
            {
                GanttSheet.DrawConstraintLink -= value;
            }
        }

        /// <summary>
        /// Occurs when the activity sheet does hit testing on constraint links in owner draw mode.
        /// </summary>
        /// <include file='Doc/ActivitySheet.xml' path='Doc/Member[@name="DI:HitTestConstraintLink"]/*'/>
		[Category("Behavior")]
        [Description("Occurs when the activity sheet does hit testing on constraint links in owner draw mode.")]
        public event HitTestConstraintLinkEventHandler HitTestConstraintLink
        {
            add
            {
                GanttSheet.HitTestConstraintLink += value;
            }

            remove
            {
                GanttSheet.HitTestConstraintLink -= value;
            }
        }
        #endregion
        
        #region ConstraintToolTip Property
        /// <summary>
        /// Gets or sets the format of tooltip for constraints.
        /// </summary>
        [Category("Behavior")]
        [Description("The format of tooltip for constraints.")]
        public string ConstraintToolTip
        {
            get
            {
                return GanttSheet.ConstraintToolTip;
            }

            set
            {
                GanttSheet.ConstraintToolTip = value;
            }
        }

        /// <summary>
        /// The designer calls this by name to reset the tooltip format; the default value is
        /// defined by the sheet.
        /// </summary>
        void ResetConstraintToolTip()
        {
            GanttSheet.ResetConstraintToolTip();
        }

        /// <summary>
        /// This pairs with ResetConstraintToolTip and lets the designer skip writing the format
        /// while the sheet reports it unchanged.
        /// </summary>
        bool ShouldSerializeConstraintToolTip()
        {
            return GanttSheet.ShouldSerializeConstraintToolTip();
        }

        /// <summary>
        /// Occurs when the ConstraintToolTip property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the ConstraintToolTip property is changed on the control.")]
        public event EventHandler ConstraintToolTipChanged
        {
            add
            {
                GanttSheet.ConstraintToolTipChanged += value;
            }

            remove
            {
                GanttSheet.ConstraintToolTipChanged -= value;
            }
        }
        #endregion
               
        #region CreateConstraintCursor Property
        /// <summary>
        /// Gets or set the cursor used when creating a constraint.
        /// </summary>
        [Category("Appearance"), Browsable(true)]
        [Description("The Cursor used when creating a constraint.")]
        public Cursor CreateConstraintCursor
        {
            get
            {
                // The cursor object is handed through without copying here, so the sheet decides
                // whether it is shared with the caller.
                return GanttSheet.CreateConstraintCursor;
            }

            set
            {
                GanttSheet.CreateConstraintCursor = value;
            }
        }

        void ResetCreateConstraintCursor()
        {
            // The designer calls this by name and there is no DefaultValue attribute, so resetting
            // depends entirely on the sheet's method.
            GanttSheet.ResetCreateConstraintCursor();
        }

        bool ShouldSerializeCreateConstraintCursor()
        {
            // Together with ResetCreateConstraintCursor this replaces a DefaultValue attribute,
            // which cannot describe a Cursor default.
            return GanttSheet.ShouldSerializeCreateConstraintCursor();
        }

        /// <summary>
        /// Occurs when the CreateConstraintCursor property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the CreateConstraintCursor property is changed on the control.")]
        public event EventHandler CreateConstraintCursorChanged
        {
            add
            {
                GanttSheet.CreateConstraintCursorChanged += value;
            }

            remove
            {
                GanttSheet.CreateConstraintCursorChanged -= value;
            }
        }
        #endregion
     
    }

}
