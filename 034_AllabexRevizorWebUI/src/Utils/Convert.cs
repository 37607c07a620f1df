using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web.Hosting;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.Web.UI.Utils
{
	/// <summary>
	/// Утилиты конвертирования
	/// </summary>
	public static class Convert
	{
		/// <summary>
		/// Отображение конвертирования пути
		/// </summary>
		/// <param name="PathImage">Строковое представиление пути</param>
		/// <param name="Direct">положение изображения </param>
		/// <returns>Преобразованный каталог</returns>
		public static string ConvertPathFromWeb(string PathImage, string Direct)
		{
			if (!string.IsNullOrEmpty(PathImage))
			{
				// PathImage is a file name without extension; an empty Direct falls back to
				// Images/res. Example: "logo" with an app path of "/app" gives
				// "/app/Images/res/logo.png".
				return string.Format("{0}/{1}/{2}.png", HostingEnvironment.ApplicationVirtualPath.TrimEnd('/'), string.IsNullOrEmpty(Direct) ? "Images/res" : Direct, PathImage);
				

			}
			else
			{
				// Empty or null input gives an empty string rather than a path.
				return "";
			}
		}
		/// <summary>
		/// Перевод строкового представления в формат даты
		/// </summary>
		/// <param name="date">Строковое представиление данных</param>
		/// <param name="Format">Формат выводимого значения</param>
		/// <returns>Строковое представление данных</returns>
		public static string ConvertDateToString(string date, string Format)
		{
			if (string.IsNullOrEmpty(date))
			{
				throw new ArgumentException("Незаполнен параметр date");
			}
			if (string.IsNullOrEmpty(Format))
			{
				throw new ArgumentException("Незаполнен параметр Format");
			}

			// Expects dd.MM.yyyy by fixed positions; "05.03.2024" gives 5 March 2024, and shorter
			// strings throw.
			DateTime d = new DateTime(int.Parse(date.Substring(6, 4)), int.Parse(date.Substring(3, 2)), int.Parse(date.Substring(0, 2)));

			return d.ToString(Format);
		}

		/// <summary>
		/// Перевод из строки в формат даты
		/// </summary>
		/// <param name="date">Строковое представиление данных</param>
		/// <returns>Дата</returns>
		public static DateTime ConvertStringToDate(this string date)
		{
			if (string.IsNullOrEmpty(date))
			{
				throw new ArgumentException("Незаполнен параметр date");
			}

			// Parsed with Russian culture, so the day comes before the month.
			DateTime d = DateTime.Parse(date, new CultureInfo("ru-RU"));
			return d;
		}
		/// <summary>
		/// Конвертация из UTF 
		/// </summary>
		/// <param name="value">Значение в UTF</param>
		/// <returns>Преобразованное в ASCII значение строки</returns>
		public static string ConvertFromUTF(string value)
		{
			Encoding enc1251 = Encoding.GetEncoding(1251);
			// Characters that code page 1251 cannot hold are replaced during the conversion, and
			// the resulting 1251 bytes are then decoded as UTF-8.
			string str = Encoding.UTF8.GetString(Encoding.Convert(Encoding.UTF8, enc1251, Encoding.UTF8.GetBytes(value)));
			return str;
		}

		/// <summary>
		/// Соотвествующее представление строки в действие
		/// </summary>
		/// <param name="value">Строковое представление</param>
		/// <returns>Представление в типе данных</returns>
		public static SelectListAction ToSelectListAction(string value)
		{
			SelectListAction action=SelectListAction.NoSelect;
			// Case-insensitive; an unknown value gives NoSelect, and null throws.
			switch (value.ToLower())
			{
					case "noselect":
						action = SelectListAction.NoSelect;
						break;
					case "oneselect":
						action = SelectListAction.OneSelect;						
						break;
					case "multiselect":
						action = SelectListAction.MultiSelect;
						break;
						
					default:
						action = SelectListAction.NoSelect;
						break;
			}
			return action;
		}

		#region Convert objects

		/// <summary>
		/// Перевод строкового представиления в десятичный формат
		/// </summary>
		/// <param name="value">Строковое представиление данных</param>
		/// <returns>ДесятичныйФормат</returns>
		public static decimal StringToDecimal(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentException("Незаполнен параметр value");
			}

			NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
			numberFormatInfo.CurrencyDecimalDigits = SettingsManager.Decimals;
			numberFormatInfo.CurrencyDecimalSeparator = SumManager.CurrencyDecimalSeparator;
			// All spaces are removed before parsing, so a space as group separator never reaches
			// the parser.
			numberFormatInfo.CurrencyGroupSeparator = " ";
			numberFormatInfo.CurrencySymbol = SumManager.CurrencySymbol;
			decimal d = decimal.Parse(value.Replace(" ", ""), NumberStyles.Currency, numberFormatInfo);

			return d;
		}
		/// <summary>
		/// Перевод из строкового представленя в список по символу ,
		/// </summary>
		/// <param name="linksStr">Строковое представление</param>
		/// <returns>Список целых значений</returns>
		public static List<int> StringToList(string linksStr)
		{
			// Accepts forms such as "L:1;2,3", which gives [1, 2, 3]; entries that are not
			// numbers, and zeros, are dropped.
			string links = linksStr.ToUpper().Replace("L:", "").Replace(";", ",");
			List<int> parseLinks = new List<int>();
			foreach (string link in links.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int current;
				if (Int32.TryParse(link, out current) && current != 0)
				{
					parseLinks.Add(current);
				}
			}
			return parseLinks;
		}
		#endregion


	}
}
