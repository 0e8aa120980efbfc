/*
 * COM interop declaration of the MSHTML document interface, marked [TypeIdentifier] so the runtime
 * treats it as equivalent to other definitions with the same GUID. It declares only body and
 * write.
 */
namespace mshtml
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), TypeIdentifier]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        [DispId(0x3ec)]
        IHTMLElement body { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ec)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x41e)]
        void write([In] params object[] psarray);
    }
}
