using System.Web;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// Событие вызывается после обработки страницы
    /// </summary>
    public delegate void AfterGenerateDelegate(FormParameters fpars, Parameters pars);

    /// <summary>
    /// Обработчик события перед загрузкой документа
    /// </summary>
    public delegate void DocumentBeforeLoad(object sender, FilesEventArgs args);

    /// <summary>
    /// Перечисление
    /// Кнопка(Button), Поле(Box) или Текст(Label)
    /// </summary>
    public enum Element
    {
        /// <summary>
        /// Кнопка
        /// </summary>
        Button,
        /// <summary>
        /// Поле
        /// </summary>
        Box,
        /// <summary>
        /// Текст
        /// </summary>
        Label
    }
}
