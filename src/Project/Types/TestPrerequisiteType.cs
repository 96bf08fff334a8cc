/*
 * Stores a prerequisite that points to a test group by ID, with status, scope and condition enum
 * values, and serializes it to the binary project format and to XML. Read and Write share one
 * field order after a version short. Import fills one field per XML child element, and WriteXml
 * writes all four fields inside one named element.
 */
using System.Text;
using System.Xml;
using EVRALIX.Project.Types.Prerequisites;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types
{
	internal class TestPrerequisiteType : AbstractPrerequisiteElement, IDSISerializer, IXmlReader
	{
		public override PrerequisiteElementType ElementType
		{
			get
			{
				return PrerequisiteElementType.TestPrequisite;
			}
		}

		public int TestGroup_ID { get; set; }

		public PrequisiteStatus Status { get; set; }

		public PrequisiteScope Scope { get; set; }

		public PrequisiteCondition Condition { get; set; }

		public TestPrerequisiteType()
		{
			this.InitializeDefaults();
		}

		/// <summary>
		/// Resets every field to zero or to its enum's zero value. The constructor calls it.
		/// </summary>
		public virtual void InitializeDefaults()
		{
			this.TestGroup_ID = 0;
			this.Status = default(PrequisiteStatus);
			this.Scope = default(PrequisiteScope);
			this.Condition = default(PrequisiteCondition);
		}

		/// <summary>
		/// Skips the version short, then reads the fields in Write's order, with each enum stored
		/// as one byte.
		/// </summary>
		public override void Read(ProjectReader binaryReader)
		{
			binaryReader.ReadInt16();
			this.TestGroup_ID = binaryReader.ReadInt32();
			this.Status = (PrequisiteStatus)binaryReader.ReadByte();
			this.Scope = (PrequisiteScope)binaryReader.ReadByte();
			this.Condition = (PrequisiteCondition)binaryReader.ReadByte();
		}

		public override int Write(ProjectWriter binaryWriter)
		{
			binaryWriter.Write(TestPrerequisiteType.FILEVER);
			binaryWriter.Write(this.TestGroup_ID);
			binaryWriter.Write((byte)this.Status);
			binaryWriter.Write((byte)this.Scope);
			binaryWriter.Write((byte)this.Condition);
			// The reported size is 2 bytes for the version, 4 for the ID and 1 for each of the
			// three enums: 2 + 4 + 3 = 9. It must stay in step with the writes above.
			return 9;
		}

		/// <summary>
		/// An element with a known name whose text fails to parse still returns true, but the field
		/// keeps its old value. Unknown names return false.
		/// </summary>
		public override bool Import(MlReader reader, string NodeName)
		{
			if (string.Equals(NodeName, StringResolver.GetString(76594)))
			{
				this.TestGroup_ID = ProjectLoader.loader.FindTestGroupIntID(reader.ReadString(NodeName));
				return true;
			}
			if (string.Equals(NodeName, StringResolver.GetString(76556)))
			{
				PrequisiteStatus status;
				if (PrequisiteStatusClass.TryParse(reader.ReadString(NodeName), out status))
				{
					this.Status = status;
				}
				return true;
			}
			if (string.Equals(NodeName, StringResolver.GetString(75327)))
			{
				PrequisiteScope scope;
				if (PrequisiteScopeClass.TryParse(reader.ReadString(NodeName), out scope))
				{
					this.Scope = scope;
				}
				return true;
			}
			if (string.Equals(NodeName, StringResolver.GetString(75265)))
			{
				PrequisiteCondition condition;
				if (PrerequisiteConditionClass.TryParseStringValue(reader.ReadString(NodeName), out condition))
				{
					this.Condition = condition;
				}
				return true;
			}
			return false;
		}

		public override void WriteXml(XmlWriter writer, string name)
		{
			writer.WriteStartElement(name);
			int testGroupId = this.TestGroup_ID;
			writer.WriteElementString(StringResolver.GetString(75383), XmlConvert.ToString(testGroupId));
			writer.WriteElementString(StringResolver.GetString(81210), PrequisiteStatusExtensions.GetStringValue(this.Status));
			writer.WriteElementString(StringResolver.GetString(75353), PrequisiteScopeExtensions.GetStringValue(this.Scope));
			writer.WriteElementString(StringResolver.GetString(81155), PrerequisiteConditionExtensions.GetStringValue(this.Condition));
			writer.WriteEndElement();
		}

		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
	}
}
