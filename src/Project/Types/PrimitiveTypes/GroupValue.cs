using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Xml;

namespace EVRALIX.Project.Types.PrimitiveTypes
{
    /// <summary>
    /// Class encapsulating an array of strings
    /// </summary>
    [Serializable]
    public class GroupValue : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// The version short is written on save but skipped on load, so changing it has no effect
        /// when reading.
        /// </summary>
        private static readonly short FILEVER = 5;
        private static readonly short EmbeddedFILEVER = 5;

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
        public List<string> Values { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupValue"/> class.
        /// </summary>
        public GroupValue()
        {
            Initialize();
        }

        /// <summary>
        /// Resets the values to an empty list.
        /// </summary>
        public void Initialize()
        {
            Values = new List<String>();
        }

        /// <summary>
        /// Reads the specified project file.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        public void Read(ProjectReader projectFile)
        {
            ProjectFileSerializer.Instance().Read2ByteInt(projectFile);

            // The count comes first, followed by that many strings. A zero or negative count gives
            // an empty list.
            int count = ProjectFileSerializer.Instance().Read4ByteInt(projectFile);
            // A fresh list replaces the old one, so values already held are dropped rather than
            // appended to.
            Values = new List<String>();
            int index = 0;

            while (index < count)
            {
                Values.Add(ProjectFileSerializer.Instance().ReadString(projectFile));
                index++;
            }
        }

        /// <summary>
        /// Writes the specified project file.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        /// <returns></returns>
        public int Write(ProjectWriter projectFile)
        {
            int byteCount = 0;
            ProjectFileSerializer.Instance().Write2ByteInt(projectFile, FILEVER);

            int num2 = Values.Count;
            // The count must be written before the strings because Read sizes its loop from it.
            ProjectFileSerializer.Instance().Write4ByteInt(projectFile, num2);
            num2 = 0;

            while (num2 < Values.Count)
            {
                byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, Values[num2]);
                num2++;
            }

            // The 6 covers the 2-byte version and the 4-byte count, neither of which is added to
            // byteCount. With two strings costing 5 and 7 bytes, the method returns 18.
            return 6 + byteCount;
        }

        /// <summary>
        /// Reads the embedded format.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        public void ReadEmbeddedFormat(ProjectReader projectFile)
        {
            ProjectFileSerializer.Instance().Read2ByteInt(projectFile);

            // The embedded layout matches the plain one: a version, a count, then the strings.
            int count = ProjectFileSerializer.Instance().Read4ByteInt(projectFile);
            Values = new List<String>();
            int index = 0;

            while (index < count)
            {
                Values.Add(ProjectFileSerializer.Instance().ReadString(projectFile));
                index++;
            }
        }

        /// <summary>
        /// Writes the embedded format.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        /// <returns></returns>
        public int WriteEmbeddedFormat(ProjectWriter projectFile)
        {
            int byteCount = 0;
            ProjectFileSerializer.Instance().Write2ByteInt(projectFile, EmbeddedFILEVER);
            int num2 = Values.Count;
            ProjectFileSerializer.Instance().Write4ByteInt(projectFile, num2);
            num2 = 0;

            while (num2 < Values.Count)
            {
                byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, Values[num2]);
                num2++;
            }

            return 6 + byteCount;
        }

        /// <summary>
        /// Sums the values that parse as numbers.
        /// </summary>
        /// <returns>The sum of the numeric values.</returns>
        public double SumValues()
        {
            double sum = 0.0;
            int index = Values.Count;
            double value = 0.0;

            // The loop walks backwards, but since the values are only added, the order does not
            // affect the result.
            while (--index >= 0)
            {
                // When TryParse fails it sets value to 0, so entries that are not numbers add
                // nothing. Parsing follows the current culture. For example, "2", "x" and "3.5"
                // sum to 5.5 under a culture that uses a dot as the decimal separator.
                double.TryParse(Values[index], out value);
                sum += value;
            }

            return sum;
        }

        /// <summary>
        /// Imports the specified ml file.
        /// </summary>
        /// <param name="mlFile">The ml file.</param>
        /// <param name="tag">The tag.</param>
        /// <returns></returns>
        bool IXmlReader.Import(MlReader mlFile, String tag)
        {
            if (tag.Equals("String"))
            {
                // Each "String" tag is appended, so an import onto a list that already holds
                // values keeps the old entries.
                Values.Add(mlFile.ReadCDataTag(tag));
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the values to the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteXml(XmlWriter writer)
        {
            foreach (string current in Values)
            {
                writer.WriteElementString("String", current);
            }

            // This closes the element the caller opened around the list.
            writer.WriteEndElement();
        }
    }
}
