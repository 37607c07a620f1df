/*
 * Renders a thematic map on an Infragistics UltraChart. Configure with arguments stores colors,
 * fonts and title flags in fields, and Draw(MapLayerData) later passes all of them to a new
 * MapLayer, so that Configure call has to come first. Draw also builds a region table from the
 * layer's shapes and hands it to CustomTooltip. The chart asks CustomTooltip for each region's
 * tooltip, which is a query string carrying the region's identifier, OKATO code, name and child
 * flag.
 */
using System.Data;
using System.Drawing;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.WebUI.UltraWebChart;
using Allabex.Core.DomainObjects;
using Allabex.Core.Views;
using Allabex.Core.Views.EventHandlers;
using System;
using System.Collections;
using System.Collections.Generic;
using Infragistics.UltraChart.Shared.Styles;
using System.Text;

namespace Allabex.Core.WebViews
{
#pragma warning disable 1591
    /// <summary>
    /// Класс для описания визуального представления тематической карты для графического обозревателя
    /// </summary>
    public class WebMapViewUI : IMapViewUI
    {
        #region === Поля ===
        private UltraChart m_ultraChart;

        /// <summary>
        /// Passed to MapLayer unchanged; MapLayer decides how its keys are used.
        /// </summary>
        private Dictionary<string, Color> m_colorTable { get; set; }
        private bool m_showTitles;
        private bool m_showRegionTitles;

        private Font m_titleFont;
        private Color m_regionColor;
        private Color m_capitalColor;
        private Color m_cityColor;
        private Color m_townColor;

        #endregion
        #region === Свойства ===

        /// <summary>
        /// Web-контрол отображения
        /// </summary>
        public UltraChart UltraWebChart
        {
            get { return m_ultraChart; }
            set { m_ultraChart = value; }
        }

        /// <summary>
        /// Заголовок для карты
        /// </summary>
        public string Title { get; set; }

    
      
        #endregion
        #region === События ===

        public event ViewEH CallHandler;

        #endregion
        #region === Методы ===

        /// <summary>
        /// Настройка управляющего элемента
        /// </summary>
        public void Configure()
        {
        }

        /// <summary>
        /// Настройка управляющего элемента
        /// </summary>
        public void Configure(Dictionary<string, Color> colorTable, bool showTitles, bool showRegionTitles, Font titleFont, Color regionColor, Color capitalColor, Color cityColor, Color townColor)
        {
            m_colorTable = colorTable;
            m_showTitles = showTitles;
            m_showRegionTitles = showRegionTitles;
            m_titleFont = titleFont;
            m_regionColor = regionColor;
            m_capitalColor = capitalColor;
            m_cityColor = cityColor;
            m_townColor = townColor;
        }


        public void Draw()
        {
            throw new NotImplementedException();
        }

        public void Draw(MapLayerData mapLayerData)
        {
            // Every value set by Configure is read here. Without a prior Configure call, the table
            // and the font are still null when MapLayer receives them.
            MapLayer mapLayer = new MapLayer(mapLayerData, m_colorTable, m_showTitles, m_showRegionTitles, m_titleFont, m_regionColor, m_capitalColor, m_cityColor, m_townColor);
            mapLayer.Visible = true;

            m_ultraChart.ChartType = ChartType.Map;

            var ca = new ChartArea();
            // Each Draw call adds one more chart area to the composite chart.
            m_ultraChart.CompositeChart.ChartAreas.Add(ca);

            // The layer title is used both as the single user layer index entry and as the key
            // under which the map layer is added.
            m_ultraChart.UserLayerIndex = new string[] { mapLayerData.Title };
            m_ultraChart.Layer.Add(mapLayerData.Title, mapLayer);

            Title = mapLayerData.Title;

            m_ultraChart.Border.CornerRadius = 20;
            m_ultraChart.Border.Thickness = 0;

            Hashtable labelHash = new Hashtable();
            // The "REGIONS" key ties this renderer to the "<REGIONS>" placeholder in the tooltip
            // format string set below.
            labelHash.Add("REGIONS", new CustomTooltip(InitializeRegionTable(mapLayerData)));
            m_ultraChart.LabelHash = labelHash;

            m_ultraChart.Tooltips.Format = TooltipStyle.Custom;
            m_ultraChart.Tooltips.FormatString = "<REGIONS>";
            m_ultraChart.Legend.Visible = true;

            m_ultraChart.Axis.X.Extent = 10;
            m_ultraChart.Legend.SpanPercentage = 10;
            m_ultraChart.Legend.Location = Infragistics.UltraChart.Shared.Styles.LegendLocation.Right;

        }

        /// <summary>
        /// Builds one row per shape, in the order the layer data enumerates its shapes. Id is a
        /// running counter that serves as the primary key, so CustomTooltip can find a row by its
        /// position. Region holds the shape's own identifier. Example: the third shape enumerated
        /// gets Id "2".
        /// </summary>
        private DataTable InitializeRegionTable(MapLayerData m_mapLayerData)
        {
            DataTable regionTable = new DataTable();

            DataColumn dcId = new DataColumn("Id", typeof(string));
            DataColumn dcRegion = new DataColumn("Region", typeof(string));
            DataColumn dcOkato = new DataColumn("Okato", typeof(string));
            DataColumn dcName = new DataColumn("Name", typeof(string));
            DataColumn dcHasChild = new DataColumn("HasChild", typeof(int));

            regionTable.Columns.Add(dcId);
            regionTable.Columns.Add(dcRegion);
            regionTable.Columns.Add(dcOkato);
            regionTable.Columns.Add(dcName);
            regionTable.Columns.Add(dcHasChild);
            regionTable.PrimaryKey = new DataColumn[] { regionTable.Columns["Id"] };

            int Num = 0;
            foreach (MapLayerData.PolygonShape shape in m_mapLayerData)
            {
                // The int counter is stored in the string Id column as text, and HasChild is
                // stored as 1 or 0.
                regionTable.Rows.Add(Num++, shape.Id, shape.Okato, shape.Name, (shape.HasChild ? 1 : 0));
                
            }

            return regionTable;
        }
        #endregion
    }

    /// <summary>
    /// Класс магии для карты
    /// </summary>
    public class CustomTooltip : IRenderLabel
    {
        /// <summary>
        /// Region table built by WebMapViewUI.InitializeRegionTable; rows are looked up through its
        /// Id primary key.
        /// </summary>
        private readonly DataTable _InformationPerState = null;

        public CustomTooltip(DataTable info)
        {
            _InformationPerState = info;
        }
        /// <summary>
        /// Возвращает параметры для запроса мета-информации об объекте тематического слоя. Параметры - ID OKATO
        /// </summary>
        /// <param name="Context"></param>
        /// <returns>QueryString для передачи информации об объекте</returns>
        public string ToString(Hashtable Context)
        {
            // The row index comes from DATA_ROW when the chart supplies it, otherwise from
            // ITEM_NUMBER.
            int nState =-1;
            if (Context["DATA_ROW"] != null)
            { nState = (int)Context["DATA_ROW"]; }
            else
            {
                nState = (int)Context["ITEM_NUMBER"];
            }
          

            StringBuilder sb = new StringBuilder();
            // When no row has that key, the result is an empty string. Columns 1 to 4 are Region,
            // Okato, Name and HasChild, so the Id parameter carries the shape's identifier and not
            // the row counter. Example: the row ("0", "R7", "K1", "North", 1) gives
            // "Id=R7&OKATO=K1&Name=North&HasChild=1".
            if (_InformationPerState.Rows.Find(nState) != null)
            {
                sb.AppendFormat("Id={0}&OKATO={1}&Name={2}&HasChild={3}", _InformationPerState.Rows.Find(nState)[1], _InformationPerState.Rows.Find(nState)[2], _InformationPerState.Rows.Find(nState)[3], _InformationPerState.Rows.Find(nState)[4]);
            }

            return sb.ToString();
        }
    }
#pragma warning restore 1591
}
