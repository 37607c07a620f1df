namespace QUAVANIA.Views.Internal
{
    /// <summary>
    /// The Win32 SystemParametersInfo actions passed by DrawUtil.
    /// </summary>
    internal sealed class SystemParametersInfoAction
    {
        public const int SPI_GETDROPSHADOW = 0x1024;

        private SystemParametersInfoAction()
        {
        }
    }
}
