using System;
using System.IO;

namespace EVRALIX.Project.Overlays.PAServices.XML
{
    /// <summary>Element names of the overlay XML file; reading and writing share them.</summary>
    internal static class Constants
    {
        public const string OverlayNode = "Overlay";
        public const string OverlayNamespace = "";
        public const string DiagMLNode = "DiagML";
        public const string OverlayScaleNode = "OverlayScale";
        public const string AssociationNode = "Association";
        public const string AnnotationNode = "Annotation";
        public const string AssociationGroupsNode = "AssociationGroups";
        public const string PopupMessagesNode = "PopupMessages";
    }
}

namespace EVRALIX.Project.Overlays
{
    internal static class Resources
    {
        public const string TempOverlayExtension = ".tmp";
        public const string OverlayTypeName = "Overlay: ";
        public const string Title_Error__SCHEMATIC_OVERLAY_SAVE = "Overlay save error";
        public const string Title_Error__SCHEMATIC_OVERLAY_UPLOAD = "Overlay load error";
        public const string Error__INVALID_SCHEMATIC_OVERLAY_NOT_UPLOADED = "The overlay file was not found: ";
    }

    internal static class PathConstants
    {
        /// <summary>The application data folder in which a saved overlay may replace an existing file.</summary>
        public static readonly string AppDataFolder_RAMDisk = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EVRALIX");
    }
}
