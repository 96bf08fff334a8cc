/*
 * Byte enum of text edit kinds, values 0 to 6 with StringValue texts. None takes the next value,
 * 7, and has no text, so it is distinct from Unspecified (0).
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Instructions
{
    public enum EditType : byte
    {
        [StringValue("Unspecified")]
        Unspecified = 0,
        [StringValue("TextChange")]
        TextChange = 1,
        [StringValue("CrossOut")]
        CrossOut = 2,
        [StringValue("FontRegular")]
        FontRegular = 3,
        [StringValue("FontBold")]
        FontBold = 4,
        [StringValue("FontItalic")]
        FontItalic = 5,
        [StringValue("FontUnderline")]
        FontUnderline = 6,
        None
    }
}
