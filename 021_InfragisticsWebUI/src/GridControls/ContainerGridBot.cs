/*
 * Drives server-side rendering and postback restoration for a child grid in a hierarchical grid,
 * extending GridBot. During prerender it registers a CSS class for size rows. It then writes
 * client-only properties and the client objects in a fixed order: base objects, the expand button,
 * the collapse button, then the child descriptors. LoadClientObjects reads them back in that same
 * order. Client events, embedded script and, when unset locally, the style set are taken from the
 * main grid's RunBot. On postback, LoadAdditionalClientState replays row expansion and group-row
 * expansion sent by the client, populating child rows on demand past the initial bind depth.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Text;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.GridControls
{
    internal class ContainerGridBot : GridBot
    {
        /// <summary>
        /// CSS class name returned by the registry in HandlePreRender; it is sent to the client as
        /// "szTRCl" and stays null when registration is skipped on a request.
        /// </summary>
        private string _sizeRowClass;
        private ContainerGrid _grid;

        /// <summary>
        /// Selector templates with a {0} slot; the IE6 variant uses descendant selectors in place
        /// of child combinators.
        /// </summary>
        private string _tdCssSelector = "TBODY>TR.{0}>TD";
        private string _tdCssSelectorIE6 = "TBODY TR.{0} TD";
        /// <summary>
        /// Zero-border, zero-padding, zero-font-size style that is registered for the cells matched
        /// by the selector.
        /// </summary>
        private string _stopperStyle = "border-width: 0px; padding-top: 0px; padding-bottom: 0px; font-size: 0px; height: auto;";

        #region Constructors and Inits
        /// <summary>
        /// Grid returns this cast, which is null when the control passed in is not a ContainerGrid.
        /// </summary>
        public ContainerGridBot(IControlMain iControlMain) : base(iControlMain) 
        {
            _grid = iControlMain as ContainerGrid;
        }
        #endregion

        #region Public Properties/Indexers
        public override void HandlePreRender()
        {
            // The class is registered on full requests, on callbacks of this grid or the main
            // grid, and when loading on demand; other async postbacks skip it, so "szTRCl" is
            // written as null on those.
            if (!AppSettings.IsAjaxPostBack || IsCallback || _grid.MainGrid.RunBot.IsCallback || _grid.IsLoadingOnDemand)
            {
                _sizeRowClass = AppSettings.AppStylingManager.CssRegistry.Add(_stopperStyle, 
                                            UserAgent.IsIE6 ? _tdCssSelectorIE6 : _tdCssSelector, true);
            }
            base.HandlePreRender();
        }

        protected override void WriteClientEvents(StringBuilder builder)
        {
            // Only the grid whose band is the main grid renders its own client events; every child
            // grid renders the main grid view's events, so child grids share the main grid's
            // handlers.
            if (Grid.Band == Grid.MainGrid)
                base.WriteClientEvents(builder);
            else
            {
                RunBot rb = Grid.MainGrid.GridView.RunBot;
                if (rb.HasClientEvents)
                    rb.ClientEvents.Render(builder);
            }
        }
        public ContainerGrid Grid { get { return _grid; } }
        public override string StyleSetName
        {
            get
            {
                // A null or empty local value falls back to the main grid's style set name; the
                // setter always stores locally.
                if (String.IsNullOrEmpty(base.StyleSetName))
                    return Grid.MainGrid.RunBot.StyleSetName;
                return base.StyleSetName;
            }
            set
            {
                base.StyleSetName = value;
            }
        }

        /// <summary>
        /// Always follows the main grid; a child grid has no setting of its own.
        /// </summary>
        public override bool EnableEmbeddedJavaScript => Grid.MainGrid.RunBot.EnableEmbeddedJavaScript;

        public override string StyleSetPath
        {
            get
            {
                // Same fallback rule as StyleSetName.
                if (String.IsNullOrEmpty(base.StyleSetPath))
                    return Grid.MainGrid.RunBot.StyleSetPath;
                return base.StyleSetPath;
            }
            set
            {
                base.StyleSetPath = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Populates the ScriptBehaviorDescriptor object
        /// </summary>
        /// <param name="descriptor"></param>
        protected internal override void PopulateScriptDescriptor(ScriptBehaviorDescriptor descriptor)
        {
            // The base fills the descriptor first, then the name and client type are overwritten
            // for the child grid.
            base.PopulateScriptDescriptor(descriptor);
            descriptor.Name = Grid.ID;
            descriptor.Type = "Infragistics.Web.UI.ContainerGrid";
        }

        protected override void RegisterScripts(List<ScriptReference> scriptReferences)
        {
            base.RegisterScripts(scriptReferences);

            // The drag-and-drop script is added only when the main grid's group area is visible.
            if (Grid.MainGrid.GroupingSettings.GroupAreaVisibility == GroupingSettings.GroupingRegionVisibility.Visible)
                scriptReferences.Add(Grid.RunBot.ResolveScriptReference("Infragistics.Web.UI.SharedScripts", "Infragistics.Web.UI.SharedScripts_obf", "igDragDrop.js"));
            
            // The hierarchical grid script is added for every container grid.
            scriptReferences.Add(Grid.RunBot.ResolveScriptReference("Infragistics.Web.UI.GridControls.WebHierarchicalDataGrid.js", "Infragistics.Web.UI.GridControls.WebHierarchicalDataGrid.js_obf", "igWebHierarchicalDataGrid.js"));
            
        }

        public override void RegisterScriptDescriptors()
        {
            // Child grid descriptors are registered before this grid's own.
            Grid.RegisterScriptDescriptorsForChildGrids();
            base.RegisterScriptDescriptors();
        }

        protected override void RegisterIScriptControlScript(Control c, ArrayList scripts)
        {
            // On a hierarchical grid band whose error template exists but is not in error, the
            // template is reset before scripts register.
            if (Grid.Band is WebHierarchicalDataGrid && Grid.HasErrorTemplate && !Grid.IsError)
            {
                Grid.ResetErrorTemplate();
            }
            // Exact type comparison: a plain ContainerGrid is skipped, while derived types and
            // other controls reach the base; null is skipped.
            if (c != null && c.GetType() != typeof(ContainerGrid))
            {
                base.RegisterIScriptControlScript(c, scripts);
            }

        }
        public override string GetXAttributeString(params string[] attributes)
        {
            return base.GetXAttributeString(attributes);
        }

        /// <summary>
        /// Writes the client state into a fresh builder and returns it as a string.
        /// </summary>
        protected internal string GetClientStatePropsString()
        {
            StringBuilder sb = new StringBuilder();
            WriteClientState(sb);
            return sb.ToString();
        }

        protected override void SaveClientProperties()
        {
            WriteClientOnlyProperty("cgxah", Grid.RunBot.XAttributeHash);
            WriteClientOnlyProperty("mgId", Grid.MainGrid.ClientID);
            // Starts from the grid's cell index offset increment and adds one when this band has
            // column grouping resolved, at least one grouped column and at least one grouped row;
            // for example, 2 is sent as 3.
            int incOffset = Grid.CellIndexOffIncrement;
            if (Grid.Band != null && Grid.Band.GroupingSettings.EnableColumnGroupingResolved &&
                Grid.Band.GroupingSettings.GroupedColumns.Count > 0 && Grid.GroupedRows.Count > 0)
            {
                incOffset++;
            }
            WriteClientOnlyProperty("inccio", incOffset);

            // Counts only enabled behaviors: four behaviors with one disabled send 3.
            int behCount = Grid.Behaviors.Count;
            for (int i = 0; i < Grid.Behaviors.Count; i++)
            {
                if (!Grid.Behaviors[i].Enabled)
                    behCount--;
            }
            WriteClientOnlyProperty("behCnt", behCount);

            // Kept in view state so that LoadClientObjects on postback knows how many descriptor
            // entries follow the two buttons.
            ViewState["descCnt"] = Grid.ChildDescriptors.Count;
            WriteClientOnlyProperty("descCnt", Grid.ChildDescriptors.Count);

            // Indexes of rows with visible child grids, sent as JSON through the grid's
            // JavaScriptSerializer.
            WriteClientOnlyProperty("expRows", BaseGrid.JavaScriptSerializer.Serialize(Grid.VisibleChildGridRowIndecies));

            WriteClientOnlyProperty("lvl", Grid.Level);
            WriteClientOnlyProperty("grpRowCnt", Grid.GroupedRows.Count);
            // Without a band, grouping is reported as off and the band address as an empty string.
            WriteClientOnlyProperty("grpingEnbl", Grid.Band != null ? Grid.Band.GroupingSettings.EnableColumnGroupingResolved : false);
            WriteClientOnlyProperty("bandAdr", Grid.Band != null ? Grid.Band.BandIndexAddress : "");

            WriteClientOnlyProperty("szTRCl", _sizeRowClass);
            // The same token that LoadAdditionalClientState turns back into "&" inside string row
            // keys.
            WriteClientOnlyProperty("apr", "~|~");

            base.SaveClientProperties();
        }

        protected override void SaveClientObjects(ArrayList propertyObjectList)
        {
            // The order matters: LoadClientObjects expects the base objects, the expand button,
            // the collapse button, then the descriptors.
            base.SaveClientObjects(propertyObjectList);
            propertyObjectList.Add(Grid.ExpandButton);
            propertyObjectList.Add(Grid.CollapseButton);
            foreach (DescriptorObject o in Grid.ChildDescriptors)
                propertyObjectList.Add(o);
        }

        /// <summary>
        /// Copies any enumerable into an ArrayList before handing it to WriteClientObjects.
        /// </summary>
        internal void WriteClientObjectsInternal(StringBuilder sb, IEnumerable objects)
        {
            ArrayList list = new ArrayList();
            IEnumerator en = objects.GetEnumerator();
            while (en.MoveNext())
            {
                list.Add(en.Current);
            }

            WriteClientObjects(sb, list);
        }

        protected override int LoadClientObjects(object[] objects)
        {
            // The base returns how many leading entries it consumed; the next two entries are the
            // expand and collapse button states.
            int defaultObjCnt = base.LoadClientObjects(objects);
            ((IClientState)Grid.ExpandButton).LoadClientState(objects[defaultObjCnt] as object[]);
            ((IClientState)Grid.CollapseButton).LoadClientState(objects[defaultObjCnt + 1] as object[]);

            // A missing count reads as 0; the descriptor entries are counted as consumed but not
            // loaded here.
            int descCnt = ViewState["descCnt"] == null ? 0 : int.Parse(ViewState["descCnt"].ToString());

            // Total entries consumed; for example, 5 base objects, 2 buttons and 3 descriptors
            // return 10.
            return defaultObjCnt + descCnt + 2;
        }

        protected override void LoadAdditionalClientState(object state)
        {
            // states[0] holds row expansion entries, states[1] group row entries, and states[2]
            // goes to the base; a state that is not an object array is ignored.
            object[] states = state as object[];
            if (states != null)
            {
                try
                {
                    object[] expState = states[0] as object[];
                    if (expState != null)
                    {
                        Dictionary<string, object> rowState;
                        IDPair idPair;
                        ContainerGridRecord cgr;
                        bool expandedState;
                        for (int i = 0; i < expState.Length; i++)
                        {
                            // Each entry is a dictionary with "idPair" and "expanded" values.
                            rowState = expState[i] as Dictionary<string, object>;
                            idPair = new IDPair(rowState["idPair"] as Dictionary<string, object>);

                            if (idPair.Key != null)
                            {
                                // String key parts have "~|~" restored to "&" before the row
                                // lookup.
                                for (int k = 0; k < idPair.Key.Length; k++ )
                                {
                                    object key = idPair.Key[k];
                                    if (key is string)
                                    {
                                        idPair.Key[k] = ((string)key).Replace("~|~", "&");
                                    }
                                }
                            }
                            // Rows that cannot be found from the pair are skipped.
                            cgr = Grid.Rows.FromIDPair(idPair);

                            if (cgr != null)
                            {
                                expandedState = (bool)rowState["expanded"];
                                // When the state already matches and the row is collapsed beyond
                                // the bind depth, its child grids are cleared, so a later expand
                                // finds none and populates again.
                                if (cgr.Expanded != expandedState)
                                {
                                    if (expandedState)
                                    {
                                        // Past the initial bind depth (a negative depth turns this
                                        // off), a row with no child grids yet is populated now; if
                                        // population fails, the row stays collapsed and no event
                                        // is raised.
                                        int maxBindDepth = Grid.MainGrid.InitialDataBindDepth;
                                        bool checkPostBack = false;
                                        if (maxBindDepth >= 0 && Grid.Level >= maxBindDepth)
                                        {
                                            if (cgr.RowIslands.Count == 0)
                                            {
                                                if (Grid.PopulateRecord(cgr, true))
                                                {
                                                    checkPostBack = true;
                                                }
                                                else
                                                    expandedState = false;
                                            }
                                        }
                                        if (expandedState)
                                        {
                                            cgr.Expanded = expandedState;
                                            // Child grids created by that population are given
                                            // this request's post data and raise their
                                            // post-data-changed handling.
                                            if (checkPostBack && Grid.MainGrid.postCollectionInternal != null)
                                            {
                                                foreach (ContainerGrid child in cgr.RowIslands)
                                                {
                                                    child.LoadPostData(child.UniqueID, Grid.MainGrid.postCollectionInternal);
                                                    child.RunBot.HandleRaisePostDataChangedEvent();
                                                }
                                            }
                                            // Raised only when the row actually ends up expanded.
                                            Grid.MainGrid.OnEventRowExpanded(cgr);
                                        }
                                    }
                                    else
                                    {
                                        // Collapsing needs no population; the row state is set and
                                        // the collapsed event is raised.
                                        cgr.Expanded = expandedState;
                                        Grid.MainGrid.OnEventRowCollapsed(cgr);
                                    }
                                }
                                else if (!expandedState && cgr.HasRowIslands && 
                                    Grid.MainGrid.InitialDataBindDepth >= 0 && Grid.Level >= Grid.MainGrid.InitialDataBindDepth)
                                    cgr.RowIslands.Clear();
                            }
                        }
                    }

                    if (states.Length > 1)
                    {
                        object[] groupStates = states[1] as object[];
                        if (groupStates != null)
                        {

                            for (int i = 0; i < groupStates.Length; i++)
                            {
                                Dictionary<string, object> groupState = groupStates[i] as Dictionary<string, object>;
                                // A path of indexes from deepest to top. The last entry indexes
                                // Grid.GroupedRows, and each earlier one indexes the previous
                                // record's ChildGroupRows, so [2,0] selects
                                // GroupedRows[0].ChildGroupRows[2]. An empty path leaves gRec null
                                // and is skipped.
                                object[] indecies = groupState["indecies"] as object[];
                                GroupedRecord gRec = null;
                                GroupedRecord gRecThis = null;


                                for (int j = indecies.Length - 1; j >= 0; j--)
                                {
                                    int idx = (int)indecies[j];

                                    if (gRecThis == null)
                                    {
                                        gRec = Grid.GroupedRows[idx];
                                    }
                                    else
                                    {
                                        gRec = gRecThis.ChildGroupRows[idx];
                                    }

                                    gRecThis = gRec;
                                }
                                if (gRec != null)
                                    gRec.Expanded = (bool)groupState["expanded"];
                            }
                        }
                    }

                    if (states.Length > 2)
                    {
                        base.LoadAdditionalClientState(states[2]);
                    }
                }
                catch (Exception)
                {

                    // Any failure while applying the state sets the main grid view's error flag
                    // when it has an error template and Ajax is off; otherwise the exception is
                    // rethrown.
                    if (this.Grid.MainGrid.GridView.HasErrorTemplate && !this.Grid.MainGrid.EnableAjax)
                        this.Grid.MainGrid.GridView.IsError = true;
                    else
                        throw;
                }
            }
        }

        #endregion Methods


        /// <summary>
        /// Child grids report no Ajax indicator support.
        /// </summary>
        protected override bool SupportsAjaxIndicator => false;

        protected override void TemplateInstantiated(TemplateContainer tc)
        {
            base.TemplateInstantiated(tc);
            // Children of type DataBoundLiteralControl, matched by exact type, have view state
            // turned off.
            for (int i = 0; i < tc.Controls.Count; i++)
            {
                Type t = tc.Controls[i].GetType();
                if (t == typeof(System.Web.UI.DataBoundLiteralControl))
                {
                    tc.Controls[i].EnableViewState = false;
                    continue;
                }

            }
        }

    }
}
