/*
 * A label and value pair of strings that can be saved to and loaded from the binary project stream
 * and also built from an XML element. Read must consume fields in the same order that Write emits
 * them: version, then Label, then Value.
 */
using System;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Diagnostics
{
    public class DiagnosticStatistic : IDSISerializer
    {
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        public string Label { get; set; }
        public string Value { get; set; }

        public DiagnosticStatistic()
        {
            ResetValues();
        }

        #region Support Methods
        public void ResetValues()
        {
            Label = String.Empty;
            Value = String.Empty;
        }
        #endregion

        #region Serialize and Deserialize Methods
        public void Read(ProjectReader projectReader)
        {
            ProjectReader r = projectReader;

            // The version is consumed so that the strings after it are read from the right
            // position.
            short fileVer = r.ReadInt16();

            Label = r.ReadString();
            Value = r.ReadString();
        }

        /// <summary>
        /// Returns the bytes written: two for the short version, plus whatever the writer reports
        /// for each string.
        /// </summary>
        public int Write(ProjectWriter projectWriter)
        {
            int dataWrittenLength = 0;
            ProjectWriter w = projectWriter;

            w.Write(FILEVER);
            dataWrittenLength += 2;

            dataWrittenLength += w.Write(Label);

            dataWrittenLength += w.Write(Value);

            return dataWrittenLength;
        }

        public override string ToString()
        {
            return $"Statistic: {Label}";
        }
        #endregion

        #region XML Methods
        /// <summary>
        /// If reading an attribute throws, the exception is swallowed. A property already assigned
        /// keeps its value, and the rest stay null because this constructor does not call
        /// ResetValues. The end element is read either way.
        /// </summary>
        public DiagnosticStatistic(MlReader reader)
        {
            try
            {
                Label = reader.GetAttribute("label");
                Value = reader.GetAttribute("value");
            }
            catch
            {
            }

            reader.ReadEndElement("LoopDiagnosticStatistic");
        }
        #endregion
    }
}
