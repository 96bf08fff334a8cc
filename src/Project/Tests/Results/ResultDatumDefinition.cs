using EVRALIX.Reports;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Linq;
using System.Text;

namespace EVRALIX.Project.Tests.Results
{
    /// <summary>
    /// Defines how a result datum will behave
    /// </summary>
    class ResultDatumDefinition : IXmlReader,IDSISerializer, IDSIEmbeddedSerializer
	{
		/// <summary>
		/// The current version
		/// </summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
		/// <summary>
		/// The current version for the embedded format
		/// </summary>
		private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);


		/// <summary>
		/// The file index for cross referencing
		/// </summary>
		private int _index;


		/// <summary>
		/// The file index for cross referencing
		/// </summary>
		public int Index
		{
			get
			{
				return _index;
			}
			set
			{
				_index = value;
			}
		}

		/// <summary>
		/// The name of the result
		/// </summary>
		private string _name;

		/// <summary>
		/// The ID constructed from the scan cell id fields for the cell, barcode and assembly
		/// </summary>
		private string _matchID;

		/// <summary>
		/// The result type
		/// </summary>
		private ResultsDataType _dataType;

		/// <summary>
		/// The ID constructed from the scan cell id fields for the cell, barcode and assembly
		/// </summary>
		public string MatchID
		{
			get
			{
				return _matchID;
			}
			set
			{
				_matchID = value;
				// Null is stored as an empty string so the writers always have a string to write.
				if (_matchID == null)
				{
					_matchID = string.Empty;
				}
			}
		}

		/// <summary>
		/// The name of the result
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// The result type
		/// </summary>
		public ResultsDataType DataType
		{
			get
			{
				return _dataType;
			}
			set
			{
				// Setting the same type again does nothing.
				if (_dataType == value)
				{
					return;
				}
				_dataType = value;
			}
		}

		/// <summary>
		/// The set of outcomes that applies to results of this type
		/// </summary>
		private OutcomeDefinitionCollection _outcomes;

		/// <summary>
		/// The set of outcomes that applies to results of this type
		/// </summary>
		public OutcomeDefinitionCollection Outcomes
		{
			get
			{
				return _outcomes;
			}
		}

		private TestCollection _tests;

		/// <summary>
		/// The set of tests that applies to results of this type
		/// </summary>
		public TestCollection Tests
		{
			get
			{
				return _tests;
			}
		}
		/// <summary>
		/// Creates an instance
		/// </summary>
		public ResultDatumDefinition()
			: base()
		{
			_matchID = string.Empty;
			_name = string.Empty;
			_tests = new TestCollection();
			_outcomes = new OutcomeDefinitionCollection();
			_dataType = ResultsDataType.None;
		}

		/// <summary>
		/// Reads the items details from the project file
		/// </summary>
		/// <param name="reader">The reader we are using</param>
		public void Read(ProjectReader reader)
		{
			int h;

			ProjectReader f;

			f = reader;
			f.ReadVersion();

			_matchID = f.ReadString();
			_name = f.ReadString();
			_dataType = (ResultsDataType)f.ReadByte();

			// Test IDs are resolved against the open project; IDs with no match are dropped, so a
			// load can end with fewer tests than were saved.
			h = f.ReadInteger();
			ProjectData p = ProjectData.project;
			for (int j = 0; j < h; j = j + 1)
			{
				int k = f.ReadInteger();
				Test l = p.Tests.FindTestById(k);
				if (l != null)
				{
					_tests.AddTest(l);
				}
			}

			// Outcomes are read last, matching the order Write uses after WriteCommon.
			f.ReadClassData(_outcomes);
		}
		
		/// <summary>
		/// Reads the items details from the project file
		/// </summary>
		/// <param name="reader">The reader we are using</param>
		public void ReadEmbeddedFormat(ProjectReader reader)
		{
			// The embedded layout is read with the same steps as the project file; only the
			// outcome write differs between the two writers.
			Read(reader);
		}

		public int Write(ProjectWriter writer)
		{
			int i = 0;
			int j;


			writer.WriteVersion(FILEVER);
			
			j = WriteCommon(writer);
			i += j;

			i += writer.Write(_outcomes);
			
			// The 2 counts the version short, which is written here but not included in what
			// WriteCommon or the outcome write return.
			return 2 + i;

		}
		public int WriteEmbeddedFormat(ProjectWriter writer)
		{
			int i = 0;
			int j;


			writer.WriteVersion(EmbeddedFILEVER);

			j = WriteCommon(writer);
			i += j;

			i += writer.WriteEmbedded(_outcomes);

			return 2 + i;

		}

		private int WriteCommon(ProjectWriter writer)
		{
			int i, j, k;

			i = writer.WriteStringWithLength(_matchID);

			i += writer.WriteStringWithLength(_name);

			writer.Write((Byte)_dataType);

			j = Tests.Count;
			writer.Write(j);
			for (k = 0; k < j; k = k + 1)
			{
				writer.Write(Tests.GetByIndex(k).ID);
			}

			// The 6 counts the data-type byte plus the 4-byte test count; each test ID adds 4
			// bytes.
			return 6 + i + (j * 4);
		}

		/// <summary>
		/// Finds the outcome that is caused by the specified test value (or the non-failed result)
		/// </summary>
		/// <param name="value">the value that we are testing</param>
		/// <returns>The result from the outcomes collection</returns>
		internal ResultOutcome GetResultForValue(object value)
		{
			OutcomeDefinition m;

			int count = _outcomes.Count;
			for (int i = 0; i < count; i = i + 1)
			{
				m = _outcomes[i];
				// Null entries are skipped here, while ReadResultDatum calls each entry without
				// this check.
				if (m != null && m.CheckOutcomeIsFailing(DataType, value))
				{
					return new ResultOutcome(Result.Fail, m.OutcomeID);
				}
			}

			// No failing outcome means a pass with an empty outcome ID.
			return new ResultOutcome(Result.Pass, string.Empty);
		}

		/// <summary>
		/// Reads a result datum from the buffer
		/// </summary>
		internal void ReadResultDatum(Byte[] data, DateTime timeStamp, TestResults results, ref int index)
		{
			Result r= Result.Pass;
			string v = string.Empty;
			string oid = string.Empty;
			TestLimitType l= TestLimitType.LexicalCheckOnly;
			string p1 = string.Empty, p2 = string.Empty;
			ResultsDataType t;
			object o = null;

			switch (DataType)
			{
				case ResultsDataType.OutcomeOnly:
					r = ReadBoolean(data, ref index);
					// A missing byte reads as a fail, because ReadBoolean starts from Fail.
					v = (r == Result.Pass) ? TestResults.OUTCOME_PASS : TestResults.OUTCOME_FAIL;
					oid = string.Empty;
					l = TestLimitType.LexicalCheckOnly;
					//	NO NEED TO PARSE THIS, IT IS NOT NEEDED BECAUSE THERE
					//	IS NO MATCHING OUTCOME
					break;
				case ResultsDataType.OutcomeWithScanData:
					// Pass only when the read text equals "1"; any other text is a fail.
					r = (ReadString(data, ref index).ToUpper() == "1") ? Result.Pass : Result.Fail;
					v = (r == Result.Pass) ? TestResults.OUTCOME_PASS : TestResults.OUTCOME_FAIL;
					oid = string.Empty;
					l = TestLimitType.LexicalCheckOnly;
					break;
				default:
					//	PARSE THE VALUE AS NEEDED
					switch (t = DataType)
					{
						case ResultsDataType.Boolean:
							if (index < data.Length)
							{
								o = Convert.ToBoolean(data[index]);
								index = index + 1;
							}
							break;
						case ResultsDataType.Byte:
							if (index < data.Length)
							{
								o = data[index];
								index = index + 1;
							}
							break;
						case ResultsDataType.Short:
							if (index + 1 < data.Length)
							{
								o = BitConverter.ToInt16(data, index);
								index = index + 2;
							}
							break;
						case ResultsDataType.UShort:
							if (index + 1 < data.Length)
							{
								o = BitConverter.ToUInt16(data, index);
								index = index + 2;
							}
							break;
						case ResultsDataType.Integer:
							if (index + 3 < data.Length)
							{
								o = BitConverter.ToInt32(data, index);
								index = index + 4;
							}
							break;
						case ResultsDataType.UInteger:
							if (index + 3 < data.Length)
							{
								o = BitConverter.ToUInt32(data, index);
								index = index + 4;
							}
							break;
						case ResultsDataType.Float:
							if (index + 3 < data.Length)
							{
								o = BitConverter.ToSingle(data, index);
								index = index + 4;
							}
							break;
						case ResultsDataType.Double:
							if (index + 7 < data.Length)
							{
								o = BitConverter.ToDouble(data, index);
								index = index + 8;
							}
							break;
						case ResultsDataType.String:
							o = ReadString(data, ref index);
							break;
					}

					OutcomeDefinition u;
					int outcomeCount = _outcomes.Count;
					for (int z = 0; z < outcomeCount; z = z + 1)
					{
						u = _outcomes[z];
						// The first failing outcome sets the fail, its ID, its limit type and its
						// parameters; later outcomes are not checked. With no outcomes the result
						// stays Pass.
						if (u.CheckOutcomeIsFailing(DataType, o))
						{
							r = Result.Fail;
							oid = u.OutcomeID;
							l = u.LimitsType;
							if (u.TestParameter1 != null)
							{
								p1 = u.TestParameter1.ToString();
							}
							if (u.TestParameter2 != null)
							{
								p2 = u.TestParameter2.ToString();
							}
							break;
						}
					}

					// A value that could not be read is stored as an empty string, and it is still
					// passed to the outcome checks as null.
					v = (o == null) ? string.Empty : o.ToString();
					break;
			}

			int count = Tests.Count;
			Test te;
			for (int i = 0; i < count; i = i + 1)
			{
				te = Tests.GetByIndex(i);
				//	ADD THE TEST RESULT TO THE TEST IDS
				results.AddTestResult(te, MatchID, r, ResultBy.Settings, v, timeStamp, l, p1, p2, oid, OutcomeType.Results);
			}
		}

		/// <summary>
		/// Reads a Boolean
		/// </summary>
		/// <param name="data">data buffer</param>
		/// <param name="index">index into the buffer</param>
		/// <returns>the value</returns>
		private Result ReadBoolean(Byte[] data, ref int index)
		{
			Result r = Result.Fail;

			if (index < data.Length)
			{
				byte b = data[index];
				index = index + 1;
				if (b != 0)
				{
					r = Result.Pass;
				}
			}

			return r;
		}

		/// <summary>
		/// Reads a string
		/// </summary>
		/// <param name="data">data buffer</param>
		/// <param name="index">index into the buffer</param>
		/// <returns>the value</returns>
		private string ReadString(Byte[] data, ref int index)
		{
			// The text is two bytes per character and ends with a two-byte zero, so the step
			// below moves past the characters and then the terminator.
			int end = index;
			while (end + 1 < data.Length && (data[end] != 0 || data[end + 1] != 0))
			{
				end = end + 2;
			}
			string s = (end > index) ? Encoding.Unicode.GetString(data, index, end - index) : string.Empty;

			index = end;
			index = index + 2;

			return s;
		}

		#region Import from XML
		/// <summary>Reads a named value from the XML.</summary>
		/// <param name = "xmlDocument">The document.</param>
		public bool Import(MlReader xmlDocument, string name)
		{
			int i;
			string[] t;
			ProjectData d;

			if (name.Equals("matchID"))
			{
				_matchID = xmlDocument.ReadString(name);
				return true;
			}
			if (name.Equals("Name"))
			{
				_name = xmlDocument.ReadString(name);
				return true;
			}
			if (name.Equals("DataType"))
			{
				_dataType = ResultsDataTypeClass.FromStringValue(xmlDocument.ReadString(name));
				return true;
			}
			if (name.Equals("Outcomes"))
			{
				xmlDocument.ReadObjectData(_outcomes, name);
				return true;
			}
			if (name.Equals("Tests"))
			{
				string testIds = xmlDocument.ReadString(name);
				// Empty entries are removed, so an empty element or stray commas add no tests.
				// Entries that are not numbers, or have no matching test, are skipped without
				// error.
				t = testIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				d = ProjectData.project;
				for (i = 0; i < t.Length; i = i + 1)
				{
					int v = 0;
					if (int.TryParse(t[i], out v))
					{
						// Without a loaded project the IDs are parsed but no tests are added.
						if (d != null)
						{
							//	THIS IS A VALID ID SO HAVE A LOOK UP IN OUR PROJECT
							Test test = d.Tests.FindTestById(v);
							if ((test != null))
							{
								Tests.AddTest(test);
							}
						}
					}
				}
				return true;
			}


			// False tells the caller this element name is not handled here.
			return false;
		}
		#endregion

		#region Export to XML
		/// <summary>Writes the definition to XML.</summary>
		/// <param name = "writer">The writer.</param>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			System.Text.StringBuilder s;
			int n, j;

			writer.WriteStartElement("ResultDatum");
			{
				writer.WriteElementString("matchID", MatchID);

				writer.WriteElementString("Name", Name);

				writer.WriteElementString("DataType", ResultsDataTypeExtensions.GetStringValue(DataType));

				_outcomes.WriteXml(writer);

				s = new System.Text.StringBuilder();
				n = Tests.Count;
				for (j = 0; j < n; j = j + 1)
				{
					if (s.Length > 0)
					{
						s.Append(",");
					}
					// The IDs are joined with commas and no spaces, the form that Import splits
					// back into IDs.
					s.Append(Tests.GetByIndex(j).ID.ToString());
				}

				writer.WriteElementString("Tests", s.ToString());
			}
			writer.WriteEndElement();
			
		}
		#endregion
	}
}
