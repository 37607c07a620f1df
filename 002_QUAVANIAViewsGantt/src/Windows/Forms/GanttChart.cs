/*
 * Provides two pieces of the Gantt view: a chart control that drives activity rows and constraint
 * links, and a static helper that moves activities and resources through the system clipboard as
 * XML text. GanttChart holds no state of its own. Row operations go straight to its ActivityTable,
 * and constraint properties and events go to its ActivitySheet. GanttClipboard writes the selected
 * items to the clipboard as a UTF-8 XML string through one shared serializer. It reads that string
 * back into model objects and, when pasting, inserts them at the table's current row and selects
 * the first pasted row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Exposes constraint settings and activity row operations by forwarding each call to the sheet
	/// or table that the base chart holds.
	/// </summary>
	[Description("Displays an activity-oriented Gantt Chart.")]
	public class GanttChart : HierarchyChart, IActivityRowController, IGanttRowController, QUAVANIA.Views.Windows.Forms.IRowController
	{		
		/// <summary>
		/// These event accessors subscribe handlers on GanttSheet, so the handlers live on the
		/// sheet; the sheet must be reachable when a handler is added or removed.
		/// </summary>
		[Category("Behavior"), Description("Event fired before a constraint is created using the mouse.")]
		public event BeforeCreateConstraintEventHandler BeforeCreateConstraint
		{
			add { GanttSheet.BeforeCreateConstraint += value; }
			remove { GanttSheet.BeforeCreateConstraint -= value; }
		}

		[Category("Property Changed"), Description("Occurs when the CanCreateConstraint property is changed on the control.")]
		public event EventHandler CanCreateConstraintChanged
		{
			add { this.GanttSheet.CanCreateConstraintChanged += value; }
			remove { this.GanttSheet.CanCreateConstraintChanged -= value; }
		}

		[Category("Property Changed"), Description("Occurs when the ConstraintLinkStyle property is changed on the control.")]
		public event EventHandler ConstraintLinkStyleChanged
		{
			add { this.GanttSheet.ConstraintLinkStyleChanged += value; }
			remove { this.GanttSheet.ConstraintLinkStyleChanged -= value; }
		}

		[Category("Property Changed"), Description("Occurs when the ConstraintsColor property is changed on the control.")]
		public event EventHandler ConstraintsColorChanged
		{
			add { this.GanttSheet.ConstraintsColorChanged += value; }
			remove { this.GanttSheet.ConstraintsColorChanged -= value; }
		}

		[Category("Property Changed"), Description("Occurs when the ConstraintsOwnerDraw property is changed on the control.")]
		public event EventHandler ConstraintsOwnerDrawChanged
		{
			add { this.GanttSheet.ConstraintsOwnerDrawChanged += value; }
			remove { this.GanttSheet.ConstraintsOwnerDrawChanged -= value; }
		}

		[Category("Property Changed"), Description("Occurs when the ConstraintToolTip property is changed on the control.")]
		public event EventHandler ConstraintToolTipChanged
		{
			add { this.GanttSheet.ConstraintToolTipChanged += value; }
			remove { this.GanttSheet.ConstraintToolTipChanged -= value; }
		}

		[Category("Property Changed"), Description("Occurs when the CreateConstraintCursor property is changed on the control.")]
		public event EventHandler CreateConstraintCursorChanged
		{
			add { this.GanttSheet.CreateConstraintCursorChanged += value; }
			remove { this.GanttSheet.CreateConstraintCursorChanged -= value; }
		}

		[Category("Behavior"), Description("Occurs when the activity sheet draws constraint links in owner draw mode.")]
		public event DrawConstraintLinkEventHandler DrawConstraintLink
		{
			add { this.GanttSheet.DrawConstraintLink += value; }
			remove { this.GanttSheet.DrawConstraintLink -= value; }
		}


		[Category("Behavior"), Description("Occurs when the activity sheet does hit testing on constraint links in owner draw mode.")]
		public event HitTestConstraintLinkEventHandler HitTestConstraintLink
		{
			add { this.GanttSheet.HitTestConstraintLink += value; }
			remove { this.GanttSheet.HitTestConstraintLink -= value; }
		}

		/// <summary>
		/// Collapse and Expand act on one row, while CollapseAll and ExpandAll call the table's
		/// all-rows variants starting from the given activity.
		/// </summary>
		public void Collapse(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			this.GanttTable.CollapseRow(activity);
		}

		public void CollapseAll(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			this.GanttTable.CollapseAll(activity);
		}

		/// <summary>
		/// Returns an ActivityTable, matching the cast in the GanttTable property below; a
		/// different table type would make that cast throw.
		/// </summary>
		protected override GanttTable CreateGanttTable()
		{
			return new ActivityTable(null);
		}

		/// <summary>
		/// Returns an activity sheet, matching the ActivitySheet cast in the GanttSheet property.
		/// </summary>
		protected override ScrollGanttSheet CreateScrollGanttSheet()
		{
			return new ScrollActivitySheet();
		}

		public void Expand(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			this.GanttTable.ExpandRow(activity);
		}

		public void ExpandAll(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			this.GanttTable.ExpandAll(activity);
		}

		public QUAVANIA.Views.Gantt.Data.IActivity GetActivityAt(int rowIndex)
		{
			return this.GanttTable.GetActivityAt(rowIndex);
		}

		public QUAVANIA.Views.Gantt.Data.IActivity GetCurrentActivity()
		{
			return this.GanttTable.GetCurrentActivity();
		}

		public int GetRowHeight(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			return this.GanttTable.GetRowHeight(activity);
		}

		public QUAVANIA.Views.Gantt.Data.IActivity[] GetSelectedActivities()
		{
			return this.GanttTable.GetSelectedActivities();
		}

		public void IndentActivity(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			this.GanttTable.IndentNode(activity);
		}

		public bool IsExpanded(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			return this.GanttTable.IsRowExpanded(activity);
		}

		public bool IsRowVisible(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			return this.GanttTable.IsRowVisible(activity);
		}

		public void MoveActivityDown(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			this.GanttTable.MoveDown(activity);
		}

		public void MoveActivityUp(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			this.GanttTable.MoveUp(activity);
		}

		/// <summary>
		/// Returns the int that the table's NewActivity produces, unchanged.
		/// </summary>
		public int NewActivity(string id, string name, DateTimeInterval interval)
		{
			return this.GanttTable.NewActivity(id, name, interval);
		}

		public void OutdentActivity(QUAVANIA.Views.Gantt.Data.IActivity activity)
		{
			this.GanttTable.OutdentNode(activity);
		}

		/// <summary>
		/// The Reset and ShouldSerialize methods follow the WinForms designer naming convention,
		/// which finds them by reflection. They let the designer reset and persist the sheet-held
		/// properties of the same names, even though the methods are private.
		/// </summary>
		private void ResetConstraintToolTip()
		{
			this.GanttSheet.ResetConstraintToolTip();
		}

		private void ResetCreateConstraintCursor()
		{
			this.GanttSheet.ResetCreateConstraintCursor();
		}

		public void SetRowHeight(QUAVANIA.Views.Gantt.Data.IActivity activity, int height)
		{
			this.GanttTable.SetRowHeight(activity, height);
		}

		private bool ShouldSerializeConstraintsColor()
		{
			return this.GanttSheet.ShouldSerializeConstraintsColor();
		}

		private bool ShouldSerializeConstraintToolTip()
		{
			return this.GanttSheet.ShouldSerializeConstraintToolTip();
		}

		private bool ShouldSerializeCreateConstraintCursor()
		{
			return this.GanttSheet.ShouldSerializeCreateConstraintCursor();
		}

		[Category("Behavior"), Description("Indicates whether constraints can be created using the mouse."), DefaultValue(true)]
		public bool CanCreateConstraint
		{
			get { return this.GanttSheet.CanCreateConstraint; }
			set { this.GanttSheet.CanCreateConstraint = value; }
		}

		[Category("Appearance"), DefaultValue(ConstraintLinkStyle.FinishToStart), Description("The style of constraint links between activities.")]
		public ConstraintLinkStyle ConstraintLinkStyle
		{
			get { return this.GanttSheet.ConstraintLinkStyle; }
			set { this.GanttSheet.ConstraintLinkStyle = value; }
		}

		/// <summary>
		/// The value is read from and stored on the sheet, so the sheet decides the default and
		/// what an ambient color means.
		/// </summary>
		[Category("Colors"), AmbientValue(typeof(Color), ""), Description("The color of constraint links.")]
		public Color ConstraintsColor
		{
			get { return this.GanttSheet.ConstraintsColor; }
			set { this.GanttSheet.ConstraintsColor = value; }
		}

		[Category("Behavior"), DefaultValue(0), Description("The width of constraint links.")]
		public float ConstraintsWidth
		{
			get { return this.GanttSheet.ConstraintsWidth; }
			set { this.GanttSheet.ConstraintsWidth = value; }
		}

		[Category("Behavior"), DefaultValue(false), Description("Indicates if the user will handle the painting of constraint links."), Localizable(true)]
		public bool ConstraintsOwnerDraw
		{
			get { return this.GanttSheet.ConstraintsOwnerDraw; }
			set { this.GanttSheet.ConstraintsOwnerDraw = value; }
		}

		[Category("Behavior"), Description("The format of tooltip for constraints.")]
		public string ConstraintToolTip
		{
			get { return this.GanttSheet.ConstraintToolTip; }
			set { this.GanttSheet.ConstraintToolTip = value; }
		}

		[Browsable(true), Category("Appearance"), Description("The Cursor used when creating a constraint.")]
		public Cursor CreateConstraintCursor
		{
			get { return this.GanttSheet.CreateConstraintCursor; }
			set { this.GanttSheet.CreateConstraintCursor = value; }
		}

		/// <summary>
		/// The new GanttSheet and GanttTable properties hide the base members with typed casts, and
		/// they throw InvalidCastException if the base holds another type.
		/// </summary>
		[Browsable(false), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ActivitySheet GanttSheet
		{
			get { return (ActivitySheet)base.GanttSheet; }
		}

		[ReadOnly(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ActivityTable GanttTable
		{
			get { return (ActivityTable)base.GanttTable; }
		}
	}

	/// <summary>
	/// The assert lets clipboard access proceed under code access security even when callers lack
	/// UI permission.
	/// </summary>
	[System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted = true)]
	public sealed class GanttClipboard
	{
		/// <summary>
		/// The private constructor keeps the class static-only.
		/// </summary>
		private GanttClipboard()
		{
		}

		public static void CopyToClipboard(IActivity[] activities)
		{
			PutActivities(activities);
		}

		public static void CopyToClipboard(IResource[] resources)
		{
			PutResources(resources);
		}

		/// <summary>
		/// The controller overloads copy or cut whatever rows the controller reports as selected.
		/// </summary>
		internal static void CopyToClipboard(IActivityRowController controller)
		{
			CopyToClipboard(controller.GetSelectedActivities());
		}

		internal static void CopyToClipboard(IResourceRowController controller)
		{
			CopyToClipboard(controller.GetSelectedResources());
		}

		/// <summary>
		/// Public cuts pass false for both the selection and sorted flags; only the controller
		/// overloads pass true with the caller's sorted flag.
		/// </summary>
		public static void CutToClipboard(IActivity[] activities)
		{
			CutToClipboard(activities, false, false);
		}

		public static void CutToClipboard(IResource[] resources)
		{
			CutToClipboard(resources, false, false);
		}

		internal static void CutToClipboard(IActivityRowController controller, bool sorted)
		{
			CutToClipboard(controller.GetSelectedActivities(), true, sorted);
		}

		internal static void CutToClipboard(IResourceRowController controller, bool sorted)
		{
			CutToClipboard(controller.GetSelectedResources(), true, sorted);
		}

		internal static void CutToClipboard(IActivity[] activities, bool IsASelection, bool sorted)
		{
			// An empty array leaves the clipboard and the model untouched.
			if (activities.Length != 0)
			{
				// The items are serialized before they are removed, so the clipboard copy is taken
				// while the items are still in the model.
				PutActivities(activities);
				GanttModelUtil.RemoveActivities(activities, IsASelection, sorted);
			}
		}

		internal static void CutToClipboard(IResource[] resources, bool IsASelection, bool sorted)
		{
			if (resources.Length != 0)
			{
				PutResources(resources);
				GanttModelUtil.RemoveResources(resources, IsASelection, sorted);
			}
		}

		/// <summary>
		/// Returns empty arrays, never null, when the clipboard has no text or the text fails to
		/// parse. Paste reads constraints.Length without checking it, so this guarantee matters.
		/// </summary>
		public static IActivity[] GetActivities(IGanttModel model, out IConstraint[] constraints)
		{
			System.IO.TextReader reader = GetXmlReader();

			constraints = null;
			IActivity[] activities = null;

			if (reader != null)
			{
				try
				{
					// An XmlException from the deserializer is swallowed, so malformed clipboard
					// text becomes an empty result, while other exception types still propagate.
					// The finally block closes the reader in every case.
					activities = _serializer.DeserializeActivities(reader, model, out constraints);
				}
				catch (System.Xml.XmlException)
				{
				}
				finally
				{
					reader.Close();
				}
			}
			
			if (constraints == null)
				constraints = new IConstraint[0];
			if (activities != null)
				return activities;
			else
				return new IActivity[0];
		}

		public static IConstraint[] GetConstraints(IGanttModel model)
		{
			System.IO.TextReader reader = GetXmlReader();

			IConstraint[] constraints = null;

			if (reader != null)
			{
				try
				{
					constraints = _serializer.DeserializeConstraints(reader, model);
				}
				catch (System.Xml.XmlException)
				{
				}
				finally
				{
					reader.Close();
				}
			}

			if (constraints != null)
				return constraints;
			else
				return new IConstraint[0];
		}

		public static IReservation[] GetReservations(IGanttModel model)
		{
			System.IO.TextReader reader = GetXmlReader();
			
			IReservation[] reservations = null;

			if (reader != null)
			{
				try
				{
					reservations = _serializer.DeserializeReservations(reader, model);
				}
				catch (System.Xml.XmlException)
				{
				}
				finally
				{
					reader.Close();
				}
			}

			if (reservations != null)
				return reservations;
			else
				return new IReservation[0];
		}

		public static IResource[] GetResources(IGanttModel model)
		{
			System.IO.TextReader reader = GetXmlReader();

			IResource[] resources = null;

			if (reader != null)
			{
				try
				{
					resources = _serializer.DeserializeResources(reader, model);
				}
				catch (System.Xml.XmlException)
				{
				}
				finally
				{
					reader.Close();
				}
			}

			if (resources != null)
				return resources;
			else
				return new IResource[0];
		}

		/// <summary>
		/// Returns null when there is no data object, no text format, or empty text, so callers
		/// never receive an empty string.
		/// </summary>
		private static string GetStringData()
		{
			IDataObject data = Clipboard.GetDataObject();
			if (data != null)
			{
				object o = data.GetData(DataFormats.StringFormat);
				if (o != null && o.ToString().Length != 0)
					return o.ToString();
			}
			return null;
		}

		private static System.IO.TextReader GetXmlReader()
		{
			string data = GetStringData();
			if (data != null && data.Length != 0)
				return new System.IO.StringReader(data);

			return null;
		}

		/// <summary>
		/// This only checks that non-empty text exists, so text that is not XML counts as non-empty
		/// and later yields empty arrays from the Get methods.
		/// </summary>
		public static bool IsEmpty()
		{
			return GetStringData() == null;
		}

		/// <summary>
		/// Inserts the pasted activities among the siblings of the current activity, selects the
		/// first pasted row, and then adds any pasted constraints.
		/// </summary>
		internal static void PasteActivitiesFromClipboard(ActivityTable controller)
		{
			IGanttModel model = controller.GanttModel;
			if (model != null)
			{
				IConstraint[] constraints;
				IActivity[] paste = GetActivities(model, out constraints);
				if (paste != null && paste.Length != 0)
				{
					IActivityCollection activities;
					int index;
					int row;
					// With an empty table, the paste goes to the start of the model's top-level
					// activities.
					if (controller.RowCount == 0)
					{
						index = 0;
						activities = model.Activities;
					}
					else
					{
						IActivity activity = controller.GetActivityAt(controller.CurrentRow);
						// The index is the current activity's position among its parent's
						// children. Inserting there places the pasted activities at that position
						// in the sibling list.
						index = controller.GetIndexOfChild(activity.Parent, activity);
						// When mapping is needed, each pasted node is first placed in the tree
						// view at consecutive positions, and the model insert then uses index 0.
						// For example, with the current activity at sibling index 3 and two
						// activities pasted, MoveNode runs with 3 and then 4, and InsertRange runs
						// at 0.
						if (controller.NeedsMapping)
						{
							foreach (IActivity a in paste)
							{
								controller.TreeModelView.MoveNode(a, index++);
							}
							index = 0;
						}
						// A null parent means the current activity is top level, so the model's
						// root collection is used.
						activities = activity.Parent == null ? model.Activities : activity.Parent.ChildActivities;
					}

					activities.InsertRange(index, paste);
					// IndexOfRow returns -1 when the first pasted item has no row, and selection
					// and the current row are then left alone.
					row = controller.IndexOfRow(paste[0]);
					if (row != -1)
					{
						controller.SetSelectionInterval(row, row);
						controller.CurrentRow = row;
					}

					// Constraints are added only after the activities have been inserted into the
					// model.
					if(constraints.Length != 0)
						model.Constraints.AddRange(constraints);
				}
			}
		}

		/// <summary>
		/// Follows the same steps as the activity paste, with resources in place of activities and
		/// no constraints.
		/// </summary>
		internal static void PasteResourcesFromClipboard(ResourceTable controller)
		{
			IGanttModel model = controller.GanttModel;
			if (model != null)
			{
				IResource[] paste = GetResources(model);
				if (paste != null && paste.Length != 0)
				{
					IResourceCollection resources;
					int index;
					int row;
					if (controller.RowCount == 0)
					{
						index = 0;
						resources = model.Resources;
					}
					else
					{
						IResource resource = controller.GetResourceAt(controller.CurrentRow);
						index = controller.GetIndexOfChild(resource.Parent, resource);
						if (controller.NeedsMapping)
						{
							foreach (IResource a in paste)
							{
								controller.TreeModelView.MoveNode(a, index++);
							}
							index = 0;
						}
						resources = resource.Parent == null ? model.Resources : resource.Parent.ChildResources;
					}

					resources.InsertRange(index, paste);
					row = controller.IndexOfRow(paste[0]);
					if (row != -1)
					{
						controller.SetSelectionInterval(row, row);
						controller.CurrentRow = row;
					}
				}
			}
		}

		/// <summary>
		/// The XML is stored in the plain text format, which GetStringData reads back.
		/// </summary>
		private static void PutActivities(IActivity[] activities)
		{
			// StringWriterUTF8 reports UTF-8 as its encoding, so an XML writer that reads
			// TextWriter.Encoding declares utf-8 instead of the UTF-16 that StringWriter reports
			// by default.
			System.IO.StringWriter writer = new StringWriterUTF8();
			try
			{
				_serializer.SerializeActivities(writer, activities);
				Clipboard.SetDataObject(new DataObject(DataFormats.StringFormat, writer.ToString()));
			}
			finally
			{
				writer.Close();
			}
		}

		private static void PutResources(IResource[] resources)
		{
			System.IO.StringWriter writer = new StringWriterUTF8();
			try
			{
				_serializer.SerializeResources(writer, resources);
				Clipboard.SetDataObject(new DataObject(DataFormats.StringFormat, writer.ToString()));
			}
			finally
			{
				writer.Close();
			}
		}

		/// <summary>
		/// Replaces the one static serializer used by every later copy, cut, get and paste in the
		/// process.
		/// </summary>
		public static void SetSerializer(GanttModelXmlSerializer serializer)
		{
			_serializer = serializer;
		}

		private static GanttModelXmlSerializer _serializer = new GanttModelXmlSerializer();

		/// <summary>
		/// Overrides only the reported Encoding; the text is still built in memory as a .NET
		/// string.
		/// </summary>
		class StringWriterUTF8 : System.IO.StringWriter
		{
			public override System.Text.Encoding Encoding
			{
				get { return System.Text.Encoding.UTF8; }
			}
		}
	}
}
