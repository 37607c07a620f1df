/*
 * Converts list filter parameters to and from the text kept in a user's profile. Write emits one
 * tab-separated line per non-empty parameter, using the condition's integer value and a one-letter
 * kind code chosen from the value's runtime type. Read splits the lines back and rebuilds each
 * value from that kind code. The two methods must agree on field order, separators and formats,
 * because profiles written earlier are read with this code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Параметры фильтра списка в профиле пользователя: строка на параметр
    /// "имя \t поле \t условие \t вид \t значение" (вид: s - строка, i - коды, d - даты, b - флаг, n - число).
    /// </summary>
    internal static class FilterSerializer
    {
        internal static string Write(Parameters parameters)
        {
            var text = new StringBuilder();
            foreach (var parameter in parameters)
            {
                string kind;
                string value;
                // Values that DataUtils.IsEmptyValue reports as empty are not written, so they
                // come back missing rather than empty.
                if (DataUtils.IsEmptyValue(parameter.Value))
                {
                    continue;
                }
                // Integer sequences are tested first and joined with semicolons; for example, [3,
                // 7] is written as 3;7.
                if (parameter.Value is IEnumerable<int>)
                {
                    kind = "i";
                    value = string.Join(";", ((IEnumerable<int>)parameter.Value).Select(l => l.ToString(CultureInfo.InvariantCulture)).ToArray());
                }
                else if (parameter.Value is DateTime[] || parameter.Value is DateTime)
                {
                    kind = "d";
                    var dates = parameter.Value as DateTime[] ?? new[] { (DateTime)parameter.Value };
                    // A single date is written as a one-item list. The round-trip format o keeps
                    // ticks and DateTimeKind, so Read restores the exact value.
                    value = string.Join(";", dates.Select(d => d.ToString("o", CultureInfo.InvariantCulture)).ToArray());
                }
                else if (parameter.Value is bool)
                {
                    kind = "b";
                    value = (bool)parameter.Value ? "1" : "0";
                }
                else if (parameter.Value is string)
                {
                    kind = "s";
                    // Strings are percent-escaped, so a tab, newline or semicolon in the text
                    // cannot break the line layout.
                    value = Uri.EscapeDataString((string)parameter.Value);
                }
                else
                {
                    // Any other value is converted to decimal, so a value that is not numeric
                    // throws here.
                    kind = "n";
                    value = Convert.ToDecimal(parameter.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                }
                text.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\n", parameter.Name, parameter.Field, (int)parameter.Condition, kind, value);
            }
            return text.ToString();
        }

        internal static Parameters Read(string data)
        {
            var parameters = new Parameters();
            // Empty lines, including the one after the final newline, are dropped.
            foreach (var line in data.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = line.Split('\t');
                // Each line must have all five fields; a shorter one throws when a missing index
                // is read.
                var parameter = parameters.Add(parts[0]);
                parameter.Field = parts[1];
                parameter.Condition = (Conditions)int.Parse(parts[2], CultureInfo.InvariantCulture);
                switch (parts[3])
                {
                    case "i":
                        // Codes come back as a List<int>, whatever collection type was saved.
                        parameter.Value = parts[4].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToList();
                        break;
                    case "d":
                        var dates = parts[4].Split(';').Select(s => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)).ToArray();
                        // One date becomes a DateTime and several become a DateTime[], mirroring
                        // how Write accepts both.
                        parameter.Value = dates.Length == 1 ? (object)dates[0] : dates;
                        break;
                    case "b":
                        parameter.Value = parts[4] == "1";
                        break;
                    case "s":
                        parameter.Value = Uri.UnescapeDataString(parts[4]);
                        break;
                    default:
                        // Kind n and any unknown kind parse as decimal, so numbers always come
                        // back as decimal.
                        parameter.Value = decimal.Parse(parts[4], CultureInfo.InvariantCulture);
                        break;
                }
            }
            return parameters;
        }
    }
}
