namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Автозаполнение корреспондента документа (поле AUTOCORR вида документа и документа шаблона
    /// задачи; NULL - без автозаполнения); DIRECTORC - корреспондентом берется руководитель
    /// </summary>
    public enum AutoCorrMethod
    {
        [EnumValueText(0, "Объект ревизии")]
        Object = 0,
        [EnumValueText(1, "Указанный корреспондент")]
        Given = 1
    }

    /// <summary>
    /// Автоподпись документа (поле AUTOSIGN; NULL - без автоподписи, иначе формула AUTOSIGNFORMULA)
    /// </summary>
    public enum AutoSignMethod
    {
        [EnumValueText(0, "Руководитель ревизии")]
        Head = 0,
        [EnumValueText(1, "Исполнитель задачи")]
        Executor = 1
    }

    /// <summary>
    /// Расчетный показатель заводится автоматически для сотрудника (поле AUTOPERSON; NULL - нет)
    /// </summary>
    public enum AutoPersonMethod
    {
        [EnumValueText(0, "Руководитель ревизии")]
        Head = 0,
        [EnumValueText(1, "Участники ревизии")]
        Members = 1
    }
}
