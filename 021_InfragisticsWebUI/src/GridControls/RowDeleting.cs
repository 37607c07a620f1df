/*
 * Row deletion behavior whose server side only registers the deleting client script and holds an
 * inheritance flag. The flag is stored under a string key, apart from the two positional slots.
 * CreateClientEvents returns null, so no client event object is exposed. The IInheritableBehavior
 * hook leaves the given band unchanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;

namespace Infragistics.Web.UI.GridControls
{
    [LocalizedDescription("BHVRD_RowDeleting")]
	[ParentObjectType(typeof(EditingCore))]
	[Infragistics.Web.UI.Framework.LocalizedDisplayName("BHVR_RowDeleting")]
    public class RowDeleting : GridBehavior, IInheritableBehavior, IHierarchicalBehavior
    {
		#region Private Constants
		internal const string           BehaviorName = "RowDeleting";
        /// <summary>
        /// Storage key for EnableInheritance.
        /// </summary>
        private const string		   EnableInheritanceID ="EB0";
        #endregion //Private Constants	
    
		#region Base class overrides

        public override string Name
		{
			get { return BehaviorName; }
		}

        protected override int PropCount
        {
            get
            {
                return 2;
            }
        }

        protected override void SaveClientProperties()
        {
            base.SaveClientProperties();
        }

        protected override void RegisterScripts(List<ScriptReference> scriptReferences)
        {
            base.RegisterScripts(scriptReferences);

            // Appends the deleting script after the base behavior's scripts.
            scriptReferences.Add(this.ControlRunBot.ResolveScriptReference(
                "Infragistics.Web.UI.GridControls.WebDataGrid.js",
                "Infragistics.Web.UI.GridControls.WebDataGrid.js_obf",
                "igWebDataGridDeleting.js"));
        }

		protected override Infragistics.Web.UI.Framework.ClientEventsBase CreateClientEvents()
		{
			return null;
		}
		#endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets a boolean determining whether the behavior should be inherited by children bands (Hierarchy must be bound using DataBind method to support this) (Default:false)
        /// </summary>
        [LocalizedDescription("LD_WHDG_HB_P_EnableInheritance")]
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        public bool EnableInheritance
        {
            get
            {
                // Reads false when no value is stored.
                return this.GetValue( EnableInheritanceID, false );
            }
            set
            {
                this.SetValue( EnableInheritanceID, value );
            }
        }
        #endregion

        #region IInheritableBehavior Members

        void IInheritableBehavior.CopyBandEvents(IBand band)
        {
        }

        #endregion
	}
}
