namespace Infragistics.Web.UI.GridControls
{
    using System;
    using System.ComponentModel;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Drawing.Design;
    using System.Security.Permissions;
    using System.Collections;
    using System.Collections.Generic;
    using Infragistics.Web.UI.Framework;
    using Infragistics.Web.UI;

    [AspNetHostingPermissionAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand,
        Level = AspNetHostingPermissionLevel.Minimal),
        AspNetHostingPermissionAttribute(System.Security.Permissions.SecurityAction.Demand,
        Level = AspNetHostingPermissionLevel.Minimal)]
    public class SummaryRowSetting : ColumnSetting
    {
        #region Constants
        /// <summary>
        /// These keys are separate from SummarySetting's keys because each object keeps its own
        /// state bag.
        /// </summary>
        private const string ENABLE = "P0";
        private const string SHOWSUMBUTTON = "P1";
        private const string ENABLE_COLUMN_SUMMARY_OPTIONS = "P2";
        private const string CUSTOM_SUMMARY_OPTIONS = "P3";
        private const string FORMAT_STRING = "P4";
        #endregion // Constants

        #region Members
        SummarySettings _summarySettings;
        #endregion // Members

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SummaryRowSetting(WebDataGrid grid)
            : base(grid)
        {
        }

        /// <summary>
        /// A Constructor
        /// </summary>
        public SummaryRowSetting(WebDataGrid grid, string columnKey)
            : this(grid)
        {
            // This goes through the base ColumnKey, which links the setting to its column.
            this.ColumnKey = columnKey;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public SummaryRowSetting()
            : base()
        {
            // Left empty since it is used in deserialization.
        }

        #endregion // Constructor

        #region Properties

        #region Browsable

        #region Enabled

        /// <summary>
        /// Returns or sets a value indicating whether the end-user may change the summary menu for the row.
        /// </summary>
        [LocalizedDescription("LD_P_FSS_Enabled")]
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return this.GetValue(ENABLE, true); }
            set { this.SetValue(ENABLE, value); }
        }

        #endregion // Enabled

        #region ShowSummaryButton

        /// <summary>
        /// Gets/Sets whether to display a menu button next to selected summary calculation.
        /// </summary>
        [LocalizedDescription("LD_P_FSS_ShowSummaryButton")]
        [DefaultValue(true)]
        public bool ShowSummaryButton
        {
            get { return this.GetValue(SHOWSUMBUTTON, true); }
            set { this.SetValue(SHOWSUMBUTTON, value); }
        }

        #endregion // ShowSummaryButton

        #region EnableColumnSummaryOptions

        /// <summary>
        ///  Controls whether the the summary cell pops up column summary options.
        /// </summary>
        [LocalizedDescription("LD_P_FSS_EnableColumnSummaryOptions")]
        [DefaultValue(true)]
        public bool EnableColumnSummaryOptions
        {
            get { return this.GetValue(ENABLE_COLUMN_SUMMARY_OPTIONS, true); }
            set { this.SetValue(ENABLE_COLUMN_SUMMARY_OPTIONS, value); }
        }

        #endregion // EnableColumnSummaryOptions       

        #region FormatString
        /// <summary>
        /// Gets or sets the format string that is used to display the summary.
        /// </summary>
        /// <remarks>The format string contains format items.
        /// A format item is a placeholder that is replaced by a string representation of the object at run time. 
        /// Each format item has a zero-based index and a value 
        /// indicating the sequential position of the argument within the argument list of format 
        /// (it can be characterized as an indirect index in the argument list). 
        /// The format string can also include a field width and format specification. 
        /// </remarks>
        [LocalizedDescription("LD_P_FSS_FormatString")]
        [DefaultValueAttribute("{0} = {1}")]
        public string FormatString
        {
            // Same default as SummarySetting.DefaultFormatString, for example "Sum = 42".
            get { return this.GetValue(FORMAT_STRING, "{0} = {1}"); }
            set { this.SetValue(FORMAT_STRING, value); }

        }
        #endregion // FormatString

        #region SummarySettings

        /// <summary>
        /// Controls which summaries are shown in the drop down , and which are default.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [LocalizedDescription("LD_P_SummarySettings")]
        [Editor("Infragistics.Web.UI.Design.SummarySettingItemCollectionTypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [NotifyParentProperty(true)]
        public SummarySettings SummarySettings
        {
            get
            {
                // Created lazily. Once the parent tracks view state, the new collection must track
                // it too, or edits made in this request are not saved.
                if (this._summarySettings == null)
                {
                    this._summarySettings = new SummarySettings();
                    if (((IStateManager)this).IsTrackingViewState)
                        ((IStateManager)this._summarySettings).TrackViewState();
                }

                return this._summarySettings;
            }
        }
        #endregion // SummarySettings 
        #endregion // Browsable

        #endregion // Properties

        #region Methods

        #region Protected

        /// <summary>
        /// Loads the object's previously saved state.
        /// </summary>
        /// <param name="savedState">The object's saved state.</param>
        protected override void LoadViewState(object savedState)
        {
            ArrayList myState = (ArrayList)savedState;
            // Element 0 is the base state and element 1 is the collection state, matching the
            // order written by SaveViewState.
            base.LoadViewState(myState[0]);
            // Null means no collection existed when saving, so none is created on load.
            if (myState[1] != null)
                ((IStateManager)this.SummarySettings).LoadViewState(myState[1]);


        }

        /// <summary>
        /// Saves any state that has been modified after the <see cref="TrackViewState"/> method has been called.
        /// </summary>
        /// <returns>The object that contains the changes to the view state. </returns>
        protected override object SaveViewState()
        {
            // The two-element layout must match what LoadViewState reads back. The field is tested
            // rather than the property, so saving never creates an empty collection.
            ArrayList myState = new ArrayList
            {
                base.SaveViewState(),
                this._summarySettings == null ? null : ((IStateManager)this.SummarySettings).SaveViewState()
            };

            return myState;
        }

        /// <summary>
        /// Causes the tracking of view state changes to the server control (all the controls that are contained in the <see cref="System.Web.UI.Control.Controls"/>
        /// property) so that these can be stored in the <see cref="System.Web.UI.Control.ViewState"/> property of the Control.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();

            // Only an existing collection is started here. One created later starts tracking in
            // the SummarySettings getter.
            if (((IStateManager)this).IsTrackingViewState && this._summarySettings != null)
            {
                ((IStateManager)this._summarySettings).TrackViewState();

                // Since we are using our own logic to determine if a collection has viewstate we need to
                // tell the collection when we track the viewstate so it sets its isDirty appropriately. Note
                // we do not trigger setdirty since we are assuming that if the user has access to the collection
                // that it is dirty.
                this._summarySettings.SetDirty();

                // Need to write initial journal in order to indicate persisted collection count
                if (this._summarySettings.Count > 0)
                    this._summarySettings.WriteTrackingJournal();
            }
        }

        #region ClientProperties
        /// <summary>
        /// Sets the client properties collection that will later be serialized. 
        /// </summary>
        protected override void SaveClientProperties()
        {

            // The short keys are read by browser script and must match it exactly.
            this.WriteClientOnlyProperty("srse", this.Enabled);
            this.WriteClientOnlyProperty("srsssb", this.ShowSummaryButton);
            this.WriteClientOnlyProperty("srsecso", this.EnableColumnSummaryOptions);
            // The count lets the client split the three pipe-joined lists below, which all have
            // one entry per setting in the same order.
            this.WriteClientOnlyProperty("srcc", this.SummarySettings.Count);
            this.WriteClientOnlyProperty("srsv", this.SummaryVals);
            this.WriteClientOnlyProperty("srsn", this.SummaryNames);

            // Identifies whether an option should be shown in the drop down.
            this.WriteClientOnlyProperty("srss", this.SummaryShowVals);

            base.SaveClientProperties();
        }

        private string SummaryVals
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Each type is written as its enum number, so two settings of types 1 and 4 give
                // "1|4". An empty collection gives "".
                for (int i = 0; i < this.SummarySettings.Count; i++)
                {
                    if (i > 0) sb.Append("|");
                    sb.Append((int)this.SummarySettings[i].SummaryType);
                }
                return sb.ToString();
            }
        }

        // Identifies whether an option should be shown in the drop down.
        private string SummaryShowVals
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Writes "1" for a shown option and "0" for a hidden one, for example "1|0|1".
                for (int i = 0; i < SummarySettings.Count; i++)
                {
                    if (SummarySettings[i].ShowOptionInDropDown == true)
                    {
                        sb.Append("1");
                    }
                    else
                    {
                        sb.Append("0");
                    }
                    if (i < SummarySettings.Count - 1)
                    {
                        sb.Append("|");
                    }
                }
                return sb.ToString();
            }
        }

        private string SummaryNames
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Non-custom entries contribute an empty name, so a Count setting followed by a
                // custom one named X gives "|X". A name containing "|" would split wrongly on the
                // client.
                for (int i = 0; i < this.SummarySettings.Count; i++)
                {
                    if (i > 0) sb.Append("|");
                    sb.Append(this.SummarySettings[i].CustomSummaryName);
                }
                return sb.ToString();
            }
        }
        #endregion // ClientProperties

        /// <summary>
        /// Returns a copy of the current SummaryRowSetting
        /// </summary>
        /// <returns>SummaryRowSetting object</returns>
        public override object Clone()
        {
            SummaryRowSetting setting = (SummaryRowSetting)base.Clone();

            // Each setting is cloned so the copy and the original do not share SummarySetting
            // instances. Testing the field first avoids creating an empty collection just to copy
            // it.
            if (this._summarySettings != null && this.SummarySettings.Count > 0)
            {
                int count = this.SummarySettings.Count;
                for (int i = 0; i < count; i++)
                    setting.SummarySettings.Add((SummarySetting)this.SummarySettings[i].Clone());
            }

            return setting;
        }

        protected override int PropCount
        {
            get
            {
                return base.PropCount;
            }
        }

        #endregion // Protected

        #endregion // Methods
    }

    #region SummaryRowSettings

    /// <summary>
    /// Represents a collection of SummaryRowSetting entities.
    /// </summary>
    [AspNetHostingPermissionAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand,
        Level = AspNetHostingPermissionLevel.Minimal),
        AspNetHostingPermissionAttribute(System.Security.Permissions.SecurityAction.Demand,
        Level = AspNetHostingPermissionLevel.Minimal)]
    public class SummaryRowSettings : ColumnSettingCollection
    {
        #region Constructor

        public SummaryRowSettings()
            : base()
        {

        }

        public SummaryRowSettings(WebDataGrid grid)
            : base(grid)
        {
        }
        #endregion //Constructor

        #region Properties

        #region Browsable

        #region Indexer

        /// <summary>
        /// Returns SummaryRowSetting for a specified column key.
        /// </summary>
        public new SummaryRowSetting this[string columnKey]
        {
            get
            {
                return base[columnKey] as SummaryRowSetting;
            }
        }

        /// <summary>
        /// Returns/sets SummaryRowSetting in a specified numeric index.
        /// </summary>
        public new SummaryRowSetting this[int index]
        {
            get
            {
                return (SummaryRowSetting)this.List[index];
            }
            set
            {
                this.List[index] = value;
            }
        }
        #endregion //Indexer

        #endregion // Browsable

        #endregion // Properties

        #region Methods

        #region Public

        #region Add
        /// <summary>
        /// Adds SummaryRowSetting to the collection.
        /// </summary>
        /// <param name="item"></param>
        public void Add(SummaryRowSetting item)
        {
            // When tracking is on, the collection is marked dirty so the addition is kept across
            // requests.
            this.InternalAdd(item);

            if (((IStateManager)this).IsTrackingViewState)
                this.SetDirty();
        }

        #endregion // Add

        #region IndexOf
        /// <summary>
        /// Gets the index of a specified SummaryRowSetting instance.
        /// </summary>
        /// <param name="item">SummaryRowSetting to find.</param>
        public int IndexOf(SummaryRowSetting item)
        {
            return base.IndexOf(item);
        }

        #endregion // IndexOf

        #region GetSummaryRowSetting

        /// <summary>
        /// Returns a SummaryRowSetting based on a specified column key. 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public SummaryRowSetting GetSummaryRowSetting(string key)
        {
            foreach (SummaryRowSetting columnSetting in this.List)
            {
                // Keys match without regard to case, using the current culture. This may differ
                // from the base string indexer.
                if (String.Equals(columnSetting.ColumnKey, key, StringComparison.CurrentCultureIgnoreCase))
                    return columnSetting;
            }

            return null;
        }
        #endregion // GetSummaryRowSetting

        #region Insert

        /// <summary>
        /// Inserts a SummaryRowSetting at a specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, SummaryRowSetting item)
        {
            base.InternalInsert(index, item);
        }
        #endregion // Insert

        #region Contains
        /// <summary>
        /// Determines whether the collection contains specific value.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>True if the item is in the collection, false otherwise.</returns>
        public bool Contains(SummaryRowSetting item)
        {
            return base.Contains(item);
        }

        #endregion // Contains

        #region Remove
        /// <summary>
        /// Removes the specified SummaryRowSetting from the collection.
        /// </summary>
        /// <param name="item">The <see cref="SummaryRowSetting"/> to remove from the collection.</param>
        public void Remove(SummaryRowSetting item)
        {
            this.InternalRemove(item);
        }
        #endregion // Remove

        #endregion // Public

        #region Protected

        #region CreateInstance
        /// <summary>
        /// Creates a new SummaryRowSetting.
        /// </summary>
        /// <param name="objectType">Unused.</param>
        /// <returns>The new SummaryRowSetting.</returns>
        protected internal override ICollectionObject CreateCollectionObject(string objectType)
        {
            // A new setting is bound to this collection's grid, so settings rebuilt from state
            // have an owner.
            return new SummaryRowSetting(this.Grid);
        }
        #endregion // CreateInstance 

        #endregion

        #endregion // Methods
    }
    #endregion // SummaryRowSettings
}
