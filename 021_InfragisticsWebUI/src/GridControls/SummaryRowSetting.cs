namespace Infragistics.Web.UI.GridControls
{
    using System;
    using Infragistics.Web.UI.Framework;
    using System.ComponentModel;
    using System.Security.Permissions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Drawing.Design;

    #region SummarySetting

    /// <summary>
    /// An object inside an Summaries collection.
    /// </summary>
    [AspNetHostingPermissionAttribute(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal),
    AspNetHostingPermissionAttribute(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
    public class SummarySetting : ObjectBase, ICollectionObject
    {
        #region Constants

        /// <summary>
        /// Short state keys keep the serialized view state small. Changing any of them breaks
        /// loading state saved under the old key.
        /// </summary>
        private const string SUMMARYTYPE = "P0";
        private const string FORMATSTRING = "P1";
        private const string SUMMARYNAME = "P2";

        private const string CSSCLASS = "P3";
        private const string SHOWOPTIONINDROPDOWN = "P4";

        /// <summary>
        /// Composite format with two slots, for example a label "Sum" and the value 42 give "Sum =
        /// 42".
        /// </summary>
        internal const string DefaultFormatString = "{0} = {1}";
        #endregion // Constants

        #region Members
        private SummarySettings _ownerCollection;
        #endregion // Members

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SummarySetting()
            : base()
        {

        }

        #region SummaryType

        /// <summary>
        /// Constructor
        /// </summary>
        public SummarySetting(SummaryType summaryType)
            : base()
        {
            this.SummaryType = summaryType;
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SummarySetting(SummaryType summaryType, string customSummaryName)
            : base()
        {
            this.SummaryType = summaryType;
            this.CustomSummaryName = customSummaryName;
        }

        #endregion // Constructor

        #region Properties

        #region Browsable

        #region SummaryType

        /// <summary>
        /// Returns/sets the predefined summary calculation type.
        /// </summary>
        [LocalizedDescription("LD_P_SummaryType")]
        [DefaultValue(typeof(SummaryType), "Count")]
        public SummaryType SummaryType
        {
            get
            {
                // If nothing is stored, the type is Count, matching the DefaultValue attribute so
                // designers do not serialize it.
                return (SummaryType)this.GetValue(SUMMARYTYPE, SummaryType.Count);
            }
            set
            {
                this.SetValue(SUMMARYTYPE, value);
            }
        }

        #endregion // SummaryType

        #region FormatString

        /// <summary>
        /// Returns/sets a composite formatting string (as defined by .NET framework) that will be applied on each cell in column containing summary.
        /// Default value is "{0} = {1}"
        /// </summary>
        [LocalizedDescription("LD_FSSumSet_FormatString")]
        [LocalizedCategory("LC_Appearance")]
        [DefaultValue(SummarySetting.DefaultFormatString)]
        public string FormatString
        {
            get
            {
                return this.GetValue(FORMATSTRING, SummarySetting.DefaultFormatString);
            }
            set
            {
                this.SetValue(FORMATSTRING, value);
            }
        }

        #endregion // FormatString

        #region CustomSummaryName

        /// <summary>
        /// Returns/sets the name of the custom summary calculation, if summary type is set to Custom.
        /// </summary>
        [LocalizedDescription("LD_P_CustomSummaryName")]
        [DefaultValue("")]
        public string CustomSummaryName
        {
            get
            {
                // Only meaningful when SummaryType is Custom; CustomSummaryByName matches on it.
                return this.GetValue(SUMMARYNAME, string.Empty);
            }
            set
            {
                this.SetValue(SUMMARYNAME, value);
            }
        }
        #endregion // CustomSummaryName

        #region CssClass

        /// <summary>
        /// Returns/sets the name of the cascading stylesheet defined for the cells which contain this summary.
        /// </summary>
        [LocalizedDescription("LD_FSSumSet_CssClass")]
        [DefaultValue("")]
        [LocalizedCategory("LC_Appearance")]
        public string CssClass
        {
            get
            {
                return this.GetValue(CSSCLASS, "");
            }
            set
            {
                this.SetValue(CSSCLASS, value);
            }
        }
        #endregion // CssClass

        #region ShowOptionInDropDown

        /// <summary>
        ///  Controls whether the option will appear inside the column summary drop down if the ColumnSummaries are enabled.
        /// </summary>
        [LocalizedDescription("LD_FSSumSet_ShowOptionInDropDown")]
        [DefaultValue(true)]
        [LocalizedCategory("LC_Appearance")]
        public bool ShowOptionInDropDown
        {
            get
            {
                // Defaults to true, so every setting is listed in the drop down unless turned off.
                return this.GetValue(SHOWOPTIONINDROPDOWN, true);
            }
            set
            {
                this.SetValue(SHOWOPTIONINDROPDOWN, value);
            }
        }

        #endregion // ShowOptionInDropDown

        #endregion // Browsable

        #endregion // Properties

        #region Methods

        #region Private

        private SummarySettings OwnerCollection
        {
            get
            {
                return this._ownerCollection;
            }
        }

        #endregion // Private

        #region ICollectionObject Interface

        #region GetObjectType

        string ICollectionObject.GetObjectType()
        {
            return "SummarySetting";
        }

        #endregion // GetObjectType

        #region OnRemovedFromCollection

        void ICollectionObject.OnRemovedFromCollection(ObjectCollection owner)
        {
            // Drops the back reference so Index reports -1 after removal.
            this._ownerCollection = null;
        }

        #endregion // OnRemovedFromCollection

        #region OnAddedToCollection

        void ICollectionObject.OnAddedToCollection(ObjectCollection owner)
        {
            // The cast yields null for any other collection type, and Index then reports -1.
            this._ownerCollection = owner as SummarySettings;

            // Only needed when the collection already tracks changes. Otherwise the values set
            // before tracking would be missed by the journal and lost on the next request.
            if (((IStateManager)owner).IsTrackingViewState)
            {
                // Tracking view state for the internal ViewState
                this.TrackViewState();

                // Mark all internal ViewState items as dirty, so they are added
                // to the journal entry for the change in the SummarySettings collection.
                ((ICollectionObject)this).SetDirty();
            }
        }
        #endregion // OnAddedToCollection

        #region SetDirty

        /// <summary>
        /// Marks every stored key dirty, so the whole object is written out and not just what
        /// changed after tracking began.
        /// </summary>
        void ICollectionObject.SetDirty()
        {
            // Mark all of its internal view state to be written to the journal
            foreach (string key in this.ViewState.Keys)
            {
                this.ViewState.SetItemDirty(key, true);
            }
        }

        #endregion // SetDirty

        #region Index

        /// <summary>
        /// Position within the owning collection, or -1 when not in one.
        /// </summary>
        int ICollectionObject.Index
        {
            get
            {
                if (this.OwnerCollection != null)
                    return this.OwnerCollection.IndexOf(this);

                return -1;
            }
        }
        #endregion // Index
        #endregion // ICollectionObject Interface

        #endregion // Methods
    }
    #endregion // SummarySetting

    #region SummarySettings

    /// <summary>
    /// Represents a collection of SummarySetting entities.
    /// </summary>
    [AspNetHostingPermissionAttribute(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal),
    AspNetHostingPermissionAttribute(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
    public class SummarySettings : ObjectCollection
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SummarySettings()
            : base()
        {

        }
        #endregion // Constructor

        #region Properties

        #region Browsable

        #region Indexer

        /// <summary>
        /// Returns/sets SummarySetting at a specified index numeric index.
        /// </summary>
        public SummarySetting this[int index]
        {
            get
            {
                return (SummarySetting)this.InnerList[index];
            }
            set
            {
                this.InnerList[index] = value;
            }
        }

        /// <summary>
        /// Returns SummarySetting of a specified SummaryType, if such is found.
        /// </summary>
        public SummarySetting this[SummaryType summaryType]
        {
            get
            {
                // Linear scan that returns the first match. With duplicate types, later entries of
                // that type are never returned here.
                foreach (SummarySetting summarySetting in this.InnerList)
                {
                    if (summarySetting.SummaryType == summaryType)
                        return summarySetting;
                }

                // A null return means no setting of that type is present.
                return null;
            }
        }

        /// <summary>
        /// Returns the custom SummarySetting with a specified name, if such is found.
        /// </summary>
        public SummarySetting CustomSummaryByName(string name)
        {
            foreach (SummarySetting summarySetting in this.InnerList)
            {
                // The name test only applies to Custom entries. An entry of another type with the
                // same name is ignored.
                if (summarySetting.SummaryType == SummaryType.Custom && summarySetting.CustomSummaryName == name)
                    return summarySetting;
            }

            return null;
        }
        #endregion // Indexer 

        #endregion Browsable

        #endregion Properties

        #region Methods

        #region Public

        #region Add
        /// <summary>
        /// Adds SummarySetting to the collection.
        /// </summary>
        public void Add(SummaryType summaryType)
        {
            this.InternalAdd(new SummarySetting(summaryType));
        }

        /// <summary>
        /// Adds SummarySetting to the collection.
        /// </summary>
        public void Add(SummaryType summaryType, string customSummaryByName)
        {
            this.InternalAdd(new SummarySetting(summaryType, customSummaryByName));
        }

        /// <summary>
        /// Adds SummarySetting to the collection.
        /// </summary>
        public void Add(SummarySetting summarySetting)
        {
            this.InternalAdd(summarySetting);
        }
        #endregion // Add       

        #endregion // Public

        #region Protected

        #region CreateCollectionObject

        /// <summary>
        /// Creates a new SummarySetting.
        /// </summary>
        /// <param name="objectType">A string that will be added as an attribute to the main journal element in the SummarySetting itself.</param>
        /// <returns>The new SummarySetting class.</returns>
        protected internal override ICollectionObject CreateCollectionObject(string objectType)
        {
            // The object type string is ignored because this collection holds only one item type.
            return new SummarySetting();
        }

        #endregion // CreateCollectionObject

        #endregion // Protected
        #endregion // Methods
    }
    #endregion // SummarySettings
}
