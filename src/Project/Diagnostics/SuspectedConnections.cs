using System;
using System.Linq;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Diagnostics
{
	/// <summary>
	/// The SuspectedConnections class contains the Two collections one for DownstreamInputs and one for UpstreamInputs giving the connection supplied to a PetriNet.
	/// </summary>
	public class SuspectedConnections : IDSISerializer, IXmlReader, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
	{
		#region File Format

		/// <summary>
		/// The current file format version for the step class.
		/// </summary>
		static readonly short FILEVER = 5;
		/// <summary>
		/// The current file format version for the step class.
		/// </summary>
		static readonly short EmbeddedFILEVER = 5;

		#endregion File Format

		#region Properties

		/// <summary>
		/// Gets the suspected connections that where added by the user for a Petri Net
		/// </summary>
		public SuspectedConnectionCollection DownstreamInputs { get; private set; }
		
		/// <summary>
		/// Gets the suspected connections that where added automatically for a Petri Net
		/// </summary>
		public SuspectedConnectionCollection UpstreamInputs { get; private set; }
        
		#endregion Properties

		#region Constructors

		/// <summary>
		/// The constructor takes no arguments.
		/// </summary>
		public SuspectedConnections()
		{
			DownstreamInputs = new SuspectedConnectionCollection();
			UpstreamInputs = new SuspectedConnectionCollection();
		}
         
		#endregion Constructors
	
		#region IDSISerializer Members

		/// <summary>
		/// This method is used to read the serialized data from the Project file.
		/// </summary>
		public void Read(ProjectReader reader)
		{
			#region New Data
			// The organiser is opened before the collection reads and its result is not used
			// afterwards.
			SerializedDataOrganiser accessor;
			accessor = reader.OpenSerializedDataOrganiser();

			// The collections are read in the same order Write emits them, downstream first and
			// then upstream, so the two methods must change together.
			reader.ReadClassData<SuspectedConnectionCollection>(DownstreamInputs);
			reader.ReadClassData<SuspectedConnectionCollection>(UpstreamInputs);
			#endregion New Data
		}

		/// <summary>
		/// This method is used to write the data out to the files.
		/// </summary>
		public int Write(ProjectWriter writer)
		{
			int writtenNo = 0;

			#region New Data
			BinaryWriterExt.WriteShortVersion(writer, FILEVER);      // Version Number for the step serialization code

			#region Write DownstreamInputs

			writtenNo += writer.Write(DataMemberControl.DOWNSTREAMINPUTS, DownstreamInputs);

			#endregion Write DownstreamInputs

			#region Write UpstreamInputs

			writtenNo += writer.Write(DataMemberControl.UPSTREAMINPUTS, UpstreamInputs);

			#endregion Write UpstreamInputs

			#endregion New Data
			// The version short is written straight to the writer rather than through
			// writer.Write, so it is not counted in writtenNo and its two bytes are added here.
			return writtenNo + sizeof(short);    // short  Size of the version we have written
		}
		#endregion IDSISerializer Members

		#region IXmlReader Members

		/// <summary>
		/// This method does the mapping of the Xml element to the class (this is dependant on the name being saved off, so don't change it).
		/// </summary>
		public bool Import(Xml.MlReader reader, string elementName)
		{
			bool result = false;

			// Element names are matched exactly, so renaming an XmlElementName value stops older
			// XML files from loading into these collections.
			if (elementName == XmlElementName.DownstreamInputs)
			{
				// Each element holds a single connection, so repeated elements add to the
				// collection one at a time.
				DownstreamInputs.InsertSorted(reader.ReadClassData<SuspectedConnection>(elementName));
			}
			else if (elementName == XmlElementName.UpstreamInputs)
			{
				UpstreamInputs.InsertSorted(reader.ReadClassData<SuspectedConnection>(elementName));
			}
			else
			{
				// The return value is true only for element names this class does not handle, and
				// false once a connection has been taken.
				result = true;
			}

			return result;
		}

		#endregion

		#region IXmlReaderPostProcessing Members

		/// <summary>
		/// This method is called by the ML Reader when all elements have been read,
		/// here we can do any post processing required by the class.
		/// </summary>
		/// <param name="reader"></param>
		public void ReaderPostProcessing(MlReader reader)
		{
			PostProcessing();
		}

		#endregion

		/// <summary>
		/// This method allows for and post processing that needs to be done after a read operation.
		/// </summary>
		private void PostProcessing()
		{
			// Both collections are sorted again after the whole XML document has been read, so
			// they are ordered by port ID whatever order the elements arrived in.
			DownstreamInputs.SortByPortIDAscending();
			UpstreamInputs.SortByPortIDAscending();
		}
        
		#region IDSISerializer Members


		/// <summary>
		/// This method is used to read the state serialized data from the Project file.
		/// </summary>
		public void ReadEmbeddedFormat(ProjectReader reader)
		{
			#region New Data
			SerializedDataOrganiser accessor;
			accessor = reader.OpenSerializedDataOrganiser();

			// The embedded read follows the same downstream-then-upstream order as
			// WriteEmbeddedFormat and must stay in step with it.
			reader.ReadEmbeddedClassData<SuspectedConnectionCollection>(DownstreamInputs);
			reader.ReadEmbeddedClassData<SuspectedConnectionCollection>(UpstreamInputs);
			#endregion New Data

		}

		/// <summary>
		/// This method is used to write the state data out to the state files.
		/// </summary>
		public int WriteEmbeddedFormat(ProjectWriter writer)
		{
			int writtenNo = 0;

			#region New Data
			// The embedded format carries its own version number, separate from FILEVER, so the
			// two can be raised independently.
			BinaryWriterExt.WriteShortVersion(writer, EmbeddedFILEVER);      // Version Number for the step serialization code

			#region Write DownstreamInputs

			writtenNo += writer.WriteEmbedded(DownstreamInputs);

			#endregion Write DownstreamInputs

			#region Write UpstreamInputs

			writtenNo += writer.WriteEmbedded(UpstreamInputs);

			#endregion Write UpstreamInputs

			#endregion New Data

			// As in Write, the two bytes of the version short are added because the embedded
			// writes do not count them.
			return writtenNo + sizeof(short);    // short  Size of the version we have written
		}

		#endregion
	}
}
