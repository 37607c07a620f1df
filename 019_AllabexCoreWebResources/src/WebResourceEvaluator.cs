/*
 * Turns one regex match into a handler URL, using the assembly name and time stamp fixed at
 * construction, the match's fileName group, an empty extension and format false.
 */
using System.Web;
using System.Text.RegularExpressions;
using Allabex.Core.Logging;

namespace Allabex.Core.WebResources
{
    public class WebResourceEvaluator
    {
        private readonly string assemblyName;
        private readonly string timeStamp;

        public WebResourceEvaluator(string assembly, string time)
        {
            assemblyName = assembly;
            timeStamp = time;
        }

        public string Evaluator(Match m)
        {
            return WebResourceHelper.CreateWebResourceUrl(assemblyName, m.Groups["fileName"].Value, "", timeStamp, false);
        }
    }
}
