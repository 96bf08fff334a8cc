/*
 * Holds a script action that links a description picture or document to a display choice, a
 * reference string and a list of document names, and saves it both as XML and in a binary project
 * format. The extension classes read the StringValue and DisplayValue attributes off enum fields,
 * and the lookup classes map that text back to enum values, so XML text round-trips through the
 * enums. WriteMembers and Import handle the XML side one element at a time, while Write and Read
 * handle the binary side and must keep the same field order. The property setters set
 * UpdateRequired only when a value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using EVRALIX.Enums;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Scripting
{
    internal static class DescriptionPanelDisplayTypeExtensions
    {
        /// <summary>
        /// Uses reflection to find the enum field named by the value and returns the text of its
        /// first StringValue attribute, or an empty string when the field has none.
        /// </summary>
        public static string GetStringValue(this DescriptionPanelDisplayType e)
        {
            StringValueAttribute[] attribute = (StringValueAttribute[])e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attribute.Length == 0) return "";

            return attribute[0].Value;
        }

        /// <summary>
        /// Same reflection lookup as GetStringValue, but for the DisplayValue attribute, which
        /// holds the text shown to users.
        /// </summary>
        public static string GetDisplayValue(this DescriptionPanelDisplayType e)
        {
            DisplayValueAttribute[] attribute = (DisplayValueAttribute[])e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            if (attribute.Length == 0) return "";

            return attribute[0].Value;
        }

        public static bool IsFirstValue(this DescriptionPanelDisplayType e) { return e == DescriptionPanelDisplayType.Selected; }
        public static bool IsSecondValue(this DescriptionPanelDisplayType e) { return e == DescriptionPanelDisplayType.All; }
    }

    internal class DescriptionPanelDisplayTypeClass
    {
        /// <summary>
        /// Walks the enum members in declaration order and returns the first whose StringValue
        /// equals s; when none matches it returns All, so unrecognised XML text becomes All without
        /// any error.
        /// </summary>
        public static DescriptionPanelDisplayType FindByStringValue(string s)
        {
            foreach (DescriptionPanelDisplayType value in DescriptionPanelDisplayType.All.GetType().GetEnumValues())
            {
                if (value.GetStringValue() == s) return value;
            }

            return DescriptionPanelDisplayType.All;
        }

        /// <summary>
        /// Mirrors FindByStringValue but matches on display text, again falling back to All.
        /// </summary>
        public static DescriptionPanelDisplayType FindByDisplayValue(string s)
        {
            foreach (DescriptionPanelDisplayType value in DescriptionPanelDisplayType.All.GetType().GetEnumValues())
            {
                if (value.GetDisplayValue() == s) return value;
            }

            return DescriptionPanelDisplayType.All;
        }
    }

    internal static class DescriptionReferenceTypeExtensions
    {
        /// <summary>
        /// Reflection lookup of the StringValue attribute for this enum, returning an empty string
        /// when the field has none.
        /// </summary>
        public static string GetStringValue(this DescriptionReferenceType e)
        {
            StringValueAttribute[] attribute = (StringValueAttribute[])e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attribute.Length == 0) return "";

            return attribute[0].Value;
        }

        public static string GetDisplayValue(this DescriptionReferenceType e)
        {
            DisplayValueAttribute[] attribute = (DisplayValueAttribute[])e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            if (attribute.Length == 0) return "";

            return attribute[0].Value;
        }
    }

    internal class DescriptionReferenceTypeClass
    {
        /// <summary>
        /// Returns the first member whose StringValue equals s, or DescriptionPicture when nothing
        /// matches.
        /// </summary>
        public static DescriptionReferenceType FindByStringValue(string s)
        {
            foreach (DescriptionReferenceType value in DescriptionReferenceType.DescriptionPicture.GetType().GetEnumValues())
            {
                if (value.GetStringValue() == s) return value;
            }

            return DescriptionReferenceType.DescriptionPicture;
        }

        public static DescriptionReferenceType FindByDisplayValue(string s)
        {
            foreach (DescriptionReferenceType value in DescriptionReferenceType.DescriptionPicture.GetType().GetEnumValues())
            {
                if (value.GetDisplayValue() == s) return value;
            }

            return DescriptionReferenceType.DescriptionPicture;
        }
    }

    public class DescriptionTypeAction : ScriptAction
    {
        /// <summary>
        /// Version marker written as a short at the start of this class's binary block; Read
        /// consumes it without checking its value.
        /// </summary>
        private readonly static short FILEVER = 0;

        private ScriptActionType scriptActionType;

        private DescriptionReferenceType descriptionType;
        private DescriptionPanelDisplayType source;
        private String reference;
        private List<string> documents;

        public override ScriptActionType type { get { return scriptActionType; } internal set { scriptActionType = value; } }

        public override int ReferenceTypeID { get { return (int)scriptActionType; } }

        public DescriptionReferenceType DescriptionType
        {
            get { return descriptionType; }
            set
            {
                if (descriptionType == value) return;
                descriptionType = value;
                UpdateRequired = true;
            }
        }

        public DescriptionPanelDisplayType DisplayType
        {
            get { return source; }
            set
            {
                if (source == value) return;
                source = value;
                UpdateRequired = true;
            }
        }

        public string Reference
        {
            get { return reference; }
            set
            {
                if (reference == value) return;
                reference = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// The setter compares list references only, so adding items to or removing them from the
        /// returned list does not set UpdateRequired.
        /// </summary>
        public List<string> Documents
        {
            get { return documents; }
            set
            {
                if (documents == value) return;
                documents = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Leaves the action type at its default value; the other fields start as a picture
        /// description, display of All, an empty reference and an empty document list, so none of
        /// them is null.
        /// </summary>
        public DescriptionTypeAction() : base()
        {
            descriptionType = DescriptionReferenceType.DescriptionPicture;
            source = DescriptionPanelDisplayType.All;
            reference = string.Empty;
            documents = new List<string>();
        }

        public DescriptionTypeAction(ScriptActionType type) : base()
        {
            scriptActionType = type;
            // Only DescriptionPictureAssociation gives a picture description; every other action
            // type gets a document description.
            descriptionType = type == ScriptActionType.DescriptionPictureAssociation ? DescriptionReferenceType.DescriptionPicture : DescriptionReferenceType.DescriptionDocument;
            source = DescriptionPanelDisplayType.All;
            reference = string.Empty;
            documents = new List<string>();
        }

        public override Boolean Import(MlReader reader, String label)
        {
            // The base class gets the first chance at each label, and a true result there means it
            // has already consumed the element.
            if (base.Import(reader, label)) return true;

            if (label == "DescriptionType")
            {
                descriptionType = DescriptionReferenceTypeClass.FindByStringValue(reader.Element(label));
            }
            else if (label == "Display")
            {
                source = DescriptionPanelDisplayTypeClass.FindByStringValue(reader.Element(label));
            }
            else if (label == "Reference")
            {
                reference = reader.Element(label);
            }
            else if (label == "Document")
            {
                // Each Document element appends to the list, so repeated elements build it up in
                // file order.
                documents.Add(reader.Element(label));
            }
            else
            {
                // Unknown labels return false so the caller can decide what to do with them.
                return false;
            }
            return true;
        }

        protected override void WriteMembers(XmlWriter writer)
        {
            base.WriteMembers(writer);

            // Enums are written as their StringValue text, which Import turns back into values
            // through FindByStringValue.
            writer.WriteElementString("DescriptionType", descriptionType.GetStringValue());
            writer.WriteElementString("Display", source.GetStringValue());
            writer.WriteElementString("Reference", reference);
            foreach (string document in documents)
            {
                writer.WriteElementString("Document", document);
            }
        }

        public override void Read(ProjectReader a)
        {
            int count = 0;
            
            // The read order must match Write exactly: base data, the version short, one byte for
            // each of the two enums, the reference string, then a 32-bit count followed by that
            // many strings.
            base.Read(a);

            a.ReadInt16();
            descriptionType = (DescriptionReferenceType)a.ReadByte();
            source = (DescriptionPanelDisplayType)a.ReadByte();
            reference = a.ReadString();

            count = a.ReadInt32();
            // Sizing the list before the loop means appending count strings does not make it grow
            // again.
            documents.Capacity = count;
            while (count-- > 0)
            {
                // Strings are appended to whatever the list already holds; a newly constructed
                // action starts with an empty list.
                documents.Add(a.ReadString());
            }
        }

        public override Int32 Write(ProjectWriter a)
        {
            int byteCount = base.Write(a);
            int total;
            a.Write(FILEVER);
            a.Write((byte)descriptionType);
            a.Write((byte)source);
            byteCount += a.WriteString(reference);
            total = documents.Count;
            a.Write(total);
            // Each document's written byte count is added to byteCount, so the return value covers every
            // string written.
            for (int index = 0; index < total; byteCount += a.WriteString(documents[index]), ++index) ;
            
            // The 8 covers the fixed-size fields that are not added to byteCount: 2 bytes for
            // FILEVER, 1 byte for each enum and 4 bytes for the document count; with a base of 10
            // bytes, a reference costing 5 and two documents costing 3 each, the result is 8 + 10
            // + 5 + 3 + 3 = 29.
            return 8 + byteCount;
        }
    }
}
