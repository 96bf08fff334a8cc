namespace EVRALIX.Project
{
    /// <summary>Texts a design puts in the names it builds when there is nothing to build them from.</summary>
    public sealed class ProjectWordTable
    {
        public string ErrorOccurred => "Error";
    }
}
