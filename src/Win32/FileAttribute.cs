/*
 * Int file attribute bit flags, combined with | and tested with &; for example, Hidden | System
 * gives 0x2 | 0x4 = 0x6.
 */
using System;

namespace EVRALIX.Win32
{
    [Flags]
    enum FileAttribute : int
    {
        ReadOnly = 0x00000001,
        Hidden = 0x00000002,
        System = 0x00000004,
        Directory = 0x00000010,
        Archive = 0x00000020,
        Device = 0x00000040,
        Normal = 0x00000080,
        Temporary = 0x00000100,
        SparseFile = 0x00000200,
        ReparsePoint = 0x00000400,
        Compressed = 0x00000800,
        Offline = 0x00001000,
        NotContentIndexed = 0x00002000,
        Encrypted = 0x00004000,
        IntegrityStream = 0x00010000
    }
}
