namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Логическое значение с третьим состоянием (исключение, не задано).
    /// </summary>
    public enum KSBoolean
    {
        eNO = 0,
        eYES = 1,
        Exception = 2,
        False = eNO,
        True = eYES,
        Off = eNO,
        On = eYES,
        KSTrue = eYES
    }
}
