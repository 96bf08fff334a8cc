/*
 * Holds a test group's ID and selected flag, and raises SelectionChanged when the flag changes
 * through the Selected property. It saves to a binary stream as a version number followed by ID
 * and flag, reads values back from XML elements and writes them as XML attributes. Found is
 * carried only in memory and by Clone.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.Tests
{
    /// <summary>
    /// Provides access to the selection state of a TestGroup.
    /// </summary>
    public class TestGroupSelection : IDSISerializer, IXmlReader
    {
        private static readonly short FILEVER = 5;
        public event EventHandler SelectionChanged;
        protected void OnSelectedChanged(EventArgs e)
        {
            if(SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        public int TestGroupID { get; set; }
        
        private bool selected;

        public bool Selected 
        { 
            get 
            { 
                return selected; 
            } 
            set 
            {
                // The event fires only on a real change, so assigning the same value is silent.
                if (selected != value)
                {
                    selected = value;
                    OnSelectedChanged(EventArgs.Empty);
                }
            } 
        }

        // a non-persisted property that indicates that the test
        // group was in the repository at the time of load.
        public bool Found { get; set; }

        public TestGroupSelection()
        {
            TestGroupID = -1;
            selected    = false;
            Found       = true;
        }

        /// <summary>
        /// Found is left false here, unlike the parameterless constructor, which sets it true.
        /// </summary>
        public TestGroupSelection(int TestGroupID)
        {
            this.TestGroupID = TestGroupID;
            this.selected    = true;
        }

        private TestGroupSelection(int TestGroupID, bool Selected, bool Found)
        {
            this.TestGroupID = TestGroupID;
            // This goes through the property, but no handler can be attached yet, so no event
            // fires.
            this.Selected    = Selected;
            this.Found       = Found;
        }

        #region IDSISerializer Members

        public void Read(ProjectReader Reader)
        {
            // The version number is read and discarded; it must still be consumed so the ID and
            // flag line up with Write's layout.
            Reader.ReadInt16();

            TestGroupID = Reader.ReadInt32();
            // The field is set directly, so loading never raises SelectionChanged.
            selected    = Reader.ReadBoolean();
        }

        public int Write(ProjectWriter Writer)
        {
            Writer.Write(FILEVER);

            Writer.Write(TestGroupID);
            Writer.Write(selected);

            return 0;
        }
        #endregion

        #region IXmlReader Members

        public bool Import(MlReader Reader, string ElementName)
        {
            // Returns true when the element name is handled here, false for any other name.
            switch(ElementName)
            {
                case "TestGroupID":
                    TestGroupID = Reader.ReadInt32(ElementName);
                    return true;
                case "Selected":
                    selected = Reader.ReadBoolean(ElementName);
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region IXmlWriter Members

        public void WriteXml(XmlWriter Writer)
        {
            Writer.WriteStartElement("TestGroupSelection");

            Writer.WriteAttributeString("TestGroupID", TestGroupID.ToString());
            // bool.ToString writes "True" or "False".
            Writer.WriteAttributeString("Selected", selected.ToString());

            Writer.WriteEndElement();
        }

        public TestGroupSelection Clone()
        {
            // Event subscribers are not copied to the clone.
            return new TestGroupSelection(TestGroupID, Selected, Found);
        }
        #endregion
    }
}
