/*
 * Declares a managed wrapper for a COM license class. Creating it with new makes the runtime
 * instantiate the COM class identified by the Guid attribute. Each extern method has no managed
 * body and is carried out by that COM object, with strings passed as BSTRs. Return codes and out
 * values are whatever the COM server produces.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EVRALIX.Licensing
{
    /// <summary>
    /// ComImport with ClassInterfaceType.None means callers reach the object only through ILicense.
    /// The DispId numbers must match the server's dispatch IDs for dispatch calls to land on the
    /// right member.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("44C9AD9C-0AED-4988-8968-60A6CB5BB5A3")]
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class License : ILicense
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern string GetLicenseString();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public extern int SetLicenseOption([In] [MarshalAs(UnmanagedType.BStr)] string option, [In] [MarshalAs(UnmanagedType.BStr)] string value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public extern void ResetLicense();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public extern int ConvertErrorCode([In] int errorCode);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public extern void SetTimeout(int timeout);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public extern int AddFeature([In] [MarshalAs(UnmanagedType.BStr)] string feature, [In] [MarshalAs(UnmanagedType.BStr)] string version);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public extern int CheckOutFeature([In] [MarshalAs(UnmanagedType.BStr)] string feature, [In] [MarshalAs(UnmanagedType.BStr)] string version, [In] int count, out int result);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern string GetHostId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public extern int ValidateLicense([In] [MarshalAs(UnmanagedType.BStr)] string feature, [In] [MarshalAs(UnmanagedType.BStr)] string version, [MarshalAs(UnmanagedType.I2)] out FLEX_ERROR error);
    }
}
