using System;
using System.Xml;
using EVRALIX.Project.Tests;

namespace EVRALIX.Project.Tests.Results
{
	internal class OutcomeDefinition : EVRALIX.Xml.IXmlReader, EVRALIX.Serialization.IDSISerializer, EVRALIX.Serialization.IDSIEmbeddedSerializer
	{
		#region Members

		private string _outcomeID;
		private ResultsDataType _dataType;
		private TestLimitType _limitsType;
		private object _testParameter1;
		private object _testParameter2;

		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
		private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

		#endregion

		#region Constructors
		/// <summary>
		/// By default an outcome is a boolean with no limits, so no basis values are read or
		/// written for it.
		/// </summary>
		public OutcomeDefinition()
		{
			DataType = ResultsDataType.BIT_Boolean;
			LimitsType = TestLimitType.None;
			TestParameter1 = null;
			TestParameter2 = null;
		}

		#endregion

		#region Properties

		/// <summary>
		/// the name/ID of the outcome, 
		/// e.g. "PASS", "NOCOMMS", "FAIL10"
		/// </summary>
		public string OutcomeID
		{
			get { return _outcomeID; }
			set { _outcomeID = value; }
		}

		/// <summary>
		/// the type of the basis value (value1 and optionally value2) used to 
		/// compare against data that may be used in determining the outcome.
		/// e.g. "int", "double", etc.
		/// </summary>
		internal ResultsDataType DataType
		{
			get { return _dataType; }
			set { _dataType = value; }
		}

		/// <summary>
		/// the union of the upper and lower limits of the outcome in a set 
		/// number of ways.
		/// i.e.
		/// LowerLimit-UpperLimit, (between two numbers)
		/// LowerLimit or above, (at or above)
		/// UpperLimit or below, (at or below)
		/// </summary>
		public TestLimitType LimitsType
		{
			get { return _limitsType; }
			set { _limitsType = value; }
		}

		/// <summary>
		/// if limits type is Between, this value represents the low end of the limit range.
		/// if limits type is AtOrAbove or AtOrBelow, this value represents the limit.
		/// if limits type is Exact, this value will likely be left blank.
		/// </summary>
		public object TestParameter1
		{
			get { return _testParameter1; }
			set { _testParameter1 = value; }
		}

		/// <summary>
		/// if limits type is Between, this value represents the ahigh end of the limit range.
		/// if limits type is Exact, this value represents the exact value.
		/// if limits type is AtOrAbove or AtOrBelow, this value will likely be left blank.
		/// </summary>
		public object TestParameter2
		{
			get { return _testParameter2; }
			set { _testParameter2 = value; }
		}

		#endregion

		#region IXmlSerializer
		public bool Import(EVRALIX.Xml.MlReader reader, string propertyName)
		{
			if (string.Equals(propertyName, "OutcomeID"))
			{
				_outcomeID = reader.GetXmlProperty(propertyName);
			}
			else if (string.Equals(propertyName, "DataType"))
			{
				// An unparsable DataType or FirstIntervalOpenDescription leaves the field as it
				// was rather than throwing.
				ResultsDataType temp_dataType;
				if (Enum.TryParse(reader.GetXmlProperty(propertyName), out temp_dataType))
					_dataType = temp_dataType;
			}
			else if (string.Equals(propertyName, "FirstIntervalOpenDescription"))
			{
				TestLimitType temp_limitsType;
				if (Enum.TryParse(reader.GetXmlProperty(propertyName), out temp_limitsType))
					_limitsType = temp_limitsType;
			}
			else if (string.Equals(propertyName, "LimitsType"))
			{
				string limitsText = reader.GetXmlProperty(propertyName);
				foreach (TestLimitType limitValue in Enum.GetValues(typeof(TestLimitType)))
				{
					if (string.Equals(limitValue.GetStringValue(), limitsText))
					{
						_limitsType = limitValue;
						break;
					}
				}
			}
			else if (string.Equals(propertyName, "BasisValue1"))
			{
				// The text is converted with the current _dataType, so DataType must be imported
				// before BasisValue1 and BasisValue2 or the values get the wrong type.
				TestParameter1 = ConvertToDataType(reader.GetXmlProperty(propertyName), _dataType);
			}
			else if (string.Equals(propertyName, "BasisValue2"))
			{
				TestParameter2 = ConvertToDataType(reader.GetXmlProperty(propertyName), _dataType);
			}
			else
			{
				return false;
			}
			return true;
		}

		public void WriteOutcomeXml(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("Outcome");

			writer.WriteAttributeString("OutcomeID", _outcomeID);

			writer.WriteAttributeString("DataType", _dataType.ToString());

			// Written under the name "LimitsType" using GetStringValue, which Import matches
			// back against the string value of each limit type.
			writer.WriteAttributeString("LimitsType", _limitsType.GetStringValue());

			// write the basis data values if there are basis data values
			if (_dataType >= ResultsDataType.SByte && _dataType <= ResultsDataType.String)
			{
				if (TestParameter1 != null)
					writer.WriteAttributeString("BasisValue1", TestParameter1.ToString());
				if (TestParameter2 != null)
					writer.WriteAttributeString("BasisValue2", TestParameter2.ToString());
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// True when the value lies within this outcome's limits: Between uses both parameters,
		/// Exact the second, AtOrAbove and AtOrBelow the first. A boolean outcome is met by a set
		/// value (1 or TRUE). A missing value or one that is not a number meets no numeric limit.
		/// </summary>
		internal bool CheckOutcomeIsFailing(ResultsDataType dataType, object value)
		{
			if (value == null)
				return false;
			string text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture).Trim();
			if (dataType == ResultsDataType.BIT_Boolean || dataType == ResultsDataType.String_Boolean)
				return text == "1" || string.Equals(text, "TRUE", StringComparison.OrdinalIgnoreCase);
			if (dataType == ResultsDataType.String)
				return LimitsType == TestLimitType.Exact && string.Equals(Convert.ToString(TestParameter2), text);
			double v;
			if (!double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
				return false;
			double p1 = TestParameter1 == null ? double.NaN : Convert.ToDouble(TestParameter1);
			double p2 = TestParameter2 == null ? double.NaN : Convert.ToDouble(TestParameter2);
			switch (LimitsType)
			{
				case TestLimitType.Between: return p1 <= v && v <= p2;
				case TestLimitType.Exact: return v == p2;
				case TestLimitType.AtOrAbove: return v >= p1;
				case TestLimitType.AtOrBelow: return v <= p1;
			}
			return false;
		}

		private object ConvertToDataType(string textvalue, ResultsDataType dataType)
		{
			switch (dataType)
			{
				case ResultsDataType.Unspecified:
				case ResultsDataType.BIT_Boolean:
				case ResultsDataType.String_Boolean:
					return null;
				case ResultsDataType.SByte:
					{
						// TryParse sets the out value to zero on failure, so unparsable text gives
						// 0, not the initial 1.
						sbyte temp = 1;
						sbyte.TryParse(textvalue, out temp);
						return temp;
					}
				case ResultsDataType.Byte:
					{
						byte temp = 1;
						byte.TryParse(textvalue, out temp);
						return temp;
					}
				case ResultsDataType.Int16:
					{
						short temp = 1;
						short.TryParse(textvalue, out temp);
						return temp;
					}
				case ResultsDataType.UInt16:
					{
						ushort temp = 1;
						ushort.TryParse(textvalue, out temp);
						return temp;
					}
				case ResultsDataType.Int32:
					{
						int temp = 1;
						int.TryParse(textvalue, out temp);
						return temp;
					}
				case ResultsDataType.UInt32:
					{
						uint temp = 1;
						uint.TryParse(textvalue, out temp);
						return temp;
					}
				case ResultsDataType.Single:
					{
						// As with the other numeric types, unparsable or null text gives 0.
						float temp;
						float.TryParse(textvalue, out temp);
						return temp;
					}
				case ResultsDataType.Double:
					{
						double temp = 1.0;
						double.TryParse(textvalue, out temp);
						return temp;
					}
				case ResultsDataType.String:
					return textvalue;
			}
			return null;
		}

		#endregion

		#region IDSISerializer

		public void Read(EVRALIX.Serialization.ProjectReader reader)
		{
			// The version stamp is read and discarded, since the layout does not change with it.
			reader.Int16();

			_outcomeID = reader.ReadSerString();
			_dataType = (ResultsDataType)reader.ReadEnumeratedType<byte>();
			_limitsType = (TestLimitType)reader.ReadEnumeratedType<byte>();

			// The parameters read must match WriteCommon exactly. Between reads both parameters,
			// Exact reads only the second, and AtOrBelow and AtOrAbove read only the first. Any
			// other limit type reads nothing.
			switch (LimitsType)
			{
				case TestLimitType.Between:
					// ReadTestParameter switches on DataType, so _dataType has to be set above
					// before these calls.
					TestParameter1 = ReadTestParameter(reader);
					TestParameter2 = ReadTestParameter(reader);
					break;
				case TestLimitType.Exact:
					TestParameter2 = ReadTestParameter(reader);
					break;
				case TestLimitType.AtOrBelow:
				case TestLimitType.AtOrAbove:
					TestParameter1 = ReadTestParameter(reader);
					break;
			}
		}

		public void ReadEmbeddedFormat(EVRALIX.Serialization.ProjectReader reader)
		{
			Read(reader);
		}

		private object ReadTestParameter(EVRALIX.Serialization.ProjectReader reader)
		{
			// BIT_Boolean and String_Boolean fall through to null and take no bytes, matching
			// WriteTestParameter, which writes nothing for them.
			switch (DataType)
			{
				case ResultsDataType.Unspecified:
					return null;
				case ResultsDataType.SByte:
					return reader.ReadSByte();
				case ResultsDataType.Byte:
					// A byte parameter is read with ReadEnumeratedType<byte> and written as a
					// plain byte, so both take one byte.
					return reader.ReadEnumeratedType<byte>();
				case ResultsDataType.Int16:
					return reader.Int16();
				case ResultsDataType.UInt16:
					return reader.UInt16();
				case ResultsDataType.Int32:
					return reader.ReadInt32();
				case ResultsDataType.UInt32:
					return reader.UInt32();
				case ResultsDataType.Single:
					return reader.Single();
				case ResultsDataType.Double:
					return reader.ReadDouble();
				case ResultsDataType.String:
					return reader.ReadSerString();
			}
			return null;
		}

		public int Write(EVRALIX.Serialization.ProjectWriter writer)
		{
			// common to both forms
			writer.Write(FILEVER);

			return sizeof(ushort) + WriteCommon(writer);
		}

		public int WriteEmbeddedFormat(EVRALIX.Serialization.ProjectWriter writer)
		{
			// common to both forms
			writer.Write(EmbeddedFILEVER);

			return sizeof(ushort) + WriteCommon(writer);

		}

		private int WriteCommon(EVRALIX.Serialization.ProjectWriter writer)
		{
			int bytes = 0;

			// only the ID and limit type and datatype are common.
			writer.Write(_outcomeID);

			writer.Write((byte)DataType);

			// output limit type
			writer.Write((byte)LimitsType);

			// write the basis data values if there are basis data values
			switch (LimitsType)
			{
				case TestLimitType.Between: //#-#
					bytes += WriteTestParameter(writer, TestParameter1);
					bytes += WriteTestParameter(writer, TestParameter2);
					break;
				case TestLimitType.Exact: //#
					bytes += WriteTestParameter(writer, TestParameter2);
					break;
				case TestLimitType.AtOrBelow:
				case TestLimitType.AtOrAbove:
					bytes += WriteTestParameter(writer, TestParameter1);
					break;
			}

			// The returned count covers only the parameter bytes plus two; the ID and the two type
			// bytes are not included in it.
			return sizeof(ushort) + bytes;
		}

		private int WriteTestParameter(EVRALIX.Serialization.ProjectWriter writer, object testParameter)
		{
			switch (DataType)
			{
				case ResultsDataType.Unspecified:
					return 0;
				case ResultsDataType.SByte:
					// Unboxing casts need the boxed type to match DataType exactly; for example, a
					// boxed int with DataType Int16 throws InvalidCastException, and so does a
					// null parameter for any numeric type.
					writer.Write((sbyte)testParameter);
					return sizeof(sbyte);
				case ResultsDataType.Byte:
					writer.Write((byte)testParameter);
					return sizeof(byte);
				case ResultsDataType.Int16:
					writer.Write((short)testParameter);
					return sizeof(short);
				case ResultsDataType.UInt16:
					writer.Write((ushort)testParameter);
					return sizeof(ushort);
				case ResultsDataType.Int32:
					writer.Write((int)testParameter);
					return sizeof(int);
				case ResultsDataType.UInt32:
					writer.Write((uint)testParameter);
					return sizeof(uint);
				case ResultsDataType.Single:
					writer.Write((float)testParameter);
					return sizeof(float);
				case ResultsDataType.Double:
					writer.Write((double)testParameter);
					return sizeof(double);
				case ResultsDataType.String:
					// For strings the size reported by the writer is used, since the encoded
					// length varies.
					return writer.Write((string)testParameter);
			}
			return 0;
		}

		#endregion
	}
}
