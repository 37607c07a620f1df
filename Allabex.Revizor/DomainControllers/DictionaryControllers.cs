using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список видов документов
    /// </summary>
    public class SDOCVIDListController : DictionaryListController
    {
        public SDOCVIDListController()
            : base("DICTIONARY_SDOCVID")
        {
        }
    }

    /// <summary>
    /// Запись вида документа: свойства вида (T_SDOCVID_SPROP), корреспондент по умолчанию
    /// </summary>
    public class SDOCVIDUpdController : DictionaryUpdController
    {
        private static readonly SDOCVIDUpdController m_instance = new SDOCVIDUpdController();

        public SDOCVIDUpdController()
            : base("DICTIONARY_SDOCVID")
        {
        }

        public static SDOCVIDUpdController Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Запись вида документа без подчиненных записей; null - нет
        /// </summary>
        public DataRow GetRowSimple(int link)
        {
            return GetRow(link);
        }

        /// <summary>
        /// Переносит корреспондента по умолчанию вида документа в запись документа задачи
        /// </summary>
        public static void AssignAutoCorr(DataRow docVidRow, DataRow row)
        {
            foreach (var column in new[] { "AUTOCORR", "DIRECTORC", "S_ORGC", "S_OTDELC", "S_PERSONC" })
            {
                if (row.Table.Columns.Contains(column))
                {
                    row[column] = docVidRow[column];
                }
            }
        }
    }

    /// <summary>
    /// Запись свойства документа: список значений свойства типа "Список" (поле LIST, значения через ";")
    /// </summary>
    public partial class SPROPUpdController : DictionaryUpdController
    {
        public SPROPUpdController()
            : base("DICTIONARY_SPROP")
        {
        }

        /// <summary>
        /// Значения списка: номер - текст
        /// </summary>
        public Dictionary<int, string> List
        {
            get { return Row.IsNull("LIST") ? new Dictionary<int, string>() : DataUtils.ParseList(Row["LIST"].ToString()); }
            set { Row["LIST"] = value == null || value.Count == 0 ? (object)DBNull.Value : string.Join(";", value.OrderBy(p => p.Key).Select(p => p.Value).ToArray()); }
        }
    }

    /// <summary>
    /// Запись вида информации: свойства вида (T_SINFO_SPROP)
    /// </summary>
    public class SINFOUpdController : DictionaryUpdController
    {
        public SINFOUpdController()
            : base("DICTIONARY_SINFO")
        {
        }

        /// <summary>
        /// Свойства вида информации: снимает oldLinks, которых нет в newLinks, добавляет новые
        /// </summary>
        public void DeleteAdd(List<int> oldLinks, List<int> newLinks)
        {
            DeleteAddLinks(MainTable.ChildRelations["T_SINFO_SPROP"], "S_PROP", oldLinks, newLinks);
        }
    }

    /// <summary>
    /// Запись расчетного показателя
    /// </summary>
    public class SCALCUpdController : DictionaryUpdController
    {
        public SCALCUpdController()
            : base("DICTIONARY_SCALC")
        {
        }

        /// <summary>
        /// Вид работ меняется и у подчиненных показателей (записей с LINK_SELF = запись)
        /// </summary>
        public bool ChangeChildWork { get; set; }

        protected override void WriteRow(Npgsql.NpgsqlConnection connection, Npgsql.NpgsqlTransaction transaction)
        {
            base.WriteRow(connection, transaction);
            if (ChangeChildWork && MainTable.Columns.Contains("LINK_SELF"))
            {
                using (var command = new Npgsql.NpgsqlCommand("UPDATE s_calc SET s_work = @work WHERE link_self = @link", connection, transaction))
                {
                    command.Parameters.Add(DataAccess.Param("work", Row["S_WORK"]));
                    command.Parameters.Add(DataAccess.Param("link", Row["LINK"]));
                    command.ExecuteNonQuery();
                }
            }
        }
    }

    /// <summary>
    /// Запись классификатора адресов
    /// </summary>
    public class SKLADRUpdController : DictionaryUpdController
    {
        public SKLADRUpdController()
            : base("DICTIONARY_SKLADR")
        {
        }

        /// <summary>
        /// Маска ввода кода КЛАДР (свойство InputMaskCode схемы)
        /// </summary>
        public string InputMaskCode
        {
            get { return ListController.CreateDataSet(Code).Tables[0].ExtendedProperties["InputMaskCode"] as string; }
        }
    }

    /// <summary>
    /// Запись адреса
    /// </summary>
    public class SADRUpdController : DictionaryUpdController
    {
        public SADRUpdController()
            : base("DICTIONARY_SADR")
        {
        }

        /// <summary>
        /// Адрес (NAME), который показывают списки и окна выбора, - из введенных частей, как в адресах справочника:
        /// "Москва, ул. Тверская, д. 1"
        /// </summary>
        public override bool Apply()
        {
            if (Row != null)
            {
                var parts = new List<string>();
                foreach (var field in new[] { "S_REGION", "S_RAYON", "S_CITY", "S_NPUNKT", "S_STREET" })
                {
                    if (!Row.IsNull(field))
                    {
                        parts.Add(Convert.ToString(DataAccess.ExecuteScalar(field == "S_REGION" ? "SELECT name FROM s_kladr WHERE link = @link"
                                                                                : "SELECT concat_ws('. ', socr, name) FROM s_kladr WHERE link = @link",
                                                                            DataAccess.Param("link", Row[field]))));
                    }
                }
                parts.AddRange(new[] { "HOUSE:д. ", "CORP:корп. ", "FLAT:кв. " }.Select(p => p.Split(':'))
                                   .Where(p => !Row.IsNull(p[0]) && Row[p[0]].ToString().Trim() != string.Empty)
                                   .Select(p => p[1] + Row[p[0]].ToString().Trim()));
                Row["NAME"] = string.Join(", ", parts.ToArray());
            }
            return base.Apply();
        }
    }

    /// <summary>
    /// Запись региона
    /// </summary>
    public class SREGIONUpdController : DictionaryUpdController
    {
        public SREGIONUpdController()
            : base("DICTIONARY_SREGION")
        {
        }

        /// <summary>
        /// ОКАТО региона, в который входит регион с ОКАТО okato; сам okato, если он не входит в другой
        /// </summary>
        public static string GetParentOkato(string okato)
        {
            var parent = DataAccess.ExecuteScalar("SELECT p.okato FROM s_region r JOIN s_region p ON p.link = r.link_self WHERE r.okato = @okato",
                                                  DataAccess.Param("okato", okato)) as string;
            return parent ?? okato;
        }
    }

    /// <summary>
    /// Запись основания ревизии
    /// </summary>
    public class SROSNOVUpdController : DictionaryUpdController
    {
        public SROSNOVUpdController()
            : base("DICTIONARY_SROSNOV")
        {
        }

        /// <summary>
        /// Основания плановых ревизий
        /// </summary>
        public static List<int> Plan
        {
            get
            {
                return DataAccess.Fill("SELECT link FROM s_rosnov WHERE plan ORDER BY link").Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToList();
            }
        }
    }

    /// <summary>
    /// Список валют
    /// </summary>
    public class SVALListController : DictionaryListController
    {
        public SVALListController()
            : base("DICTIONARY_SVAL")
        {
        }

        /// <summary>
        /// Наименование валюты; пусто - нет такой
        /// </summary>
        public static string GetValName(int val)
        {
            return DataAccess.ExecuteScalar("SELECT name FROM s_val WHERE link = @val", DataAccess.Param("val", val)) as string ?? string.Empty;
        }
    }

    /// <summary>
    /// Запись варианта параметров формы (PARAMS - значения параметров)
    /// </summary>
    public class SVARPARAMUpdController : DictionaryUpdController
    {
        private static readonly SVARPARAMUpdController m_instance = new SVARPARAMUpdController();

        public SVARPARAMUpdController()
            : base("DICTIONARY_SVARPARAM")
        {
        }

        public static SVARPARAMUpdController Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Значения параметров варианта link (0 или нет варианта - пустой набор)
        /// </summary>
        public Parameters GetValues(int link)
        {
            var data = link == 0 ? null : DataAccess.ExecuteScalar("SELECT params FROM s_varparam WHERE link = @link", DataAccess.Param("link", link)) as string;
            return string.IsNullOrEmpty(data) ? new Parameters() : FilterSerializer.Read(data);
        }

        /// <summary>
        /// Записывает значения параметров в вариант link
        /// </summary>
        public void SaveValues(Parameters parameters, int link)
        {
            DataAccess.ExecuteNonQuery("UPDATE s_varparam SET params = @params WHERE link = @link",
                                       DataAccess.Param("params", FilterSerializer.Write(parameters)), DataAccess.Param("link", link));
        }

        /// <summary>
        /// Проверка значений: начало периода не позже окончания. errKey - имя неверного параметра
        /// </summary>
        public static bool CheckParameters(Parameters parameters, out string errMessage, out string errKey)
        {
            errMessage = string.Empty;
            errKey = string.Empty;
            foreach (var parameter in parameters)
            {
                var period = parameter.Value as DateTime[];
                if (period != null && period.Length == 2 && period[0] > period[1])
                {
                    errMessage = string.Format("Дата начала периода \"{0}\" больше даты окончания", parameter.Caption ?? parameter.Name);
                    errKey = parameter.Name;
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Числовые настройки отображения сумм (таблица settings: SumDecimals - знаков после запятой)
    /// </summary>
    public static partial class SettingsManager
    {
        /// <summary>
        /// Знаков после запятой в суммах (по умолчанию 2)
        /// </summary>
        public static int Decimals
        {
            get
            {
                var value = DataAccess.ExecuteScalar("SELECT value FROM settings WHERE name = @name", DataAccess.Param("name", "SumDecimals")) as string;
                int decimals;
                return value != null && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out decimals) ? decimals : 2;
            }
        }

        /// <summary>
        /// Формат сумм в сетках: разряды через пробел и Decimals знаков
        /// </summary>
        public static string GetSumFormat()
        {
            var decimals = Decimals;
            return "### ### ### ##0" + (decimals > 0 ? "." + new string('0', decimals) : string.Empty);
        }
    }
}
