/*
 * Appends JavaScript error events to a daily text file under logs in the application base
 * directory. Before writing, each event's text goes through EncodeString, which shifts two
 * 32-character letter ranges by 848 code points. The file is written in Windows-1251.
 */
using System.Text;
using System.IO;
using System;
using System.Linq;

namespace Allabex.Revizor.Web.UI.Logging
{
    public class PhysicalLogging
    {

        private static string EncodeString(string str, bool flagEncodeForInput)
        {
            // обработка полей ввода (замена кириллицы)
            // flagEncodeForInput = true для полей ввода;
            // flagEncodeForInput = false для таблиц

            int AddCoder = flagEncodeForInput ? 0 - 1 : 1;
            // AddCoder is -1 for input fields and +1 for tables, so the shift below runs down or
            // up by 848.
            StringBuilder strBuild = new StringBuilder(str.Length);

            char charCode;
            foreach (char c in str)
            {
                // With false, the ranges are U+00E0–U+00FF (lowercase) and U+00C0–U+00DF
                // (uppercase). With true, they are the Cyrillic а–я and А–Я.
                bool AddValue = ((flagEncodeForInput && ((c >= 'а') && (c <= 'я'))) ||    // русские буквы	
                                 (!flagEncodeForInput && ((c >= 'à') && (c <= 'ÿ'))));     // английские буквы
                bool SubtractedValue = (!AddValue && ((flagEncodeForInput && ((c >= 'А') && (c <= 'Я'))) ||     // только русские буквы	
                                                      (!flagEncodeForInput && ((c >= 'À') && (c <= 'ß')))));    // только английские буквы
                if (AddValue)
                {
                    // Example with false: 'à' (U+00E0) + 848 = U+0430, Cyrillic 'а'; 'À' (U+00C0)
                    // gives U+0410, 'А'.
                    charCode = (char)(c + AddCoder * 848);
                }
                else if (SubtractedValue)
                {
                    charCode = (char)(c + AddCoder * 848);
                }
                else
                {
                    // Characters outside both ranges, digits and ASCII included, pass through
                    // unchanged.
                    charCode = c;
                }
                strBuild.Append(charCode);
            }

            string ret = strBuild.ToString();
            return ret;



        }



        public static void LogErrorAsTextFile(WebJavaScriptErrorEvent errorEntity)
        {
            // AppendAllText creates the file but not the logs folder, which must already exist.
            // Characters missing from Windows-1251 are replaced when encoded.
            File.AppendAllText(string.Format("{0}\\logs\\JavaScriptError_{1}.txt", AppDomain.CurrentDomain.BaseDirectory, FileName()),
                String.Format("{0}{1}",
                EncodeString(errorEntity.ToString(), false), Environment.NewLine), Encoding.GetEncoding("Windows-1251"));
        }


        /// <summary>
        /// The seventh argument adds milliseconds; no field is zero-padded.
        /// </summary>
        private static string TimeStamp()
        {
            return (
                    string.Format("{0}.{1}.{2}-{3}.{4}.{5}-{6}",
                       DateTime.Now.Year.ToString(),
                       DateTime.Now.Month.ToString(),
                       DateTime.Now.Day.ToString(),
                       DateTime.Now.Hour.ToString(),
                       DateTime.Now.Minute.ToString(),
                       DateTime.Now.Second.ToString(),
                       DateTime.Now.Millisecond.ToString()));

        }

        /// <summary>
        /// Year, month and day without padding give one file per local calendar day.
        /// </summary>
        private static string FileName()
        {
            return (string.Format("{0}.{1}.{2}",
                      DateTime.Now.Year.ToString(),
                      DateTime.Now.Month.ToString(),
                      DateTime.Now.Day.ToString()));
        }


    }
}
