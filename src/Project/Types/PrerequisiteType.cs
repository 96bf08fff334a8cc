/*
 * Holds a group of prerequisite elements, which may be test prerequisites, coverage prerequisites
 * or nested groups, together with a separate list of operators. It converts them to and from a
 * versioned binary project stream and XML. Read and Write mirror each other: a version number, an
 * element count, one type byte plus payload per element, then an operator count and one byte per
 * operator. Import is called once per child node and appends whatever that node yields, while
 * WriteXml emits each element under a type-specific node name followed by the operators. Nested
 * groups recurse through the same methods.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Xml;

using EVRALIX.Diagnostics;
using EVRALIX.Serialization;
using EVRALIX.Project.Types.Prerequisites;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types
{
    public class PrerequisiteType : AbstractPrerequisiteElement, IDSISerializer, IXmlReader
    {
        /// <summary>
        /// Public and mutable, so callers may add elements directly; Write reads ElementType from
        /// each entry, so entries must not be null.
        /// </summary>
        public List<AbstractPrerequisiteElement> Prerequisites;
        /// <summary>
        /// Stored and counted separately from Prerequisites in both formats; nothing here ties its
        /// length to the element count.
        /// </summary>
        public List<PrerequisiteOperator> Operators { get; private set; }

        public PrerequisiteType() 
        {
            Prerequisites = new List<AbstractPrerequisiteElement>();
            Operators = new List<PrerequisiteOperator>();
        }
        
        /// <summary>
        /// Written first by Write; Read consumes the matching Int16 without checking its value.
        /// </summary>
        private static readonly Int16 FILEVER = 5;

        public override void Read(ProjectReader aReader)
        {
            // Version number read and discarded.
            aReader.ReadInt16();

            Int32 count;
            count = aReader.ReadInt32();
            for (Int32 ii = 0; ii < count; ii++)
            {
                // Each element is prefixed by a type byte that selects which class parses its
                // payload.
                PrerequisiteElementType eType = (PrerequisiteElementType)aReader.ReadByte();

                AbstractPrerequisiteElement tempElement = null;
                switch (eType)
                {
                    // None and unrecognised bytes read no payload and add nothing, so the list can
                    // end up shorter than the stored count.
                    case PrerequisiteElementType.None:
                        tempElement = null;
                        break;
                    case PrerequisiteElementType.TestPrequisite:
                        tempElement = aReader.ReadObject<TestPrerequisiteType>();
                        break;
                    case PrerequisiteElementType.CoveragePrequiste:
                        tempElement = aReader.ReadObject<CoveragePrerequisite>();
                        break;
                    case PrerequisiteElementType.PrerequisiteGroup:
                        // A nested group recurses into this same Read.
                        tempElement = aReader.ReadObject<PrerequisiteType>();
                        break;
                    default:
                        break;
                }

                if (tempElement != null)
                {
                    Prerequisites.Add(tempElement);
                }
            }
            
            Int32 operatorCount;
            operatorCount = aReader.ReadInt32();
            for (int ii = 0; ii < operatorCount; ii++ )
            {
                // Each operator is a single byte cast back to the enum.
                PrerequisiteOperator pOperator = (PrerequisiteOperator)aReader.ReadByte();
                Operators.Add(pOperator);
            }
        }

        /// <summary>
        /// Returns bytes written: 4 for each count, one type byte per element, each element's own
        /// size, one byte per operator and 2 for the version. For example, two elements of 10 bytes
        /// each and one operator give 4 + 20 + 2 + 4 + 1 + 2 = 33.
        /// </summary>
        public override int Write(ProjectWriter aWriter)
        {
            int dataSize = 0;
            
            aWriter.Write(FILEVER);

            int count; 
            count = Prerequisites.Count;
            dataSize += 4;  //For the count of Prerequisites
            aWriter.Write(count);

            for (int ii = 0; ii < count; ii++)
            {
                // Order must match Read: the type byte first, then the element's own payload.
                aWriter.Write((byte)Prerequisites[ii].ElementType);
                dataSize += Prerequisites[ii].Write(aWriter);
            }
            dataSize += count;  //For Prerequsite Types

            int opNum;
            opNum = Operators.Count;
            dataSize += 4;
            aWriter.Write(opNum);
            int counter = 0;

            while (counter < opNum)
            {
                aWriter.Write((byte)Operators[counter]);
                counter++;
            }
            dataSize += opNum;

            // The extra 2 covers the Int16 version written at the start.
            return dataSize + 2;
        }

        /// <summary>
        /// Returns true for any of the four recognised node names even when nothing is added, so
        /// the caller treats the node as handled; false leaves unknown nodes to the caller.
        /// </summary>
        public override bool Import(MlReader aReader, String aNodeName)
        {
            if (aNodeName == StringResolver.GetString(84978))
            {
                TestPrerequisiteType newPTPrerequisite = aReader.ReadClassData<TestPrerequisiteType>(aNodeName);

                if (newPTPrerequisite != null)
                {
                    Prerequisites.Add(newPTPrerequisite);
                }
                return true;
            }
            else if (aNodeName == StringResolver.GetString(84950))
            {
                CoveragePrerequisite cvPrerequisite;
                cvPrerequisite = aReader.ReadClassData<CoveragePrerequisite>(aNodeName);
                if (cvPrerequisite != null)
                {
                    Prerequisites.Add(cvPrerequisite);
                }
                return true;


            }
            else if (aNodeName == StringResolver.GetString(84769))
            {
                PrerequisiteType newestPrequisite;
                newestPrequisite = aReader.ReadClassData<PrerequisiteType>(aNodeName);
                if (newestPrequisite != null)
                {
                    Prerequisites.Add(newestPrequisite);
                }
                return true;
            }
            else if (aNodeName == StringResolver.GetString(84739))
            {
                PrerequisiteOperator operatorType;

                // Operator text that fails to parse is dropped without error.
                if (PrerequisiteOperatorClass.TryParseStringValue(aReader.ReadString(aNodeName), out operatorType))
                {
                    Operators.Add(operatorType);
                }
                return true;
            }
            
            return false;
        }

        public override void WriteXml(XmlWriter aWriter, String aNodeName)
        {
            aWriter.WriteStartElement(aNodeName);

            for (Int32 ii = 0; ii < Prerequisites.Count; ii++)
            {
                // Entries of type None produce no XML.
                switch (Prerequisites[ii].ElementType)
                {
                    case PrerequisiteElementType.None:
                        break;
                    case PrerequisiteElementType.TestPrequisite:
                        Prerequisites[ii].WriteXml(aWriter, StringResolver.GetString(83538));
                        break;
                    case PrerequisiteElementType.CoveragePrequiste:
                        Prerequisites[ii].WriteXml(aWriter, StringResolver.GetString(83880));
                        break;
                    case PrerequisiteElementType.PrerequisiteGroup:
                        Prerequisites[ii].WriteXml(aWriter, StringResolver.GetString(82564));
                        break;
                }
            }

            for (Int32 ii = 0; ii < Operators.Count; ii++)
            {
                // Operators are written after all elements, using the enum's ToString text.
                aWriter.WriteElementString(StringResolver.GetString(84739), Operators[ii].ToString());
            }

            aWriter.WriteEndElement();
        }

        public override PrerequisiteElementType ElementType
        {
            get
            {
                return PrerequisiteElementType.PrerequisiteGroup;
            }
        }

    }
}
