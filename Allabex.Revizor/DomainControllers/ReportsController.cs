/*
 * Describes a report stored in the report and report_param tables. It reads the report's
 * parameters (otbors), offers them as form fields, restores and stores their last values in the
 * user's profile, and writes the query result to a CSV file. The usual order is construction, then
 * GetSqueryObjects to fill Otbors, then LoadProfile or UpdateReportParameters to set values, then
 * CreateReport. Otbor names double as query parameter names, and a parameter's WhereCond ties its
 * dictionary choice to the values of the others.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Allabex.Core.Data;
using Allabex.Core.Personalization;
using Allabex.Revizor.Misc;
using Npgsql;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Отбор (параметр) отчета: элемент формы, справочник и условие, которым значения других
    /// параметров ограничивают выбор в справочнике ("ПОЛЕ=@параметр;...")
    /// </summary>
    [Serializable]
    public class Otbor
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string ControlType { get; set; }
        public string DictCode { get; set; }
        public string WhereCond { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Отборы отчета
    /// </summary>
    [Serializable]
    public class Otbors : List<Otbor>
    {
        /// <summary>
        /// The match ignores case and returns the first parameter with that name, or null when none
        /// matches.
        /// </summary>
        public Otbor GetParamByName(string name)
        {
            return Find(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// Отчеты (таблицы report, report_param): запрос отчета с параметрами, форма параметров,
    /// построение файла отчета (CSV для Excel) во временной папке.
    /// </summary>
    [Serializable]
    public class ReportsController
    {
        private readonly int m_link;

        /// <summary>
        /// Title falls back to the report's own name only when the caller gives none. When no
        /// report row exists, VarCode stays null.
        /// </summary>
        public ReportsController(int linkVar, string objCode, string title)
        {
            m_link = linkVar;
            ObjCode = objCode;
            Title = title;
            Otbors = new Otbors();
            var row = DataAccess.Fill("SELECT var_code, name FROM report WHERE link = @link", DataAccess.Param("link", linkVar)).Rows.Cast<DataRow>().FirstOrDefault();
            if (row != null)
            {
                VarCode = row["var_code"].ToString();
                if (string.IsNullOrEmpty(Title))
                {
                    Title = row["name"].ToString();
                }
            }
        }

        /// <summary>
        /// Код отчета
        /// </summary>
        public string VarCode { get; private set; }

        public string ObjCode { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// Отборы (после GetSqueryObjects)
        /// </summary>
        public Otbors Otbors { get; private set; }

        /// <summary>
        /// Отчет по коду и его параметры; null (и null параметры), если отчета нет
        /// </summary>
        public static ReportsController Create(string varCode, out Parameters param)
        {
            // Cleared first so that the out value is defined on the not-found path too.
            param = null;
            var link = DataAccess.ExecuteScalar("SELECT link FROM report WHERE var_code = @code", DataAccess.Param("code", varCode));
            if (link == null)
            {
                return null;
            }
            var controller = new ReportsController(Convert.ToInt32(link), null, null);
            // The parameters are read before param is built. At this point every Value is null,
            // because nothing has loaded saved values yet.
            controller.GetSqueryObjects();
            param = new Parameters();
            foreach (var otbor in controller.Otbors)
            {
                param.Add(otbor.Name).Value = otbor.Value;
            }
            return controller;
        }

        /// <summary>
        /// Читает отборы отчета
        /// </summary>
        public void GetSqueryObjects()
        {
            // Clearing makes the call repeatable without duplicating parameters. Rows come in ord
            // order, with link breaking ties.
            Otbors.Clear();
            foreach (DataRow row in DataAccess.Fill(
                "SELECT name, caption, control_type, dict_code, where_cond FROM report_param WHERE report = @report ORDER BY ord, link",
                DataAccess.Param("report", m_link)).Rows)
            {
                Otbors.Add(new Otbor
                {
                    Name = row["name"].ToString(),
                    Caption = row["caption"].ToString(),
                    ControlType = row["control_type"].ToString(),
                    DictCode = row["dict_code"] as string,
                    WhereCond = row["where_cond"] as string ?? string.Empty
                });
            }
        }

        /// <summary>
        /// Значения отборов, сохраненные пользователем при прошлом построении
        /// </summary>
        public void LoadProfile(string user)
        {
            if (string.IsNullOrEmpty(user))
            {
                return;
            }
            // The profile entry is a flat array of name and value pairs, which is the same layout
            // CreateReport writes.
            var values = new Profile<string[]>(user).Get("REPORT_" + VarCode);
            if (values == null)
            {
                return;
            }
            // Stepping by two with the i + 1 bound ignores a trailing unpaired element. For
            // example, ["ORG","5","KIND"] sets only ORG to "5". Names that match no current
            // parameter are skipped.
            for (int i = 0; i + 1 < values.Length; i += 2)
            {
                var otbor = Otbors.GetParamByName(values[i]);
                if (otbor != null)
                {
                    otbor.Value = values[i + 1];
                }
            }
        }

        /// <summary>
        /// Элементы формы параметров отчета
        /// </summary>
        public FormParameters GetReportFormParameters()
        {
            var result = new FormParameters();
            foreach (var otbor in Otbors)
            {
                var parameter = result.Add(otbor.Name, otbor.ControlType, null, true, KSBoolean.On, KSBoolean.On);
                parameter.Caption = otbor.Caption;
                // Only parameters tied to a dictionary get a dictionary code and a multiselect
                // list. The others stay plain fields of their control type.
                if (!string.IsNullOrEmpty(otbor.DictCode))
                {
                    parameter.PropertyValues.Add("Code", otbor.DictCode);
                    parameter.PropertyValues.Add("Action", SelectListAction.Multiselect);
                }
            }
            return result;
        }

        /// <summary>
        /// Переносит значения параметров в отборы
        /// </summary>
        public void UpdateReportParameters(Parameters pars)
        {
            foreach (var parameter in pars)
            {
                // Values whose names are not report parameters are skipped. CreateReport still
                // passes them to the query.
                var otbor = Otbors.GetParamByName(parameter.Name);
                if (otbor != null)
                {
                    otbor.Value = parameter.Value;
                }
            }
        }

        /// <summary>
        /// Условия справочника отбора paramName по значениям других отборов
        /// </summary>
        public Dictionary<string, object> GetOtborWhereArgs(string paramName)
        {
            var result = new Dictionary<string, object>();
            var otbor = Otbors.GetParamByName(paramName);
            if (otbor == null)
            {
                return result;
            }
            // WhereCond looks like "FIELD=@param;FIELD2=@other". Empty segments are dropped.
            foreach (var condition in otbor.WhereCond.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = condition.Split('=');
                // The right-hand side is looked up as a parameter name, "@" included. A segment
                // without exactly one "=" yields no condition.
                var source = parts.Length == 2 ? Otbors.GetParamByName(parts[1].Trim()) : null;
                if (source != null && source.Value != null)
                {
                    // Conditions whose source parameter has no value are left out. For example,
                    // "S_ORG=@org" with @org set to 5 gives { S_ORG: 5 }.
                    result[parts[0].Trim()] = source.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Строит отчет: выполняет запрос с параметрами pars и записывает результат в файл CSV
        /// (разделитель ";", UTF-8) в папке tempPath; возвращает путь к файлу. Значения
        /// сохраняются в профиле пользователя.
        /// </summary>
        public List<string> CreateReport(Parameters pars, string tempPath, string outHttp)
        {
            var query = DataAccess.ExecuteScalar("SELECT query FROM report WHERE link = @link", DataAccess.Param("link", m_link)) as string;
            if (query == null)
            {
                throw new ArgumentException("Отчет не найден.");
            }
            // The values are copied into the parameters first, so that the profile saved at the
            // end reflects this run.
            UpdateReportParameters(pars);
            var parameters = new List<NpgsqlParameter>();
            foreach (var parameter in pars)
            {
                // Every passed parameter becomes a query argument with its leading "@" removed,
                // even one that is not a report parameter.
                parameters.Add(DataAccess.Param(parameter.Name.TrimStart('@'), parameter.Value));
            }
            var table = DataAccess.Fill(query, parameters.ToArray());

            Directory.CreateDirectory(tempPath);
            // The timestamp goes to the millisecond, so repeated builds of the same report get
            // distinct file names.
            var file = Path.Combine(tempPath, string.Format("{0}_{1:yyyyMMddHHmmssfff}.csv", VarCode, DateTime.Now));
            var text = new StringBuilder();
            text.AppendLine(string.Join(";", table.Columns.Cast<DataColumn>().Select(c => Quote(c.Caption))));
            foreach (DataRow row in table.Rows)
            {
                // Dates are written in the ru-RU short pattern (dd.MM.yyyy), and other values are
                // formatted with ru-RU, so decimals get a comma. Each cell is quoted, so a ";"
                // inside a value does not split the column.
                text.AppendLine(string.Join(";", row.ItemArray.Select(v => Quote(Convert.ToString(v is DateTime ? ((DateTime)v).ToString("d", CultureInfo.GetCultureInfo("ru-RU")) : v, CultureInfo.GetCultureInfo("ru-RU"))))));
            }
            // UTF8Encoding(true) writes a byte order mark, which lets Excel read the file as
            // UTF-8.
            File.WriteAllText(file, text.ToString(), new UTF8Encoding(true));

            var settings = ConnectionSettings.Current;
            if (settings != null && !string.IsNullOrEmpty(settings.UserName))
            {
                // The profile is written only after the file is, so a failing query leaves the
                // previous values in place. Values are stored with the invariant culture as name
                // and value pairs.
                new Profile<string[]>(settings.UserName).Add("REPORT_" + VarCode,
                    Otbors.SelectMany(o => new[] { o.Name, o.Value == null ? null : Convert.ToString(o.Value, CultureInfo.InvariantCulture) }).ToArray());
            }
            return new List<string> { file };
        }

        private static string Quote(string value)
        {
            // A null becomes an empty quoted cell, and inner quotes are doubled. For example, a"b
            // becomes "a""b".
            return "\"" + (value ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
