namespace EVRALIX.Project.Types
{
    public enum ColorLabelType
    {
       /// <summary>
       /// The three labels are kept in order of position.
       /// </summary>
       FirstLabel,
        SecondLabel,
        ThirdLabel
    }
}
