using System.Collections;
using System.Windows.Forms.Design;

namespace QUAVANIA.Views.Gantt.Windows.Forms {
    /// <summary>
    /// Provides design-time support for a <see cref="TimeScale"/> control.
    /// </summary>
    internal class TimeScaleDesigner : ControlDesigner {

        /// <summary>
        /// Return the created <see cref="TimeScaleRow"/> objects.
        /// </summary>
        /// <returns>
        /// <see cref="TimeScaleRow"/> objcets.
        /// </returns>
        public override ICollection AssociatedComponents {
            // Listing the rows here lets the form designer treat the computed rows as belonging to
            // the control; for any other control the base behaviour applies.
            get {
                TimeScale timeScale = Control as TimeScale;
                if (timeScale == null) {
                    return base.AssociatedComponents;
                }

                return timeScale.Rows;
            }
        }
    }
}
