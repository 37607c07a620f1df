/*
 * Parses a comma-separated list of argument names once, when the attribute is constructed, for
 * Plugin.CheckArguments to count.
 */
using System;

namespace Allabex.Core.Plugins
{
    /// <summary>
    /// Имена аргументов плагина через запятую, например "MENU,TOOLBAR,CONTENT".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class PluginArgumentsAttribute : Attribute
    {
        private readonly string[] m_names;

        public PluginArgumentsAttribute(string names)
        {
            // Null means no names. Empty entries are dropped before trimming, so "A,,B" gives two
            // names but "A, ,B" gives three, the middle one empty.
            m_names = (names ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < m_names.Length; i++)
            {
                m_names[i] = m_names[i].Trim();
            }
        }

        public string[] Names
        {
            get { return m_names; }
        }
    }
}
