using System;
using System.Text;

namespace Allabex.WCF.Common
{
    /// <summary>
    /// Расширения для исключений.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Message of the exception followed by the messages of its inner exceptions, one a line.
        /// </summary>
        public static string GetExceptionMessage(this Exception exception)
        {
            StringBuilder result = new StringBuilder();
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                if (result.Length > 0)
                    result.Append(Environment.NewLine);
                result.Append(e.Message);
            }
            return result.ToString();
        }
    }
}
