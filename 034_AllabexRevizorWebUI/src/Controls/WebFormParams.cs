using System;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// Plain settings holder with no logic. AfterGenerate is a public field, not an event, so any
    /// holder of the object can replace or invoke it.
    /// </summary>
    public class WebFormParams
    {
        public AfterGenerateDelegate AfterGenerate;

        public string Tag { get; set; }

        /// <summary>
        /// Имя формы.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Заголовок формы.
        /// </summary>
        public string Caption { get; set; }

        public string ClientOKClick { get; set; }

        /// <summary>
        /// Название формы расчета.
        /// </summary>
        public Type Utils { get;set;}

        /// <summary>
        /// Коллекция параметров формы.
        /// </summary>
        public FormParameters FormParams { get; set; }

        /// <summary>
        /// Форма является диалоговым окном.
        /// </summary>
        public Boolean Dialog { get; set; }
    }
}
