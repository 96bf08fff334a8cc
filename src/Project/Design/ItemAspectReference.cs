/*
 * Represents an item aspect reference that writes itself to XML as one ItemAspectReference element
 * holding its item type, two express ids, hierarchy item id and relative flag, and copies itself
 * field by field when cloned.
 */
using System.Xml;

namespace EVRALIX.Project.Design
{
    internal class ItemAspectReference : ItemReference
    {
        #region Methods

        /// <summary>
        /// Hands the referenced object and relative flag straight to the base constructor; nothing
        /// is added here.
        /// </summary>
        public ItemAspectReference(IReferenceObject referenceObject, bool isRelative)
            : base(referenceObject, isRelative)
        {
        }

        public ItemAspectReference()
        {
        }

        // Element names shared with ItemReference's Import and WriteXml.
        private const string RelativeReferenceTagName = "ItemAspectReference", ItemTypeTagName = "ItemType",
            Express_Object_IdTagName = "express_Object_ID", ExpressIdTagName = "express_ID",
            Hier_Ext_ItemIdTagName = "Hier_Ext_ItemID", IsRelativeTagName = "IsRelative";

        /// <summary>
        /// Writes the item aspect reference as XML.
        /// </summary>
        /// <param name="xmlWriter">XML writer.</param>
        public override void WriteXml(XmlWriter xmlWriter)
        {
            // All five child elements go inside one wrapper element, always in the order ItemType,
            // express_Object_ID, express_ID, Hier_Ext_ItemID, IsRelative.
            xmlWriter.WriteStartElement(RelativeReferenceTagName);
            xmlWriter.WriteElementString(ItemTypeTagName, ItemType.ToString());
            xmlWriter.WriteElementString(Express_Object_IdTagName, express_Object_ID.ToString());
            xmlWriter.WriteElementString(ExpressIdTagName, express_ID.ToString());
            xmlWriter.WriteElementString(Hier_Ext_ItemIdTagName, Hier_Ext_ItemID);
            xmlWriter.WriteElementString(IsRelativeTagName, IsRelative.ToString());
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Clones an item reference.
        /// </summary>
        /// <returns>The cloned reference.</returns>
        public override ItemReference Clone()
        {
            // Builds the copy through the private copy constructor, so the clone keeps the
            // ItemAspectReference type.
            return new ItemAspectReference(this);
        }

        private ItemAspectReference(ItemAspectReference reference)
        {
            // The interface reference is assigned, not duplicated, so the clone and its source
            // point at the same referenced object.
            ReferenceObject = reference.ReferenceObject;
            IsRelative = reference.IsRelative;
            express_Object_ID = reference.express_Object_ID;
            express_ID = reference.express_ID;
            Hier_Ext_ItemID = reference.Hier_Ext_ItemID;
        }

        #endregion Methods
    }
}
