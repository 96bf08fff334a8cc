/*
 * Inserts a file-based TRD template into a Word text field, wrapped in section breaks, and saves
 * and loads its settings as XML attributes. RenderTo adds the BreaksBefore breaks, applies the
 * template named by Filename with the header and footer copy flags, then adds the BreaksAfter
 * breaks. The break lists hold SlotKind values as bytes. WriteXmlElements joins them into
 * backtick-separated names through BreakTypeClass, and Import splits and parses them back.
 * Property setters set UpdateRequired only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using EVRALIX.Xml;
using EVRALIX.DataConverters.MSWordReports.TRDEngine;
using EVRALIX.Project;

namespace EVRALIX.DataConverters.MSWordReports.DataFields
{
    public class ScriptItem : TemplateField
    {
        /// <summary>
        /// Assigning the current value returns early, so UpdateRequired is left as it was.
        /// </summary>
        public int SortPosition
        {
            get
            {
                return _sortPosition;
            }
            set
            {
                if (_sortPosition == value)
                {
                    return;
                }

                _sortPosition = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Stays -1 until the constructor, the setter or Import assigns it.
        /// </summary>
        private int _sortPosition = -1;

        /// <summary>
        /// Each byte is a SlotKind value. The list itself is mutable, and adding entries to it does
        /// not set UpdateRequired.
        /// </summary>
        public List<byte> BreaksBefore { get; private set; }

        public List<byte> BreaksAfter { get; private set; }

        public bool CopyHeadersToNewSection
        {
            get
            {
                return _copyHeadersToNewSection;
            }
            set
            {
                if (_copyHeadersToNewSection == value)
                {
                    return;
                }

                _copyHeadersToNewSection = value;
                UpdateRequired = true;
            }
        }
        private bool _copyHeadersToNewSection;

        public bool CopyFootersToNewSection
        {
            get
            {
                return _copyFootersToNewSection;
            }
            set
            {
                if (_copyFootersToNewSection == value)
                {
                    return;
                }

                _copyFootersToNewSection = value;
                UpdateRequired = true;
            }
        }
        private bool _copyFootersToNewSection;

        /// <summary>
        /// Order matters: the breaks before go in first, then the template, then the breaks after,
        /// so the template lands between the two groups of section breaks.
        /// </summary>
        public void RenderTo(ITextContent wField, TRDDefinition trdDefinition, ProjectData projectData)
        {
            // first deal with breaks before new section TRD
            foreach (SlotKind breakType in BreaksBefore)
            {
                // The foreach variable type casts each stored byte to SlotKind. It is boxed into
                // an object because InsertSectionBreak takes its argument by ref, and a fresh box
                // is made on each pass.
                object breakObject = breakType;
                wField.InsertSectionBreak(ref breakObject);
            }

            // then add the TRD which handles CopyHeadersToNewSection and CopyFootersToNewSection
            TRDScriptingFactory.ApplyFileTemplate(wField, Filename, trdDefinition, projectData, CopyHeadersToNewSection,
                CopyFootersToNewSection);

            // then breaks after other TRD
            foreach (SlotKind breakType in BreaksAfter)
            {
                object breakObject = breakType;
                wField.InsertSectionBreak(ref breakObject);
            }
        }

        public string ItemTypeValue
        {
            get
            {
                // For example, a Name of "Intro" gives "Script Item Intro".
                return string.Concat("Script Item ", Name);
            }
        }

        public string TRDValue
        {
            get
            {
                return Filename;
            }
        }

        public ScriptItem()
        {
            BreaksBefore = new List<byte>();
            BreaksAfter = new List<byte>();
            _copyHeadersToNewSection = false;
            _copyFootersToNewSection = false;
        }

        /// <summary>
        /// Fields are assigned directly rather than through the setters, so building an item this
        /// way never touches UpdateRequired.
        /// </summary>
        public ScriptItem(int sortPosition, string trdFilename, string scriptName)
        {
            _sortPosition = sortPosition;
            Filename = trdFilename;
            Name = scriptName;
            BreaksBefore = new List<byte>();
            BreaksAfter = new List<byte>();
            _copyHeadersToNewSection = false;
            _copyFootersToNewSection = false;
        }
        /// <summary>
        /// New lists are built rather than sharing the original's, so breaks added to the clone do
        /// not appear in the original.
        /// </summary>
        public ScriptItem(ScriptItem original) :
            base(original)
        {
            _sortPosition = original._sortPosition;
            BreaksBefore = new List<byte>();
            foreach (byte i in original.BreaksBefore)
            {
                BreaksBefore.Add(i);
            }
            BreaksAfter = new List<byte>();
            foreach (byte i in original.BreaksAfter)
            {
                BreaksAfter.Add(i);
            }

            _copyHeadersToNewSection = original._copyHeadersToNewSection;
            _copyFootersToNewSection = original._copyFootersToNewSection;
        }

        public override DataField Clone()
        {
            return new ScriptItem(this);
        }

        /// <summary>
        /// The base class gets the first chance at each attribute, and a true result from it ends
        /// the call. Otherwise the attribute name is matched here, and false is returned for any
        /// name neither class knows. Break attributes are appended to whatever the lists already
        /// hold.
        /// </summary>
        public override bool Import(MlReader xmlReader, string currentNodePath)
        {
            if (base.Import(xmlReader, currentNodePath))
            {
                return true;
            }

            if (currentNodePath == "SortPosition")
            {
                _sortPosition = xmlReader.ReadIntAttribute(currentNodePath);
            }
            else if (currentNodePath == "BreaksBefore")
            {
                // For example, "Page`Next page" splits into "Page" and "Next page", and the empty
                // pieces produced by "``" are dropped. Names TryParse rejects are skipped without
                // error.
                string[] breakTypes = xmlReader.ReadAttributeWithName(currentNodePath).
                    Split(new char[] { '`' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < breakTypes.Length; i++)
                {
                    if (BreakTypeClass.TryParse(breakTypes[i], out SlotKind breakType))
                    {
                        BreaksBefore.Add((byte)breakType);
                    }
                }
            }
            else if (currentNodePath == "BreaksAfter")
            {
                string[] breakTypes = xmlReader.ReadAttributeWithName(currentNodePath).
                    Split(new char[] { '`' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < breakTypes.Length; i++)
                {
                    // The parsed SlotKind is stored as a byte to match the list's element type.
                    if (BreakTypeClass.TryParse(breakTypes[i], out SlotKind breakType))
                    {
                        BreaksAfter.Add((byte)breakType);
                    }
                }
            }
            else if (currentNodePath == "CopyHeaders")
            {
                _copyHeadersToNewSection = xmlReader.ReadBooleanAttribute(currentNodePath);
            }
            else if (currentNodePath == "CopyFooters")
            {
                _copyFootersToNewSection = xmlReader.ReadBooleanAttribute(currentNodePath);
            }
            else
            {
                return false;
            }

            return true;
        }

        protected override void WriteXmlElements(XmlWriter writer)
        {
            base.WriteXmlElements(writer);

            // SortPosition is written even when it is still the default -1.
            writer.WriteAttributeString("SortPosition", _sortPosition.ToString());

            StringBuilder sb = new StringBuilder();

            // A backtick goes only between entries, so [Page, Continuous] is written as
            // "Page`Continuous". An empty list writes an empty attribute, which Import reads back
            // as no breaks.
            int numberOfBreaksBefore = BreaksBefore.Count;
            for (int i = 0; i < numberOfBreaksBefore; i++)
            {
                if (i > 0)
                {
                    sb.Append('`');
                }
                // A SlotKind that ToName does not list becomes an empty name, and the
                // RemoveEmptyEntries split drops it on import.
                sb.Append(BreakTypeClass.ToName((SlotKind)BreaksBefore[i]));
            }
            writer.WriteAttributeString("BreaksBefore", sb.ToString());

            // The builder is cleared and reused, so the after-list starts from an empty string.
            sb.Clear();
            int numberOfBreaksAfter = BreaksAfter.Count;
            for (int i = 0; i < numberOfBreaksAfter; i++)
            {
                if (i > 0)
                {
                    sb.Append('`');
                }
                sb.Append(BreakTypeClass.ToName((SlotKind)BreaksAfter[i]));
            }
            writer.WriteAttributeString("BreaksAfter", sb.ToString());

            // bool.ToString writes "True" or "False".
            writer.WriteAttributeString("CopyHeaders", _copyHeadersToNewSection.ToString());
            writer.WriteAttributeString("CopyFooters", _copyFootersToNewSection.ToString());
        }
    }
    /// <summary>
    /// Converts between SlotKind values and their display names. Each name TryParse accepts is the
    /// same string ToName returns for that value, which lets the XML round trip.
    /// </summary>
    internal static class BreakTypeClass
    {
        /// <summary>
        /// Surrounding whitespace is trimmed, so " Page " matches, but the match is case-sensitive,
        /// so "page" fails. On failure breakType is set to SlotKind.None and false is returned.
        /// </summary>
        public static bool TryParse(string s, out SlotKind breakType)
        {
            string normalisedString = s.Trim();
            switch (normalisedString)
            {
                case "Page":
                    breakType = SlotKind.Page;
                    return true;
                case "Column":
                    breakType = SlotKind.Column;
                    return true;

                case "Text wrap": 
                    breakType = SlotKind.Text_wrap;
                    return true;

                case "Even page":
                    breakType = SlotKind.Even_page;
                    return true;

                case "Odd page":
                    breakType = SlotKind.Odd_page;
                    return true;

                case "Next page":
                    breakType = SlotKind.Next_page;
                    return true;
                    
                case "Continuous":
                    breakType = SlotKind.Continuous;
                    return true;
            }

            breakType = SlotKind.None;
            return false;
        }

        /// <summary>
        /// Written as an extension method, so it can be called as breakType.ToName(). Any value not
        /// listed, SlotKind.None included, returns an empty string.
        /// </summary>
        public static string ToName(this SlotKind breakType)
        {
            switch (breakType)
            {
                case SlotKind.Page:
                    return "Page";
                case SlotKind.Column:
                    return "Column";

                case SlotKind.Text_wrap:
                    return "Text wrap";

                case SlotKind.Even_page:
                    return "Even page";

                case SlotKind.Odd_page:
                    return "Odd page";

                case SlotKind.Next_page:
                    return "Next page";

                case SlotKind.Continuous:
                    return "Continuous";
            }

            return string.Empty;
        }
    }
}
