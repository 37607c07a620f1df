namespace QUAVANIA.Views.Internal {
    using System.ComponentModel;
    /// <summary>
    ///    <para>Encapsulates the structure used by the native method CreateWindow.</para>
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class WindowStyle {
        // The window has a thin-line border.
        //
        public const int WS_BORDER =        unchecked((int)0x00800000);

        // The window has a border with a sunken edge.
        //
        public const int WS_EX_CLIENTEDGE = unchecked((int)0x00000200);
    }
}
