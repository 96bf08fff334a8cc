/*
 * Defines a test limit and a set of limits, each of which can be saved to and loaded from a
 * block-based project stream and from XML. Limit holds identifiers, a NOT flag and an optional
 * polymorphic LimitComparison; the comparison's type byte is written before its data so that Read
 * can pick the concrete subclass. LimitSet owns a LimitCollection of Limit objects and serializes
 * it after its own fields. Read must consume fields in the same order that Write emits them.
 * Evaluate hands the test value to the comparison and inverts its verdict when NOT is set.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Tests.Implement
{
	public class Limit : IDSISerializer, IXmlReader
	{
		/// <summary>
		/// The format version is written as the first block by Write; Read skips it with
		/// ReadNextBlockHeader and does not check it.
		/// </summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

		public string Limit_ID { get; set; }

		public string Limit_Ext_ID { get; set; }

		public string Label { get; set; }

		public string Description { get; set; }

		public int MeasurementIntID { get; set; }

		public string Measurement_ID { get; set; }

		public bool NOT { get; set; }

		public LimitComparison Comparison { get; set; }

		public Measurement Measurement { get; set; }

		/// <summary>
		/// String fields start empty rather than null, so a fresh Limit can be written to XML or to
		/// the stream without null checks.
		/// </summary>
		public Limit()
		{
			this.Limit_ID = string.Empty;
			this.Limit_Ext_ID = string.Empty;
			this.Label = string.Empty;
			this.Description = string.Empty;
			this.Measurement_ID = string.Empty;
			this.Comparison = null;
			this.Measurement = null;
		}

		/// <summary>
		/// The field order here mirrors Write: four strings, an int, a string, a bool, then the
		/// comparison type byte and its object.
		/// </summary>
		public void Read(ProjectReader r)
		{
			//  file version
			r.ReadNextBlockHeader();

			ComparisonType cType = ComparisonType.Unspecified;

			//  file content
			this.Limit_ID = r.ReadString();
			this.Limit_Ext_ID = r.ReadString();
			this.Label = r.ReadString();
			this.Description = r.ReadString();
			this.MeasurementIntID = r.ReadInt32();
			this.Measurement_ID = r.ReadString();
			this.NOT = r.ReadBoolean();
			// The type byte selects the concrete comparison class to read next; Write emits it
			// from Comparison.Type.
			cType = (ComparisonType)r.ReadByte();

			//  Comparison
			switch (cType)
			{
				// With no comparison stored, nothing follows the type byte, so Comparison stays
				// null.
				case ComparisonType.Unspecified:
					return;

				case ComparisonType.Arithmetic:
					this.Comparison = r.ReadObject<ComparisonArithmetic>();
					break;

				case ComparisonType.Range:
					this.Comparison = r.ReadObject<ComparisonRange>();
					break;

				case ComparisonType.PlusMinus:
					this.Comparison = r.ReadObject<ComparisonPlusMinus>();
					break;

				case ComparisonType.BinaryCompare:
					this.Comparison = r.ReadObject<ComparisonBinaryCompare>();
					break;

				case ComparisonType.StringCompare:
					this.Comparison = r.ReadObject<ComparisonStringCompare>();
					break;

				case ComparisonType.Expression:
					this.Comparison = r.ReadObject<ComparisonExpression>();
					break;

				case ComparisonType.Exists:
					this.Comparison = r.ReadObject<ComparisonExists>();
					break;
			}
		}

		/// <summary>
		/// Only the string and comparison blocks add to sz; the version, int and bool blocks are
		/// covered by the fixed 0x19 added on return.
		/// </summary>
		public Int32 Write(ProjectWriter w)
		{
			Int32 sz = 0;
			//  write file version
			w.WriteBlock(FILEVER);

			//  prepare to write file content
			//  1.  ID
			sz += w.WriteBlock(this.Limit_ID);
			//  2.  
			sz += w.WriteBlock(this.Limit_Ext_ID);
			//  3.  
			sz += w.WriteBlock(this.Label);
			//  4.  
			sz += w.WriteBlock(this.Description);
			//  5.
			w.WriteBlock(this.MeasurementIntID);
			//  6.
			sz += w.WriteBlock(this.Measurement_ID);
			//  7.
			w.WriteBlock(this.NOT);
			//  8.
			if (this.Comparison != null)
			{
				w.WriteBlock((byte)this.Comparison.Type);
				sz += w.WriteObject(this.Comparison);
			}
			else
			{
				// A zero type byte marks a missing comparison, so no comparison object follows it.
				w.WriteBlock((byte)0x00);
			}

			return (0x19 + sz);
		}

		//  IXmlReader
		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			if (NodeName.Equals("Limit_ID")) { 	this.Limit_ID = reader.ReadElementString(NodeName); goto End;	}
			if (NodeName.Equals("Limit_Ext_ID")) {	this.Limit_Ext_ID = reader.ReadElementString(NodeName);	goto End;	}
			if (NodeName.Equals("Label")) {	this.Label = reader.ReadElementString(NodeName); goto End;	}
			if (NodeName.Equals("Description")) { this.Description = reader.ReadElementString(NodeName); goto End; }
			if (NodeName.Equals("Measurement_ID")) 
			{ 
				 this.Measurement_ID = reader.ReadElementString(NodeName);
				// The integer ID is the position of the measurement ID in the loader's sorted ID
				// list, so that list must be filled before limits are imported.
				this.MeasurementIntID = ProjectLoader.loader.SortedMeasurementIDs.GetArrayIndex(this.Measurement_ID);
				goto End; 
			}
			if (NodeName.Equals("NOT")) {	this.NOT = reader.ReadBoolean(NodeName); goto End;	}

			// The element name picks the comparison subclass; a later comparison element replaces
			// an earlier one.
			if (NodeName.Equals("ComparisonArithmetic")) {	this.Comparison = reader.ReadClassData<ComparisonArithmetic>(NodeName); goto End;	}
			if (NodeName.Equals("ComparisonRange")) { this.Comparison = reader.ReadClassData<ComparisonRange>(NodeName); goto End; }
			if (NodeName.Equals("ComparisonPlusMinus")) { this.Comparison = reader.ReadClassData<ComparisonPlusMinus>(NodeName); goto End; }
			if (NodeName.Equals("ComparisonBinaryCompare")) { this.Comparison = reader.ReadClassData<ComparisonBinaryCompare>(NodeName); goto End; }
			if (NodeName.Equals("ComparisonStringCompare")) {	this.Comparison = reader.ReadClassData<ComparisonStringCompare>(NodeName); goto End;	}
			if (NodeName.Equals("ComparisonExpression"))	{	this.Comparison = reader.ReadClassData<ComparisonExpression>(NodeName); goto End;	}
			if (NodeName.Equals("ComparisonExists")) { this.Comparison = reader.ReadClassData<ComparisonExists>(NodeName); goto End; }

			return true;
		End:
			return false;
		}

		public void WriteXml(XmlWriter writer)
		{
			// The children are written in a different order from the binary layout, which is fine
			// because Import matches each element by its name.
			writer.WriteStartElement("Limit");

			writer.WriteElementString("Limit_ID", this.Limit_ID);
			writer.WriteElementString("Measurement_ID", this.Measurement_ID);

			writer.WriteElementString("Limit_Ext_ID", this.Limit_Ext_ID);
			writer.WriteElementString("Label", this.Label);

			writer.WriteElementString("Description", this.Description);

			writer.WriteElementString("NOT", this.NOT.EDVConvert());
			// A null comparison writes no element at all, so on import Comparison keeps its
			// default of null.
			if (this.Comparison != null) this.Comparison.WriteXml(writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Compare the value in Comparison Format with the specified input.
		/// </summary>
		/// <param name="value">Value test</param>
		/// <param name="result">Return result of test</param>
		/// <returns>true for PASS</returns>
		public bool Evaluate(string value, out bool result)
		{
			// Defaults to fail, so any exception, including a null Comparison, yields false.
			bool retval = false;   

			try
			{


				if (this.NOT)
				{
					// NOT inverts only the return value: if Compare returns true, retval becomes
					// false, while result keeps whatever Compare set.
					retval = this.Comparison.Compare(value, out result) == true ? false : true;
				}
				else
				{
					retval = this.Comparison.Compare(value, out result);
				}
			}
			catch (Exception ex)
			{
				Util.TraceError(ex.ToString(), "EVRALIX.Project.Tests.TM_Limit.Compare");
				result = false;
				retval = false;
			}
			return retval;
		}

	}

	/// <summary>
	/// Base for the comparison kinds; Type supplies the byte that Limit writes ahead of the
	/// subclass's own data.
	/// </summary>
	public abstract class LimitComparison : IDSISerializer
	{
		public LimitComparison() { }

		/// <summary>
		/// The actual comparison type used to Compare measurement to limit
		/// </summary>
		public abstract ComparisonType Type { get; }

		/// <summary>
		/// Compare.
		/// </summary>
		public abstract bool Compare(string value, out bool result);

		public abstract void Read(ProjectReader r);

		public abstract Int32 Write(ProjectWriter w);

		public abstract void WriteXml(XmlWriter writer);
	}

	public class LimitSet : IDSISerializer, IXmlReader
	{
		/// <summary>
		/// Written first by Write and skipped by Read's ReadNextBlockHeader without being checked.
		/// </summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

		public string LimitSet_ID { get; set; }

		public int OutcomeID { get; set; }

		public bool Fail_on_True { get; set; }

		public LimitCombine Combine { get; set; }

		/// <summary>
		/// Created once in the constructor and never replaced; Read and Import fill this same
		/// instance.
		/// </summary>
		public LimitCollection Limits { get; private set; }

		public LimitSet()
		{
			this.LimitSet_ID = string.Empty;
			this.Limits = new LimitCollection();
		}

		//  IXmlReader
		public bool Import(MlReader reader, string NodeName)
		{
			if (NodeName.Equals("LimitSet_ID")) { this.LimitSet_ID = reader.ReadElementString(NodeName); goto End; }
			if (NodeName.Equals("OutcomeID")) { this.OutcomeID = reader.ReadElementInt(NodeName); goto End; }
			if (NodeName.Equals("Fail_on_True")) { this.Fail_on_True = reader.ReadBoolean(NodeName); goto End; }

			if (NodeName.Equals("Combine"))
			{
				LimitCombine combine;
				// An unparsable value is still consumed but leaves Combine unchanged.
				if (!LimitCombineClass.TryParse(reader.ReadElementString(NodeName), out combine)) goto End;
				this.Combine = combine;
				goto End;
			}

			// Each element named by the collection prefix adds one Limit; a null result from
			// ReadClassData is skipped.
			if (NodeName.Equals(LimitCollection.Prefix))
			{
				Limit limit = reader.ReadClassData<Limit>(NodeName);
				if (limit != null) this.Limits.Add(limit);
				goto End;
			}

			return true;
		End:
			return false;
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("LimitSet");

			writer.WriteElementString("LimitSet_ID", this.LimitSet_ID);
			writer.WriteElementString("OutcomeID", this.OutcomeID.EDVConvert());
			writer.WriteElementString("Fail_on_True", this.Fail_on_True.EDVConvert());

			writer.WriteElementString("Combine", this.Combine.TryConvert());

			foreach (Limit limit in this.Limits) limit.WriteXml(writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Read
		/// </summary>
		/// <param name="r">ProjectReader</param>
		public void Read(ProjectReader r)
		{
			//  file version
			r.ReadNextBlockHeader();

			//  file content
			//  LimitSet_ID
			this.LimitSet_ID = r.ReadString();

			//  OutcomeID
			this.OutcomeID = r.ReadInt32();

			//  FailOnTrue
			this.Fail_on_True = r.ReadBoolean();

			//  Combine
			this.Combine = (LimitCombine)r.ReadByte();

			//  Limits (LimitCollection)
			r.ReadClassData(this.Limits);
		}


		/// <summary>
		///  Write
		/// </summary>
		/// <param name="w">ProjectWriter</param>
		public Int32 Write(ProjectWriter w)
		{
			// As in Limit.Write, only the ID string and the collection sizes are summed, and the
			// fixed 0x19 is added on return.
			Int32 sz = 0;
			//  write file version
			w.WriteBlock(FILEVER);

			//  prepare to write file content
			//
			//  store LimitSet_ID 	
			sz += w.WriteBlock(this.LimitSet_ID);

			//  store OutcomeID 
			w.WriteBlock(this.OutcomeID);

			//  store Fail_on_True
			w.WriteBlock(this.Fail_on_True);

			//  store Combine
			w.WriteBlock((byte)this.Combine);

			//  store Limits
			sz += w.WriteObject(this.Limits);

			return (0x19 + sz);
		}
	}
}
