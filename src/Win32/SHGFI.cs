using System;
using Microsoft.Win32;

namespace EVRALIX.Win32
{
    /// <summary>
    /// Flags for SHGetFileInfo, which can be combined. The first group chooses what is fetched; the
    /// second group from LargeIcon onwards changes how the icon is fetched. The groups share no
    /// bits except that LargeIcon is zero, so it is the default whenever SmallIcon is not set, and
    /// testing it with HasFlag is always true.
    /// </summary>
    [Flags]
    enum SHGFI : uint
    {
        /// <summary>get icon</summary>
        Icon=0x000000100,                     
        /// <summary>get display name</summary>
        DisplayName=0x000000200,              
        /// <summary>get type name</summary>
        TypeName=0x000000400,                 
        /// <summary>get attributes</summary>
        Attributes=0x000000800,               
        /// <summary>get icon location</summary>
        IconLocation=0x000001000,             
        /// <summary>return exe type</summary>
        ExeType=0x000002000,                 
        /// <summary>get system icon index</summary>
        SysIconIndex=0x000004000,             
        /// <summary>put a link overlay on icon</summary>
        LinkOverlay=0x000008000,               
        /// <summary>show icon in selected state</summary>
        Selected=0x000010000,                     
        /// <summary>get only specified attributes</summary>          
        AttributesSpecified=0x000020000,            
 
        /// <summary>get large icon</summary>             
        LargeIcon=0x000000000,                
        /// <summary>get small icon</summary>
        SmallIcon	=0x000000001,             
        /// <summary>get open icon</summary>          
        OpenIcon=0x000000002,                 
        /// <summary>get shell size icon</summary>      
        ShellIconSize=0x000000004,            
        /// <summary>pszPath is a pidl</summary>      
        Pidl=0x000000008,                          
        /// <summary>use passed dwFileAttribute</summary>  
        UseFileAttributes=0x000000010,
        /// <summary>apply the appropriate overlays</summary>
        AddOverlays=0x000000020,
        /// <summary>get the index of the overlay</summary>
        OverlayIndex=0x000000040
    }
}
