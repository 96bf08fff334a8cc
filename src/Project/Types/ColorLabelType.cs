namespace EVRALIX.Project.Types
{
    public enum ColorLabelType
    {
        /// <summary>
        /// Equal is drawn as a full box, Less as a thin bar and Greater as a thicker bar.
        /// </summary>
        Equal,
        Less,
        Greater,
        Auto = Equal,
        Default = Equal,
        Net = Less,
        Tag = Less,
        Pipe = Greater
    }
}
