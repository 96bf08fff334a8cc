/*
 * Holds an ordered set of datum definitions for binary test results and stores them after the base
 * reference data, in both the standalone and the embedded project formats. To decode a raw byte
 * buffer into TestResults, each definition in turn consumes bytes from a shared cursor, in
 * collection order. Changing the hardware ID attribute or the match type sets UpdateRequired.
 */
using System;
using System.IO;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using TestResults = EVRALIX.Project.Tests.Results.TestResults;

namespace EVRALIX.Project.Tests.Results
{
	/// <summary>
	/// as TableTestResultsReference , except it contains BinaryDataItems instead, 
	/// and matches using a hardware ID stored as an attribute.
	/// </summary>
	internal class BinaryTestResultsReference : TestResultsReference, IXmlReader, IDSISerializer, IDSIEmbeddedSerializer
	{
		#region Members

		private string _hardwareIDAttribute;
		private MatchType _matchType;
		private readonly ResultDatumDefinitionCollection _datumDefinitions;

		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
		private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

		#endregion

		#region Constructors

		public BinaryTestResultsReference()
		{
			_datumDefinitions = new ResultDatumDefinitionCollection();
		}

		internal BinaryTestResultsReference(TestResultsReference oldreference)
			: base(oldreference)
		{
			_datumDefinitions = new ResultDatumDefinitionCollection();
		}

		#endregion

		#region Properties

		public string HardwareIDAttribute
		{
			get => _hardwareIDAttribute;
			set
			{
				// The flag is raised only on an actual change, so assigning the same value again
				// does not mark the reference as needing an update.
				if (_hardwareIDAttribute != value)
				{
					_hardwareIDAttribute = value;
					UpdateRequired = true;
				}
			}
		}

		public MatchType MatchType
		{
			get => _matchType;
			set
			{
				if (_matchType != value)
				{
					_matchType = value;
					UpdateRequired = true;
				}
			}
		}

		public ResultDatumDefinitionCollection DatumDefinitions => _datumDefinitions;

		public override TestResultsType ResultsType => TestResultsType.Binary;

		#endregion

		#region IDSISerializer

		public override void Read(ProjectReader reader)
		{
			base.Read(reader);

			// Consumes the version short that Write emits; the value is not checked.
			reader.Int16();
			reader.ReadClassData(_datumDefinitions);
		}

		public override int Write(ProjectWriter writer)
		{
			var bytes = base.WriteEmbeddedFormat(writer);

			writer.Write(FILEVER);

			bytes += writer.Write(_datumDefinitions);

			// The two extra bytes count the version short, which Write does not add to bytes.
			return sizeof(ushort) + bytes;
		}

		#endregion

		#region IDSIEmbeddedSerializer

		public override void ReadEmbeddedFormat(ProjectReader reader)
		{
			base.Read(reader);

			reader.Int16();
			reader.ReadEmbeddedClassData(_datumDefinitions);
		}

		public override int WriteEmbeddedFormat(ProjectWriter writer)
		{
			var bytes = base.WriteEmbeddedFormat(writer);

			writer.Write(EmbeddedFILEVER);

			bytes += writer.WriteEmbedded(_datumDefinitions);

			return sizeof(ushort) + bytes;
		}

		#endregion

		#region IXmlSerializer
		public TestResults ReadResultsFromStream(Stream stream)
		{
			// simple check
			if (stream == null)
				return new TestResults();

			// copy the stream to a binary array and read that instead, since that is far quicker as far as operations go
			byte[] bytes;
			using (var ms = new MemoryStream())
			{
				// CopyTo starts at the stream's current position, so only the bytes from there to
				// the end are decoded.
				stream.CopyTo(ms);
				bytes = ms.ToArray();
			}
			return ReadResultsFromBytes(bytes);
		}
		public TestResults ReadResultsFromBytes(byte[] bytes)
		{
			var results = new TestResults();

			results.MatchName = AttributeName;
			results.MatchType = IDMatchType.ToMatchType();

			// The cursor is passed by ref, and each definition advances it past what it read, so
			// the collection order must match the byte layout. Null entries are skipped without
			// advancing it.
			int byteIndex = 0;
			var numDataItems = _datumDefinitions.Count;

			for (int i = 0; i < numDataItems; ++i)
			{
				var dataResult = _datumDefinitions[i];
				if (dataResult != null)
					dataResult.ReadResultDatum(bytes, DateTime.Now, results, ref byteIndex);
			}

			return results;
		}

		#endregion
	}
}
