/*
 * Declares a fixed-layout record holding an icon handle, an icon index, attribute bits and two
 * inline fixed-length strings, laid out sequentially for exchange with unmanaged code.
 */
using System;
using System.Runtime.InteropServices;

namespace EVRALIX.Win32
{
    #region Collection of structs

    [StructLayout( LayoutKind.Sequential, CharSet = CharSet.Auto )]
    struct SHFILEINFO
    {
        const int MAX_PATH = 260;
        const int MAX_TYPE = 80;
        public IntPtr Icon;
        public int IconIndex;
        public uint Attributes;

        /// <summary>
        /// ByValTStr embeds the text as a 260-character buffer inside the struct itself, so longer
        /// values are cut off when marshaled.
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = MAX_PATH )]
        public string DisplayName;

        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = MAX_TYPE )]
        public string TypeName;

        /// <summary>
        /// The flag is not read; this constructor yields empty strings where a default struct would
        /// hold nulls.
        /// </summary>
        public SHFILEINFO( bool initialize )
        {
            Icon = IntPtr.Zero;
            IconIndex = 0;
            Attributes = 0;
            DisplayName = string.Empty;
            TypeName = string.Empty;
        }
    }

    #endregion
}
