using System;

namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Описание (объект инициализации) комплекса.
    /// </summary>
    [Serializable]
    public class ProjectClass
    {
        public string Name { get; set; }
        public string Version { get; set; }
        /// <summary>Версия базы данных</summary>
        public string DbVersion { get; set; }
        public string Email { get; set; }
        /// <summary>Код корня главного меню в дереве объектов</summary>
        public string MainMenuQuery { get; set; }
        /// <summary>Плагин запуска Windows-клиента (OBJECT_INIT_METHOD)</summary>
        public string StartUpMethod { get; set; }
        /// <summary>Плагин запуска веб-клиента (OBJECT_INIT_METHOD_WEB)</summary>
        public string StartUpMethodWeb { get; set; }
    }
}
