using System;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebSchedule;
using Allabex.Core.WebControls;

namespace Allabex.Revizor.Web.UI.Styles
{
	/// <summary>
	/// Класс "стиль страници"
	/// </summary>
	public static class StyleProject
	{
		/// <summary>
		/// Стиль для Label
		/// </summary>
		private static readonly Style m_style;

		/// <summary>
		/// Статический конструктор
		/// </summary>
		static StyleProject()
		{
			// One shared Style instance is returned to every caller, so a change made through
			// GetStyle affects them all.
			m_style = new Style();
		}

		/// <summary>
		/// Стиль для Label
		/// </summary>
		public static Style GetStyle
		{
			get
			{
				return m_style;
			}
		}

		/// <summary>
		/// Установка стиля для WebDateChooser
		/// </summary>
		public static void ApplyStyle(KSWebDateChooser wdc)
		{
			ApplyStyle(wdc, new FontUnit(8), new FontUnit(8));
		}

		/// <summary>
		/// Установка стиля для WebDateChooser
		/// </summary>
		/// <param name="wdc">Элемент выбора даты</param>
		/// <param name="fontUnit">Размер шрифта поля ввода</param>
		/// <param name="fontUnitLayout">Размер шрифта календаря</param>
        public static void ApplyStyle(this KSWebDateChooser wdc, FontUnit fontUnit, FontUnit fontUnitLayout)
		{
			// The fixed 100x20 pixel size here replaces any width the caller set before.
			wdc.Width = Unit.Pixel(100);
			wdc.Height = Unit.Pixel(20);
			string[] fonts = new string[] { "Arial, Microsoft Sans Serif" };
			Style sty = new Style();

			sty.Font.Names = fonts;
			sty.Font.Size = fontUnit;
			wdc.ApplyStyle(sty);

			wdc.CalendarLayout.TitleStyle.Font.Names = fonts;
			wdc.CalendarLayout.TitleStyle.Font.Size = fontUnitLayout;

			wdc.CalendarLayout.DayStyle.Font.Names = fonts;
			wdc.CalendarLayout.DayStyle.Font.Size = fontUnitLayout;

			wdc.CalendarLayout.CalendarStyle.Font.Names = fonts;
			wdc.CalendarLayout.CalendarStyle.Font.Size = fontUnitLayout;

			// Dates before 1900 or after 2100 fall outside the chooser's range.
			wdc.MinDate = new DateTime(1900, 1, 1);
			wdc.MaxDate = new DateTime(2100, 12, 31);
			wdc.RedInput = true;
		}

		/// <summary>
		/// Установка отступов для ячейки таблицы
		/// </summary>
		/// <param name="cell">Ячейка таблицы</param>
		public static void AddStyle(TableCell cell)
		{
            // Left 4px, right 6px, top and bottom 1px; the 3px right margin still separates cells
            // if the padding is changed.
            cell.Style.Add(System.Web.UI.HtmlTextWriterStyle.PaddingLeft, "4px");
            cell.Style.Add(System.Web.UI.HtmlTextWriterStyle.PaddingRight, "6px"); //отступ справа
            cell.Style.Add(System.Web.UI.HtmlTextWriterStyle.PaddingBottom, "1px");
            cell.Style.Add(System.Web.UI.HtmlTextWriterStyle.PaddingTop, "1px");
            cell.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginRight, "3px"); //отступ справа (если поменять паддинг)
        }
    }
}
