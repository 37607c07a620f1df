/*
 * Holds one map layer as a titled, enumerable list of polygon shapes and keeps a running bounding
 * rectangle over them. Callers create the layer, fill each shape's Points, then pass the shape to
 * Add. Add folds the shape's current bounds into the layer's Bounds. Enumeration walks the shapes
 * in the order they were added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Слой карты: ее название, границы и фигуры (регионы и населенные пункты).
    /// </summary>
    [Serializable]
    public class MapLayerData : IEnumerable<MapLayerData.PolygonShape>
    {
        private readonly List<PolygonShape> m_shapes = new List<PolygonShape>();

        public MapLayerData(string title)
        {
            Title = title;
        }

        /// <summary>Название карты</summary>
        public string Title { get; private set; }

        /// <summary>Границы всех фигур карты</summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// Добавляет фигуру и расширяет границы карты.
        /// </summary>
        public void Add(PolygonShape shape)
        {
            // The first shape takes over its bounds outright, and later ones are merged with
            // Rectangle.Union: (0,0)-(10,10) then (5,5)-(20,8) gives (0,0)-(20,10). Bounds are
            // read only once, here, so points added to a shape after Add are not reflected. With
            // no shapes, Bounds stays Rectangle.Empty.
            Bounds = m_shapes.Count == 0 ? shape.Bounds : Rectangle.Union(Bounds, shape.Bounds);
            m_shapes.Add(shape);
        }

        public IEnumerator<PolygonShape> GetEnumerator()
        {
            return m_shapes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Фигура карты: многоугольник с названием, кодом ОКАТО и точкой подписи.
        /// </summary>
        [Serializable]
        public class PolygonShape
        {
            private readonly List<Point> m_points = new List<Point>();

            public int Id { get; set; }
            public string Name { get; set; }
            public string Okato { get; set; }
            public RegionTypes Type { get; set; }
            public int TitleX { get; set; }
            public int TitleY { get; set; }

            /// <summary>Есть вложенная карта</summary>
            public bool HasChild { get; set; }

            public List<Point> Points
            {
                get { return m_points; }
            }

            /// <summary>Границы многоугольника</summary>
            public Rectangle Bounds
            {
                get
                {
                    // A shape without points reports Rectangle.Empty instead of the MaxValue and
                    // MinValue extremes the loop would leave behind.
                    if (m_points.Count == 0)
                        return Rectangle.Empty;
                    // Recomputed on every read by scanning all points. For example, (2,3), (7,1)
                    // and (4,9) give left 2, top 1, right 7 and bottom 9, so FromLTRB returns a 5
                    // by 8 rectangle.
                    int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
                    foreach (Point point in m_points)
                    {
                        left = Math.Min(left, point.X);
                        top = Math.Min(top, point.Y);
                        right = Math.Max(right, point.X);
                        bottom = Math.Max(bottom, point.Y);
                    }
                    return Rectangle.FromLTRB(left, top, right, bottom);
                }
            }
        }
    }
}
