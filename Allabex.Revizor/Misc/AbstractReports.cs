using System.Collections.Generic;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Фабрика отчетов: создает продукт - отчет для своей среды (web, Windows)
    /// </summary>
    public abstract class AbstractFactoryReport
    {
        public abstract AbstractProductReport CreateProductReport();
    }

    /// <summary>
    /// Отчет: форма его параметров и построение файлов отчета по параметрам
    /// </summary>
    public abstract class AbstractProductReport
    {
        /// <summary>
        /// Параметры формы отчета linkVar (объект objCode)
        /// </summary>
        public abstract object CreateFormParams(int linkVar, string objCode, string title, int objectLink, string gateCode);

        /// <summary>
        /// Строит отчет; возвращает пути к файлам отчета
        /// </summary>
        public abstract List<string> CreateReport(Parameters pars);
    }
}
