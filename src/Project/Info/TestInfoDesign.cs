using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Info
{
    /// <summary>
    /// A TestInfoDesign object contains all the design information required for an test info report.
    /// </summary>
    internal class TestInfoDesign : InfoDesign
    {
        /// <summary>
        /// Written to the project file ahead of this class's fields.
        /// </summary>
        private static readonly short FILEVER = 1;
        // Read calls ReadTerminator, which reads no bytes, so the terminator adds none.
        private const int TERM_LEN = 0;

        private bool displayTestGroup;
        private DisplayLocation testGroupLocation;

        public override InfoType InfoType
        {
            get { return InfoType.Test; }
        }

        public bool DisplayTestGroup
        {
            get { return displayTestGroup; }
            set { if (displayTestGroup != value) { displayTestGroup = value; UpdateRequired = true; } }
        }

        public DisplayLocation TestGroupLocation
        {
            get { return testGroupLocation; }
            set { if (testGroupLocation != value) { testGroupLocation = value; UpdateRequired = true; } }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TestInfoDesign() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="load">Set to <code>false</code>
        /// if this design should be loaded from a file.</param>
        public TestInfoDesign(bool load)
            : base(load)
        {
        }
        
        /// <summary>
        /// Instantiates a test info design.
        /// </summary>
        public override void InitializeDefaults()
        {
            base.InitializeDefaults();

            DisplayDescription = false;
            // Defaults assign the fields directly, so they do not set UpdateRequired as the
            // property setters would.
            testGroupLocation = DisplayLocation.Left;
            displayTestGroup = true;
        }

        /// <summary>
        /// Read a test info design from a Project.
        /// </summary>
        /// <param name="r">The Project to read from.</param>
        public override void Read(ProjectReader r)
        {
            base.Read(r);

            // The version number written ahead of this class's fields is read first.
            r.ReadInt16();

            // The byte for the location is read before the boolean, matching the order Write emits
            // them; swapping either side corrupts every later field.
            testGroupLocation = (DisplayLocation)r.ReadByte();  displayTestGroup = r.ReadBoolean();

            r.ReadTerminator();
        }

        /// <summary>
        /// Write a test info design to a Project
        /// </summary>
        /// <param name="w">The Project to be written to.</param>
        public override int Write(ProjectWriter w)
        {
            int size = base.Write(w);

            // The version number is written after the base fields and before this class's own
            // fields.
            w.Write(FILEVER);

            // Location is stored as a single byte, so the enum values must stay within 0 to 255 to
            // round-trip through Read.
            w.Write((byte)testGroupLocation); w.Write(displayTestGroup);            

            // The returned size counts only the base size plus the terminator length, not the
            // bytes written here.
            return size + TERM_LEN;
        }

        public override bool Import(MlReader xr, string elementName)
        {
            // Elements the base class recognises are consumed there first; false tells the caller
            // the element belongs to neither.
            if (base.Import(xr, elementName))
                return true;

            if (elementName == InfoLabels.Label01)
                displayTestGroup = xr.ReadTrueFalseElement(elementName);
            else if (elementName == InfoLabels.Label03) {
                testGroupLocation = DisplayLocationClass.FromStringValue(xr.ElementString(elementName));
            }
            else
                return false;

            return true;
        }

        public override void WriteXml(XmlWriter xw)
        {
            xw.WriteStartElement(InfoLabels.Label09);

            // The test group flag is written before the base fields and the location after them,
            // all inside the test-info-design element.
            xw.WriteElementString(InfoLabels.Label01, displayTestGroup.ToString());
            base.WriteXml(xw);
            xw.WriteElementString(InfoLabels.Label03,
                DisplayLocationExtensions.GetStringValue(testGroupLocation));

            xw.WriteEndElement();
        }

    }
}
