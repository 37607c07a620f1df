using System;
using System.ComponentModel;
using System.Web.UI;
using System.Collections;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents a single entry in the ColumnGroupingSettings collection, for configuring a column within a grouping.
    /// </summary>
    public class ColumnGroupingSetting : ColumnSetting
    {
        #region ColumnSetting Properties
        private const string COLUMN_CSS_CLASS = "P0";
        private const string DEFAULT_SORT_DIRECTION = "P1";
        private const string SHOW_REMOVE_BUTTON = "P2";
        #endregion ColumnSetting Properties

        private IGroupEqualityComparer _groupComparer;

        #region Public Properties

        #region Client properties
        /// <summary>
        /// Gets or sets a value indicating whether the column can be grouped. When False, column cannot be grouped. Default is True.
        /// </summary>
        [DefaultValue(true)]
        [LocalizedDescription("LD_CGS_P_Groupable")]
        [NotifyParentProperty(true)]
        public bool Groupable
        {
            get
            {
                // Slot 0 is this class's single local property, matching PropCount of 1; the P0 to
                // P2 keys are stored separately by name.
                return GetValue(0, true);
            }
            set
            {
                SetValue(0, value);
            }
        }
        #endregion Client properties

        #region Rendered properties
        /// <summary>
        /// Gets or sets the CSS class to apply to the column in the grouping.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_GS_P_GroupedColumnLabelCssClass")]
        [NotifyParentProperty(true)]
        public string GroupedColumnLabelCssClass
        {
            get
            {
                return GetValue(COLUMN_CSS_CLASS, string.Empty);
            }
            set
            {
                this.SetValue(COLUMN_CSS_CLASS, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the Remove button (in the Grouped Header element) for a column will be shown.
        /// </summary>
        [DefaultValue(true)]
        [LocalizedDescription("LD_GS_P_ShowRemoveButton")]
        [NotifyParentProperty(true)]
        public bool ShowRemoveButton
        {
            get
            {
                return GetValue(SHOW_REMOVE_BUTTON, true);
            }
            set
            {
                SetValue(SHOW_REMOVE_BUTTON, value);
            }
        }
        #endregion Rendered properties

        /// <summary>
        /// Gets or sets the default direction by which a column is sorted when the grouping is applied. Has no affect on column level grouping.
        /// </summary>
        [LocalizedDescription("LD_CGS_P_DefaultSortDirection")]
        [DefaultValue(GroupingSortDirection.Ascending)]
        [NotifyParentProperty(true)]
        public GroupingSortDirection DefaultSortDirection
        {
            get { return (GroupingSortDirection)this.GetValue(DEFAULT_SORT_DIRECTION, GroupingSortDirection.Ascending); }
            set { this.SetValue(DEFAULT_SORT_DIRECTION, value); }
        }

        /// <summary>
        /// Determines whether subsequent values are discarded or grouped together.
        /// </summary>
        [DefaultValue((string)null)]
        [Browsable(false)]
        [NotifyParentProperty(true)]
        public IGroupEqualityComparer GroupComparer
        {
            get
            {
                return _groupComparer;
            }
            set
            {
                _groupComparer = value;
            }
        }
        #endregion Public Properties

        /// <summary>
        /// Returns the number of local properties. This is used internally by ObjectCollection that serves as a base class.
        /// </summary>
        protected override int PropCount
        {
            // Counts only Groupable; the string-keyed properties do not occupy indexed slots.
            get
            {
                //  NOTE: This number is now the number of properties for this class, not including CoreGridSetting and inherited classes.
                return 1;
            }
        }

        #region ICollectionObject Members
        /// <summary>
        /// Overridden, used in InitializeOwner.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();
            // The comparer only takes part in view state tracking when it implements
            // IStateManager; plain comparers are kept only as a type.
            if (this._groupComparer != null && _groupComparer is IStateManager)
                ((IStateManager)_groupComparer).TrackViewState();
        }

        /// <summary>
        /// Overridden, used in InitializeOwner.
        /// </summary>
        protected override object SaveViewState()
        {
            // State layout is [base state, comparer Type, comparer state]; the last two entries
            // appear only when a comparer is set, and the third only when it implements
            // IStateManager.
            ArrayList list = new ArrayList();
            list.Add(base.SaveViewState());

            if (this._groupComparer != null)
            {
                // The Type is stored so LoadViewState can rebuild the comparer, which therefore
                // needs a public parameterless constructor.
                list.Add(_groupComparer.GetType());
                if (_groupComparer is IStateManager)
                    list.Add(((IStateManager)_groupComparer).SaveViewState());
            }

            return list;
        }

        /// <summary>
        /// Overridden, used in InitializeOwner.
        /// </summary>
        /// <param name="state"></param>
        protected override void LoadViewState(object state)
        {
            ArrayList list = state as ArrayList;
            // Expects the ArrayList written by SaveViewState; other state, or null, fails here.
            base.LoadViewState(list[0]);

            // One entry means no comparer was saved, so GroupComparer keeps its current value.
            if (list.Count > 1)
            {
                Type type = list[1] as Type;
                GroupComparer = Activator.CreateInstance(type) as IGroupEqualityComparer;

                // A third entry exists only if the saved comparer was an IStateManager, so the
                // cast holds for the same type.
                if (list.Count > 2)
                    ((IStateManager)GroupComparer).LoadViewState(list[2]);
            }
        }
        #endregion ICollectionObject Members
        #region IObject Members
        /// <summary>
        /// Called during the SavePropertyData, the base implementation does nothing.
        /// </summary>
        protected override void SaveClientProperties()
        {
            // The client reads these under the short names "sortDir" and "shRmBtn", so the names
            // must match the client script.
            WriteClientOnlyProperty("sortDir", this.DefaultSortDirection);
            WriteClientOnlyProperty("shRmBtn", this.ShowRemoveButton);
            base.SaveClientProperties();
        }
        #endregion IObject Members
    }
}
