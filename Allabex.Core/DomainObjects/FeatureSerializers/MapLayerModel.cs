/*
 * Reads a map's title and shapes from maps and map_shapes and turns each shape's point text into a
 * list of points. A map with no title row throws MapException. Shapes come in ord then id order.
 * has_child tells whether another map exists whose id equals the shape's okato code.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using Allabex.Core.Data;
using Allabex.Core.Exceptions;

namespace Allabex.Core.DomainObjects.FeatureSerializers
{
    /// <summary>
    /// Карты (таблицы maps и map_shapes): фигура хранится списком точек "x y,x y,...".
    /// </summary>
    public class MapLayerModel
    {
        /// <summary>
        /// Карта по ее коду (ОКАТО).
        /// </summary>
        public MapLayerData GetMap(string mapId)
        {
            var title = DataAccess.ExecuteScalar("SELECT title FROM maps WHERE map_id = @map", DataAccess.Param("map", mapId ?? string.Empty)) as string;
            if (title == null)
            {
                throw new MapException(string.Format("Карта {0} не найдена", mapId));
            }
            var map = new MapLayerData(title);
            var shapes = DataAccess.Fill(
                "SELECT s.id, s.name, s.okato, s.type, s.points, s.title_x, s.title_y, " +
                "EXISTS (SELECT 1 FROM maps c WHERE c.map_id = s.okato) AS has_child " +
                "FROM map_shapes s WHERE s.map_id = @map ORDER BY s.ord, s.id", DataAccess.Param("map", mapId));
            foreach (DataRow row in shapes.Rows)
            {
                var shape = new MapLayerData.PolygonShape
                                {
                                    Id = Convert.ToInt32(row["id"]),
                                    Name = row["name"] as string,
                                    Okato = row["okato"] as string ?? string.Empty,
                                    Type = (RegionTypes)Convert.ToInt32(row["type"]),
                                    TitleX = Convert.ToInt32(row["title_x"]),
                                    TitleY = Convert.ToInt32(row["title_y"]),
                                    HasChild = (bool)row["has_child"]
                                };
                // Pairs are separated by commas and x from y by one space. Empty entries, such as
                // after a trailing comma, are skipped, and each pair is trimmed. Example: "10 20,
                // 30 40," gives (10,20) and (30,40). Parsing is culture-invariant, and a pair
                // without a single separating space or with non-integer parts throws.
                foreach (var point in ((string)row["points"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var xy = point.Trim().Split(' ');
                    shape.Points.Add(new Point(int.Parse(xy[0], CultureInfo.InvariantCulture), int.Parse(xy[1], CultureInfo.InvariantCulture)));
                }
                map.Add(shape);
            }
            return map;
        }
    }
}
