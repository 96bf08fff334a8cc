/*
 * Holds one named item and resolves its text on request, either as a literal or by using Value as
 * an attribute name in entity or formula data.
 */
using EVRALIX.Project;
using EVRALIX.Project.Types;

namespace EVRALIX.Project.TRD
{
    internal class TRDDocumentItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public ItemSource Source { get; set; }

        public TRDDocumentItem(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Name mismatch gives NOT_MATCHED and leaves result as passed, so callers can try each
        /// item in turn.
        /// </summary>
        public CheckReturn ResolveValue(string name, AttributeCollection entityData, AttributeCollection formulaData, ref string result)
        {
            if (this.Name != name)
                return CheckReturn.NOT_MATCHED;
            switch (Source)
            {
                case ItemSource.STRING:
                    result = Value;
                    break;
                // Value is read as an attribute name here, and a null collection or unknown
                // attribute gives ERROR with result untouched.
                case ItemSource.ENTITY_DATA:
                    if (entityData == null) return CheckReturn.ERROR;
                    Attr entityAttr = entityData.FindByName(Value);
                    if (entityAttr == null) return CheckReturn.ERROR;
                    result = entityAttr.ToString();
                    break;
                case ItemSource.FORMULA_DATA:
                    if (formulaData == null) return CheckReturn.ERROR;
                    Attr formulaAttr = formulaData.FindByName(Value);
                    if (formulaAttr == null) return CheckReturn.ERROR;
                    result = formulaAttr.ToString();
                    break;
                // Any other source still reports OK but leaves result unchanged.
                default:
                    break;
            }
            return CheckReturn.OK;
        }
    }
}
