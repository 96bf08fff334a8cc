/*
 * Usage records which kinds of overlay construction element use an overlay (a UsageType value) and
 * which foreign-key IDs of each kind do so, in four SortedIntList collections. Both ordinary
 * constructors create all four lists before anything is added, so Import, queries and Clone can
 * use them directly. Data enters through the typed constructor, XML Import one element at a time,
 * or the binary deserialization constructor, and leaves through GetObjectData or WriteXml.
 * WriteXml uses the same element names that Import recognizes. ContainsId and HasUsage answer
 * lookups against the stored type and lists.
 */
using System;
using System.Runtime.Serialization;
using EVRALIX.Collections;
using EVRALIX.Enums;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays
{
    [Serializable]
    public class Usage : ISerializable, IXmlReader
    {
        // The Deserialization constructor requires a constant value for the SerialVersionsUIDhL
        // Any value will do as long as it is constant.
        private const Int16 SERIALIZABLE_VERSION = 5;

        /// <summary>
        /// Creates default object
        /// </summary>
        public Usage()
        {
            // Without InitializeState the lists would be null, and the object initializer in Clone
            // would fail on its first Add.
            InitializeState();
        }

        /// <summary>
        /// Public, so it can also reset an existing instance: it replaces every list with a new
        /// empty one and drops any IDs held before.
        /// </summary>
        public void InitializeState()
        {
            UsageType = UsageType.None;
            Test_IDs = new SortedIntList();
            TestSetup_IDs = new SortedIntList();
            Remediation_IDs = new SortedIntList();
            Level_IDs = new SortedIntList();
        }

        /// <summary>
        /// Only the list that matches inUsage receives the ID. For example, (Test, 42) gives
        /// Test_IDs = [42] with the other lists empty. For None, Diagnostic or a combined value,
        /// the default branch drops the ID and all lists stay empty.
        /// </summary>
        public Usage(UsageType inUsage, int inUsageID)
        {
            UsageType = inUsage;
            Test_IDs = new SortedIntList();
            TestSetup_IDs = new SortedIntList();
            Remediation_IDs = new SortedIntList();
            Level_IDs = new SortedIntList();
            switch (inUsage)
            {
                case UsageType.Test:
                    Test_IDs.AddSortedUnique(inUsageID);
                    break;
                case UsageType.TestSetup:
                    TestSetup_IDs.AddSortedUnique(inUsageID);
                    break;
                case UsageType.Remediation:
                    Remediation_IDs.AddSortedUnique(inUsageID);
                    break;
                case UsageType.Level:
                    Level_IDs.AddSortedUnique(inUsageID);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public Usage(SerializationInfo info, StreamingContext ctxt)
        {
            // Each key must match a name written in GetObjectData, and each cast must match the
            // stored type. The VERSION entry is not read here.
            UsageType = (UsageType) info.GetValue("UsageType", typeof(UsageType));
            Test_IDs = (SortedIntList) info.GetValue("Test_IDs", typeof(SortedIntList));
            TestSetup_IDs = (SortedIntList) info.GetValue("TestSetup_IDs", typeof(SortedIntList));
            Remediation_IDs = (SortedIntList) info.GetValue("Remediation_IDs", typeof(SortedIntList));
            Level_IDs = (SortedIntList) info.GetValue("Level_IDs", typeof(SortedIntList));
        }

        // Implementation of ISerializable method.  GetObjectData is called to serialize an Overlays::Usage
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            // These key strings form the stored format, so renaming one stops the deserialization
            // constructor from reading data written under the old name.
            info.AddValue("UsageType", UsageType);
            info.AddValue("Test_IDs", Test_IDs);
            info.AddValue("TestSetup_IDs", TestSetup_IDs);
            info.AddValue("Remediation_IDs", Remediation_IDs);
            info.AddValue("Level_IDs", Level_IDs);
            info.AddValue("VERSION", SERIALIZABLE_VERSION);
        }

        /// <summary>
        /// Which kind of overlay construction element is being used?
        /// Test, Setup, Remediation, Level?
        /// See <see cref = "UsageType" /> for valid values.
        /// </summary>
        public UsageType UsageType { get; set; }

        /// <summary>
        /// Contains a sorted list of Tests FKs that the overlay is being used for.
        /// </summary>
        public SortedIntList Test_IDs { get; set; }

        /// <summary>
        /// Contains a sorted list of Test Setups FKs that the overlay is being used for.
        /// </summary>
        public SortedIntList TestSetup_IDs { get; set; }

        /// <summary>
        /// Contains a sorted list of Remediation FKs that the overlay is being used for.
        /// </summary>
        public SortedIntList Remediation_IDs { get; set; }

        /// <summary>
        /// Contains a sorted list of levels the FK that overlay is being used for.
        /// </summary>
        public SortedIntList Level_IDs { get; set; }

        /// <summary>
        /// A single kind gives a label with its list's count; for example, Remediation with three
        /// IDs gives "Remediations(3)". Combined flag values and any unlisted value fall through to
        /// "???".
        /// </summary>
        public override string ToString() {
                switch (UsageType)
                {
                    case UsageType.None:
                        return "None";
                    case UsageType.Diagnostic:
                        return "Diagnostic";
                    case UsageType.Test:
                        return $"Tests({Test_IDs.Count})";
                    case UsageType.TestSetup:
                        return $"Test Setups({TestSetup_IDs.Count})";
                    case UsageType.Remediation:
                        return $"Remediations({Remediation_IDs.Count})";
                    case UsageType.Level:
                        return $"Levels({Level_IDs.Count})";
                    case UsageType.Test | UsageType.TestSetup | UsageType.Diagnostic:
                    case UsageType.Test | UsageType.TestSetup:
                    case UsageType.TestSetup | UsageType.Diagnostic:
                    case UsageType.Diagnostic | UsageType.Test:
                    default:
                        break;
                }

                return "???";
            }

        /// <summary>
        /// Unpacks the pair and defers to ContainsId, so the same rules apply.
        /// </summary>
        public bool ContainsEntry(UsageStruct usageIDPair) {
                return ContainsId(usageIDPair.Kind, usageIDPair.Identifier);
            }

        /// <summary>
        /// Single kinds check only their own list for usageID. None and Diagnostic break out to the
        /// final return true, whatever the ID. Every other value, including the listed
        /// combinations, ignores usageID and tests whether the stored UsageType contains all the
        /// requested bits. For example, a stored Test|TestSetup queried with Test|TestSetup gives
        /// true, and queried with Test|Diagnostic gives false.
        /// </summary>
        public bool ContainsId(UsageType inUsageStruct, int usageID) {
                switch (inUsageStruct) {
                    case UsageType.None:
                    case UsageType.Diagnostic: break;
                    case UsageType.Test:
                        return Test_IDs.HasSortedValue(usageID);
                    case UsageType.TestSetup:
                        return TestSetup_IDs.HasSortedValue(usageID);
                    case UsageType.Remediation:
                        return Remediation_IDs.HasSortedValue(usageID);
                    case UsageType.Diagnostic | UsageType.Test:
                    case UsageType.Diagnostic | UsageType.TestSetup:
                    case UsageType.Test | UsageType.TestSetup:
                    case UsageType.Test | UsageType.TestSetup | UsageType.Diagnostic:
                    default: return UsageTypeExtensions.HasFlag(UsageType, inUsageStruct);
                    case UsageType.Level:
                        return Level_IDs.HasSortedValue(usageID);
                }

                return true;
            }

        /// <summary>
        /// Tests whether every bit of usageStruct is set in the stored UsageType, using the same
        /// test as the default branch of ContainsId.
        /// </summary>
        public bool HasUsage(UsageType usageStruct) {
                return UsageTypeExtensions.HasFlag(UsageType, usageStruct);
            }

        /// <summary>
        /// Called once per element. It returns true when the element was consumed and false so the
        /// caller can handle names it does not know. A UsageType element replaces the whole stored
        /// type rather than merging bits. Each ID element adds one ID through AddSortedUnique, so a
        /// list grows by one element per repeated tag.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, String startElement) {
                if (reader.IsThisElement(startElement, "UsageType")) {
                    UsageType = CentralMasterDB2Xml.ReadOverlayUsageType(reader, startElement);
                    return true;
                }

                if (reader.IsThisElement(startElement, "Test_ID")) {
                    Test_IDs.AddSortedUnique(CentralMasterDB2Xml.ReadFKID(reader, startElement));
                    return true;
                }

                if (reader.IsThisElement(startElement, "TestSetup_ID")) {
                    TestSetup_IDs.AddSortedUnique(CentralMasterDB2Xml.ReadFKID(reader, startElement));
                    return true;
                }

                if (reader.IsThisElement(startElement, "Remediation_ID")) {
                    Remediation_IDs.AddSortedUnique(CentralMasterDB2Xml.ReadFKID(reader, startElement));
                    return true;
                }

                if (reader.IsThisElement(startElement, "Level_ID")) {
                    Level_IDs.AddSortedUnique(CentralMasterDB2Xml.ReadFKID(reader, startElement));
                    return true;
                }

                return false;
            }

        public void WriteXml(System.Xml.XmlWriter xmlWriter)
        {
            // Writes one element per ID, named in the singular (Test_ID), as Import reads them.
            xmlWriter.WriteStartElement("Usage");
            // The type is written as its StringValue attribute text, which is an empty string when
            // the enum member has no such attribute.
            xmlWriter.WriteElementString("UsageType", UsageType.GetStringValue());
            var nElements = Test_IDs.Count;
            for (var i = 0; i < nElements; i++)
            {
                xmlWriter.WriteElementString("Test_ID", Test_IDs[i].ToString());
            }
            nElements = TestSetup_IDs.Count;
            for (var i = 0; i < nElements; i++)
            {
                xmlWriter.WriteElementString("TestSetup_ID", TestSetup_IDs[i].ToString());
            }
            nElements = Remediation_IDs.Count;
            for (var i = 0; i < nElements; i++)
            {
                xmlWriter.WriteElementString("Remediation_ID", Remediation_IDs[i].ToString());
            }
            nElements = Level_IDs.Count;
            for (var i = 0; i < nElements; i++)
            {
                xmlWriter.WriteElementString("Level_ID", Level_IDs[i].ToString());
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Makes a copy of the usage, copying all the values
        /// </summary>
        public Usage Clone() {
            // The default constructor supplies fresh empty lists, so the clone shares no list
            // objects with the source. The int IDs are then copied value by value.
            var clone = new Usage {UsageType = UsageType};

            foreach (var l in Test_IDs) clone.Test_IDs.Add(l);
            foreach (var l in TestSetup_IDs) clone.TestSetup_IDs.Add(l);
            foreach (var l in Remediation_IDs) clone.Remediation_IDs.Add(l);
            foreach (var l in Level_IDs) clone.Level_IDs.Add(l);
            // The IDs were added with plain Add, so sorting each list restores the order that
            // lookups such as HasSortedValue work against.
            clone.Test_IDs.Sort();
            clone.TestSetup_IDs.Sort();
            clone.Remediation_IDs.Sort();
            clone.Level_IDs.Sort();
            return clone;
        }
    }

    /// <summary>
    /// Pairs a usage kind with one foreign-key ID so a single value can be passed to ContainsEntry.
    /// </summary>
    public struct UsageStruct
    {
        public UsageType Kind;
        public int Identifier;

        public UsageStruct(UsageType kind, int identifier)
        {
            Kind = kind;
            Identifier = identifier;
        }
    }
}
