// Stand-in for the per-column settings base of the WebDataGrid behaviors (Infragistics.Web.UI.GridControls,
// vendor library not available): a behavior's setting for one column, found by the column key, in a
// collection that belongs to the grid (or to one band of a hierarchical grid).
using System;
using System.Collections.Generic;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.GridControls
{
	// A level of a hierarchical grid.
	public partial interface IBand
	{
		string Key { get; }
		// The columns of the band's grids.
		GridFieldCollection Columns { get; }
		// The bands of the next level.
		BandCollection Bands { get; }
	}

	public enum GroupingSortDirection
	{
		Ascending,
		Descending
	}

	// Decides which rows fall into the same group when a column is grouped.
	public interface IGroupEqualityComparer : IEqualityComparer<object>
	{
	}

	public abstract class ColumnSetting : ObjectBase, ICollectionObject, IClientState
	{
		private const string ColumnKeyId = "CK";
		private ObjectCollection owner;

		protected ColumnSetting()
		{
		}

		protected ColumnSetting(WebDataGrid grid)
		{
			Grid = grid;
		}

		public WebDataGrid Grid { get; internal set; }

		public string ColumnKey
		{
			get { return GetValue(ColumnKeyId, string.Empty); }
			set { SetValue(ColumnKeyId, value); }
		}

		// A copy of the setting with the same values, belonging to no collection.
		public override object Clone()
		{
			ColumnSetting clone = (ColumnSetting)base.Clone();
			clone.Grid = Grid;
			return clone;
		}

		string ICollectionObject.GetObjectType() { return GetType().Name; }
		void ICollectionObject.OnAddedToCollection(ObjectCollection collection) { owner = collection; }
		void ICollectionObject.OnRemovedFromCollection(ObjectCollection collection) { owner = null; }
		void ICollectionObject.SetDirty() { SetDirty(); }
		int ICollectionObject.Index { get { return owner == null ? -1 : owner.IndexOfObject(this); } }

		// The client state of the setting: its positional slots.
		object[] IClientState.SaveClientState()
		{
			object[] slots = new object[PropCount];
			for (int i = 0; i < slots.Length; i++)
				slots[i] = GetValue<object>(i, null);
			return slots;
		}

		void IClientState.LoadClientState(object[] state)
		{
			((IClientState)this).LoadClientProperties(state);
		}

		void IClientState.LoadClientProperties(object[] properties)
		{
			if (properties == null)
				return;
			for (int i = 0; i < properties.Length; i++)
				if (properties[i] != null)
					SetValue(i, properties[i]);
		}
	}

	// A behavior's editing setting for a column.
	public abstract class ColumnEditSetting : ColumnSetting
	{
		protected ColumnEditSetting()
		{
		}

		protected ColumnEditSetting(WebDataGrid grid) : base(grid)
		{
		}
	}

	public abstract class ColumnSettingCollection : ObjectCollection
	{
		protected ColumnSettingCollection()
		{
		}

		protected ColumnSettingCollection(WebDataGrid grid)
		{
			Grid = grid;
		}

		public WebDataGrid Grid { get; internal set; }

		public IBand Band { get; set; }

		public ColumnSetting this[int index]
		{
			get { return (ColumnSetting)List[index]; }
		}

		// The setting of the column with this key (case-insensitive), or null.
		public ColumnSetting this[string columnKey]
		{
			get
			{
				foreach (ColumnSetting setting in List)
					if (string.Equals(setting.ColumnKey, columnKey, StringComparison.CurrentCultureIgnoreCase))
						return setting;
				return null;
			}
		}
	}
}
