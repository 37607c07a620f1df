/*
 * Declares COM interop types for a video preview object: an interface whose single member sets its
 * device, and a class bound to that interface, so managed callers reach the native object through
 * runtime-dispatched calls.
 */
namespace WIA
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security.Permissions;

    [ComImport, TypeLibType((short) 4160), Guid("4DDC737E-B426-4FB7-AD48-7448F53E5CB6")]
    public interface IVideoPreview
    {
        /// <summary>
        /// Setter for dispatch member 1; the device is passed to the COM object as an interface
        /// pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1), TypeLibFunc((short) 0x400), SpecialName]
        void let_Device([In, MarshalAs(UnmanagedType.Interface)] WIA.Device ppResult);
    }

    [Guid("0B5F2CC8-5E1E-44F9-899B-3B789705AFCA"), ClassInterface(ClassInterfaceType.None), ComImport, TypeLibType((short) 2)]
    public class VideoPreviewClass : IVideoPreview, WIA.VideoPreview
    {
        /// <summary>
        /// Has no managed body; because the class is a COM import, calls go to the native
        /// implementation.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(1), TypeLibFunc((short) 0x400)]
        public extern virtual void let_Device([In, MarshalAs(UnmanagedType.Interface)] WIA.Device ppResult);
    }
}
