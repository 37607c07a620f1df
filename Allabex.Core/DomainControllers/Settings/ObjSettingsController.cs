using System;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers.Models;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Multithreading;
using Allabex.Core.Plugins;
using Allabex.Core.Views;

namespace Allabex.Core.DomainControllers.Settings
{
    /// <summary>
    /// Контроллер настройки свойств объектов (Settings.aspx, SettingsEdit.aspx).
    /// </summary>
    [Serializable]
    public class ObjSettingsController : IController
    {
        private const string NAVIGATOR_ROOT = "NAVIGATOR";

        private ConnectionSettings m_settings;
        private string m_rootCode;
        private BaseObjSettingsViewUI m_viewUI;
        private string m_objCode;
        private string m_propCode;
        private int m_userId;
        private int m_saveUserId;

        /// <summary>
        /// Модель (после BuildDataModel)
        /// </summary>
        public ObjSettingsModel Model { get; private set; }

        /// <summary>
        /// Доработка свойств после их загрузки
        /// </summary>
        public PropertyHandlerCommand OptionalHandler { get; set; }

        /// <summary>
        /// Настройка для текущего пользователя.
        /// </summary>
        /// <param name="rootCode">Код корня дерева объектов ("" - дерево навигатора)</param>
        public void Configure(string rootCode)
        {
            Configure(ConnectionSettings.Current, rootCode);
        }

        /// <summary>
        /// Настройка для пользователя.
        /// </summary>
        /// <param name="settings">Подключение пользователя</param>
        /// <param name="rootCode">Код корня дерева объектов (null или "" - дерево навигатора)</param>
        public void Configure(ConnectionSettings settings, string rootCode)
        {
            if (settings == null)
            {
                throw new InvalidOperationException("Пользователь не зарегистрирован");
            }
            m_settings = settings;
            m_rootCode = string.IsNullOrEmpty(rootCode) ? NAVIGATOR_ROOT : rootCode;
        }

        public void ConfigureView(BaseObjSettingsViewUI viewUI)
        {
            m_viewUI = viewUI;
            m_viewUI.Configure();
            m_viewUI.CallHandler += OnViewCall;
        }

        /// <summary>
        /// Загружает дерево объектов и пользователей.
        /// </summary>
        public bool BuildDataModel(IBackgroundHandler bghandler, out object result, params object[] args)
        {
            if (m_settings == null)
            {
                throw new InvalidOperationException("Контроллер свойств не настроен (Configure)");
            }
            Model = new ObjSettingsModel(ObjectsTree.Load(m_settings.UserName, m_rootCode), ObjSettingsManager.GetUsers());
            result = Model;
            return true;
        }

        /// <summary>
        /// Дерево загружается целиком в BuildDataModel; проверяет, что модель построена.
        /// </summary>
        public void BuildAllBranch()
        {
            if (Model == null)
            {
                throw new InvalidOperationException("Модель свойств не построена (BuildDataModel)");
            }
        }

        public void Draw()
        {
            m_viewUI.Draw(Model.Tree, Model.Users);
        }

        /// <summary>
        /// Задает свойства, которые загрузит BuildPropertiesDataModel.
        /// </summary>
        /// <param name="objCode">Код объекта</param>
        /// <param name="propCode">Код свойства ("" - все свойства)</param>
        /// <param name="userName">Пользователь ("" - значения, общие для всех)</param>
        /// <param name="userId">Номер пользователя, если имя не задано</param>
        public void GetProperty(string objCode, string propCode, string userName, int userId)
        {
            m_objCode = objCode;
            m_propCode = propCode;
            m_userId = string.IsNullOrEmpty(userName) ? userId : FindUser(userName);
        }

        /// <summary>
        /// Загружает свойства объекта: args - код объекта и код свойства ("" - все).
        /// </summary>
        public bool BuildPropertiesDataModel(IBackgroundHandler bghandler, out object result, params object[] args)
        {
            if (Model == null)
            {
                throw new InvalidOperationException("Модель свойств не построена (BuildDataModel)");
            }
            if (args != null && args.Length > 0)
            {
                m_objCode = (string)args[0];
                m_propCode = args.Length > 1 ? (string)args[1] : string.Empty;
            }
            Model.LoadProperties(m_objCode, m_propCode, m_userId);
            if (OptionalHandler != null)
            {
                OptionalHandler(Model.Properties);
            }
            result = Model.Properties;
            return true;
        }

        public void DrawProperties()
        {
            m_viewUI.DrawProperties(Model.Properties);
        }

        /// <summary>
        /// Сохраняет измененные свойства для пользователя, выбранного при сохранении.
        /// </summary>
        public bool SaveProperties(IBackgroundHandler bghandler, out object result)
        {
            Model.SaveProperties(m_saveUserId);
            result = Model.Properties;
            return true;
        }

        public void SaveComplete()
        {
            m_viewUI.SaveComplete(true, "Свойства сохранены", null);
        }

        /// <summary>
        /// Значения аргументов плагинов, вызванных представлением.
        /// </summary>
        public object ReturnArgumentValue(string key)
        {
            return key == "CONTROLLER" ? this : null;
        }

        private void OnViewCall(object sender, EventArgs e)
        {
            var args = e as ViewEventArgs2;
            if (args == null || args.Command != "SAVE")
            {
                return;
            }
            m_saveUserId = string.IsNullOrEmpty(args.User) ? 0 : FindUser(args.User);
            PluginHandler.Execute(args.Plugin, ReturnArgumentValue,
                                  result => SaveComplete(),
                                  error => m_viewUI.SaveComplete(false, error.Message, error));
        }

        private int FindUser(string userName)
        {
            foreach (var user in Model.Users.Items)
            {
                if (user.Value == userName)
                {
                    return user.Key;
                }
            }
            throw new ArgumentException(string.Format("Пользователь {0} не найден", userName), "userName");
        }
    }
}
