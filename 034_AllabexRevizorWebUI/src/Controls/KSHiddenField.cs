using System.Web.UI;
using System.Web.UI.WebControls;

namespace Allabex.Revizor.Web.UI.Controls
{
    public class KSHiddenField : HiddenField
    {
        /// <summary>
        /// Ссылка на HTML-элемент
        /// </summary>
        public override string UniqueID
        {
            // The posted field name is the bare ID, so the value is read back under that ID
            // whatever naming container holds the field.
            get { return base.ID; }
        }

        /// <summary>
        /// Ссылка на HTML-элемент
        /// </summary>
        public override string ClientID
        {
            get { return base.ID; }
        }
    }
}
