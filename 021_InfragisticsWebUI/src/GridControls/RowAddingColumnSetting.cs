/*
 * Per-column row-adding setting that stores a default value for new records and sends it to the
 * client. The default is serialized for the client under radv. For a checkbox field, a computed
 * state is also sent under radc.
 */
using System.Web.UI;
using System.ComponentModel;
namespace Infragistics.Web.UI.GridControls
{
    public class RowAddingColumnSetting : ColumnEditSetting
    {
        #region Private Consts

		private const string			DefaultValueId	= "RA0";

        #endregion //Private Consts	

        #region Constructor

		public RowAddingColumnSetting( WebDataGrid grid ) : base( grid )
		{
			
		}

		public RowAddingColumnSetting()
		{
			
		}

        #endregion //Constructor

        #region Public Properties

		/// <summary>
		/// A default value to set when adding a new record
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		[LocalizedDescription("LD_P_DefaultValueID")]
		public object DefaultValue
		{
			get
			{
				object defaultValue = null;
				return this.GetValue( DefaultValueId, defaultValue );
			}
			set
			{
				this.SetValue( DefaultValueId, value );
			}
		}

        #endregion Public Properties

		#region Private Methods

        /// <summary>
        /// Add some client properties to be rendered when the grid is rendered
        /// </summary>
        protected override void SaveClientProperties()
        {
            base.SaveClientProperties();

            // The default is always serialized with the grid's JavaScript serializer, even when it
            // is null.
            this.WriteClientOnlyProperty( "radv", BaseGrid.JavaScriptSerializer.Serialize( this.DefaultValue ) );

            GridField field = this.Grid != null ? this.Grid.Fields.FromKey( this.ColumnKey ) as GridField : null;
            // Matched by runtime type name, so only that exact class qualifies and subclasses do
            // not. Its CalculateState method is invoked by reflection with the default value, and
            // the integer result is sent as radc.
            if ( field != null && field.GetType().Name == "BoundCheckBoxField" )
            {
                System.Reflection.MethodInfo mi = field.GetType().GetMethod( "CalculateState" );
                this.WriteClientOnlyProperty( "radc", ((int)mi.Invoke(field, new object[]{this.DefaultValue})).ToString() );

            }
        }

		#endregion //Private Methods	
    }
}
