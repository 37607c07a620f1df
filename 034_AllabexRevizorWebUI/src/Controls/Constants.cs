/*
 * Holds string constants for the document controls: a script include tag format, inline mouse-over
 * and mouse-out handlers that set and then clear the hovered element's background color,
 * application-relative script and image paths, data column names, and designer category and
 * description texts.
 */
using System.Collections.Generic;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// Constants for DocumentControl 
    /// </summary>
    struct Constants
    {
        /// <summary>
        /// {0} receives the language attribute and {1} the script source path; the type attribute
        /// is fixed.
        /// </summary>
        public const string IncludeScriptFormat = "<script language=\"{0}\" type=\"text/javascript\" src=\"{1}\"></script>";
        public const string onmouseover ="javascript: (window.event.srcElement || event.target).style.backgroundColor='#C4CBFF'";
        public const string onmouseout = "javascript: (window.event.srcElement || event.target).style.backgroundColor= ''";
        public const string JavaScriptPathToDocumentControl = "~/scripts/DocumentControl.js";
        public const string JavaScriptPathToFilesDropDownControl = "~/scripts/FilesDropDownButtonControl.js";
        public const string DataSourceFieldLinks = "LINK";
        public const string DataTextCode = "CODE";
        public const string DataTextFullName = "NAME";
        public const string DataCategory = "Data";
        public const string DescriptionDataSource = "Источник данных,Таблица или Объект(IList или IEnumerable)";
        public const string DescriptionDataSourceFieldLinks = "Имя Колонки в Таблице (DataSource) который лежит уникальный идентификатор";
        public const string ImagePath = "~/Images/dict/Down.png";
    }
}
