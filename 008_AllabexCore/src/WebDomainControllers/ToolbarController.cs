using System;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;
using Allabex.Core.Views;
using Allabex.Core.Multithreading;
using Allabex.Core.DomainControllers;

using Allabex.Core.ServiceHelper;

namespace Allabex.Core.WebDomainControllers
{
    /// <summary>
    /// Контроллер панели инструментов для веб.
    /// </summary>
    public class ToolbarController : IController
    {

        private CommandArguments m_arguments = null;
        private string m_code = null;
        private DomainCommand<ITreeStruct<ILeaf>> m_command = null;
        private ITreeStruct<ILeaf> m_model = null;
        private IToolbarViewUI m_viewUI = null;

        /// <summary>
        /// Модель данных
        /// </summary>
        public ITreeStruct<ILeaf> Model
        {
            get { return m_model; }
            set { m_model = value; }
        }

        /// <summary>
        /// Представление браузера папок
        /// </summary>
        public IToolbarViewUI ViewUI
        {
            get { return m_viewUI; }
            set { m_viewUI = value; }
        }

        /// <summary>
        /// Отрисовывает панель инструментов на основании
        /// установленных в контроллер значений
        /// </summary>
        public void Draw()
        {
            // ConfigureView must run first to supply the view; BuildDataModel must run first or
            // the model passed on is null.
            m_viewUI.Draw(m_code, m_model);
        }

        /// <summary>
        /// Возвращает значения аргументов, с которыми связан данный контроллер
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object ReturnArgumentValue(string key)
        {
            // Only "CONTROLLER" is recognised and returns this instance; every other key,
            // including null, gives null.
            switch (key)
            {
                case "CONTROLLER":
                    {
                        return this;
                    }

            }

            return null;
        }


        #region IController Members

        /// <summary>
        /// Построение модели данных и отрисовка панели инструментов для всех групп на основании
        /// установленных в контроллер значений
        /// </summary>
        /// <param name="args"></param>
        /// <param name="bghandler"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool BuildDataModel(IBackgroundHandler bghandler, out object result, params object[] args)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Построение модели данных и отрисовка панели инструментов
        /// на основании установленных в контроллер значений
        /// </summary>
        /// <param name="bghandler"></param>
        /// <returns></returns>
        public bool BuildDataModel(IBackgroundHandler bghandler)
        {
            // ConfigureModel must have supplied the command and arguments; the result replaces any
            // model set through Model, and true is returned whatever the command yields.
            m_model = DomainProxy<ITreeStruct<ILeaf>>.ExecuteCommand(m_command, m_arguments);      
            return true;
        }

        ~ToolbarController()
        {
        }

        #endregion



        #region IToolbarController Members




        /// <summary>
        /// Конфигурация представления
        /// </summary>
        /// <param name="code"></param>
        /// <param name="iToolbarViewUI"></param>
        public void ConfigureView(string code, IToolbarViewUI iToolbarViewUI)
        {
            // Only the references are stored; nothing is drawn until Draw is called.
            m_code = code;
            m_viewUI = iToolbarViewUI;
        }

        /// <summary>
        /// Конфигурация модели (команда + аргументы)
        /// </summary>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        public void ConfigureModel(DomainCommand<ITreeStruct<ILeaf>> command, CommandArguments arguments)
        {
            m_command = command;
            m_arguments = arguments;
        }

        #endregion
    }
}
