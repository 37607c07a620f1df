using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace Allabex.Revizor.Web.UI.Utils
{
    /// <summary>
    /// A JSON object built key by key; ToString gives its text ({"key":value,...}).
    /// </summary>
    public class Json
    {
        private readonly List<KeyValuePair<string, object>> m_values = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Adds a key with its value; a key added again replaces the earlier value.
        /// </summary>
        public void Add(string key, object value)
        {
            m_values.RemoveAll(p => p.Key == key);
            m_values.Add(new KeyValuePair<string, object>(key, value));
        }

        public override string ToString()
        {
            var serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            var sb = new StringBuilder("{");
            for (int i = 0; i < m_values.Count; i++)
            {
                if (i > 0) sb.Append(",");
                sb.Append(serializer.Serialize(m_values[i].Key));
                sb.Append(":");
                // A nested Json is written as an object, not as its text.
                sb.Append(m_values[i].Value is Json ? m_values[i].Value.ToString() : serializer.Serialize(m_values[i].Value));
            }
            return sb.Append("}").ToString();
        }
    }
}
