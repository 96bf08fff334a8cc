/*
 * Holds an outcome record (ID, name, optional value, description, interpretation ID) and moves it
 * between memory, a binary project stream and XML; it also defines a comparer that orders object
 * appearances. Read and Write must keep the same field order: version, ID, name, value-present
 * flag, value type byte and value, description, interpretation ID. Import and WriteXml use the
 * MlKeys element names instead.
 */
using System;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Types
{
	class ObjectAppearanceComparer : System.Collections.Generic.IComparer<ObjectAppearance>
	{
		/// <summary>
		/// Orders by Placement.Order descending: orders 3 and 7 give 7 - 3 = 4, so b sorts first. A
		/// missing Placement on either side makes the pair compare equal.
		/// </summary>
		public int Compare(ObjectAppearance a, ObjectAppearance b)
		{
			if(a.Placement != null && b.Placement != null)
				return b.Placement.Order - a.Placement.Order;

			return 0;
		}
	}

	public class Outcome : IDSISerializer, IXmlReader
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public Value Value { get; set; }
		public string Description { get; set; }
		public int Interpretation_ID { get; set; }

		internal readonly string Error_ValueError = "Error_ValueError";
		private static readonly short FILEVER = 1;

		public Outcome() { ResetFields(); }

		public virtual void ResetFields()
		{
			ID = 0;
			this.Value = null;
			Description = string.Empty;
			Interpretation_ID = 0;
			Name = string.Empty;
		}

		public virtual void Read(ProjectReader Reader)
		{
			// The stored version is read but not checked.
			Reader.ReadVersion();

			this.ID = Reader.ReadInt32();
			this.Name = Reader.ReadString();

			if(Reader.ReadBool() == true)
			{
				// A type byte of 0 selects PrimitiveValue; any other byte selects CustomValue.
				// This mirrors the ValueType test in Write.
				if(Reader.ReadByte() == 0)
				{
					this.Value = Reader.ReadObject<PrimitiveValue>();
				}
				else
				{
					this.Value = Reader.ReadObject<CustomValue>();
				}
			}
			else
			{
				this.Value = null;
			}

			this.Description = Reader.ReadString();

			// If this read throws, the exception is only logged. Read does not call ResetFields,
			// so Interpretation_ID keeps its earlier value.
			try
			{
				this.Interpretation_ID = Reader.ReadInt32();
			}
			catch(Exception E)
			{
				EVRALIX.Common.Log.Log.GlobalInstance.GenerateLogFromException("", E);
			}
		}

		public virtual int Write(ProjectWriter Writer)
		{
			// Only the sizes returned by the name, value and description writes, plus 1 for the
			// type byte, are summed, and 4 is added on return. For example, if the name write
			// returns 5 and the description write returns 3, with no value, the result is 12.
			int arg_Size = 0;

			Writer.Write(FILEVER);

			Writer.Write(ID);
			arg_Size += Writer.Write(Name);
			
			if(this.Value != null)
			{
				Writer.Write(true);
				Writer.Write((byte)this.Value.ValueType);
				arg_Size += 1;
				
				if(this.Value.ValueType == 0)
				{
					arg_Size += Writer.Write((PrimitiveValue)this.Value);
				}
				else
				{
					arg_Size += Writer.Write((CustomValue)this.Value);
				}
			}
			else
			{
				Writer.Write(false);
			}
			arg_Size += Writer.Write(Description);

			Writer.Write(Interpretation_ID);

			return 4 + arg_Size;
		}

		public virtual bool Import(MlReader reader, string arg_BaseName)
		{
			// Returning false for an unknown element name lets the caller handle that element
			// itself.
			if(string.Equals(arg_BaseName, MlKeys.Outcome_ID))
			{
				ID = ProjectLoader.loader.FindTestOutcomeIntID(reader.ReadElementContent(arg_BaseName));
			}
			else if(string.Equals(arg_BaseName, MlKeys.Outcome_Value))
			{
				reader.ReadElement(new MlReader.Import(ImportValue), arg_BaseName, Error_ValueError);
			}
			else if(string.Equals(arg_BaseName, MlKeys.Outcome_Name))
			{
				Name = reader.ReadElementContent(arg_BaseName);
			}
			else if(string.Equals(arg_BaseName, MlKeys.Outcome_Description))
			{
				Description = reader.ReadElementContent(arg_BaseName);
			}
			else if(string.Equals(arg_BaseName, MlKeys.Outcome_InterpretationID))
			{
				Interpretation_ID = ProjectLoader.loader.FindInterpretationIntID(reader.ReadElementContent(arg_BaseName));
			}
			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Called by ReadElement for each child of the value element. It picks the concrete value
		/// class from the child node's name.
		/// </summary>
		private bool ImportValue(MlReader reader, string NodeName)
		{
			if(string.Equals(NodeName, MlKeys.PrimitiveValue))
			{
				this.Value = reader.ReadClassData<PrimitiveValue>(NodeName);
			}
			else if(string.Equals(NodeName, MlKeys.CustomValue))
			{
				this.Value = reader.ReadClassData<CustomValue>(NodeName);
			}
			else
			{
				return false;
			}
			return true;
		}

		public void WriteXml(XmlWriter writer, string ElementName)
		{
			writer.OpenNode(ElementName);
				writer.NodeAndContent(MlKeys.Outcome_Name, Name);
				writer.NodeAndContent(MlKeys.Outcome_ID, ID.ToString());
				// A null Value writes no value element, so Import leaves Value unset for that
				// outcome.
				if(this.Value != null)
				{
					this.Value.WriteXml(writer, MlKeys.Outcome_Value);
				}
				writer.NodeAndContent(MlKeys.Outcome_Description, Description);
				writer.NodeAndContent(MlKeys.Outcome_InterpretationID, Interpretation_ID.ToString());
			writer.CloseNode();
		}
	}
}
