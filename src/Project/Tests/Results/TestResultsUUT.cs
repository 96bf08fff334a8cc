/*
 * Holds the identity of the unit under test for a set of test results: model, version, unit id and
 * a comment. It moves this data between XML, runtime serialization and the project binary. Import
 * maps each of four element names to one property, and WriteXml writes them back inside a
 * UUT_Configuration element. Read and Write handle a version word followed by the four strings.
 * The helpers at the end map TestStatus values to and from the text in their StringValue
 * attributes.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Tests.Results
{
    public class TestResultsUUT: IXmlReader, IDSISerializer
    {
        /// <summary>
        /// Written first in the binary record and added to the serialization data. Neither Read nor
        /// the deserializing constructor use its value.
        /// </summary>
        private static readonly Int16 FILEVER = 0x5;
        public string Model_ID { get; set; }
        public string Version { get; set; }
        public string Unit_ID { get; set; }
        public string Comment { get; set; }

        public TestResultsUUT()

        {
            // All four strings start empty, so a new instance never hands null to WriteXml or
            // Write.
            Model_ID = string.Empty;
            Unit_ID = string.Empty;
            Version = string.Empty;
            Comment = string.Empty;
         }

        #region Serialization
        /// <summary>
        /// Reads back the four strings under the names GetObjectData stores. The FILEVER entry is
        /// not read.
        /// </summary>
        public TestResultsUUT(SerializationInfo info, StreamingContext context)
        {
            Model_ID = info.GetString("Model_ID");
            Comment = info.GetString("Comment");
            Unit_ID = info.GetString("Unit_ID");
            Version = info.GetString("Version");

        }
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FILEVER", FILEVER);
            info.AddValue("Comment",Comment);
            info.AddValue("Version", Version);
            info.AddValue("Model_ID", Model_ID);
            info.AddValue("Unit_ID", Unit_ID);
        }
        public Boolean Import(EVRALIX.Xml.MlReader node, string name)
        {
            // Each recognised name fills one property from the element's multi-line text. Any
            // other name returns false so the caller can route the element elsewhere.
            if (name == "UUT")
                Model_ID = node.GetMultiLine("UUT");
            else if (name == "UUT_Version")
                Version = node.GetMultiLine("UUT_Version");
            else if (name == "UUT_ID")
                Unit_ID = node.GetMultiLine("UUT_ID");
            else if (name == "UUT_Comments")
                Comment = node.GetMultiLine("UUT_Comments");
            else
                return false;
            return true;
        }
     
        public void WriteXml(XmlWriter wri)
            {
                wri.WriteStartElement("UUT_Configuration");
                wri.WriteElementString("UUT_Comments", this.Comment);
                wri.WriteElementString("UUT_ID", this.Unit_ID);
                wri.WriteElementString("UUT_Version", this.Version);
                wri.WriteElementString("UUT", this.Model_ID);
                wri.WriteEndElement();
            }

        public TestResultsUUT Clone()
        {
            // MemberwiseClone copies the four string references. Because strings are immutable,
            // changing a property on the copy leaves the original unchanged.
            return MemberwiseClone() as TestResultsUUT;
        }
        #endregion
        #region Read/Write

        public void Read(ProjectReader reader)
        {
			// The version word is skipped. The strings follow in the same order that Write emits
			// them: model, comment, unit id, version.
			reader.ReadInt16();
            Model_ID = reader.ReadString();
            Comment = reader.ReadString();
            Unit_ID = reader.ReadString();
            Version = reader.ReadString();
        }

        public int Write(ProjectWriter writer)
        {
            int count = 0;
            writer.Write(FILEVER);
            count += writer.Write(Model_ID);
            count += writer.Write(Comment);
            count += writer.Write(Unit_ID);
            count += writer.Write(Version);
            // Adds the 2 bytes of the version word to the sizes each string write reports. For
            // example, four strings reporting 5 bytes each give 22.
            return count + 2;
        }


        #endregion
    }

    /// <summary>
    /// GetStringValue looks up the enum field named by the value and returns the text of its first
    /// StringValue attribute. A value without that attribute gives an empty string.
    /// </summary>
    internal static class TestStatusExtensions
    {
     
        /// <summary>  
        /// this extension method is used to get the string value of a result
        /// </summary>
        public static string GetStringValue(this TestStatus result)
        {
            // Get the type
            Type type = result.GetType();

            // Get fieldinfo for this type
            System.Reflection.FieldInfo fieldInfo = type.GetField(result.ToString());

            // Get the stringvalue attributes
            EVRALIX.Enums.StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false) as EVRALIX.Enums.StringValueAttribute[];

            // Return the first if there was a match.
            return attribs.Length > 0 ? attribs[0].StringValue : "";
        }
    }

    class TestStatusClass
    {
        /// <summary>
        /// Checks each TestStatus in declaration order and returns the first one whose StringValue
        /// text equals val exactly, including case.
        /// </summary>
        public static TestStatus Parse(string val)
        {
            foreach (TestStatus li in Enum.GetValues(typeof(TestStatus)))      // Getting Result Type from StringValue
            {
                if (TestStatusExtensions.GetStringValue(li) == val)
                {
                    return li;
                }
            }
            // Text that matches no status falls back to Inconclusive instead of throwing.
            return TestStatus.Inconclusive;
        }
    }

} // namespace EVRALIX.Project.Tests.Results
