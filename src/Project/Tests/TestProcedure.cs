/*
 * Holds one test procedure's identity, texts, test types, outcomes, parameters and implementation,
 * and moves them between a binary project stream and XML. Read and Write handle the same fields in
 * the same order, and Read skips trailing fields that older stream versions lack. Import is called
 * once per child node name, and WriteXml emits the matching elements. The external identity is
 * kept in three linked properties: String_Ext_ID, its hash in Ext_ID_Hash and a numeric Ext_ID.
 * Every path that sets the string also recomputes the hash.
 */
namespace EVRALIX.Project.Tests
	{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;

	using EVRALIX.Project;
	using EVRALIX.Project.Views;
	using EVRALIX.Project.Tests;
	using EVRALIX.Serialization;
	using EVRALIX.Xml;

	public class TestProcedure : EVRALIX.Serialization.IDSISerializer, EVRALIX.Project.IDs.IID, IXmlReader
		{
		/// <summary>
		/// Write stamps this into the header, and Read uses it as the version from which
		/// Implementation and Prompt are present in the stream.
		/// </summary>
		private static readonly System.Int16 FILEVER = 221;
			
		#region properties
		public virtual Int32 ID { get; set; } // This is the index
		public Int32 Ext_ID { get; set; } // This has to remain for now
		public string String_Ext_ID { get; set; } // This is the globally unique ID.  The local ID has to stay for now.
		public Int32 Ext_ID_Hash { get; set; }
		public String Context { get; set; }
		public virtual String Name { get; set; }
		public virtual String Description { get; set; }
		public String Prompt { get; set; } // This is the prompt for fixed and unknown
		public virtual TestType TestType { get; set; }
		public virtual TestType ComplexTextType { get; set; }
		public virtual EVRALIX.Project.Types.DiagMLVersion Version { get; set; }
		public String ExecutionEnvironment { get; set; }
		public String Locator { get; set; }
		public virtual EVRALIX.Project.Types.TestOutcomeCollection Outcomes { get; set; }
		public virtual List<EVRALIX.Project.Types.Parameter> Parameters { get; set; }
		public virtual EVRALIX.Project.Tests.Implement.Implementation Implementation { get; set; }
		public Boolean ReverseIsolation { get; set; }

		/// <summary>
		/// Returns ComplexTextType when TestType is ComplexText, and TestType itself otherwise.
		/// </summary>
		public virtual TestType TreeTestType
			{
			get
				{
				switch ( TestType )
					{
					case TestType.ComplexText: return ComplexTextType;
					default: return TestType;
					}
				}
			}

		/// <summary>
		/// True only when more than one outcome is not a pass: a pass plus two failures counts 2
		/// and gives true, a pass plus one failure gives false, and a null or empty collection
		/// gives false.
		/// </summary>
		public Boolean IsMultiOutcomeTest
			{
			get
				{
				if ( ( Outcomes == null ) || ( Outcomes.Count == 0 ) ) return false;
				Int32 Count = 0;
				foreach ( EVRALIX.Project.Types.TestOutcome OC in Outcomes ) if ( !OC.IsPass ) ++Count;
				return Count > 1;
				}
			}
		#endregion
		#region boilerplate

		#region constructor(s)
		public TestProcedure()
			{
			InitializeFields();
			}
		/// <summary>
		/// The flag is never read. This constructor gives the test a fresh GUID identity, but it
		/// leaves ID, Name, Description, the types and Version at their defaults.
		/// Parameters starts as an empty list.
		/// </summary>
		public TestProcedure( Boolean setDefaults )
			{
			Ext_ID = 0;

			String_Ext_ID = System.Guid.NewGuid().ToString();
			Ext_ID_Hash = String_Ext_ID.GetHashCode();
			this.Context = "";
			ExecutionEnvironment = "";
			Locator = "";
		
			// Needs to initialize or things crash when they try to add an outcome
			Outcomes = new EVRALIX.Project.Types.TestOutcomeCollection();
			Parameters = new List<EVRALIX.Project.Types.Parameter>();

			Implementation = new EVRALIX.Project.Tests.Implement.Implementation();

			ReverseIsolation = false;

			Prompt = String.Empty;
			}
		#endregion

		/// <summary>
		/// Resets the identity, texts and types to empty or Undefined and supplies fresh empty
		/// Outcomes, Parameters and Implementation; ReverseIsolation is left as it is.
		/// </summary>
		public void InitializeFields()
			{
			ID = 0;
			Ext_ID = 0;
			String_Ext_ID = "";
			// The hash is taken of the empty string so it stays paired with String_Ext_ID.
			Ext_ID_Hash = String_Ext_ID.GetHashCode();
			Context = "";
			Name = "";
			Description = "";
			TestType = TestType.Undefined;
			ComplexTextType = TestType.Undefined;
			Version = null;
			ExecutionEnvironment = "";
			Locator = "";
			Outcomes = new EVRALIX.Project.Types.TestOutcomeCollection();
			Parameters = new List<EVRALIX.Project.Types.Parameter>();
			Implementation = new EVRALIX.Project.Tests.Implement.Implementation();
			Prompt = String.Empty;
			}

		/// <summary>
		/// Fields must be read in the order Write emits them; the leading Int16 version decides
		/// which trailing fields exist.
		/// </summary>
		public void Read( EVRALIX.Serialization.ProjectReader reader )
			{
			Int32 FileVersion = reader.ReadInt16();

			ID = reader.ReadInt32();
			Ext_ID = reader.ReadInt32();
			// Derives a fallback string ID from the numeric one, so 42 gives "42"; streams at
			// version 100 or later overwrite it with the stored string.
			Int32 Temp = Ext_ID; 
			String_Ext_ID = Temp.ToString();

			Context = reader.ReadString();
			Name = reader.ReadString();
			Description = reader.ReadString();
			this.TestType = (TestType) reader.ReadByte();
			ComplexTextType = (TestType) reader.ReadByte();
			Version = reader.ReadObject<EVRALIX.Project.Types.DiagMLVersion>();
			ExecutionEnvironment = reader.ReadString();
			Locator = reader.ReadString();
			Outcomes.LoadOutcomes( reader );
			Parameters = reader.ReadList<EVRALIX.Project.Types.Parameter>();
			// The cast binds to 1.61 before the multiply, so the threshold is 1 * 100 = 100.
			if ( FileVersion >= ((Int32) 1.61 * 100) ) 
				String_Ext_ID = reader.ReadString();
			// Recomputed after the optional string read so the hash matches whichever ID text was
			// kept.
			Ext_ID_Hash = String_Ext_ID.GetHashCode();

			// Implementation is present in records written at FILEVER.
			if ( FileVersion >= FILEVER )
				reader.ReadClassData( Implementation );

			// Streams below version 52 leave ReverseIsolation at its current value.
			if ( FileVersion >= 52 ) ReverseIsolation = reader.ReadBoolean();

			if (FileVersion >= FILEVER)
				Prompt = reader.ReadString();
			}

		/// <summary>
		/// Returns the sum of the byte counts reported by the string, object, outcome and list
		/// writes, plus four bytes; the ID, type-byte and flag writes add nothing to the total.
		/// </summary>
		public Int32 Write(EVRALIX.Serialization.ProjectWriter writer)
			{
			Int32 WrittenBytes = 0;
		
    
			writer.WriteStandardHeader(FILEVER);
		
			writer.WriteSwapInt32(ID);
			writer.WriteSwapInt32(Ext_ID);

			WrittenBytes += writer.Write(Context);
			WrittenBytes += writer.Write(Name);
			WrittenBytes += writer.Write(Description);

			// Each test type is stored as a single byte, which Read casts straight back to
			// TestType.
			writer.Write((Byte) this.TestType);
			writer.Write((Byte) ComplexTextType);

			WrittenBytes += writer.Write(Version);
			WrittenBytes += writer.Write(ExecutionEnvironment);
			WrittenBytes += writer.Write(Locator);
			WrittenBytes += Outcomes.WriteOutcomes(writer);
			WrittenBytes += writer.WriteList<EVRALIX.Project.Types.Parameter>(Parameters);
			// String_Ext_ID, Implementation, ReverseIsolation and Prompt follow in the order that
			// Read checks them against its version thresholds.
			WrittenBytes += writer.Write(String_Ext_ID);
			WrittenBytes += writer.Write(Implementation);
		
			writer.Write(ReverseIsolation);

			WrittenBytes += writer.Write(Prompt);
			WrittenBytes += sizeof(Int32);
			return WrittenBytes;
			}

		public override String ToString()
			{
			return Name;
			}
		#endregion

		#region IXmlReader Members

		/// <summary>
		/// Handles one child node per call; returns true when NodeName is recognized and false
		/// otherwise.
		/// </summary>
		bool IXmlReader.Import( MlReader reader, String NodeName )
			{
			// The ID is whatever the loader's sorted ID table returns when the node text is added.
			if ( NodeName == "ID" )
				ID = ProjectLoader.loader.SortedTestProcedureIDs.Add( reader.ReadStringData( NodeName ), null );
			else if ( NodeName == "ExtID" )
				{
				Int32 IntID;
				String_Ext_ID = reader.ReadStringData( NodeName );
				Ext_ID_Hash = String_Ext_ID.GetHashCode();

				// Numeric text also sets Ext_ID, so "123" gives 123; non-numeric text such as a
				// GUID leaves Ext_ID unchanged.
				if ( Int32.TryParse( String_Ext_ID, out IntID ) )
					Ext_ID = IntID;
				}   
			else if ( NodeName == "Context" ) Context = reader.ReadStringData( NodeName );
			else if ( NodeName == "Name" ) Name = reader.ReadStringData( NodeName );
			else if ( NodeName == "Description" ) Description = reader.ReadRichTextData( NodeName );
			else if (NodeName == "Prompt") Prompt = reader.ReadRichTextData(NodeName); // Added in 2.21
			else if ( NodeName == "Type" )
				{
				// "X/Y" splits at the first slash, giving TestType from "X" and ComplexTextType
				// from "Y"; "X/" sets only TestType, and text with no slash is parsed whole.
				String Temp = reader.ReadStringData( NodeName );
				if ( Temp.Contains( '/' ) )
					{
					Int32 Location = Temp.IndexOf( '/' );
					TestType = TestTypeClass.ParseTestType( Temp.Substring( 0, Location ) );
					
					if ( ( Temp.Length > Location + 1 ) )
						ComplexTextType = TestTypeClass.ParseTestType( Temp.Substring( Location + 1 ) );
					}
				else
					TestType = TestTypeClass.ParseTestType( Temp );
				}
			else if ( NodeName == "Version" ) Version = reader.ReadClassData<EVRALIX.Project.Types.DiagMLVersion>( NodeName );
			else if ( NodeName == "ExecutionEnvironment" ) ExecutionEnvironment = reader.ReadStringData( NodeName );
			else if ( NodeName == "Locator" ) Locator = reader.ReadStringData( NodeName );
			else if ( NodeName == "Outcome" ) Outcomes.InsertSorted( reader.ReadClassData<EVRALIX.Project.Types.TestOutcome>( NodeName ) );
			else if ( NodeName == "Parameter" ) Parameters.Add( reader.ReadClassData<EVRALIX.Project.Types.Parameter>( NodeName ) );
			else if ( NodeName == "As_Designed" ) reader.ReadObjectData( Implementation, NodeName );
			else if ( NodeName == "ReverseIsolation" ) ReverseIsolation = reader.ReadBooleanData( NodeName );
			else return false;

			return true;
			}

		public void WriteXml( XmlWriter writer, String NodeName )
			{
			writer.WriteStartElement(NodeName);

			writer.WriteElementString( "ID", ID.ToString() );
			writer.WriteElementString( "ExtID", String_Ext_ID );
			writer.WriteElementString("Context", Context);
			writer.WriteElementString( "Name", Name );
			writer.WriteElementString( "Description", Description );
			writer.WriteElementString("Prompt", Prompt);
			// Writes the slash-joined form only when a complex type is set, matching the split
			// Import performs on the Type node.
			if ( ComplexTextType != TestType.Undefined )
				writer.WriteElementString("Type", TestTypeExtensions.GetTestTypeStringValue(TestType) + "/" + TestTypeExtensions.GetTestTypeStringValue(ComplexTextType));
			else
				writer.WriteElementString( "Type", TestTypeExtensions.GetTestTypeStringValue(TestType) );
			// A null Version produces no element.
			if ( Version != null ) Version.WriteXml( writer, "Version", false );
			writer.WriteElementString( "ExecutionEnvironment", ExecutionEnvironment );
			writer.WriteElementString( "Locator", Locator );
			Outcomes.WriteXml( writer );
			
			foreach ( EVRALIX.Project.Types.Parameter Parameter in Parameters )
				Parameter.WriteXml( writer, "Parameter" );

			Implementation.Write( writer );
			// Lowercased so the element holds "true" or "false".
			writer.WriteElementString("ReverseIsolation", ReverseIsolation.ToString().ToLower());

			writer.WriteEndElement();
			}

		#endregion
		}
	}
