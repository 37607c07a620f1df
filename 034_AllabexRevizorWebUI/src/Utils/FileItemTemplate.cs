using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Allabex.Core.WebResources;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Styles;
using Infragistics.WebUI.UltraWebGrid;
using System.Data;
using RegisteredFileType = Allabex.Revizor.Misc.RegisteredFileType;

namespace Allabex.Revizor.Web.UI.Utils
{
  /// <summary>
  /// Класс отображения файла в грид-контроле, ключевой момент - показ иконки, основываясь на расширении файла
  /// </summary>
  public class FileItemTemplate : ITemplate
  {
    /// <summary>
    /// Наименование привязанного поля
    /// </summary>
    private string m_dataColumn;

    /// <summary>
    /// Привязанные данные
    /// </summary>
    private DataSet m_data;

    /// <summary>
    /// Наименование таблицы данных
    /// </summary>
    private string m_tableName;

    /// <summary>
    /// Наименование колонки данных
    /// </summary>
    private string m_columnName;

    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public FileItemTemplate()
      : this("TEMP_EXT")
    {
    }

    /// <summary>
    /// Конструктор для класса FileItemTemplate
    /// </summary>
    public FileItemTemplate(string dataColumn)
    {
      m_dataColumn = dataColumn;
    }

    // Создание содержимого ячейки шаблонной колонки
    public void InstantiateIn(Control container)
    {
      // преобразование элемента в его исходный тип - CellItem
      CellItem cntr = (CellItem)container;

      // Настройка визуального представления шаблона
      cntr.Cell.Style.HorizontalAlign = HorizontalAlign.Center;

      // Генерация случайного числа с начальным значением, основанным на таймере
      Random rnd = new Random();
      // The cell is looked up by key in the same row; if the row has no cell with that key,
      // FromKey gives null and the empty text box is shown.
      UltraGridCell dataCell = cntr.Cell.Row.Cells.FromKey(m_dataColumn);
      // Null and DBNull both count as "no file"; any other value, even an empty string, gets an
      // icon.
      if (dataCell != null && dataCell.Value != null && dataCell.Value != DBNull.Value)
      {
        // Не пустой файл - контрол изображения по расширению файла
        Image img = new Image() { ID = rnd.Next() + "_img" };
        // The icon is fixed at 16x16 pixels so rows keep one height whatever image comes back.
        img.Height = Unit.Pixel(16); img.Width = Unit.Pixel(16);
        String fileName = dataCell.Value.ToString();
        // The icon is chosen from the file name alone; the file is never opened.
        img.ImageUrl = WebResourceHelper.GetWebResourceUrl(fileName, RegisteredFileType.ExtractAssociatedImage(fileName));
        cntr.Controls.Add(img);
        return;
      }

      // Пустое поле прикрепленного файла - текстбокс
      TextBox txtBox = new TextBox() { ID = rnd.Next() + "_txt", BorderWidth = Unit.Pixel(0), Width = Unit.Percentage(100) };
      // The project style is applied first and ReadOnly is set after it, so the box ends up
      // read-only whatever the style carries.
      txtBox.ApplyStyle(StyleProject.GetStyle);
      txtBox.ReadOnly = true;
      cntr.Controls.Add(txtBox);
    }

    /// <doc>
    /// Обработчик события DataBinding
    /// </doc>
    private void control_DataBinding(object sender, EventArgs e)
    {
      System.Web.UI.Control control = (System.Web.UI.Control)sender;
      CellItem cell = (CellItem)control.NamingContainer;

      // An ImageButton is assumed; another sender type throws InvalidCastException.
      UltraGridCell dataCell = cell.Cell.Row.Cells.FromKey(m_dataColumn);
      if (dataCell != null)
      {
        // Both branches set the same empty client click, so the cell value does not change the
        // result.
        if (dataCell.Value != null && dataCell.Value != DBNull.Value)
        {
          ((System.Web.UI.WebControls.ImageButton)control).OnClientClick = "";
        }
        else
        {
          ((System.Web.UI.WebControls.ImageButton)control).OnClientClick = "";
        }
      }
    }
  }
}
