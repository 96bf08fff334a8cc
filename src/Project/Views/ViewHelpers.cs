using System;
using EVRALIX.Serialization;
using O2S.Components.PDFRender4NET;

namespace EVRALIX.Project.Views
{
    /// <summary>The version header that starts a stored related view.</summary>
    internal static class Serializers
    {
        public static short BeginReadClass(ProjectReader reader) => reader.ReadVersion();

        public static int BeginWrite(ProjectWriter writer, short version) => writer.Write(version);
    }

    internal static class Contract
    {
        public static void Requires(object argument)
        {
            if (argument == null)
                throw new ArgumentNullException(nameof(argument));
        }
    }

    internal static class Pdf
    {
        public static PDFFile OpenDocument(string filename) => PDFFile.Open(filename);
    }

    internal static class PdfHelpers
    {
        public static int GetActualPageCount(PDFFile file) => file.PageCount;
    }
}

namespace EVRALIX.Project.Views
{
    /// <summary>Element names of a project view in the XML.</summary>
    internal static class XMLConstants
    {
        public const string View = "View";
        public const string ViewID = "ID";
        public const string ParentID = "ParentID";
        public const string ViewName = "Name";
        public const string ViewDescription = "Description";
        public const string ViewClassification = "Classification";
        public const string ViewMimeType = "MimeType";
        public const string ViewFile = "File";
        public const string ViewHierarchy = "OverlayReference";
        public const string ViewSortPosition = "SortPosition";
        public const string RelatedView = RelatedHierarchyCollection.ELEMENT_ROOT;
    }
}

namespace EVRALIX.Project.Views
{
    /// <summary>Thrown where a project class does not support the operation asked of it.</summary>
    public class ProjectException : System.Exception
    {
    }
}
