using Infragistics.WebUI.UltraWebGrid;

namespace Allabex.Core.WebViews.Utils
{
    /// <summary>
    /// Класс содержит статические вспомогательные методы
    /// </summary>    
    public static class Util
    {
        #region Operations

        /// <summary>
        /// Преобразование из типа Infragistics.WebUI.UltraWebGrid.SortIndicator к типу int
        /// </summary>
        public static int ExtToInt(this SortIndicator sortIndicator)
        {
            // Ascending maps to 1, Descending to 2, and every other indicator to 0.
            switch (sortIndicator) {
                case SortIndicator.Ascending:
                    return 1;

                case SortIndicator.Descending:
                    return 2;

                default:
                    return 0;
            }
        }

        #endregion
    }
}
