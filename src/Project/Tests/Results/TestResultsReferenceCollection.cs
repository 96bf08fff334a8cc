/*
 * Keeps an item's ordered list of test-results references, each a typed subclass such as EVRALIX,
 * ATML, PDEL, fault-code or procedure-entry, and reads and writes them as XML, as a full binary
 * project format and as a reduced embedded format. Add and Insert hook each reference's
 * StateChanged, so a change inside a reference sets the collection's UpdateRequired flag, and
 * setting that flag raises the collection's own StateChanged. Membership changes raise
 * ItemsChanged, except for the silent adds used while loading XML. RefreshReferences clears the
 * flag on the collection and on every reference without raising events, and Dispose detaches all
 * listeners and disposes every held reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using EVRALIX.Xml;
using EVRALIX.Workbench;
using EVRALIX.Project.Views;
using EVRALIX.Common;

namespace EVRALIX.Project.Tests.Results
{
	/// <summary>
	/// Class to hold all of the TestResultsReferences for an Item
	/// </summary>
	public sealed class TestResultsReferenceCollection : IDSISerializer, IDisposable, IEnumerable, IDSIEmbeddedSerializer
	{
		/// <summary>
		/// Raised whenever the UpdateRequired setter runs, including when the value does not
		/// change; RefreshReferences bypasses it.
		/// </summary>
		public event EventHandler StateChanged;

		private void
		OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null) StateChanged(this, e);
		}

		/// <summary>
		/// Raised after Add (when not silent), Insert, Remove, RemoveAt and Clear; Sort, Replace
		/// and the binary Read methods do not raise it.
		/// </summary>
		public event EventHandler ItemsChanged;

		private void
		OnCollectionChanged(EventArgs e)
		{
			if (ItemsChanged != null) ItemsChanged(this, e);
		}


		private List<TestResultsReference> _list;

		/// <summary>
		/// Both version numbers come from the same resource element, so the full and embedded
		/// formats currently write the same version value.
		/// </summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
		private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

		private bool updateRequired;
		/// <summary>
		/// Setting this property, even to the value it already holds, raises StateChanged; the
		/// private field is written directly where an event is not wanted.
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				return updateRequired;
			}
			set
			{
				updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clear the update flag of the collection and of every reference
		/// </summary>
		public void RefreshReferences()
		{
			// Writes the field rather than the property so that clearing the flag raises no
			// StateChanged event.
			updateRequired = false;
			for (int i = _list.Count - 1; i >= 0; --i)
			{
				_list[i].ClearUpdateRequired();
			}
		}

		public bool
		HasFaultCodes
		{
			// True as soon as any held reference has the FaultCodes results type; false for an
			// empty collection.
			get { return _list.Find(delegate(TestResultsReference reference) { return (reference.ResultsType == TestResultsType.FaultCodes); }) != null; }
		}

		public bool
		HasMonitorResults
		{
			// True when at least one reference is of any type other than FaultCodes, so an empty
			// collection or one holding only fault codes gives false.
			get { return _list.Find(delegate(TestResultsReference reference) { return (reference.ResultsType == TestResultsType.FaultCodes) == false; }) != null; }
		}

		public FaultCodesReference FaultCodesReference
		{
			get
			{
				// Returns the first FaultCodes reference, or null when there is none or when that
				// entry is not a FaultCodesReference instance.
				return _list.Find(delegate(TestResultsReference reference) { return (reference.ResultsType == TestResultsType.FaultCodes); }) as FaultCodesReference;
			}
		}

		/// <summary>
		/// default contstructor
		/// </summary>
		public TestResultsReferenceCollection()
		{
			this._list = new List<TestResultsReference>();
			// Starts the new, empty collection with the update flag cleared.
			RefreshReferences();
		}


		/// <summary>
		/// Dispose of all held references
		/// </summary>
		public void Dispose()
		{
			ReleaseResources(true);
			// Dispose does the releasing itself, so a later finalization pass is not needed.
			GC.SuppressFinalize(this);
		}

		public void ReleaseResources(bool disposing)
		{
			if (disposing)
			{
				// Dropping the subscribers first means the reference disposals and clearing below
				// cannot notify outside listeners.
				StateChanged = null;
				ItemsChanged = null;

				_list.ForEach(delegate(TestResultsReference refererence)
				{
					// Each reference is disposed as well as removed, so the collection owns the
					// references it holds and they must not be used after disposal.
					refererence.Dispose();
				});
				_list.Clear();
			}
		}

		/// <summary>
		/// Get the reference at a particular index 
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public TestResultsReference this[int index]
		{
			get
			{
				return _list[index];
			}
		}

		/// <summary>
		/// Read the xml node 
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="xmlns"></param>
		public void
		ReadReference(MlReader reader, String xmlns)
		{
			TestResultsReference child;
			object[] procedureReaderArgs;

			// The results type is read from an attribute whose name comes from the string
			// resolver; its text selects which reference subclass parses the element.
			String result = reader.Reader.GetAttribute(StringResolver.GetString(129917));

			if (!String.IsNullOrEmpty(result))
			{
				TestResultsType type = TestResultsTypeClass.FromStringValue(result);

				// The reader's current parameters are saved and swapped for the parsed type so the
				// reference class being read can see its type; they are restored after the read so
				// the caller's parameters are unchanged.
				procedureReaderArgs = reader.Parameters;
				reader.Parameters = new object[] { type };

				switch (type)
				{
					case TestResultsType.EVRALIX:
						child = reader.ReadClassData<EvralixTestResultsReference>(xmlns);
						break;
					case TestResultsType.FaultCodes:
						child = reader.ReadClassData<FaultCodesReference>(xmlns);
						break;
					case TestResultsType.ATML:
						child = reader.ReadClassData<AtmlTestResultsReference>(xmlns);
						break;
					case TestResultsType.PDEL:
						child = reader.ReadClassData<PdelTestResultsReference>(xmlns);
						break;
					case TestResultsType.ProprietaryProcedure:
						child = reader.ReadClassData<ProcedureEntryReference>(xmlns);
						break;
					default:
						// A type value with no case of its own, Binary among them, is read as an
						// EVRALIX reference.
						child = reader.ReadClassData<EvralixTestResultsReference>(xmlns);
						break;
				}

				reader.Parameters = procedureReaderArgs;
			}
			else
			{
				// When the type attribute is missing or empty, the data is read as a EVRALIX
				// reference, the same as an unknown type.
				child = reader.ReadClassData<EvralixTestResultsReference>(xmlns);
			}
			// A reference just loaded from XML is marked as up to date, and it is added silently
			// so that loading neither raises ItemsChanged nor sets the collection's UpdateRequired
			// flag.
			child.ClearUpdateRequired();
			Add(child, true);
		}


		/// <summary>
		/// Handler hooked to each added or inserted reference; any state change in a child marks
		/// the whole collection as needing an update.
		/// </summary>
		private void Reference_UpdateStateChanged(object sender, EventArgs e)
		{
			this.UpdateRequired = true;
		}

		/// <summary>
		/// Serialize to xml
		/// </summary>
		/// <param name="writer"></param>
		public void WriteXml(XmlWriter writer)
		{
			// Writes every reference in list order, each reference producing its own XML.
			foreach (TestResultsReference reference in this._list)
			{
				reference.WriteXml(writer);
			}
		}

		/// <summary>
		/// Size of the collection
		/// </summary>
		public Int32 Capacity
		{
			get { return _list.Capacity; }
			set { _list.Capacity = value; }
		}

		/// <summary>
		/// number of items in the collection
		/// </summary>
		public Int32 Count
		{
			get { return _list.Count; }
		}
		/// <summary>
		/// Add a reference to the collection
		/// </summary>
		/// <param name="reference"></param>
		public void Add(TestResultsReference reference)
		{
			Add(reference, false);
		}

		/// <summary>
		/// Add a item to the collection.  Used when deserializing
		/// setting the silent flag will not generate events
		/// </summary>
		/// <param name="reference"></param>
		/// <param name="silent"></param>
		public void Add(TestResultsReference reference, Boolean silent)
		{
			// The reference is subscribed even on a silent add, so later changes to it still set
			// UpdateRequired.
			_list.Add(reference);
			reference.StateChanged += Reference_UpdateStateChanged;

			if (silent == false)
			{
				OnCollectionChanged(EventArgs.Empty);
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Remove a reference from the collection 
		/// </summary>
		/// <param name="reference"></param>
		/// <returns></returns>
		public Boolean
		Remove(TestResultsReference reference)
		{
			// The handler is detached, the change event raised and the flag set even when the
			// reference was not in the list and b is false.
			Boolean b = _list.Remove(reference);
			reference.StateChanged -= Reference_UpdateStateChanged;
			OnCollectionChanged(EventArgs.Empty);
			this.UpdateRequired = true;
			return (b);
		}


		/// <summary>
		/// remove a item at a specific index 
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			// The reference is fetched before removal so its handler can still be detached; an
			// index outside the list throws before anything changes.
			TestResultsReference reference = _list[index];
			_list.RemoveAt(index);
			reference.StateChanged -= Reference_UpdateStateChanged;

			this.UpdateRequired = true;
			OnCollectionChanged(EventArgs.Empty);
		}


		/// <summary>
		/// Clear the contents
		/// </summary>
		public void Clear()
		{
			foreach (TestResultsReference reference in this._list)
			{
				// Every handler is detached before the list is emptied; unlike Dispose, the
				// references themselves are not disposed.
				reference.StateChanged -= Reference_UpdateStateChanged;
			}
			_list.Clear();
			UpdateRequired = true;
			OnCollectionChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Find an item with a specific name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public TestResultsReference
		FindByName(String name)
		{
			// Returns the first reference whose Name matches exactly, or null when none does.
			foreach (TestResultsReference reference in _list)
			{
				if (reference.Name == name)
				{
					return (reference);
				}
			}

			return (null);
		}

		/// <summary>
		/// find a item with a specific id
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public TestResultsReference
		FindById(Int32 id)
		{
			// Linear search returning the first reference with the given ID, or null; with
			// duplicate IDs only the earliest wins.
			foreach (TestResultsReference reference in _list)
			{
				if (reference.ID == id)
				{
					return (reference);
				}
			}

			return (null);
		}

		public Boolean
		Contains(TestResultsReference item)
		{
			foreach (TestResultsReference reference in _list)
			{
				if (reference == item)
				{
					return (true);
				}
			}

			return (false);
		}

		public Boolean
		ContainsName(String name)
		{
			foreach (TestResultsReference reference in _list)
			{
				if (reference.Name == name)
				{
					return (true);
				}
			}

			return (false);
		}


		public int
		IndexOf(TestResultsReference item)
		{
			return (_list.IndexOf(item));
		}


		/// <summary>
		/// insert an item at a specified index
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		public void
		Insert(int index, TestResultsReference item)
		{
			// The item goes into place first, then listeners are told, then its handler is hooked
			// and the flag set.
			_list.Insert(index, item);

			OnCollectionChanged(EventArgs.Empty);
			item.StateChanged += Reference_UpdateStateChanged;
			this.UpdateRequired = true;
		}

		/// <summary>
		/// sort the collection
		/// </summary>
		public void Sort()
		{
			// Reorders in place by name without raising ItemsChanged or touching UpdateRequired.
			_list.Sort(SortByName);
		}

		/// <summary>
		/// sorting method
		/// </summary>
		/// <param name="reference1"></param>
		/// <param name="reference2"></param>
		/// <returns></returns>
		private Int32 SortByName(TestResultsReference reference1, 
			TestResultsReference reference2)
		{
			// Uses string CompareTo, a culture-sensitive comparison, so the resulting order
			// depends on the current culture.
			return (reference1.Name.CompareTo(reference2.Name));
		}

		#region IDSISerializer Members

		public void Read(ProjectReader reader)
		{
			// The version is read to advance past it, but the layout read below does not depend on
			// it.
			Int16 fileVersion = reader.ReadVersion();

			// Read the results
			int count = reader.ReadInt32();

			for (int i=0; i < count; ++i)
			{
				// Each entry is a one-byte results type followed by that type's object data; a
				// null object from the reader adds nothing.
				TestResultsType type = (TestResultsType)reader.ReadByte();

				switch (type)
				{
					case TestResultsType.Binary:
					{
						 BinaryTestResultsReference	reference
							= reader.ReadObject<BinaryTestResultsReference>();
						if (reference != null)
						{
							// References loaded here go straight into the list, so they are not
							// hooked to Reference_UpdateStateChanged and raise no events.
							_list.Add(reference);
						}
					}
					break;

					case TestResultsType.EVRALIX:
					{
						EvralixTestResultsReference reference
							= reader.ReadObject<EvralixTestResultsReference>();

						if (reference != null)
						{
							_list.Add(reference);
						}
					}
					break;

					case TestResultsType.ATML:
					{
						AtmlTestResultsReference reference
							= reader.ReadObject<AtmlTestResultsReference>();

						if (reference != null)
						{
							_list.Add(reference);
						}
					}
					break;

					case TestResultsType.FaultCodes:
					{
						FaultCodesReference reference
							= reader.ReadObject<FaultCodesReference>();

						if (reference != null)
						{
							_list.Add(reference);
						}
					}
					break;

					case TestResultsType.PDEL:
					{
						PdelTestResultsReference reference
							= reader.ReadObject<PdelTestResultsReference>();

						if (reference != null)
						{
							_list.Add(reference);
						}
					}
					break;

					case TestResultsType.ProprietaryProcedure:
					{
						ProcedureEntryReference reference
							= reader.ReadObject<ProcedureEntryReference>();

						if (reference != null)
						{
							_list.Add(reference);
						}
					}
					break;
				}
			}
		}

		public int Write(ProjectWriter writer)
		{
			int byteSize = 0;

			// The next two lines are required for serialization
			writer.Write(FILEVER);

			int referenceCount = _list.Count;
			writer.Write(referenceCount);
			// The returned size starts with the count's size; the version's size is added once at
			// the end.
			byteSize += ProjectSerializationSupport.DEFAULT_INT_SIZE;

			for (int i = 0; i < referenceCount; ++i)
			{
				TestResultsReference reference = _list[i];

				TestResultsType type = reference.ResultsType;

				switch (type)
				{
					case TestResultsType.Binary:
						{
							writer.Write((byte)type);

							BinaryTestResultsReference binaryReference = (BinaryTestResultsReference)reference;
							{
								byteSize += writer.WriteObject(binaryReference);
							}
						}
						break;

					case TestResultsType.EVRALIX:
						{
							writer.Write((byte)type);

							EvralixTestResultsReference evralixReference = (EvralixTestResultsReference)reference;
							{
								byteSize += writer.WriteObject(evralixReference);
							}
						}
						break;

					case TestResultsType.ATML:
						{
							writer.Write((byte)type);

							AtmlTestResultsReference atmlReference = (AtmlTestResultsReference)reference;
							{
								byteSize += writer.WriteObject(atmlReference);
							}
						}
						break;

					case TestResultsType.FaultCodes:
						{
							writer.Write((byte)type);

							FaultCodesReference faultCodesReference = (FaultCodesReference)reference;
							{
								byteSize += writer.WriteObject(faultCodesReference);
							}
						}
						break;

					case TestResultsType.PDEL:
						{
							writer.Write((byte)type);

							PdelTestResultsReference pdelReference
								= (PdelTestResultsReference)reference;
							{
								byteSize += writer.WriteObject(pdelReference);
							}
						}
						break;

					case TestResultsType.ProprietaryProcedure:
						{
							writer.Write((byte)type);

							ProcedureEntryReference procedureReference
								= (ProcedureEntryReference)reference;
							{
								byteSize += writer.WriteObject(procedureReference);
							}
						}
						break;
				}
			}
			// For example, two references whose WriteObject calls report 10 and 12 give
			// DEFAULT_INT_SIZE + 22 + DEFAULT_SHORT_SIZE.
			return (byteSize + ProjectSerializationSupport.DEFAULT_SHORT_SIZE);
		}

		public void ReadEmbeddedFormat(ProjectReader reader)
		{
			// Reads the layout written by WriteEmbeddedFormat; only Binary and EVRALIX entries are
			// handled here.
			Int16 fileVersion = reader.ReadVersion();

			// Read the results
			int count = reader.ReadInt32();

			for (int i=0; i < count; ++i)
			{
				TestResultsType type = (TestResultsType)reader.ReadByte();

				switch (type)
				{
					case TestResultsType.Binary:
					{
						BinaryTestResultsReference	reference
							= reader.ReadEmbeddedObject<BinaryTestResultsReference>();

						if (reference != null)
						{
							_list.Add(reference);
						}
					}
					break;

					case TestResultsType.EVRALIX:
					{
						EvralixTestResultsReference reference
							= reader.ReadEmbeddedObject<EvralixTestResultsReference>();

						if (reference != null)
						{
							_list.Add(reference);
						}
					}
					break;
				}
			}
		}

		public int WriteEmbeddedFormat(ProjectWriter writer)
		{
			int byteSize = 0;

			// The next two lines are required for serialization
			writer.Write(EmbeddedFILEVER);

			// Make a list of all of the results which can be used in
			// embedded projects
			List<TestResultsReference> tempList = new List<TestResultsReference>(_list.Count);
			foreach (TestResultsReference reference in _list)
			{
				if ((reference.ResultsType == TestResultsType.Binary) ||
					(reference.ResultsType == TestResultsType.EVRALIX))
				{
					tempList.Add(reference);
				}
			}

			int referenceCount = tempList.Count;
			writer.Write(referenceCount);
			byteSize += ProjectSerializationSupport.DEFAULT_INT_SIZE;

			for (int i = 0; i < referenceCount; ++i)
			{
				TestResultsReference reference = tempList[i];

				TestResultsType type = reference.ResultsType;

				switch (type)
				{
					case TestResultsType.Binary:
					{
						writer.Write((byte)type);

						BinaryTestResultsReference binaryReference = (BinaryTestResultsReference)reference;
						byteSize += writer.WriteEmbeddedObject(binaryReference);
						break;
					}
					case TestResultsType.EVRALIX:
					{
						writer.Write((byte)type);

						EvralixTestResultsReference evralixReference = (EvralixTestResultsReference)reference;
						byteSize += writer.WriteEmbeddedObject(evralixReference);
						break;
					}
				}
			}
			// As with Write, the total is the count size plus the sizes reported by each
			// WriteEmbeddedObject call, plus the version's short size.
			return (byteSize + ProjectSerializationSupport.DEFAULT_SHORT_SIZE);
		}
		#endregion

		/// <summary>
		/// All enumerator methods hand out the list's own enumerator, so changing the collection
		/// during a foreach makes the next step throw.
		/// </summary>
		public IEnumerator GetEnumerator() => GetUntypedEnumerator();
		public IEnumerator GetResultsReferenceEnumerator() => GetUntypedEnumerator();
		/// <summary>
		/// Same lookup as FindById: first match or null.
		/// </summary>
		public TestResultsReference GetReference(Int32 id) => FindById(id);

		public IEnumerator GetUntypedEnumerator()
		{
			return _list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		public void Replace(TestResultsReference targetReference, TestResultsReference replacementReference)
		{
			for (int i = 0; i < _list.Count; ++i)
			{
				TestResultsReference reference = _list[i];

				if (reference == targetReference)
				{
					// Only the first occurrence is swapped, in place and without events; if the
					// target is absent nothing changes.
					_list[i] = replacementReference;
					break;
				}
			}
		}

		public ProcedureEntryReference
		FindProcedureEntry(WorkbenchProcedure procedure)
		{

			// Lookup order: the procedure's own test details ID, then its parent strategy's
			// default results ID, then the first procedure-entry reference in the list.
			if (procedure == null)
				return null;

			ProcedureEntryReference resultReference = null;
			int resultsId = -1;

			if ((procedure.DesignProcedure != null) &&
				(procedure.DesignProcedure.Test != null) &&
				(procedure.DesignProcedure.Test.TestDetails != null))
			{
				resultsId = procedure.DesignProcedure.Test.TestDetails.ResultsReferenceID;
			}

			// IDs below 1 are treated as unset; a found ID that is not a ProcedureEntryReference
			// is also treated as not found, since the cast gives null.
			if (resultsId >= 1)
			{
				resultReference = FindById(resultsId) as ProcedureEntryReference;
			}

			// For example, a test details ID of 0 skips the first lookup; a strategy default of 7
			// pointing to an EVRALIX reference also gives null, so the list scan below decides.
			if (resultReference == null && procedure.ParentStrategy != null)
			{
				if (procedure.ParentStrategy.Defaults != null)
				{
					resultsId = procedure.ParentStrategy.Defaults.DefaultResultsID;

					if (resultsId >= 1)
						resultReference = FindById(resultsId) as ProcedureEntryReference;
				}
			}


			if (resultReference == null)
			{
				// Fallback: the first reference that is both typed ProprietaryProcedure and
				// actually a ProcedureEntryReference; null if the list has none.
				foreach (TestResultsReference reference in _list)
				{
					if ((reference.ResultsType == TestResultsType.ProprietaryProcedure) &&
						(reference as ProcedureEntryReference) != null)
					{
						return reference as ProcedureEntryReference;
					}
				}
			}

			return resultReference;
		}
	}
}
