/*
 * Gives display names for an IProjectView: a ProjectView uses Name, or the file-name part of
 * ViewFilename; a HierData uses Name for both; other types get empty strings.
 */
using System.IO;
using EVRALIX.Project.Design;

namespace EVRALIX.Project.Views;

internal static class IProjectViewExtensions
{
    public static string GetDisplayName(this IProjectView a)
    {
        return a is ProjectView ? ((ProjectView)a).Name : (a is HierData ? ((HierData)a).Name : string.Empty);
    }

    public static string GetDisplayFileName(this IProjectView a)
    {
        return a is ProjectView ? Path.GetFileName(((ProjectView)a).ViewFilename) : (a is HierData ? ((HierData)a).Name : string.Empty);
    }
}
