/*
 * Holds the IDs, limit sets, condition matches and sub-operations of one implementation and moves
 * them between XML and a versioned binary project stream. The constructor creates every
 * collection, so Import and Read only add to them. Import is called once per child element with
 * that element's name and reports whether it consumed it. The XML Write emits matching names
 * inside a StudyDescription element. The binary Write and Read keep one field order, and a leading
 * version decides how much Read expects.
 */
using System.Xml;
using System.Xml.Serialization;
using EVRALIX.Collections;
using EVRALIX.Enums;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Tests.Implement
{
    public class Implementation : IXmlReader, IDSISerializer
    {
        public SortedIntList MeasurementIDs { get; set; }

        public SortedIntList StimulusIDs { get; set; }

        public LimitSetCollection LimitSets { get; set; }

        public SortedIntList ResourceIDs { get; set; }

        public ConditionMatchCollection ConditionIDs { get; set; }

        public OperationCollection Substeps { get; set; }

        /// <summary>
        /// Stamped first by the binary Write; Read treats any value above 2 as carrying stimulus,
        /// condition, resource and substep data after the limit sets.
        /// </summary>
        private static readonly short FILEVER = 3;

        public Implementation()
        {
            MeasurementIDs = new SortedIntList();
            StimulusIDs = new SortedIntList();
            LimitSets = new LimitSetCollection();
            ResourceIDs = new SortedIntList();
            ConditionIDs = new ConditionMatchCollection();
            Substeps = new OperationCollection();
        }

        public bool Import(MlReader reader, string End)
        {
            string sMeasID;
            LimitSet val;
            string sStim;
            string sRes;
            ConditionType Which;
            ConditionMatch conditionMatch;
            Operation operation;

            // Each ID branch reads the element text and resolves it through the loader's sorted-ID
            // lookup for that kind before adding it, so ProjectLoader.loader must be set before
            // Import runs.
            if (End == "MeasurementIDs")
            {
                sMeasID = reader.ReadContents(End);
                MeasurementIDs.Add(ProjectLoader.loader.SortedMeasurementIDs.GetSortedMeasurementIDsById(sMeasID, null));
                return true;
            }

            if (End == "StimulusIDs")
            {
                sStim = reader.ReadContents(End);
                StimulusIDs.Add(ProjectLoader.loader.SortedStimuliIDs.GetSortedStimuliIDsById(sStim, null));
                return true;
            }

            if (End == "LimitSets")
            {
                val = reader.ReadClassData<LimitSet>(End);
                // A null result still counts as handled but adds nothing.
                if (val != null)
                {
                    LimitSets.Add(val);
                }

                return true;
            }

            if (End == "ResourceIDs")
            {
                sRes = reader.ReadContents(End);
                ResourceIDs.Add(ProjectLoader.loader.SortedResourceIDs.GetSortedResourceIDsById(sRes, null));
                return true;
            }

            if (End == "Conditions")
            {
                // Which keeps the default ConditionType when there is no Condition attribute or
                // its value fails to parse; if the attribute repeats, the last one wins.
                Which = default(ConditionType);
                if (reader.subtreereader().HasAttributes)
                {
                    while (reader.subtreereader().MoveToNextAttribute())
                    {
                        if (reader.subtreereader().Name == "Condition")
                        {
                            if (!ConditionTypeClass.TryParseConditionType(reader.subtreereader().Value, out Which))
                            {
                                Which = default(ConditionType);
                            }
                        }
                    }

                    // Moves back from the attributes to the element so ReadInt reads its content.
                    reader.subtreereader().MoveToElement();
                }

                conditionMatch = new ConditionMatch(Which, reader.ReadInt(End));
                ConditionIDs.Add(conditionMatch);
                return true;
            }

            if (End == "Operation")
            {
                operation = reader.ReadClassData<Operation>(End);
                if (operation != null)
                {
                    Substeps.Add(operation);
                }

                return true;
            }

            // False tells the caller this element name is not one this class reads.
            return false;
        }

        public void Write(XmlWriter Writer)
        {
            // The three ID list names match those Import recognizes, so written XML can be
            // imported back; limit sets, conditions and operations write themselves.
            Writer.WriteStartElement("StudyDescription");

            foreach (int measurementId in MeasurementIDs)
            {
                Writer.WriteElementString("MeasurementIDs", measurementId.ToString());
            }

            foreach (int stimulusId in StimulusIDs)
            {
                Writer.WriteElementString("StimulusIDs", stimulusId.ToString());
            }

            foreach (LimitSet limitSet in LimitSets)
            {
                limitSet.WriteXml(Writer);
            }

            foreach (int resourceId in ResourceIDs)
            {
                Writer.WriteElementString("ResourceIDs", resourceId.ToString());
            }

            foreach (ConditionMatch conditionMatch in ConditionIDs)
            {
                conditionMatch.WriteXml(Writer);
            }

            foreach (Operation operation in Substeps)
            {
                operation.WriteXml(Writer);
            }

            Writer.WriteEndElement();
        }

        public void Read(ProjectReader reader)
        {
            // Fields follow the binary Write's order; a version 2 or lower stream ends after the
            // limit sets, leaving the other four collections untouched.
            short fileVer = reader.ReadInt16();
            readHelper.ReadSortedIntList_Fixed(MeasurementIDs, reader);
            reader.ReadClassData(LimitSets);
            if (fileVer > 2)
            {
                readHelper.ReadSortedIntList_Fixed(StimulusIDs, reader);
                reader.ReadClassData(ConditionIDs);
                readHelper.ReadSortedIntList_Fixed(ResourceIDs, reader);
                reader.ReadClassData(Substeps);
            }
        }

        public int Write(ProjectWriter writer)
        {
            // For example, parts returning 10, 24, 6, 12, 6 and 40 make size 98 and the result
            // 100.
            int size = 0;
            writer.Write(FILEVER);
            size += writeHelper.Write(MeasurementIDs, writer);
            size += writer.Write(LimitSets);
            size += writeHelper.Write(StimulusIDs, writer);
            size += writer.Write(ConditionIDs);
            size += writeHelper.Write(ResourceIDs, writer);
            // Adds 2 for the Int16 version written first, which is not counted in size.
            return 2 + (size + writer.Write(Substeps));
        }
    }
}
