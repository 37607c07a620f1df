/*
 * Loads one plan from s_plan by its key and lists the revisions attached to it, with their
 * organizations. The constructor throws when the plan is missing, so every instance is bound to an
 * existing plan, and GetData filters by the Link it loaded. Two static icons are shared by all
 * instances. The colour one is read once from an embedded resource, and the grey one is drawn once
 * from the colour one.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using Allabex.Core.Data;
using Allabex.Core.Exceptions;

namespace Allabex.Revizor.DomainControllers.Plan
{
    /// <summary>
    /// Контроллер плана ревизий: план (справочник S_PLAN, год - его код) и ревизии, включенные в него.
    /// </summary>
    public class PlanListController
    {
        /// <summary>
        /// Cached after the first read and shared across instances. PlanImageGrayScale is built
        /// from it.
        /// </summary>
        private static Image m_planImage;
        private static Image m_planImageGrayScale;

        /// <summary>
        /// Загружает план по коду
        /// </summary>
        public PlanListController(int link)
        {
            var table = DataAccess.Fill("SELECT name, code FROM s_plan WHERE link = @link", DataAccess.Param("link", link));
            // An empty result means the key does not exist, so construction stops before any
            // property is set.
            if (table.Rows.Count == 0)
            {
                throw new IncorrectSqlResultException(string.Format("План {0} не найден", link));
            }
            Link = link;
            Name = (string)table.Rows[0]["name"];
            // The plan's code column holds its year. Convert.ToInt32 accepts both a numeric and a
            // textual column value.
            Year = Convert.ToInt32(table.Rows[0]["code"]);
        }

        /// <summary>
        /// Код плана
        /// </summary>
        public int Link { get; private set; }

        /// <summary>
        /// Наименование плана
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Год плана
        /// </summary>
        public int Year { get; private set; }

        /// <summary>
        /// Ревизии плана (LINK, NAME, PERIODICITY, LAST_REVIZ, AUTO) по наименованию организации
        /// </summary>
        public DataTable GetData()
        {
            // There is one row per revision and organization pair through t_reviz_sorg, so a
            // revision linked to two organizations appears twice. "r.auto IS TRUE" turns NULL into
            // false, so AUTO is never null.
            return DataAccess.Fill(
                "SELECT r.link AS \"LINK\", o.name AS \"NAME\", o.periodicity AS \"PERIODICITY\", o.last_reviz AS \"LAST_REVIZ\", r.auto IS TRUE AS \"AUTO\"" +
                " FROM reviz r JOIN t_reviz_sorg t ON t.reviz = r.link JOIN s_org o ON o.link = t.s_orgc WHERE r.s_plan = @plan ORDER BY o.name",
                DataAccess.Param("plan", Link));
        }

        /// <summary>
        /// Значок ревизии, включенной в план
        /// </summary>
        public static Image PlanImage
        {
            get
            {
                if (m_planImage == null)
                {
                    // Read only on first access. Every later call returns the same Image object.
                    m_planImage = Image.FromStream(typeof(PlanListController).Assembly.GetManifestResourceStream("Allabex.Revizor.PlanImage.png"));
                }
                return m_planImage;
            }
        }

        /// <summary>
        /// Значок плана в оттенках серого
        /// </summary>
        public static Image PlanImageGrayScale
        {
            get
            {
                if (m_planImageGrayScale == null)
                {
                    // The target bitmap has the colour icon's size, so the drawing below maps
                    // pixels one to one.
                    var image = new Bitmap(PlanImage.Width, PlanImage.Height);
                    using (var graphics = Graphics.FromImage(image))
                    using (var attributes = new ImageAttributes())
                    {
                        // Each of R, G and B becomes 0.30·R + 0.59·G + 0.11·B, and alpha passes
                        // through unchanged. For example, a pure red pixel (255, 0, 0) becomes
                        // about 77 in all three channels.
                        attributes.SetColorMatrix(new ColorMatrix(new[]
                                                                      {
                                                                          new[] { 0.30f, 0.30f, 0.30f, 0, 0 },
                                                                          new[] { 0.59f, 0.59f, 0.59f, 0, 0 },
                                                                          new[] { 0.11f, 0.11f, 0.11f, 0, 0 },
                                                                          new float[] { 0, 0, 0, 1, 0 },
                                                                          new float[] { 0, 0, 0, 0, 1 }
                                                                      }));
                        graphics.DrawImage(PlanImage, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                    }
                    // Cached only after the Graphics and ImageAttributes objects are disposed, so
                    // later calls skip the redraw.
                    m_planImageGrayScale = image;
                }
                return m_planImageGrayScale;
            }
        }
    }
}
