namespace Allabex.Revizor.Web.UI.Cache
{
    /// <summary>
    /// Класс для заполнения кеша элементов на страницах
    /// </summary>
    public interface ICachable
    {
        /// <summary>
        /// Заполнение кеша
        /// </summary>
        void Fill();
    }
}
