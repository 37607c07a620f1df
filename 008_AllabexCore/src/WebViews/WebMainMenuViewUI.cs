/*
 * Implements the main-menu view for the web client on top of an UltraWebMenu. Configure(object)
 * must run first: it stores the menu and clears it. Draw(menuModel) then fills the menu through
 * UltraToolBarBuilder.BuildMenu. The remaining interface members are empty or return null, and
 * CallHandler is never raised here.
 */
using System;
using Infragistics.WebUI.UltraWebNavigator;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;
using Allabex.Core.Views;
using Allabex.Core.Views.EventHandlers;

namespace Allabex.Core.WebViews
{
    /// <summary>
    /// Прдеставление основного меню. Реализация для Web UI клиента
    /// </summary>
    public class WebMainMenuViewUI : IMainMenuViewUI
    {
        private UltraWebMenu m_ultraManager = null;

        public void ChangeState(string code, bool state)
        {
        }

        public object ToolbarsManager
        {
            get { return null; }
        }

        public void ChangeOfflineState(bool state)
        {
            
        }

        public void OfflineClick( bool state)
        {
            
        }

        public void Draw()
        {
            
        }
        public void Configure()
        {
            
        }

        public event ViewEH CallHandler;

        public object GetMainForm()
        {
            return null;
        }

        public void ToolClick(string code, bool state)
        {
        }

        public Infragistics.WebUI.UltraWebNavigator.UltraWebMenu UltraToolBar
        {
            get
            {
                return m_ultraManager;
            }
            set
            {
                m_ultraManager = value;
            }
        }

        /// <summary>
        /// Конфигурирование окна основного меню
        /// </summary>
        /// <param name="ultraManager">объект основного меню</param>
        public void Configure(object ultraManager)
        {
            // Anything that is not an UltraWebMenu, null included, is rejected with
            // ArgumentNullException.
            m_ultraManager = ultraManager as UltraWebMenu;

            if (m_ultraManager == null)
            {
                throw new System.ArgumentNullException("ultraManager", "Не инициализирован ultraManager");
            }
            
            // Clearing first stops a repeated Configure and Draw from duplicating items.
            m_ultraManager.Items.Clear();
        }

        public void Draw(ITreeStruct<ILeaf> menuModel)
        {
            // If Configure has not run, the menu is null and BuildMenu only logs an error.
            UltraToolBarBuilder.BuildMenu(m_ultraManager, menuModel);
        }
    }
}
