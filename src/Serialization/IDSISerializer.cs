namespace EVRALIX.Serialization
{
    /// <summary>An object that writes itself to a project file and reads itself back.</summary>
    public interface IDSISerializer
    {
        void Read(ProjectReader reader);

        /// <returns>The number of bytes written.</returns>
        int Write(ProjectWriter writer);
    }

    /// <summary>An object with a second, compact layout for the embedded (workbench) format.</summary>
    public interface IDSIEmbeddedSerializer
    {
        void ReadEmbeddedFormat(ProjectReader reader);

        /// <returns>The number of bytes written.</returns>
        int WriteEmbeddedFormat(ProjectWriter writer);
    }
}
