/*
 * Wraps one DynamicControlsProduct, created by the given factory when the manager is constructed.
 * Draw passes a PlaceHolder on to that product, which places its controls there.
 */
using System.Web.UI.WebControls;

using Allabex.Core;
using Allabex.Core.WebResources;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;
using Allabex.Revizor.Web.UI.Styles;
using Infragistics.WebUI.Shared;

namespace Allabex.Revizor.Web.UI.Controls
{
    public class DynamicControlsManager
    {
        private readonly DynamicControlsProduct m_product;

        public DynamicControlsProduct Product
        {
            get { return m_product; }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="factory"></param>
        public DynamicControlsManager(DynamicControlsFactory factory)
        {
            // The factory is used only here; each manager keeps the single product it created.
            m_product = factory.CreateProduct();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="holder"></param>
        public void Draw(PlaceHolder holder)
        {
            // All drawing work is delegated to the product.
            m_product.Draw(holder);
        }
    }
}
