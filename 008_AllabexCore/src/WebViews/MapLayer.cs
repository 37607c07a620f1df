/*
 * Draws a chart layer of map regions. FillSceneGraph first walks the MapLayerData polygons to add
 * filled polygons, then may walk them again to add name labels. Every coordinate goes through
 * Transform.viewingTransform from the data's Bounds into OuterBound, so OuterBound must hold the
 * target rectangle before the scene is filled. AddPolygons takes each fill from the color table by
 * Okato and falls back to the per-type colors given to the constructor. Label positions for CIS
 * regions come from CalcPlygonCenter and are cached in a static dictionary that all MapLayer
 * instances share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.ColorModel;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Core.Util;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Shared.Styles;
using Allabex.Core.DomainObjects;

namespace Allabex.Core.WebViews
{
    public class MapLayer : ILayer
    {
        /// <summary>
        /// Keyed by a polygon's Okato. When it is null, no fill color is chosen and polygons keep a
        /// default Color.
        /// </summary>
        private Dictionary<string, Color> m_colorTable { get; set; }
        private MapLayerData m_mapLayerData;
        private bool m_showTitles;
        private Font m_titleFont;
        private Color m_regionColor;
        private Color m_capitalColor;
        private Color m_cityColor;
        private Color m_townColor;
        private bool m_showRegionTitles;

        /// <summary>
        /// Cached label centers keyed by polygon Id. Because the dictionary is static, entries
        /// outlive any one layer, and FillSceneGraph locks it for access. Once an Id is stored it
        /// is never recomputed, even if the shape for that Id changes.
        /// </summary>
        private static Dictionary<int, Point> m_polygonCenter = new Dictionary<int, Point>();

        public MapLayer(MapLayerData mapLayerData, Dictionary<string, Color> colorTable, 
            bool showTitles, Font titleFont,
            Color regionColor, Color capitalColor, Color cityColor, Color townColor)
        {
            m_mapLayerData = mapLayerData;
            m_colorTable = colorTable;
            m_showTitles = showTitles;
            m_titleFont = titleFont;
            m_regionColor = regionColor;
            m_capitalColor = capitalColor;
            m_cityColor = cityColor;
            m_townColor = townColor;
            // This overload never draws the centered region titles.
            m_showRegionTitles = false;
        }

        public MapLayer(MapLayerData mapLayerData, Dictionary<string, Color> colorTable, bool showTitles, bool showRegionTitles, Font titleFont,
           Color regionColor, Color capitalColor, Color cityColor, Color townColor)
        {
            m_mapLayerData = mapLayerData;
            m_colorTable = colorTable;
            m_showTitles = showTitles;
            m_titleFont = titleFont;
            m_regionColor = regionColor;
            m_capitalColor = capitalColor;
            m_cityColor = cityColor;
            m_townColor = townColor;
            m_showRegionTitles = showRegionTitles;
        }

        #region ILayer Members
        public void FillSceneGraph(SceneGraph scene)
        {
            // The counter grows for every polygon, including empty ones, so a polygon's Row is its
            // zero-based position in the whole enumeration. The third polygon gets rowindex 3 and
            // Row 2 even if the first polygon was skipped.
            int rowindex = 0;
            foreach (MapLayerData.PolygonShape polygon in m_mapLayerData)
            {
                rowindex++;
                // A polygon without points adds nothing to the scene but still uses up a row
                // number.
                if (polygon.Points.Count > 0)
                    AddPolygons(rowindex, new MapLayerData.PolygonShape[1] {polygon}, scene);
            }
            if (m_showTitles)
            {
                LabelStyle labelStyle = new LabelStyle();
                labelStyle.WrapText = true;
                labelStyle.Font = m_titleFont;

                foreach (MapLayerData.PolygonShape polygon in m_mapLayerData)
                {
                    // Plain titles go on every non-CIS polygon at its stored TitleX/TitleY. CIS
                    // polygons are labelled only by the region-title pass below.
                    if (polygon.Type != RegionTypes.CIS)
                    {
                        Point[] locationPoints =
                            Transform.viewingTransform(m_mapLayerData.Bounds, OuterBound,
                                                       new Point[1] {new Point(polygon.TitleX, polygon.TitleY)}, true);
                        scene.Add(new Text(new Point(locationPoints[0].X, locationPoints[0].Y),
                                           polygon.Name, labelStyle));
                    }
                }
            }
            if (m_showRegionTitles)
            {
                LabelStyle labelStyle = new LabelStyle();
                labelStyle.WrapText = true;
                labelStyle.Font = m_titleFont;

                foreach (MapLayerData.PolygonShape polygon in m_mapLayerData)
                {
                    if (polygon.Type == RegionTypes.CIS)
                    {
                        Point poiont;
                        // The lock keeps the check and the add on the shared static cache together
                        // when several renders run at once.
                        lock (m_polygonCenter)
                        {
                            if (!m_polygonCenter.ContainsKey(polygon.Id))
                                m_polygonCenter.Add(polygon.Id, CalcPlygonCenter(polygon.Points.ToArray(), true));

                            poiont = m_polygonCenter[polygon.Id];
                        }
                        // CalcPlygonCenter returns (0,0) for an empty point list, so such regions
                        // get no label. A region whose real center is at the origin is skipped as
                        // well.
                        if (poiont.X != 0 || poiont.Y != 0)
                        {
                            Size textSize = Size.Round(Platform.GetLabelSizePixels(polygon.Name, labelStyle));
                            Point poiontView =
                                Transform.viewingTransform(m_mapLayerData.Bounds, OuterBound,
                                                           new Point[1] { new Point(poiont.X, poiont.Y) }, true)[0];
                            // Centers the label horizontally on the region center. The label keeps
                            // the center's y.
                            int xView = poiontView.X - textSize.Width / 2;

                            Point bound = Transform.viewingTransform(m_mapLayerData.Bounds, OuterBound,
                                                           new Point[1] { new Point(polygon.Bounds.Left, polygon.Bounds.Bottom) }, true)[0];
                            // If the centered text would start left of the polygon's left edge
                            // (Bounds.Left mapped to view space), it is moved 10 pixels to the
                            // right of that edge. For example, a center x of 100 and a text width
                            // of 80 give xView 60, and a left edge at 70 moves it to 80.
                            if (bound.X > xView)
                                xView = bound.X + 10;

                            scene.Add(new Text(new Point(xView, poiontView.Y),
                                               polygon.Name, labelStyle));
                        }
                    }
                }
            }
        }
        private void AddPolygons(int index, MapLayerData.PolygonShape[] polygonShapes, SceneGraph scene)
        {
            for (int j = 0; j < polygonShapes.Length; j++)
            {
                // Stays the empty default Color when the color table is null or the type matches
                // none of the four cases.
                Color textColor = new Color();
                Polygon polygon =
                    new Polygon(Transform.viewingTransform(m_mapLayerData.Bounds, OuterBound,
                    polygonShapes[j].Points.ToArray(), true));
                polygon.Caps = PCaps.HitTest | PCaps.Tooltip | PCaps.Skin;

                if (m_colorTable != null)
                {
                    // An explicit Okato entry overrides the per-type color.
                    if (m_colorTable.ContainsKey(polygonShapes[j].Okato))
                    {
                        textColor = m_colorTable[polygonShapes[j].Okato];
                    }
                    else
                    {
                        switch (polygonShapes[j].Type)
                        {
                            case RegionTypes.CIS:
                                textColor = m_regionColor;
                                break;
                            case RegionTypes.Capital:
                                textColor = m_capitalColor;
                                break;
                            case RegionTypes.City:
                                textColor = m_cityColor;
                                break;
                            case RegionTypes.Town:
                                textColor = m_townColor;
                                break;
                        }
                    }
                }

                // Only the four known types get a fill. CIS polygons are also highlighted in the
                // same color, and Town polygons lose the HitTest capability but keep Tooltip and
                // Skin.
                switch (polygonShapes[j].Type)
                {
                    case RegionTypes.CIS:
                        polygon.PE.Fill = textColor;
                        polygon.Highlight(scene, Color.Transparent, textColor);
                        break;
                    case RegionTypes.Capital:
                        polygon.PE.Fill = textColor;
                        break;
                    case RegionTypes.City:
                        polygon.PE.Fill = textColor;
                        break;
                    case RegionTypes.Town:
                        polygon.PE.Fill = textColor;
                        polygon.Caps = PCaps.Tooltip | PCaps.Skin;
                        break;
                }


                // Row is the zero-based enumeration position and Value is the shape Id as text.
                polygon.Row = index - 1;
                polygon.Column = 0;
                polygon.Value = polygonShapes[j].Id.ToString();
                polygon.Layer = this;
                scene.Add(polygon);
            }
        }
        /// <summary>
        /// Returns (0,0) when no center can be computed. With calcWithPointsMass true, it averages
        /// the vertices using integer division: (0,0),(10,0),(10,10),(0,10) sum to (20,20) and give
        /// (5,5). Otherwise, each edge's midpoint is weighted by the edge's length. The same square
        /// has four edges of length 10, a weighted midpoint x sum of 200 and a total length of 40,
        /// which again gives 5.
        /// </summary>
        private Point CalcPlygonCenter(Point[] points, bool calcWithPointsMass)
        {
            Point poiont = new Point(0, 0);
            if (calcWithPointsMass)
            {
                if (points.Length == 0)
                    return poiont;

                int xSum = 0;
                int ySum = 0;
                foreach (Point poiont1 in points)
                {
                    xSum = xSum + poiont1.X;
                    ySum = ySum + poiont1.Y;
                }

                int xCertrold = xSum / points.Length;
                int yCentrold = ySum / points.Length;

                poiont = new Point(xCertrold, yCentrold);

            }
            else
            {

                double x = 0;
                double y = 0;
                double r = 0;

                for (int i = 0; i < points.Length; i++)
                {
                    // The modulo wraps the last vertex back to the first, which closes the
                    // outline.
                    double s = CalcLineLenght(points[i], points[(i + 1) % points.Length]);
                    x += s * (points[i].X + points[(i + 1) % points.Length].X) / 2;
                    y += s * (points[i].Y + points[(i + 1) % points.Length].Y) / 2;
                    r += s;
                }

                // A total length of zero (no points, or all points equal) would cause a division
                // by zero, so the origin is returned instead.
                if (r == 0)
                    return poiont;

                x /= r;
                y /= r;

                // Convert.ToInt32 rounds to the nearest integer and sends halves to the even
                // value.
                poiont = new Point(Convert.ToInt32(x), Convert.ToInt32(y));
            }
            return poiont;
        }

        private double CalcLineLenght(Point p1, Point p2)
        {
            return Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
        }
        /// <summary>
        /// Always a copy of OuterBound, refreshed by the OuterBound setter.
        /// </summary>
        private Rectangle innerBounds;
        public Rectangle GetInnerBounds()
        {
            return innerBounds;
        }
        public string GetDataInvalidMessage()
        {
            return "Ошибка карты";
        }
        private Hashtable _Grid = new Hashtable();
        public Hashtable Grid
        {
            get
            {
                return _Grid;
            }
            set
            {
                _Grid = value;
            }
        }
        private string _LayerID;
        public string LayerID
        {
            get
            {
                return _LayerID;
            }
            set
            {
                _LayerID = value;
            }
        }
        private ChartCore _ChartCore;
        public ChartCore ChartCore
        {
            get
            {
                return _ChartCore;
            }
            set
            {
                _ChartCore = value;
            }
        }
        private IChartData _ChartData;
        public IChartData ChartData
        {
            get
            {
                return _ChartData;
            }
            set
            {
                _ChartData = value;
            }
        }
        private IColorModel _ChartColorModel;
        public IColorModel ChartColorModel
        {
            get
            {
                return _ChartColorModel;
            }
            set
            {
                _ChartColorModel = value;
            }
        }
        private bool _Visible;
        public bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                _Visible = value;
            }
        }
        private IChartComponent _ChartComponent;
        public IChartComponent ChartComponent
        {
            get
            {
                return _ChartComponent;
            }
            set
            {
                _ChartComponent = value;
            }
        }
        /// <summary>
        /// Starts empty, so until it is set every transformed point maps into a zero-size area.
        /// </summary>
        private Rectangle _OuterBound = new Rectangle(0, 0, 0, 0);
        public Rectangle OuterBound
        {
            get
            {
                return _OuterBound;
            }
            set
            {
                _OuterBound = value;
                // Keeps innerBounds in step with each new outer bound.
                CalculateInnerBounds();
            }
        }
        protected void CalculateInnerBounds()
        {
            innerBounds = new Rectangle(_OuterBound.X, _OuterBound.Y,
                _OuterBound.Width, _OuterBound.Height);
        }
        #endregion
    }
}
