using System;
using System.Data;
using System.IO;
using System.Reflection;
using Allabex.Core.ResourcesHelper;

namespace Allabex.Revizor.Schems
{
	/// <summary>
	/// Класс для работы с ресурсами, описывающими структуры БД
	/// </summary>
	public static class SchemsHelper
	{
		/// <summary>
		/// Возвращает схему данных контроллера
		/// </summary>
		/// <param name="code">Код контроллера</param>
		/// <returns>Схема данных</returns>
		public static DataSet GetControllerSchema(string code)
		{
			DataSet ds = null;

			Assembly asm = Assembly.GetExecutingAssembly();

			if (string.IsNullOrEmpty(code))
			{
				throw new Exception("Не инициализирован код контроллера");
			}

			// Resources are matched by controller code with the xml extension; an empty result
			// means no embedded resource carries that code, which is reported as an error rather
			// than returned as null.
			string resourceName = ResourceHelper.AssemblyFindResource(asm, code, "xml");

			if (string.IsNullOrEmpty(resourceName))
			{
				throw new Exception(string.Format("Ресурс с кодом {0} не найден", code));
			}

			// Null is returned when the name has no manifest resource stream; only the schema is
			// read, so the returned data set holds tables and columns but no rows.
			Stream stream = asm.GetManifestResourceStream(resourceName);

			if (stream != null)
			{
				ds = new DataSet();

				ds.ReadXmlSchema(stream);
			}

			return ds;
		}


		/// <summary>
		/// Сохраняет схему данных контроллера
		/// </summary>
		/// <param name="code">Код контроллера</param>
		/// <param name="ds">Схема данных</param>
		/// <returns>Успешность операции</returns>
		public static bool PutControllerSchema(string code, DataSet ds)
		{
			return false;
		}

		/// <summary>
		/// Путь для сохранения ресурса для дев машины
		/// </summary>
		private static string PathToPut
		{
			get
			{
				string pathToPut = null;
				string machineName = string.Empty;
				
				machineName = Environment.MachineName.ToLower();

				if (string.IsNullOrEmpty(machineName))
				{
					return string.Empty;
				}

				// Only the listed machine gets a folder; any other name yields null, while an
				// empty name yields an empty string.
				switch (machineName)
				{
					case "dev_user01":
						pathToPut = @"D:\Work\SVN\Revizor-KS\Allabex.Revizor.Schems\Schems";
						break;
					default:
						break;
				}

				return pathToPut;
			}
		}
	}
}
