/*
 * Replaces the menu's generated client and unique IDs with its plain ID, so client script can
 * reach the menu by the ID set in code.
 */
using Infragistics.WebUI.UltraWebNavigator;

namespace Allabex.Core.WebViews
{
    public class MyPopupMenu : UltraWebMenu
    {
        public override string ClientID
        {
            get
            {
                return ID;
            }
        }
        public override string UniqueID
        {
            get
            {
                return ID;
            }
        }
    }
}
