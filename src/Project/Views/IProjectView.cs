/*
 * Contract for a project view with a type, an editable name, and Clone.
 */
namespace EVRALIX.Project.Views
{
    public interface IProjectView
    {
        ProjectViewType ViewType { get; }

        string Name { get; set; }

        IProjectView Clone();
    }
}
