/*
 * Presents a web toolbar backed by an Infragistics UltraWebToolbar. Configure(object) takes the
 * toolbar control and empties it. Draw(code, model) then records the branch code and lets
 * UltraToolBarBuilder fill the control from a tree of leaves. VisibleButtonsCounter afterwards
 * reports how many buttons ended up visible.
 */
using System;
using Allabex.Core.Configuration;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;
using Allabex.Core.Views;
using Allabex.Core.Views.EventHandlers;
using Infragistics.WebUI.UltraWebToolbar;

namespace Allabex.Core.WebViews
{
#pragma warning disable 1591
    /// <summary>
    /// Класс, задающий визуализацию панели инструментов Web обозревателя
    /// </summary>
    public class WebToolbarViewUI : IToolbarViewUI
    {
        #region === Поля ===

        private UltraWebToolbar m_ultraManager;
        public event ViewEH CallHandler;

        #endregion
        #region === Свойства ===

        /// <summary>
        /// Код ветки
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Счетчик количества видимых кнопок
        /// </summary>
        public int VisibleButtonsCounter
        {
            get
            {
                int counter = 0;
                // Counts visible buttons at the top level and visible buttons inside button
                // groups. A group's own visibility is not checked, and other item kinds are
                // ignored. Example: one visible button, one hidden button and a group holding two
                // visible buttons and one hidden button give 3.
                foreach (var item in m_ultraManager.Items)
                {
                    if (item is TBarButton && ((TBarButton)item).Visible)
                    {
                        counter++;
                    }
                    if (item is TBButtonGroup)
                    {
                        foreach (TBarButton button in ((TBButtonGroup)item).Buttons)
                        {
                            if (button.Visible)
                            {
                                counter++;
                            }
                        }
                    }
                }

                return counter;
            }
        }

        /// <summary>
        /// Свойство, задающее пиктограммы на кнопках
        /// </summary>
        public bool UseLargeIcons { get; set; }

        /// <summary>
        /// Панель инструментов
        /// </summary>
        public UltraWebToolbar UltraToolBar
        {
            get { return m_ultraManager; }
            set { m_ultraManager = value; }
        }

        #endregion

        #region === Методы ===

        public void Draw()
        {
            
            
        }

        public void Configure()
        {
            
            
        }

        public object OutcomeInfo
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public void Configure(object ultraManager)
        {
            
            // Any argument that is not an UltraWebToolbar, including null, ends in the
            // ArgumentNullException below.
            m_ultraManager = ultraManager as UltraWebToolbar;
            if (m_ultraManager == null)
            {
                throw new ArgumentNullException("ultraManager", "Не инициализирован ultraManager");
            }
            // Existing items are removed so that the next Draw fills an empty toolbar.
            m_ultraManager.Items.Clear();
        }


        /// <summary>
        /// Отрисовка панели инструментов
        /// </summary>
        /// <param name="code">Код ветки холдера</param>
        /// <param name="menuModel">Модель иерархического холдера с кнопками для панели инструментов</param>
        public void Draw(string code, ITreeStruct<ILeaf> menuModel)
        {
            // The code is only stored here. The builder receives just the control and the model,
            // so Configure(object) must have supplied the control before this call.
            Code = code;
            UltraToolBarBuilder uBuilder = new UltraToolBarBuilder();
            uBuilder.BuildToolBar(m_ultraManager, menuModel);
        }

        public void SaveProfile()
        {
            throw new NotImplementedException();
        }
        public void Dispose()
        {
        }

        #endregion
    }
}
#pragma warning restore 1591
