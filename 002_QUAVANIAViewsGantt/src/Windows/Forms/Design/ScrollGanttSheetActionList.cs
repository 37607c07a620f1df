/*
 * Supplies the smart-tag panel for a ScrollGanttSheet in the designer. Property items bind by name
 * to the wrapper properties at the bottom, which read from the sheet and write through its
 * property descriptors. Method items open a bar style editor, restore the default bar styles, or
 * run the style dialog and copy the chosen row onto matching sheet properties inside one designer
 * transaction. Which behavior items appear depends on whether the sheet is an activity sheet or a
 * schedule sheet.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
    internal class ScrollGanttSheetActionList : DesignerActionList
    {
        /// <summary>
        /// The sheet being designed. It is also passed to the base constructor, so Component and
        /// GetService work through this sheet and its site.
        /// </summary>
        private ScrollGanttSheet chart;
        private ControlDesigner designer;
        /// <summary>
        /// Created on the first EditBarStyle call and reused afterwards, so the dialog is built
        /// once per action list.
        /// </summary>
        private ActivityBarStylesDialog editor;

        public ScrollGanttSheetActionList( ScrollGanttSheet ctrl,
            ControlDesigner designer ) : base( ctrl )
        {
            this.chart = ctrl;
            this.designer = designer;
        }

        /// <summary>
        /// Runs the style dialog. On OK, each column of the chosen row whose name matches a
        /// ScrollGanttSheet property is applied to the sheet, and columns with no matching property
        /// are skipped. An empty or DBNull cell resets the property to its default, and any other
        /// cell text goes through the property's TypeConverter. For example, an empty cell resets
        /// its property, while text the converter rejects leaves the current value in place.
        /// </summary>
        void AutoFormat()
        {
            ScrollGanttSheet _chart = this.chart;
            ScrollGanttSheetAutoFormatDialog dlg =
                new ScrollGanttSheetAutoFormatDialog( _chart );
            if( dlg.ShowDialog() == DialogResult.OK ) {
                DataRow row = dlg.SelectedData;
                if( row != null ) {
                    // The host is only used to open a transaction, so all property sets in the
                    // loop form one "Auto Format" unit. With no host, the values are applied
                    // without a transaction.
                    IDesignerHost host = (IDesignerHost)
                        Component.Site.GetService( typeof( IDesignerHost ) );
                    DesignerTransaction transaction = null;
                    PropertyDescriptorCollection props =
                        TypeDescriptor.GetProperties(
                        typeof( ScrollGanttSheet ) );
                    int count = props.Count;
                    try {
                        if( host != null ) {
                            transaction = host.CreateTransaction( "Auto Format" );
                        }
                        foreach( DataColumn col in row.Table.Columns ) {
                            object value1 = row[col];
                            PropertyDescriptor propDesc =
                                props[col.ColumnName];
                            if( propDesc != null ) {
                                propDesc.GetValue( _chart );
                                if( Convert.IsDBNull( value1 ) ||
                                    value1.ToString().Length == 0 ) {
                                    propDesc.ResetValue( _chart );
                                }
                                else {
                                    try {
                                        object value2 =
                                            propDesc.Converter.ConvertFromString(
                                            value1.ToString() );
                                        propDesc.SetValue( _chart, value2 );
                                    }
                                    catch( Exception ) {
                                        // Keep the original value.
                                    }    
                                }
                            }
                        }
                    }
                    finally {
                        // Committed in finally, so values set before an exception are still kept
                        // as one transaction.
                        if( transaction != null ) {
                            transaction.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hands the sheet's current bar style collection to the reused dialog. On OK, it applies
        /// the dialog's styles through GanttSheet.SetDesignTimeBarStyles, between
        /// OnComponentChanging and OnComponentChanged for the ActivityBarStyles property, so the
        /// designer records the edit. Without the change service, the styles are still applied but
        /// no notification is raised.
        /// </summary>
        void EditBarStyle()
        {
            ScrollGanttSheet _chart = this.chart;
            if( editor == null ) {
                editor = new ActivityBarStylesDialog();
            }

            ActivityBarStyleCollection styles =
                _chart.ActivityBarStyles;
            editor.Styles = styles;
            if( editor.ShowDialog() == DialogResult.OK ) {

                PropertyDescriptor pd =
                    TypeDescriptor.GetProperties( _chart )["ActivityBarStyles"];
                IComponentChangeService cs = (IComponentChangeService)
                    GetService( typeof( IComponentChangeService ) );
                if( cs != null ) {
                    cs.OnComponentChanging( _chart, pd );
                }

                GanttSheet.SetDesignTimeBarStyles( _chart,
                    styles, editor.Styles );

                if( cs != null ) {
                    cs.OnComponentChanged( _chart, pd, styles, styles );
                }
            }
        }

        /// <summary>
        /// Looks up a property of the designed sheet by name and throws ArgumentException if the
        /// sheet has none, so a wrapper setter cannot silently skip a write.
        /// </summary>
        PropertyDescriptor GetPropertyByName( string propName ) 
        {
            PropertyDescriptor prop =
                TypeDescriptor.GetProperties( chart )[propName];
            if( prop == null ) {
                throw new ArgumentException("Matching HierarchyChart property not found!", propName);
            }
            return prop;
        }

        /// <summary>
        /// Builds the panel entries in display order. Property items name wrapper properties of
        /// this class and method items name its methods as strings, so renaming any of them breaks
        /// the matching entry. Method items created with true also appear as designer verbs.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection items = new DesignerActionItemCollection();

            // Properties.
            items.Add( new DesignerActionPropertyItem( "RowController",
                "Connect To", "Data",
                "Sets the row controller component." ) );

            items.Add( new DesignerActionPropertyItem( "FirstVisibleTime",
                "Set Date", "Appearance",
                "Sets the first visible date" ) );



            items.Add( new DesignerActionMethodItem( this, 
                "EditBarStyle", "Edit Bar Style...", 
                "Appearance", true ) );
            items.Add( new DesignerActionMethodItem( this, 
                "ResetDefaultBarStyle", "Reset Default Bar Styles", 
                "Appearance", true ) );

            items.Add( new DesignerActionPropertyItem( "CanEditActivities",
                "Enable Editing Activity Bars", "Behavior",
                "Enable editing activity bars with the mouse pointer." ) );
            
			// Constraint creation is offered only for activity sheets, and reservation copy and
			// move only for schedule sheets; any other sheet type gets neither.
			if( chart is ScrollActivitySheet ) {
                items.Add( new DesignerActionPropertyItem( "CanCreateConstraint",
                    "Enable Creating Constraints", "Behavior",
                    "Enable creating constraint links with the mouse pointer." ) );
			}
			else if( chart is ScrollScheduleSheet ) {
                items.Add( new DesignerActionPropertyItem( "CanCopyReservation",
                    "Enable Copying Reservations", "Behavior",
                    "Enable copying a reservation the mouse pointer." ) );
                items.Add( new DesignerActionPropertyItem( "CanMoveReservation",
                    "Enable Moving Reservations", "Behavior",
                    "Enable changing the resource of a reservation the mouse pointer." ) );
			}

            items.Add( new DesignerActionMethodItem( this, 
                "AutoFormat", "Auto Format...", 
                "Appearance", true ) );

            return items;
        }

        /// <summary>
        /// Restores the sheet's default bar styles, wrapped in the same change notifications as
        /// EditBarStyle so the designer records the reset.
        /// </summary>
        private void ResetDefaultBarStyle()
        {
            PropertyDescriptor pd =
                TypeDescriptor.GetProperties( chart )["ActivityBarStyles"];
            IComponentChangeService cs = (IComponentChangeService)
                GetService( typeof( IComponentChangeService ) );
            ActivityBarStyleCollection styles =
                this.chart.ActivityBarStyles;

            if( cs != null ) {
                cs.OnComponentChanging( chart, pd );
            }

            chart.ResetActivityBarStyles();

            if( cs != null ) {
                cs.OnComponentChanged( chart, pd, styles, styles );
            }
        }

        /// <summary>
        /// Reads false and ignores writes when the sheet is not a schedule sheet, which matches the
        /// panel showing this item only for schedule sheets.
        /// </summary>
        public bool CanCopyReservation {
			get {
				return chart is ScrollScheduleSheet ? 
					((ScrollScheduleSheet)chart).CanCopyReservation :
					false;
			}
			set {
				if( chart is ScrollScheduleSheet ) {
					GetPropertyByName( "CanCopyReservation" ).
						SetValue( chart, value );
				}
			}
		}
		
        /// <summary>
        /// Same pattern for activity sheets: false, and a setter that does nothing, on any other
        /// sheet type.
        /// </summary>
        public bool CanCreateConstraint {
			get {
				return chart is ScrollActivitySheet ? 
					((ScrollActivitySheet)chart).CanCreateConstraint :
					false;
			}
			set {
				if( chart is ScrollActivitySheet ) {
					GetPropertyByName( "CanCreateConstraint" ).
						SetValue( chart, value );
				}
			}
		}
		
        /// <summary>
        /// Each wrapper setter writes through the sheet's property descriptor instead of assigning
        /// the property directly, so the change passes through the designer's property machinery.
        /// </summary>
        public bool CanEditActivities
		{
			get { return chart.CanEditActivities; }
			set { GetPropertyByName( "CanEditActivities" ).
					SetValue( chart, value ); }
		}
        
        public bool CanMoveReservation {
			get {
				return chart is ScrollScheduleSheet ? 
					((ScrollScheduleSheet)chart).CanMoveReservation :
					false;
			}
			set {
				if( chart is ScrollScheduleSheet ) {
					GetPropertyByName( "CanMoveReservation" ).
						SetValue( chart, value );
				}
			}
		}

        public DateTime FirstVisibleTime
        {
            get { return chart.FirstVisibleTime; }
            set { GetPropertyByName( "FirstVisibleTime" ).
                SetValue( chart, value ); }
        }

        public QUAVANIA.Views.Windows.Forms.IRowController RowController
		{
			get { return chart.RowController; }
			set { GetPropertyByName( "RowController" ).
					  SetValue( chart, value ); }
		}
    }
}
