/*
 * Holds one failure mode's rate, raw rate, rate unit, unit designation, severity and associated
 * function IDs on top of what FailureItem carries, and moves it through three persistence paths: a
 * binary Read/Write pair, an embedded binary pair and an XML Import. The two binary pairs carry
 * different fields: Read/Write has the unit type and designation but no function IDs, while the
 * embedded pair has the function IDs but neither unit field. Severity is never stored as an
 * object; its numeric Value is written (NaN when null) and resolved back through the project's
 * severity list on reading. Each reader must consume fields in exactly the order its writer emits
 * them, after the base class has handled its own part.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EVRALIX.Collections;
using EVRALIX.ComponentModel;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Design
{
    /// <summary>
    /// IsReference = true makes the data contract serializer keep object identity, so an instance
    /// reached twice in a graph is serialized once and referenced thereafter.
    /// </summary>
    [Serializable, DataContract(Namespace = "DIT.Docs.DV.Draw.Xml", IsReference = true)]
    public sealed class FailureMode :
        FailureItem
    {
        // Fields
        private static readonly short FILEVER = 1;
        /// <summary>
        /// Written ahead of the embedded fields; ReadEmbeddedFormat reads it back and discards it.
        /// </summary>
        private static readonly short EmbeddedFILEVER = 1;
        
        // Properties
        [DataMember]
        [DataCategory(ECategory.Failure)]
        [DisplayFormat(1)]
        [DisplayName("Rate")]
        [Description("Rate Value")]
        public double Rate { get; set; }

        [DataMember]
        [DataCategory(ECategory.Failure)]
        [DisplayFormat(1)]
        [DisplayName("Raw Rate")]
        [Description("Raw Rate Value")]
        public double RawRate { get; set; }
        
        [DataMember]
        [DataCategory(ECategory.Failure)]
        [DisplayName("Unit Type")]
        [Description("Unit Type")]
        public RateUnit UnitType { get; set; }
        
        [DataMember]
        [DataCategory(ECategory.Failure)]
        [DisplayName("Unit Designation")]
        [Description("Unit Designation")]
        public string UnitDesignation { get; set; }
        
        [DataMember]
        [DataCategory(ECategory.Failure)]
        [DisplayName("Severity")]
        [Description("Severity of this Failure")]
        public EndItemSeverity Severity { get; set; }

        /// <summary>
        /// Only the embedded binary format persists this list; InitializeDefaults and
        /// ReadEmbeddedFormat are the places here that assign it.
        /// </summary>
        [DataMember]
        [DataCategory(ECategory.Failure)]
        [EVRALIX.Browser.EDVBrowserEdit(InternalEditor = "Function_IDs")]
        [DisplayName("IDs of Associated Functions")]
        [Description("A list of the IDs of Functions associated with this Failure Mode")]
        public SortedIntList Function_IDs { get; set; }

        // Constructors
        public FailureMode() : base() { }

        // Methods
        public override void InitializeDefaults()
        {
            base.InitializeDefaults();
            this.Rate = 0.0;
            this.RawRate = 0.0;
            this.UnitType = (RateUnit)1;
            this.UnitDesignation = "";
            // A null severity is written as NaN by both binary writers.
            this.Severity = null;
            this.ParentItemObject = null;
            this.Function_IDs = new SortedIntList();
        }

        public override void Read(ProjectReader reader)
        {
            base.Read(reader);
            // The version short must be consumed to reach the fields, which then follow
            // unconditionally in Write's order.
            int version = reader.ReadInt16();
            this.Rate = reader.ReadDouble();
            this.RawRate = reader.ReadDouble();
            this.UnitType = (RateUnit)reader.ReadByte();
            this.UnitDesignation = reader.ReadOptimizedString();
            // Swaps the stored value for the project's matching severity object rather than
            // creating a new one.
            this.Severity = ProjectData.project.FindSeverityByValue(reader.ReadDouble());
        }

        public override int Write(ProjectWriter writer)
        {
            int length = base.Write(writer);
            writer.Write(FailureMode.FILEVER);
            writer.Write(this.Rate);
            writer.Write(this.RawRate);
            writer.Write((byte)this.UnitType);
            // The string's byte count comes from the writer; every fixed-size field is added at
            // the return instead.
            length += writer.Write(this.UnitDesignation);
            writer.Write(this.Severity == null ? double.NaN : this.Severity.Value);
            // The fixed part is 2 + 3 × 8 + 1 = 27 bytes, counting the version short, Rate,
            // RawRate, the severity value and the unit byte, plus the base and string lengths.
            return length + sizeof(short) + sizeof(double) * 3 + sizeof(byte);
        }

        /// <summary>
        /// Returns true when the base import or this class takes the element, false for any other.
        /// </summary>
        public override bool Import(EVRALIX.Xml.MlReader reader, string listOrder)
        {
            if (!base.Import(reader, listOrder))
            {
                // Each case name is the element being imported; returning false tells the caller
                // no class took it.
                switch (listOrder)
                {
                    case "UnitType":
                        // With UnitType already at 5, the current unit is kept, the element's text
                        // is not read, and the element still counts as handled.
                        if ((byte)this.UnitType == 5)
                            break;
                        this.UnitType = RateUnitClass.GetFromName(reader.ReadString(listOrder));
                        break;
                    
                    case "UnitDesignation":
                        this.UnitDesignation = reader.ReadString(listOrder);
                        break;
                    
                    case "Failure_Rate":
                        // double.Parse uses the current culture and throws on text that is not a
                        // number.
                        this.Rate = double.Parse(reader.ReadString(listOrder));
                        break;
                    
                    case "Raw_Failure_Rate":
                        this.RawRate = double.Parse(reader.ReadString(listOrder));
                        break;
                    
                    case "Attributes":
                        base.Attributes.Assign(reader.ReadClassData<EVRALIX.Project.Types.Attr>(listOrder));
                        break;
                    
                    case "Severity":
                        EndItemSeverity severity = reader.ReadClassData<EndItemSeverity>(listOrder);
                        // The imported severity is only used for its Value, so the item ends up
                        // sharing the project's instance.
                        this.Severity = ProjectData.project.FindSeverityByValue(severity.Value);
                        break;
                    
                    default:
                        return false;
                }
                return true;
            }
            return true;
        }
        
        public override void ReadEmbeddedFormat(ProjectReader reader)
        {
            double severityValue;
            base.ReadEmbeddedFormat(reader);
            // Discards the embedded version short.
            reader.ReadInt16();
            this.Rate = reader.ReadDouble();
            this.RawRate = reader.ReadDouble();
            severityValue = reader.ReadDouble();
            this.Severity = ProjectData.project.FindSeverityByValue(severityValue);
            this.Function_IDs = reader.ReadSortedIntList();
        }
        
        public override int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int length = base.WriteEmbeddedFormat(writer);
            writer.Write(EmbeddedFILEVER);
            writer.Write(this.Rate);
            writer.Write(this.RawRate);
            writer.Write(this.Severity == null ? double.NaN : this.Severity.Value);
            length += writer.Write(this.Function_IDs);
            // The fixed part is 2 + 3 × 8 = 26 bytes; the base and the function ID list report
            // their own lengths.
            return length + sizeof(short) + sizeof(double) * 3;
        }

    }
}
