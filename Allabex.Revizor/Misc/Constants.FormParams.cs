namespace Allabex.Revizor.Misc
{
    public static partial class Constants
    {
        /// <summary>Ключ сессии, под которым форма параметров (FormParams.aspx) находит свое описание; {0} - PageId</summary>
        public const string SessionKeyFormat = "FORMPARAMS_{0}";
    }
}
