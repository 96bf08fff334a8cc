/*
 * Byte enum of description reference kinds. DescriptionDocument (2) and DescriptionPicture (3)
 * carry no StringValue or DisplayValue.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    public enum DescriptionReferenceType : byte
    {
        [StringValue("Tests")]
        [DisplayValue("Tests")]
        Tests = 0,

        [StringValue("FaultGroups")]
        [DisplayValue("Fault Groups")]
        FaultGroups = 1,
        DescriptionDocument, DescriptionPicture
    }
}
