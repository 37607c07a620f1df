namespace WIA
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The WIA Automation device (IDevice of wiaaut.dll), as VideoPreview takes it. Only passed
    /// on as an interface pointer here, so none of its members are declared.
    /// </summary>
    [ComImport, TypeLibType((short) 4160), Guid("3714EAC4-F413-426B-B1E8-DEF2BE99EA55")]
    public interface Device
    {
    }
}
