/*
 * Holds an ordered list of ResultDatumDefinition entries and moves them between a binary project
 * format, an embedded binary format and XML. Both binary writers emit a 16-bit version, then a
 * 32-bit count, then each entry in list order, and the readers consume the same layout.
 * ReadResults walks the entries in list order over one shared byte buffer to build a single
 * TestResults. Each entry's Index is kept equal to its position by RenumberIndexes, and Sort
 * restores list order from Index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Tests.Results
{
	internal class ResultDatumDefinitionCollection: IXmlReader, IDSISerializer, IDSIEmbeddedSerializer, IEnumerable<ResultDatumDefinition>
	{
		private List<ResultDatumDefinition> _list;
		private static readonly Int16 FILEVER = 0x5;
		private static readonly Int16 EmbeddedFILEVER = 0x5;

		public int Count{ get{ return _list.Count; } }
		public ResultDatumDefinition this[int index]{ get{ return _list[index]; } }


		public ResultDatumDefinitionCollection()
		{
			_list = new List<ResultDatumDefinition>();
		}
		/// <summary>
		/// Null is ignored and duplicates are accepted, unlike AddIfMissing.
		/// </summary>
		internal void Add(ResultDatumDefinition resultDatumDefinition)
		{
			if(resultDatumDefinition != null)
				_list.Add(resultDatumDefinition);
		}

		public void AddDefault() => this.AddBlankEntries(1);


		public void AddBlankEntries(int size)
		{
			for(int i = 0; i < size; i++)
			{
				_list.Add(new ResultDatumDefinition());
			}

			// All entries are renumbered, not only the new ones, so two existing entries plus one
			// blank end up with indexes 0, 1, 2.
			this.RenumberIndexes();
		}
		public void AddIfMissing(ResultDatumDefinition value)
		{
			if(value == null) return;

			// Membership uses List.Contains, so it depends on ResultDatumDefinition's Equals.
			if(! (_list.Contains(value))) _list.Add(value);
		}
		public void Read(ProjectReader reader)
		{
			int count;
			short fver;

			// The version is read only to advance past it, and no branch depends on it.
			fver = reader.ReadInt16();
			count = reader.ReadInt32();
			for(int i = 0; i < count; i++)
			{
				ResultDatumDefinition resultDatumDefinition = reader.ReadObject<ResultDatumDefinition>();

				// Null entries are dropped, so Count can end up below the stored count.
				if(resultDatumDefinition != null) _list.Add(resultDatumDefinition);
			}
		}

		public void ReadEmbeddedFormat(ProjectReader reader)
		{
			int count;
			short fver;

			fver = reader.ReadInt16();
			count = reader.ReadInt32();
			for(int i = 0; i < count; i++)
			{
				ResultDatumDefinition resultDatumDefinition = reader.ReadEmbeddedObject<ResultDatumDefinition>();

				if(resultDatumDefinition != null) _list.Add(resultDatumDefinition);
			}

		}

		public int Write(ProjectWriter writer)
		{
			int bytes = 0;

			writer.Write(FILEVER);
			writer.Write(this.Count);
			for(int i = 0; i < this.Count; i++)
				bytes += writer.WriteEVRALIXObject(_list[i]);

			// The size is 2 bytes for the Int16 version, plus 4 for the Int32 count, plus what
			// each entry reports, so an empty list gives 6.
			return 2 + 4 + bytes;
		}

		public int WriteEmbeddedFormat(ProjectWriter writer)
		{
			int bytes = 0;

			writer.Write(EmbeddedFILEVER);
			writer.Write(this.Count);
			for(int i = 0; i < this.Count; i++)
				bytes += _list[i].WriteEmbeddedFormat(writer);

			return 2 + 4 + bytes;
		}

		public TestResults ReadResults(byte[] data, DateTime testCompletionDateTime, ref int bytes)
		{
			int count;
			TestResults entity = new TestResults();

			count = this.Count;
			// Each definition reads its datum at offset bytes and advances it, so list order must
			// match the buffer layout, and bytes ends past the last datum.
			for(int i = 0; i < count; i++)
			{
				_list[i].ReadResultDatum(data, testCompletionDateTime, entity, ref bytes);
			}

			return entity;
		}

		/// <summary>
		/// Appends one entry for every following element with that name, and returns true whatever
		/// was found.
		/// </summary>
		public bool Import(MlReader mlReader, string rootElementName)
		{
			while(mlReader.ReadToFollowing(rootElementName))
			{
				ResultDatumDefinition ResultDatumDefinition = mlReader.ReadClassData<ResultDatumDefinition>(rootElementName);

				if(ResultDatumDefinition != null) _list.Add(ResultDatumDefinition);
			}

			return true;
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("ResultDatumDefinitionCollection");
			for(int i = 0; i < this.Count; i++)
			{
				_list[i].WriteXml(writer);
			}

			writer.WriteEndElement();
		}

		public void Sort()
		{
			Comparison<ResultDatumDefinition> comparison = new Comparison<ResultDatumDefinition>(SortByIndex);

			_list.Sort(comparison);
		}

		private int SortByIndex(ResultDatumDefinition d1, ResultDatumDefinition d2)
		{
			// Ascending by Index; List.Sort is not stable, so entries with equal indexes may swap.
			return d1.Index.CompareTo(d2.Index);
		}
		public void RenumberIndexes()
		{
			// Sets each Index to its position, giving 0 to Count-1.
			for(int i = this.Count - 1 ; i >= 0; i --)
			{
				this[i].Index = i;
			}
		}

		public IEnumerator<ResultDatumDefinition> GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

	}
}
