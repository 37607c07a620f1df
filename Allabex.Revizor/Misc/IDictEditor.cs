namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Элемент, редактирующий ссылку на справочник в привязанной записи
    /// (DictionaryUpdController.ChangeBoundData записывает в нее выбранные коды).
    /// </summary>
    public interface IDictEditor
    {
        /// <summary>
        /// Привязанная запись (DataRow)
        /// </summary>
        object DataSource { get; set; }

        /// <summary>
        /// Поле записи, в которое пишется код выбранной записи справочника
        /// </summary>
        string DataSourceFieldLinks { get; set; }

        /// <summary>
        /// Таблица с выбранными кодами; пусто - таблица привязанной записи
        /// </summary>
        string Relation { get; set; }
    }

    /// <summary>
    /// Перед открытием справочника
    /// </summary>
    public delegate void BeforeDictionaryEventHandler(object sender, System.EventArgs e);
}
