/*
 * Holds the server-side state of one splitter pane on top of ContentPane. Collapse state, collapse
 * direction, lock flag and three sizes are kept in numbered value slots through GetValue and
 * SetValue. The size setters accept only empty, or non-negative Pixel or Percentage units, and
 * store them as invariant-culture strings. When client properties are saved, the internal
 * InitialSize and MarginFlag fields are written as client-only "size" and "margin" entries ahead
 * of the base class's own properties.
 */
using System;
using System.Text;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.LayoutControls
{
	/// <summary>
	/// Represents the top level pane container of the <see cref="WebSplitter"/> control.
	/// </summary>
	public class SplitterPane : ContentPane
	{
        /// <summary>
        /// Slot indices for this pane's values, running from 5 to 10. PropCount is derived from
        /// PaneSize, so a new key must either come after PaneSize or PropCount must be changed with
        /// it.
        /// </summary>
        private static class Keys
        {
            internal const int PaneCollapsed = 5;
            internal const int PaneCollapsedDirection = 6;
            internal const int PaneLocked = 7;
            internal const int PaneMaxSize = 8;
            internal const int PaneMinSize = 9;
            internal const int PaneSize = 10;
        }

        /// <summary>
        /// Gets/Sets whether the pane is visible.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        [Browsable( false )]
        public override bool Visible
        {
            // Only delegates to base; the change is in the attributes, which hide Visible from the
            // property grid and the editor.
            get
            {
                return base.Visible;
            }

            set
            {
                base.Visible = value;
            }
        }

        #region Public Properties

        /// <summary>
        /// Gets/Sets the Cascadin Style Sheet class that is going to be applied on the pane.
        /// </summary>
        [NotifyParentProperty( true )]
        [DefaultValue( "" )]
        [LocalizedDescription("LD_SplitterPane_P_CssClass")]
        public string CssClass
        {
            // Declared without override, so this hides the inherited member; because both
            // accessors go through base.CssClass, a caller holding a ContentPane reference still
            // reads and writes the same value.
            get
            {
                return base.CssClass;
            }

            set
            {
                base.CssClass = value;
            }
        }

        /// <summary>
        /// Gets/Sets a value controlling whether the container is collapsed.
        /// </summary>
        [NotifyParentProperty( true )]
        [DefaultValue( false )]
        [LocalizedDescription( "LD_SplitterPane_P_Collapsed" )]
        public bool Collapsed
        {
            get
            {
                // An unset slot reads as false.
                return this.GetValue( Keys.PaneCollapsed, false );
            }

            set
            {
                this.SetValue( Keys.PaneCollapsed, value );
            }
        }

        /// <summary>
        /// Gets/Sets a value indicating the <see cref="CollapseDirection"/> of the pane. This value is used by the client side library to determine which part of the style should be applied to the corresponding HTML element.
        /// </summary>
        [NotifyParentProperty( true )]
        [DefaultValue( CollapseDirection.None )]
        [LocalizedDescription( "LD_SplitterPane_P_CollapsedDirection" )]
        public CollapseDirection CollapsedDirection
        {
            get
            {
                // The default is passed as an int and the result cast back, so an unset slot
                // yields CollapseDirection.None.
                return ( CollapseDirection )this.GetValue( Keys.PaneCollapsedDirection, ( int )CollapseDirection.None );
            }

            set
            {
                this.SetValue( Keys.PaneCollapsedDirection, value );
            }
        }

        /// <summary>
        /// Gets/Sets a value controlling whether the container is locked and could not be collapsed / expanded. 
        /// </summary>
        [NotifyParentProperty( true )]
        [DefaultValue( false )]
        [LocalizedDescription( "LD_SplitterPane_P_Locked" )]
        public bool Locked
        {
            get
            {
                return this.GetValue( Keys.PaneLocked, false );
            }

            set
            {
                this.SetValue( Keys.PaneLocked, value );
            }
        }

        /// <summary>
        /// Gets/Sets the maximum size of the pane.
        /// </summary>
        /// <remarks>
        /// The value should be given in Pixels or in percentage.
        /// </remarks>
        [NotifyParentProperty( true )]
        [DefaultValue( typeof( Unit ), "" )]
        [LocalizedDescription("LD_SplitterPane_P_MaxSize")]
        public Unit MaxSize
        {
            get
            {
                return this.GetValue( Keys.PaneMaxSize, Unit.Empty, false );
            }

            set
            {
                // An empty Unit skips both checks and clears the slot to an empty string, which
                // the getter reads back as Unit.Empty.
                if ( value.IsEmpty == false )
                {
                    string message;

                    // Examples: Unit.Pixel(-5) fails here, Unit.Point(12) fails the type check
                    // below, and Unit.Percentage(30) passes and is stored as "30%".
                    if ( value.Value < 0d )
                    {
                        // Uses the localized text, and falls back to the English literal when the
                        // lookup returns null or an empty string.
                        message = SR.GetString( "LS_SplitterPane_MaxSizeNegativeException" );
                        if ( null == message || 0 == message.Length )
                            message = "SplitterPane.MaxSize property can not be set to negative value";

                        throw new ArgumentException( message );
                    }

                    if ( ( value.Type.Equals( UnitType.Pixel ) == false ) && ( value.Type.Equals( UnitType.Percentage ) == false )
                        )
                    {
                        message = SR.GetString( "LS_SplitterPane_MaxSizeUnitException" );
                        if ( null == message || 0 == message.Length )
                            message = "SplitterPane.MaxSize property can be set only to UnitType Pixel or Percentage";

                        throw new ArgumentException( message );
                    }
                }

                // Invariant culture keeps the decimal point stable, so 12.5% is stored as "12.5%"
                // even on a server whose culture uses a comma.
                this.SetValue( Keys.PaneMaxSize, value.IsEmpty ? string.Empty : value.ToString(CultureInfo.InvariantCulture ) );
            }
        }
        /// <summary>
        /// Gets/Sets the minimum size of the pane.
        /// </summary>
        /// <remarks>
        /// The value should be given in Pixels or in percentage.
        /// </remarks>
        [NotifyParentProperty( true )]
        [DefaultValue( typeof( Unit ), "10px" )]
        [LocalizedDescription("LD_SplitterPane_P_MinSize")]
        public Unit MinSize
        {
            get
            {
                // An unset slot reads as 10 pixels, which matches the DefaultValue attribute.
                return this.GetValue( Keys.PaneMinSize, Unit.Pixel( 10 ), false );
            }

            set
            {
                if ( value.IsEmpty == false )
                {
                    string message;

                    // Applies the same two checks as MaxSize, in the same order: the sign is
                    // checked first, then the unit type.
                    if ( value.Value < 0d )
                    {
                        message = SR.GetString( "LS_SplitterPane_MinSizeNegativeException" );
                        if ( null == message || 0 == message.Length )
                            message = "SplitterPane.MinSize property can not be set to negative value";

                        throw new ArgumentException( message );
                    }

                    if ( ( value.Type.Equals( UnitType.Pixel ) == false ) && ( value.Type.Equals( UnitType.Percentage ) == false )
                        )
                    {
                        message = SR.GetString( "LS_SplitterPane_MinSizeUnitException" );
                        if ( null == message || 0 == message.Length )
                            message = "SplitterPane.MinSize property can be set only to UnitType Pixel or Percentage";

                        throw new ArgumentException( message );
                    }
                }

                this.SetValue( Keys.PaneMinSize, value.IsEmpty ? string.Empty : value.ToString(CultureInfo.InvariantCulture ) );
            }
        }
        /// <summary>
        /// Gets/Sets the initial size of the pane.
        /// </summary>
        /// <remarks>
        /// The value should be given in Pixels or in percentage.
        /// </remarks>
        [NotifyParentProperty( true )]
        [DefaultValue( typeof( Unit ), "" )]
        [LocalizedDescription("LD_SplitterPane_P_Size")]
        public Unit Size
        {
            get
            {
                // An unset slot reads as Unit.Empty. This property does not touch InitialSize; the
                // two are kept separately.
                return this.GetValue( Keys.PaneSize, Unit.Empty, false );
            }

            set
            {
                if ( value.IsEmpty == false )
                {
                    string message;

                    if ( value.Value < 0d )
                    {
                        message = SR.GetString( "LS_SplitterPane_SizeNegativeException" );
                        if ( null == message || 0 == message.Length )
                            message = "SplitterPane.Size property can not be set to negative value";

                        throw new ArgumentException( message );
                    }

                    if ( ( value.Type.Equals( UnitType.Pixel ) == false ) && ( value.Type.Equals( UnitType.Percentage ) == false )
                        )
                    {
                        message = SR.GetString( "LS_SplitterPane_SizeUnitException" );
                        if ( null == message || 0 == message.Length )
                            message = "SplitterPane.Size property can be set only to UnitType Pixel or Percentage";

                        throw new ArgumentException( message );
                    }
                }

                // The value is stored as an invariant string in the same way as MaxSize and
                // MinSize.
                this.SetValue( Keys.PaneSize, value.IsEmpty ? string.Empty : value.ToString(CultureInfo.InvariantCulture ) );
            }
        }

        #endregion

        #region Protected methods

        protected override int PropCount
        {
            get
            {
                // With PaneSize at 10 this returns 11, which covers slots 0 through 10.
                return Keys.PaneSize + 1;
            }
        }

        protected override void SaveClientProperties()
        {
            // An empty InitialSize writes nothing, so the client receives "size" only when one was
            // recorded, for example "200px".
            if ( InitialSize.Length > 0 )
                WriteClientOnlyProperty( "size", InitialSize );

            // Only a positive flag is sent; zero, which is the field's default, and negative
            // values leave "margin" out entirely.
            if ( MarginFlag > 0 )
                WriteClientOnlyProperty( "margin", MarginFlag );

            // The base call comes last, so "size" and "margin" are written before the inherited
            // client properties.
            base.SaveClientProperties();
        }

        #endregion

        /// <summary>
        /// Read only by SaveClientProperties. It starts at 0, which suppresses the "margin" entry.
        /// </summary>
        internal int MarginFlag;

        /// <summary>
        /// Starts empty, which suppresses the "size" entry. It is not kept in sync with the Size
        /// property.
        /// </summary>
        internal string InitialSize = string.Empty;	// Persist the initially set size.
	}
}
