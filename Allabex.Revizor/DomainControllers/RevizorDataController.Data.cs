using System;
using System.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Общая основа контроллеров списков (ListController) и записей (UpdController): страницы приводят к ней и те, и другие.
    /// Здесь - данные списка, редактируемый набор и его запись, текст ошибки.
    /// </summary>
    public partial class RevizorDataController : IDisposable
    {
        /// <summary>
        /// Данные списка
        /// </summary>
        public virtual ListData Data { get; protected internal set; }

        /// <summary>
        /// Редактируемый набор данных
        /// </summary>
        public DataSet DSEdit { get; protected set; }

        /// <summary>
        /// Редактируемая запись
        /// </summary>
        public DataRow Row { get; protected set; }

        /// <summary>
        /// Текст последней ошибки
        /// </summary>
        public string ErrorMessage { get; protected set; }

        /// <summary>
        /// Читает данные
        /// </summary>
        public virtual void GetData()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
