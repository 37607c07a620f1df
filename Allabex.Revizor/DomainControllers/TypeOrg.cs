namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Тип организации (код записи справочника DICTIONARY_STYPEORG)
    /// </summary>
    public enum TypeOrg
    {
        /// <summary>Ревизующая организация</summary>
        Revizor = 1,
        R = Revizor,
        Type_RevizOrg = Revizor,
        /// <summary>Министерство финансов</summary>
        Minfin = 2,
        /// <summary>Финансовый орган</summary>
        FinOrgan = 3,
        FinOrg = FinOrgan,
        /// <summary>Контролируемая организация</summary>
        Контролируемое = 4
    }
}
