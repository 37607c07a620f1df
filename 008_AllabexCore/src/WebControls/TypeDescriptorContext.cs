using System.ComponentModel;
using System;

namespace Allabex.Core.WebControls
{

    /// <summary>
    /// Контекст презентации для свойства
    /// </summary>
    internal class TypeDescriptorContext : ITypeDescriptorContext
    {
        /// <summary>
        /// Only the property descriptor carries state; every other member answers with null, false
        /// or nothing, so callers get no container, instance or services from this context.
        /// </summary>
        private PropertyDescriptor m_propdesc;

        #region ITypeDescriptorContext Members

        /// <summary>
        /// Контейнер
        /// </summary>
        public IContainer Container
        {
            get { return null; }
        }

        /// <summary>
        /// Исходный объект
        /// </summary>
        public object Instance
        {
            get { return null; }
        }

        /// <summary>
        /// Дескриптор свойства
        /// </summary>
        public PropertyDescriptor PropertyDescriptor
        {
            get { return m_propdesc; }
            set { m_propdesc = value; }
        }

        /// <summary>
        /// Вызывается, если компонент был изменен
        /// </summary>
        public void OnComponentChanged()
        {
        }

        /// <summary>
        /// Вызывается, если компонент меняется
        /// </summary>
        /// <returns></returns>
        public bool OnComponentChanging()
        {
            // Returning false tells the caller the change may not go ahead, so anything that
            // checks this before editing will stop.
            return false;
        }

        #endregion

        #region IServiceProvider Members


        /// <summary>
        /// Получает сервис по типу
        /// </summary>
        /// <param name="m_type">Тип объекта</param>
        /// <returns>Объект</returns>
        public object GetService(Type m_type)
        {
            return null;
        }

        #endregion
    }
}
