using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Drawing.Design;

using QUAVANIA.Views.Gantt.Windows.Forms;	
using QUAVANIA.Views.Windows.Forms;
using QUAVANIA.Views.Internal;

using TypeConverter = System.ComponentModel.TypeConverter;

namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
	/// <summary>
	/// Designer for time controls: binds the TimeLine by name to another component on the page and
	/// refreshes the preview when it changes.
	/// </summary>
	internal class TimeControlDesigner : System.Web.UI.Design.ControlDesigner
	{		
		private bool _restoringTimeLine;

		public TimeControlDesigner() : base()
		{
		
			// Let the designer host defer when LoadComplete happens so that
			// the TimeLine property has a value at the time GetDesignTimeHtml
			// is called.  Doing so is necessary when the TimeLine is an
			// instance of MasterTimeLine and its Render component isn't
			// 'local'.  In this cirumstance the MasterTimeLine won't be
			// available until the designer host has loaded all controls (and 
			// thus invokes their PerformDataBinding).
			SetViewFlags(ViewFlags.DesignTimeHtmlRequiresLoadComplete, true);
		}


		#region 
		
		internal void CheckTimeLineReference()
        {		
			string timeLineName = TimeLine;

			TimeControl c = Component as TimeControl;
			// A null or empty name, an unknown name, or a component not implementing ITimeLine all
			// resolve to null.
			ITimeLine t = timeLineName == null || timeLineName.Length == 0 ? null : Component.Site.Container.Components[timeLineName] as ITimeLine;

			//
			//	Hack: avoid accessing TimeLine if we're holding an explicit FVT value
			//
			if (!c.ShouldSerializeFirstVisibleTime() || t != null)
			{
				// Assigning only on change avoids firing the timeline change event for an
				// unchanged reference.
				if (c.TimeLine != t)
				{
					c.TimeLine = t;
				}

			}
		}
		
		//
		//	Overrides of base methods
		//
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{				
				(Component as TimeControl).TimeLineChanged -= TimeLine_TimeLineChanged;
			}

			base.Dispose(disposing);
		}

		public override string GetDesignTimeHtml()
		{		
			//
			//	Update our Comboc state to ensure we take on the first visible time
			//  of the timeLine, etc.
			//
			CheckTimeLineReference();		

			return base.GetDesignTimeHtml();
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			TimeControl c = component as TimeControl;

			// Initialization is ended before the timeline is resolved so the inner control can
			// take on the timeline's state.
			if (c.InnerControl.IsInitializing)
			{
				c.InnerControl.EndInit();
			}

			//
			//	Update our Comboc state to ensure we take on the first visible time
			//  of the timeLine, etc.
			//
			CheckTimeLineReference();
			
			//
			//	Attach our event handlers for various properties that will be made
			//  available at DT.
			//
			c.TimeLineChanged += TimeLine_TimeLineChanged;
		}

		

		public override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{		
			/* NOTE: unlike Windows.Forms designers (which designate lazily changing
			 * properties as those that don't render control content, but instead cause
			 * us to refresh the state of the WinForms.Comboc -- like this one does for
			 * TimeLine), the Web version expects to refresh on these events, too.
			 */
			if (e.Member != null && e.Member.Name.Equals("TimeLine"))
			{
				OnTimeLineChanged();
			}

			base.OnComponentChanged(sender, e);
		}


		//
		//	Event handlers
		//

		internal void OnTimeLineChanged()
		{
			CheckTimeLineReference();
		}

		#endregion

		#region 

		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			PropertyDescriptor pd = (PropertyDescriptor)properties["TimeLine"];

			if (pd != null)
			{
				System.ComponentModel.AttributeCollection attributes = pd.Attributes;
				System.Attribute[] newAtts = new System.Attribute[attributes.Count + 1];

				attributes.CopyTo(newAtts, 0);

				newAtts[attributes.Count] = new TypeConverterAttribute(typeof(TimeLineConverter));

				// Redirects the TimeLine entry to the designer's string property so the grid edits
				// a component name.
				pd = TypeDescriptor.CreateProperty(GetType(), "TimeLine", typeof(string), newAtts);

				properties["TimeLine"] = pd;
			}
		}
		
		private void TimeLine_TimeLineChanged(object sender, TimeLineChangeEventArgs e)
		{
			UpdateDesignTimeHtml();
		}

		//
		//	Properties
		//


		public string TimeLine
        {
			get
			{
				DataBinding db = DataBindings["TimeLine"];

				if (db != null)
				{
					return db.Expression;
				}
				else
				{
					return string.Empty;
				}				
			}
			
			set
			{
				// Saved so the setter can restore the previous binding if the update throws.
				string oldValue = TimeLine;

				if (value == null || value.Length == 0)
				{
					DataBindings.Remove("TimeLine");
				}
				else
				{
					DataBinding db = DataBindings["TimeLine"];
                    if (db == null)
                    {
                            db = new DataBinding("TimeLine", typeof(ITimeLine), value);                       
                    }
					else
					{
						db.Expression = value;
					}

					// Called for both new and existing bindings so an edited expression is
					// recorded.
					DataBindings.Add(db);																
				}

				try
				{
					//
					//	Notify the control of the "set" -- important if the inbound
					//	value is the same as the currently bound name (in this case
					//  we won't get ComponentChanged events).
					//				
					OnTimeLineChanged();
					OnBindingsCollectionChanged("TimeLine");
				}
				catch (Exception)
				{
					// Rolls back through the setter itself once, then rethrows the original failure.
					if (!_restoringTimeLine)
					{
						_restoringTimeLine = true;
						try
						{
							TimeLine = oldValue;
						}
						catch (Exception)
						{
						}
						finally
						{
							_restoringTimeLine = false;
						}
					}

					throw;
				}
			}			
		}
		#endregion

	}
}
