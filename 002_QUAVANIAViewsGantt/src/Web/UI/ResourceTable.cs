using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web.UI;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Web.UI 
{
	/// <summary>
	/// Displays a hierarchical table of resources.
	/// There is one line for each resource and group of resources stored in the
	/// <see cref="QUAVANIA.Views.Gantt.Web.UI.Resources"/> component.
	/// </summary>
	[
	Description("Displays a hierarchical table of resources."),
	ToolboxData("<{0}:ResourceTable runat=server></{0}:ResourceTable>")
	]
	public class ResourceTable : GanttTable, IResourceRowController
	{
		/// <summary>
		/// Initializes a new instance of the ResourceTable class.
		/// </summary>
		public ResourceTable() : base(new QUAVANIA.Views.Gantt.Windows.Forms.ResourceTable(null))
		{
		}

		/// <summary>
		/// Returns the current resource.
		/// </summary>
		/// <returns>The current resource.</returns>
		public IResource GetCurrentResource()
		{
			return InnerControl.GetCurrentResource();
		}
		
		/// <summary>
		/// Returns the ID of an object.
		/// </summary>
		/// <param name="o">The object.</param>
		/// <returns>The ID of the object.</returns>
		protected override string GetIDFromValue(object o)
		{
			// Resources use their own ID unchanged; other row values are treated as groups.
			IResource r = o as IResource;
			if(r != null)
				return r.ID;

			return PropertyDescriptorUtil.GetGroupID(o);
		}

		/// <summary>
		/// Returns the resource on a specified line.
		/// </summary>
		/// <param name="rowIndex">Index of the line.</param>
		/// <returns>The resource of the row.</returns>
		public IResource GetResourceAt(int rowIndex)
		{
			return InnerControl.GetResourceAt(rowIndex);
		}

		/// <summary>
		/// Returns the currently selected resources in the table.
		/// </summary>
		/// <returns>The current selected resources.</returns>
		public IResource[] GetSelectedResources()
		{
			return InnerControl.GetSelectedResources();
		}

		/// <summary>
		/// Gets the value from its ID
		/// </summary>
		/// <param name="id">The ID.</param>
		/// <returns>The value with the given ID.</returns>
		protected override object GetValueFromID(string id)
		{
			if(GanttModel == null)
				return null;

			// A resource lookup is tried first, so a group sharing a resource's ID resolves to the
			// resource.
			object resource = GanttModel.FindResource(id);
			if(resource != null)
				return resource;

			return TreeModelView.FindGroup(id);
		}

		/// <summary>
		/// Inserts a new resource in the tree model and starts editing its name.
		/// </summary>
		/// <param name="id">The identifier of the new resource.</param>
		/// <param name="name">The original name of the new resource.</param>
		/// <returns>The index of the resource in the tree model.</returns>
		public int NewResource(string id, string name)
		{
			// A null name becomes an empty string before reaching the inner table.
			if(name == null)
				name = String.Empty;

			return InnerControl.NewResource(id, name);
		}

		internal new QUAVANIA.Views.Gantt.Windows.Forms.ResourceTable InnerControl
		{
			get {return (QUAVANIA.Views.Gantt.Windows.Forms.ResourceTable) base.InnerControl;}
		}
	}
}
