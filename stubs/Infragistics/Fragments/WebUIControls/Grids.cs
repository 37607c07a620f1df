// Stand-in for the WebDataGrid family (Infragistics.Web.UI.GridControls, vendor library not available):
// the grids with their behaviors, as far as the grid fragments' client events and settings reach them.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Shared;

namespace Infragistics.Web.UI.GridControls
{
	// A behavior of a grid (editing, summaries, ...); its members are in GridBehaviors.cs.
	public abstract partial class GridBehavior
	{
	}

	public interface IEditingBehavior
	{
		bool HasRowUpdatingHandled { get; }
		bool HasRowUpdatedHandled { get; }
	}

	// The base of the grids: the columns (fields) with their header and footer captions, which make
	// the grid's XPath view (fields, header, footer), and the grid's run bot.
	public abstract partial class BaseGrid : ControlMain, IXPathDataNavigableParent
	{
		private static readonly System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
		private FieldCollection fields;
		private HeaderCaptionCollection headerCaptions;
		private FooterCaptionCollection footerCaptions;

		// Writes values for the client objects.
		public static System.Web.Script.Serialization.JavaScriptSerializer JavaScriptSerializer { get { return serializer; } }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public FieldCollection Fields
		{
			get
			{
				if (fields == null)
				{
					fields = CreateFields();
					fields.ControlMain = this;
				}
				return fields;
			}
		}

		protected virtual FieldCollection CreateFields()
		{
			return new FieldCollection(this);
		}

		public HeaderCaptionCollection HeaderCaptions { get { return headerCaptions ?? (headerCaptions = new HeaderCaptionCollection(Fields)); } }

		public FooterCaptionCollection FooterCaptions { get { return footerCaptions ?? (footerCaptions = new FooterCaptionCollection(Fields)); } }

		protected override RunBot CreateRunBot()
		{
			return new RunBot(this);
		}

		protected override RendererBase CreateRenderer()
		{
			return new GridRenderer();
		}

		private IXPathDataNavigableChild[] Children
		{
			get { return new IXPathDataNavigableChild[] { Fields, HeaderCaptions, FooterCaptions }; }
		}

		IXPathDataNavigableChild IXPathDataNavigableParent.GetFirstChild()
		{
			return Children[0];
		}

		IXPathDataNavigableChild IXPathDataNavigableParent.GetNextSibling(IXPathDataNavigableChild item)
		{
			int index = Array.IndexOf(Children, item);
			return index >= 0 && index + 1 < Children.Length ? Children[index + 1] : null;
		}

		IXPathDataNavigableChild IXPathDataNavigableParent.GetPrevSibling(IXPathDataNavigableChild item)
		{
			int index = Array.IndexOf(Children, item);
			return index > 0 ? Children[index - 1] : null;
		}
	}

	// Writes the grid's table with a header cell per shown column.
	internal class GridRenderer : RendererBase
	{
		public override void Render(ControlMain control, HtmlTextWriter writer)
		{
			BaseGrid grid = (BaseGrid)control;
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			VisibleItemsEnumerator columns = ((IVisibleItemsEnumerable)grid.Fields).GetEnumerator();
			while (columns.MoveNext())
			{
				ControlDataField field = (ControlDataField)columns.Current;
				if (!field.Width.IsEmpty)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width, field.Width.ToString());
				writer.RenderBeginTag(HtmlTextWriterTag.Th);
				writer.WriteEncodedText(field.HeaderCaption.Text.Length > 0 ? field.HeaderCaption.Text : field.Key);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
	}

	public partial class WebDataGrid : BaseGrid
	{
		private GridBehaviorCollection behaviors;

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public GridClientEvents ClientEvents { get { return (GridClientEvents)GetClientEventsObject(); } }

		protected override ClientEventsBase CreateClientEvents()
		{
			return new GridClientEvents(this, IsTrackingViewState);
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public GridBehaviorCollection Behaviors { get { return behaviors ?? (behaviors = new GridBehaviorCollection { ControlMain = this, Owner = this }); } }

		public bool EnableAjax { get; set; }
	}

	// The summary row behavior of a grid.
	public class SummaryRow : GridBehavior
	{
		private readonly ColumnSummaryInfoCollection columnSummaries = new ColumnSummaryInfoCollection();

		public override string Name { get { return "SummaryRow"; } }

		// The summaries shown for each column.
		public ColumnSummaryInfoCollection ColumnSummaries { get { return columnSummaries; } }
	}

	public class ColumnSummaryInfoCollection : List<ColumnSummaryInfo>
	{
		// The largest number of summaries a column shows (the number of summary rows).
		public int GetMaxSummaryCount()
		{
			int max = 0;
			foreach (ColumnSummaryInfo info in this)
				max = Math.Max(max, info.Summaries.Count);
			return max;
		}
	}
}
