using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;
namespace EVRALIX.Project.Tests.Implement
{
	#region ConditionType Method Class

	/// <summary>
	/// Extension methods for the <see cref="EVRALIX.Project.Tests.Implement.ConditionType"/> Enum Type
	/// </summary>
	internal static class ConditionTypeClass
	{
		/// <summary>
		/// Returns the <see cref="System.String"/> representation of the <see cref="EVRALIX.Project.Tests.Implement.ConditionType"/> Enum
		/// </summary>
		/// <param name="conditionTypeValue">The parent <see cref="EVRALIX.Project.Tests.Implement.ConditionType"/> object</param>
		/// <returns>The <see cref="System.String"/> version of the <see cref="EVRALIX.Project.Tests.Implement.ConditionType"/> Enum</returns>
		/// <remarks><para>Revision History:</para><para>Created 08/03/15</para></remarks>
		public static string GetStringValue(this ConditionType conditionTypeValue)
		{
			// This throws if the value is not a named member of the enum, for example a cast
			// integer or a combination of flags, because GetField then returns null.
			EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])conditionTypeValue.GetType().GetField(conditionTypeValue.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
			// A member without the attribute yields an empty string, not its name.
			return attributes.Length > 0 ? attributes[0].Value : string.Empty;
		}


		/// <summary>
		/// Returns the value declared in the Display Attribute
		/// </summary>
		/// <param name="conditionTypeValue">The parent <see cref="EVRALIX.Project.Tests.Implement.ConditionType"/> object</param>
		/// <returns>The display <see cref="System.String"/> value</returns>
		/// <remarks><para>Revision History:</para><para>Created 09/08/15</para></remarks>
		public static string GetDisplayValue(this ConditionType conditionTypeValue)
		{
			// This throws if the value is not a named member of the enum, because GetField then
			// returns null.
			EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])conditionTypeValue.GetType().GetField(conditionTypeValue.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);

			// A member without the attribute yields an empty string, not its name.
			return attributes.Length > 0 ? attributes[0].Value : string.Empty;
		}

		/// <summary>
		/// Return the <see cref="EVRALIX.Project.Tests.Implement.ConditionType"/> based on a <see cref="System.String"/>
		/// </summary>
		/// <param name="source">The source <see cref="System.String"/></param>
		/// <param name="conditionTypeValue">The out <see cref="EVRALIX.Project.Tests.Implement.ConditionType"/> value</param>
		/// <returns>
		///		<para>True: If a valid <see cref="EVRALIX.Project.Tests.Implement.ConditionType"/> value has be found</para>
		///		<para>False: If a valid <see cref="EVRALIX.Project.Tests.Implement.ConditionType"/> value was not located and the default specified value was returned.</para>
		/// </returns>
		/// <remarks><para>Revision History:</para><para>Created 08/03/15</para></remarks>
		public static bool TryParseConditionType(string source, out ConditionType conditionTypeValue)
		{
			// Matching is an exact, case-sensitive comparison against each member's StringValue. A
			// member without that attribute has an empty string value, so an empty source can
			// match it.
			foreach (ConditionType enumValue in Enum.GetValues(typeof(ConditionType)))
			{
				if (source == enumValue.GetStringValue())
				{
					conditionTypeValue = enumValue;
					return true;
				}
			}
			// On failure the out value is always ConditionType.None, so callers may use it without
			// checking the return value.
			conditionTypeValue = ConditionType.None;
			return false;

		}
	}


	#endregion ConditionType Method Class

	/// <summary>The ConditionMatch Collection</summary>
	public class ConditionMatchCollection : System.Collections.Generic.IEnumerable<ConditionMatch>, System.Collections.IEnumerable, EVRALIX.Serialization.IDSISerializer
	{
		#region Constants and Read-only Variables

		/// <summary>The internal list of <see cref="EVRALIX.Project.Tests.Implement.ConditionMatch"/> Objects</summary>
		private System.Collections.Generic.List<ConditionMatch> _list;

		/// <summary>The File Version</summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

		#endregion Constants and Read-only Variables

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EVRALIX.Project.Tests.Implement.ConditionMatchCollection"/> class.<para/>
		/// </summary>
		/// <para>Revision History:</para><para>Created 01/12/11</para>
		public ConditionMatchCollection()
		{
			_list = new System.Collections.Generic.List<ConditionMatch>();
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets the count of items in the collection
		/// </summary>
		/// <value>
		/// <para>The number of items contained by this collection.</para>
		/// </value>
		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		/// <summary>
		/// Gets the instance of the <see cref="EVRALIX.Project.Tests.Implement.ConditionMatch"/> at the specified index.
		/// </summary>
		/// <value>
		/// <para>Instance of the <see cref="EVRALIX.Project.Tests.Implement.ConditionMatch"/> at the specified index.</para>
		/// </value>
		public ConditionMatch this[int index]
		{
			get
			{
				return _list[index];
			}
		}

		#endregion Properties

		#region Instance Methods

		/// <summary>
		/// Adds a configured <see cref="EVRALIX.Project.Tests.Implement.ConditionMatch"/> to the collection.
		/// </summary>
		/// <param name="value">ConditionMatch item to add to the collection.</param>
		public void Add(ConditionMatch value)
		{
			// Null and duplicate items are accepted as they are.
			_list.Add(value);
		}


		#endregion Instance Methods

		#region Serialization

		#region Implementation of IEnumerable<ConditionMatch>

		/// <summary>
		/// Gets an enumerator for the collection.
		/// </summary>
		/// <returns>An enumerator that can be used to iterate through the collection.</returns>
		public IEnumerator<ConditionMatch> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion Implementation of IEnumerable<ConditionMatch>

		#region Implementation of IEnumerable

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion Implementation of IEnumerable

		public bool ImportMatch(MlReader reader, string NodeName)
		{
			return true;
		}

		#region Implementation of IDSISerializer

		/// <summary>
		/// <para>Reads the specified data from the project/saved layout file, must be Read in the same order as written.</para>
		/// </summary>
		/// <param name="reader">The <see cref="EVRALIX.Serialization.ProjectReader"/> object to assist in reading the data from the file.</param>
		/// <remarks><para>Revision History:</para><para>Created 10/9/10</para></remarks>
		public void Read(EVRALIX.Serialization.ProjectReader reader)
		{
			// The version is read and then not used, so every version is parsed with the current
			// layout. The read is still needed to move past the short that Write puts before the
			// count.
			short fileVer = reader.Source.Seek<short>(true);

			int Count = default(int);

			ConditionMatch matchItem;

			Count = reader.LoadInt();

			// Null results from ReadObject are skipped. A saved count of 3 with one null entry
			// therefore loads as 2 items, and the next Write stores 2.
			for (int counter = 0; counter < Count; counter++)
			{
				matchItem = reader.ReadObject<ConditionMatch>();
				if (matchItem != null)
				{
					_list.Add(matchItem);
				}
			}
		}

		/// <summary>
		/// <para>Writes the specified data to the project/saved layout file.</para>
		/// </summary>
		/// <param name="writer">The <see cref="EVRALIX.Serialization.ProjectWriter"/> object to assist in writing the data to the file.</param>
		/// <returns>An <see cref="int"/> containing the size of the data after writing to the project/saved layout file.</returns>
		public int Write(EVRALIX.Serialization.ProjectWriter writer)
		{
			// FILEVER is written first so that Read can step past it before reading the count.
			writer.Destination.Write(FILEVER);

			int Count = default(int), size = default(int);

			Count = this._list.Count;
			writer.Destination.Write(Count);
			// This counts the Count int written just above. The FILEVER short written before it is
			// not included in the returned size.
			size += sizeof(int);

			for (int counter = 0; counter < Count; counter++)
			{
				size += writer.WriteObject(_list[counter]);
			}
			return size;
		}

		#endregion Implementation of IDSISerializer

		#endregion Serialization
	}

	/// <summary>
	/// <para>Structure that holds a collection of <see cref="EVRALIX.Project.Tests.Implement.Operation"/> items</para>
	/// <para>Revision History:</para>
	/// <para>Created 01/12/11</para>
	/// </summary>
	/// <remarks><para>Created 01/12/11</para></remarks>
	public class OperationCollection : System.Collections.Generic.IEnumerable<Operation>, System.Collections.IEnumerable, EVRALIX.Serialization.IDSISerializer
	{
		#region Constants and Read-only Variables

		/// <summary>The internal list of <see cref="Operation"/> Objects</summary>
		private System.Collections.Generic.List<Operation> _list;

		/// <summary>The File Version</summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

		#endregion Constants and Read-only Variables

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationCollection"/> class.<para/>
		/// </summary>
		public OperationCollection()
		{
			_list = new System.Collections.Generic.List<Operation>();
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets the count of items in the collection
		/// </summary>
		/// <value>
		/// <para>The number of items contained by this collection.</para>
		/// </value>
		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		/// <summary>
		/// Gets the instance of the <see cref="Operation"/> at the specified index.
		/// </summary>
		/// <value>
		/// <para>Instance of the <see cref="Operation"/> at the specified index.</para>
		/// </value>
		public Operation this[int index]
		{
			get
			{
				return _list[index];
			}
		}

		#endregion Properties

		#region Instance Methods

		/// <summary>
		/// Adds a configured <see cref="Operation"/> to the collection.
		/// </summary>
		/// <param name="value">[<see cref="Operation"/>] item to add to the collection.</param>
		public void Add(Operation value)
		{
			// Null and duplicate items are accepted as they are.
			_list.Add(value);
		}


		#endregion Instance Methods

		#region Serialization

		#region Implementation of IEnumerable<Operation>

		/// <summary>
		/// Gets an enumerator for the collection.
		/// </summary>
		/// <returns>An enumerator that can be used to iterate through the collection.</returns>
		public IEnumerator<Operation> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion Implementation of IEnumerable<Operation>

		#region Implementation of IEnumerable

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion Implementation of IEnumerable

		#region Implementation of IDSISerializer

		/// <summary>
		/// <para>Reads the specified data from the project/saved layout file, must be Read in the same order as written.</para>
		/// </summary>
		/// <param name="reader">The <see cref="EVRALIX.Serialization.ProjectReader"/> object to assist in reading the data from the file.</param>
		/// <remarks><para>Revision History:</para><para>Created 10/9/10</para></remarks>
		public void Read(EVRALIX.Serialization.ProjectReader reader)
		{
			// The version is read and then not used, so every version is parsed with the current
			// layout. The read is still needed to move past the short that Write puts before the
			// count.
			short fileVer = reader.Source.Seek<short>(true);

			int Count = default(int);

			Operation opItem;

			Count = reader.LoadInt();

			// Null results from ReadObject are skipped. A saved count of 3 with one null entry
			// therefore loads as 2 items, and the next Write stores 2.
			for (int counter = 0; counter < Count; counter++)
			{
				opItem = reader.ReadObject<Operation>();
				if (opItem != null)
				{
					_list.Add(opItem);
				}
			}
		}

		/// <summary>
		/// <para>Writes the specified data to the project/saved layout file.</para>
		/// </summary>
		/// <param name="writer">The <see cref="EVRALIX.Serialization.ProjectWriter"/> object to assist in writing the data to the file.</param>
		/// <returns>An <see cref="int"/> containing the size of the data after writing to the project/saved layout file.</returns>
		public int Write(EVRALIX.Serialization.ProjectWriter writer)
		{
			// FILEVER is written first so that Read can step past it before reading the count.
			writer.Destination.Write(FILEVER);

			int Count = default(int), size = default(int);

			Count = this._list.Count;
			writer.Destination.Write(Count);
			// This counts the Count int written just above. The FILEVER short written before it is
			// not included in the returned size.
			size += sizeof(int);

			for (int counter = 0; counter < Count; counter++)
			{
				size += writer.WriteObject(_list[counter]);
			}
			return size;
		}

		#endregion Implementation of IDSISerializer

		#endregion Serialization
	}

	/// <summary>
	/// <para>Single Operation with test criteria that will return a response object if the criteria is matched.</para>
	/// <para>Revision History:</para>
	/// <para>Created 01/12/11</para>
	/// </summary>
	/// <remarks><para>Revision History:</para><para>Created 01/12/11</para></remarks>
	public class Operation : EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader
	{
		#region Constants and Read-only Variables

		/// <summary>The File Version</summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

		#endregion Constants and Read-only Variables

		#region Properties

		/// <summary>Unique ID of the Operation to use as a key in a comparison</summary>
		public string Opeartion_ID { get; set; }

		/// <summary><see cref="System.String" /> label describing this Operaton</summary>
		public string Label { get; set; }

		/// <summary><see cref="System.String" /> decription of what the Operation is trying to accomplish</summary>
		public string Description { get; set; }

		/// <summary>Collection of <see cref="ConditionMatch" /> items that have a list of matches the operation is trying to resolve</summary>
		public ConditionMatchCollection Conditions { get; private set; }

		/// <summary>Collection of <see cref="System.String" /> IDs that should be a match with the item in the <see cref="Conditions" /> of the same index.</summary>
		public System.Collections.Generic.List<string> ResourceIDs { get; private set; }

		/// <summary>Collection of <see cref="System.Int32" /> IDs that should be a match with the item in the <see cref="Conditions" /> of the same index.</summary>
		public System.Collections.Generic.List<int> ResourceIntIDs { get; private set; }

		/// <summary>Root Prompt that the forcing logic should use in response to a match on all the conditions.</summary>
		public string Prompt { get; set; }

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EVRALIX.Project.Tests.Implement.Operation"/> class.<para/>
		/// </summary>
		public Operation()
		{
			// Every string starts empty rather than null, and every list starts allocated. This
			// lets Write and WriteXml run on a fresh instance without null checks.
			Opeartion_ID = string.Empty;
			ResourceIDs = new System.Collections.Generic.List<string>();
			ResourceIntIDs = new System.Collections.Generic.List<int>();
			Conditions = new ConditionMatchCollection();
			Description = string.Empty;
			Label = string.Empty;
			Prompt = string.Empty;
		}

		#endregion Constructors

		#region Serialization

		#region Implementation of IDSISerializer

		/// <summary>
		/// <para>Reads the specified data from the project/saved layout file, must be Read in the same order as written.</para>
		/// </summary>
		/// <param name="reader">The <see cref="EVRALIX.Serialization.ProjectReader"/> object to assist in reading the data from the file.</param>
		/// <remarks><para>Revision History:</para><para>Created 10/9/10</para></remarks>
		public void Read(EVRALIX.Serialization.ProjectReader reader)
		{
			// The version is read and then not used, so every field below is read with the current
			// layout. The read is still needed to move past the short that Write puts first.
			short fileVer = reader.Source.Seek<short>(true);

			int Count = default(int);

			// The fields must follow the exact order of Write: ID, label, description, conditions,
			// resource pairs, prompt.
			Opeartion_ID = reader.LoadString();

			Label = reader.LoadString();

			Description = reader.LoadString();

			// Data is read into the existing Conditions instance, because its setter is private.
			// Items are appended, so reading into an Operation that already holds conditions keeps
			// the old ones.
			reader.ReadClassData<ConditionMatchCollection>(Conditions);

			Count = reader.LoadInt();

			// Each resource entry is one string followed by one int, interleaved, matching the
			// order Write uses. Reading the two lists as separate runs would misalign every field
			// after this.
			for (int counter = 0; counter < Count; counter++)
			{
				ResourceIDs.Add(reader.LoadString());
				ResourceIntIDs.Add(reader.LoadInt());
			}

			Prompt = reader.LoadString();
		}

		/// <summary>
		/// <para>Writes the specified data to the project/saved layout file.</para>
		/// </summary>
		/// <param name="writer">The <see cref="EVRALIX.Serialization.ProjectWriter"/> object to assist in writing the data to the file.</param>
		/// <returns>An <see cref="int"/> containing the size of the data after writing to the project/saved layout file.</returns>
		public int Write(EVRALIX.Serialization.ProjectWriter writer)
		{
			writer.Destination.Write(FILEVER);

			int size = default(int), Count = default(int), counter = default(int);

			// The field order here is the file format, and Read depends on it. Any change must be
			// made in both methods.
			size = writer.SaveString(Opeartion_ID);

			size += writer.SaveString(Label);

			size += writer.SaveString(Description);

			size += writer.WriteClassData(Conditions);

			// Only ResourceIDs.Count is written, and the loop indexes ResourceIntIDs by the same
			// counter, so the two lists must stay the same length. Every path in this class adds
			// to both together, in the binary read and in the Resource_ID_String import.
			Count = this.ResourceIDs.Count;
			writer.Destination.Write(Count);

			for (counter = 0; counter < Count; counter++)
			{
				size += writer.SaveString(ResourceIDs[counter]);
				writer.Destination.Write(ResourceIntIDs[counter]);
				size += sizeof(int);
			}

			size += writer.SaveString(Prompt);

			// The file version short written first is counted only here. The Count int written for
			// the resource list is never added to size, while each int id inside the loop is.
			return size + sizeof(short);
		}

		#endregion Implementation of IDSISerializer

		#endregion Serialization

		#region Implementation of IXmlReader

		/// <summary>
		/// <para>Reads the xml from the file specified in the <see cref="EVRALIX.Xml.MlReader"/></para>
		/// </summary>
		/// <param name="reader">The <see cref="EVRALIX.Xml.MlReader" /> that is used to read the configuration file.</param>
		/// <param name="NodeName">The <see cref="System.String" />  name of the node the reader is located on.</param>
		/// <returns><para>
		///			<strong>True:</strong> If the node was handled, 
		///			<strong>False:</strong> If the node name is not recognized.
		///	</para></returns>
		bool EVRALIX.Xml.IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
		{
			if (NodeName == "Operation_ID")
			{
				// The XML tag is spelled Operation_ID, which differs from the property name.
				// WriteXml uses the same tag, so export and import stay symmetric.
				Opeartion_ID = reader.GetNodeText(NodeName);
				return true;
			}
			if (NodeName == "Label")
			{
				Label = reader.GetNodeText(NodeName);
				return true;
			}
			if (NodeName == "Description")
			{
				Description = reader.GetNodeText(NodeName);
				return true;
			}
			if (NodeName == "Match")
			{
				ConditionType conType = ConditionType.None;
				// Every attribute is scanned. If several are named Type, the last one wins, and an
				// unknown value falls back to ConditionType.None.
				if (reader.Nav.HasAttributes)
				{
					while (reader.Nav.MoveToNextAttribute())
					{
						if (reader.Nav.Name == "Type")
						{
							if (!ConditionTypeClass.TryParseConditionType(reader.Nav.Value, out conType))
							{
								conType = ConditionType.None;
							}
						}
					}

					// Moving through the attributes leaves the navigator on an attribute. It must
					// return to the element before GetNodeInt reads the node value.
					reader.Nav.MoveToElement();
				}
				// A Match with no Type attribute, or one that cannot be parsed, is still added
				// with ConditionType.None rather than being rejected.
				var currentMatch = new ConditionMatch(conType, reader.GetNodeInt(NodeName));
				Conditions.Add(currentMatch);
				return true;
			}
			if (NodeName == "Resource_ID_String")
			{
				string asString = reader.GetNodeText(NodeName);
				ResourceIDs.Add(asString);
				// The integer id is resolved at import time from the loaded measurement ids. This
				// keeps ResourceIntIDs index-aligned with ResourceIDs. Export writes only the
				// strings, so the ints are rebuilt again on the next import.
				ResourceIntIDs.Add(ProjectLoader.loader.SortedMeasurementIDs.SingleMember(asString));
				return true;
			}
			if (NodeName == "Prompt")
			{
				Prompt = reader.GetNodeText(NodeName);
				return true;
			}
			// Returning false tells the caller this node name is not handled here. Tag names are
			// matched with case-sensitive ordinal comparison.
			return false;
		}

		#region Implementation of IDSIExport

		/// <summary>
		/// <para>Writes the xml to file</para>
		/// </summary>
		/// <param name="xw">The <see cref="System.Xml.XmlWriter" /> being used to write the output file.</param>
		public void WriteXml(XmlWriter xw)
		{
			xw.WriteStartElement("Operation");

			xw.WriteElementString("Operation_ID", Opeartion_ID);

			xw.WriteElementString("Label", Label);

			xw.WriteElementString("Description", Description);

			// Conditions are written before resource ids. The importer handles each tag
			// independently, but the index pairing between conditions and resources rests on the
			// order within each group.
			foreach (var item in Conditions)
			{
				item.WriteXml(xw);
			}

			foreach (var measurementID in ResourceIDs)
			{
				xw.WriteElementString("Resource_ID_String",  measurementID);
			}

			xw.WriteElementString("Prompt", Prompt);

			xw.WriteEndElement();
		}

		#endregion Implementation of IDSIExport

		#endregion Implementation of IXmlReader
	}
}
