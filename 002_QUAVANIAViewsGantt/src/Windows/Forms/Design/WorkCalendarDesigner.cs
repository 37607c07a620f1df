/*
 * Supports WorkCalendar components at design time: a designer that adds verbs to edit or reset
 * working times, and a CodeDom serializer that writes the calendar's custom days and periods as
 * method calls. The designer adds a hidden bool property, WorkingTimes, and flips it after each
 * change, so RaiseComponentChanged reports different old and new values for it. The serializer
 * first lets the serializer registered for WorkCalendar's base type do its work. It then adds
 * working-day statements, followed by period statements, to the collection that serializer
 * returned.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections;
using System.CodeDom;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	internal class WorkCalendarDesigner : ComponentDesigner
	{
		/// <summary>
		/// The dialog is created on the first edit and reused by later edits.
		/// </summary>
		private WorkingTimesDialog dialog;
		private DesignerVerbCollection verbs;
		/// <summary>
		/// The value of this flag means nothing by itself; it is only toggled so that the before
		/// and after values of WorkingTimes differ.
		/// </summary>
		private bool wt = false;

		void OnEdit(object sender, EventArgs e)
		{
			WorkCalendar cal = (WorkCalendar)this.Component;
			if (dialog == null)
				dialog = new WorkingTimesDialog();
			dialog.StartPosition = FormStartPosition.CenterScreen;
			dialog.Calendar = cal;
			// Only on OK are the changing notification, ApplyCalendarModification and the changed
			// notification run, in that order; a cancelled dialog leaves the calendar and designer
			// untouched.
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				RaiseComponentChanging(TypeDescriptor.GetProperties(cal)["WorkingTimes"]);
				dialog.ApplyCalendarModification(); 
				wt = !wt;
				// After the toggle, !wt is the old value and wt the new one; for example, false
				// becomes true and is reported as old false, new true.
				RaiseComponentChanged(TypeDescriptor.GetProperties(cal)["WorkingTimes"], !wt, wt);
			}
		}

		void OnReset(object sender, EventArgs e)
		{
			WorkCalendar cal = (WorkCalendar)this.Component;
			// The designer is notified before the copy, so undo keeps the working times it replaces.
			RaiseComponentChanging(TypeDescriptor.GetProperties(cal)["WorkingTimes"]);
			// The reset source is the calendar's BaseCalendar when one is set, and
			// WorkCalendar.Standard otherwise.
			if (cal.BaseCalendar != null)
				cal.CopyFrom(cal.BaseCalendar);
			else
				cal.CopyFrom(WorkCalendar.Standard);
			wt = !wt;
			RaiseComponentChanged(TypeDescriptor.GetProperties(cal)["WorkingTimes"], !wt, wt);

		}

		protected override void PreFilterProperties (IDictionary properties)
		{
			base.PreFilterProperties (properties);
			// Any WorkingTimes entry is replaced by a property of the designer type, marked
			// design-only and hidden from the property grid.
			properties["WorkingTimes"] = TypeDescriptor.CreateProperty(GetType(), "WorkingTimes", typeof(bool), new Attribute[]{DesignOnlyAttribute.Yes, CategoryAttribute.Design, new BrowsableAttribute(false)});
		}

		#region Properties

		public override DesignerVerbCollection Verbs
		{
			get
			{
				if (verbs == null)
				{
					verbs = new DesignerVerbCollection();
					verbs.Add(new DesignerVerb("Edit Working Times...", new EventHandler(OnEdit)));
					verbs.Add(new DesignerVerb("Reset Working Times...", new EventHandler(OnReset)));
				}
				return verbs;
			}
		}

		public bool WorkingTimes
		{
			get{ return this.wt; }
			set{ this.wt = value; }
		}

		#endregion
	}

	internal class WorkCalendarSerializer : CodeDomSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager, Object codeDomObject)
		{
			// Deserialization is left entirely to the serializer of WorkCalendar's base type.
			return ((CodeDomSerializer)manager.GetSerializer
				(typeof(WorkCalendar).BaseType, typeof(CodeDomSerializer))).Deserialize(manager, codeDomObject);
		}

		public override object Serialize(IDesignerSerializationManager manager,	object value)
		{
			object ser = ((CodeDomSerializer)manager.GetSerializer(typeof(WorkCalendar).BaseType, typeof(CodeDomSerializer))).Serialize(manager, value);
			// Extra statements are added only when the base serializer returned a statement
			// collection; any other result is returned as it is.
			if (ser is CodeStatementCollection)
			{
				CodeStatementCollection statements = (CodeStatementCollection)ser;
				SerializeWorkingDays(manager, (WorkCalendar)value, statements);
				SerializePeriods(manager, (WorkCalendar)value, statements);
			}
			return ser;
		}

		private CodeExpression SerializeDate(DateTime date)
		{
			// Only year, month and day are written, so any time of day on the date is dropped.
			return new CodeObjectCreateExpression(typeof(DateTime), 
				new CodePrimitiveExpression(date.Year), new CodePrimitiveExpression(date.Month), new CodePrimitiveExpression(date.Day));
		}

		private void SerializePeriod(IDesignerSerializationManager manager, WorkCalendar cal, WorkingPeriod p, CodeStatementCollection statements)
		{
			// The call target is a field of this named after the component's site, so the calendar
			// must be sited when it is serialized.
			CodeFieldReferenceExpression calref = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), cal.Site.Name);
			CodeExpression statement;
			if (!p.IsWorking)
				statement = new CodeMethodInvokeExpression(calref, "SetNonWorking", SerializeDate(p.StartDate), SerializeDate(p.EndDate));
			else
				statement = new CodeMethodInvokeExpression(calref, "SetWorkingTimes", 
					SerializeDate(p.StartDate), SerializeDate(p.EndDate), SerializeWorkingTime(p.GetWorkingTimes()));
			statements.Add(statement);
		}

		private void SerializePeriods(IDesignerSerializationManager manager, WorkCalendar cal, CodeStatementCollection statements)
		{
			foreach (WorkingPeriod wp in cal.GetPeriods())
				SerializePeriod(manager, cal, wp, statements);
		}

		private void SerializeWorkingDay(IDesignerSerializationManager manager, WorkCalendar cal, DayOfWeek dow, CodeStatementCollection statements)
		{
			// Days that match the default produce no statement, so the generated code lists only
			// deviations from the defaults.
			if (!cal.IsDefaultWorkingDay(dow))
			{
				CodeFieldReferenceExpression calref = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), cal.Site.Name);
				CodePropertyReferenceExpression pref = new CodePropertyReferenceExpression(new CodeTypeReferenceExpression("DayOfWeek"), dow.ToString());
				CodeExpression statement;
				if (cal.IsWorkingDay(dow))
					statement = new CodeMethodInvokeExpression(calref, "SetWorkingTimes", pref, SerializeWorkingTime(cal.GetWorkingTimes(dow)));
				else
					statement = new CodeMethodInvokeExpression(calref, "SetNonWorking", pref);
				statements.Add(statement);
			}
		}

		private void SerializeWorkingDays(IDesignerSerializationManager manager, WorkCalendar cal, CodeStatementCollection statements)
		{
			// The loop covers Sunday (0) through Saturday (6), checking all seven days in enum
			// order.
			for (int dow = (int)DayOfWeek.Sunday; dow <= (int)DayOfWeek.Saturday; dow++)
				SerializeWorkingDay(manager, cal, (DayOfWeek)dow, statements);
		}

		private CodeExpression SerializeWorkingTime(WorkingTime[] wts)
		{
			CodeExpression[] els = new CodeExpression[wts.Length];
			int i = 0;
			foreach (WorkingTime wt in wts)
			{
				CodeExpression[] prm = new CodeExpression[]
				{
					new CodeMethodInvokeExpression(new CodeTypeReferenceExpression("TimeSpan"), "FromHours", new CodePrimitiveExpression(wt.StartTime.TotalHours)),
					new CodeMethodInvokeExpression(new CodeTypeReferenceExpression("TimeSpan"), "FromHours", new CodePrimitiveExpression(wt.EndTime.TotalHours))
				};
				els[i++] = new CodeObjectCreateExpression(typeof(WorkingTime), prm);
			}
			// The result is a WorkingTime array creation, which is empty when wts has no elements.
			return new CodeArrayCreateExpression(typeof(WorkingTime), els);
		}
	}
}
