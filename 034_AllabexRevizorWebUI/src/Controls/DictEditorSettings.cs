using System;
using System.Collections.Generic;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// The links a dictionary field of a parameter form had, kept in the user's profile.
    /// </summary>
    [Serializable]
    public class DictEditorSettings
    {
        public List<int> Links { get; set; }
    }
}
