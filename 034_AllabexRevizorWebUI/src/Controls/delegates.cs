namespace Allabex.Revizor.Web.UI.Controls {
    using System.Collections.Generic;
    using Infragistics.WebUI.UltraWebGrid;

    /// <summary>
    /// Событие, возникающее при команде, переданной с другого управляемого элемента
    /// </summary>
    /// <param name="linkSelf">ссылка на объект сеансового состояния</param>
    public delegate void TaskCommandEventHandler(int linkSelf);

    /// <summary>
    /// Событие, возникающее для заполнения перечня требуемых документов из элмента задачи
    /// </summary>
    /// <returns></returns>
    public delegate List<int> TaskLegalDocsEventHandler();

    /// <summary>
    /// Событие, возникающее для заполнения доп. свойств из элемента задачи
    /// </summary>
    /// <param name="column">Ячейка в гриде доп. свойств</param>
    public delegate void TaskAdditionalEventHandler(UltraGridCell column);

    /// <summary>
    /// Делегат, вызывающийся перед отработкой логики загрузки/создания файла в таблице файлов и Filevers.
    /// </summary>
    /// <param name="sender">Кто посылает событие.</param>
    /// <param name="args">Аргументы загрузки, определенные для этого делегата.</param>
    public delegate void FilesBeforeLoad(object sender, FilesEventArgs args);
}
