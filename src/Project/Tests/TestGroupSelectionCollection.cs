/*
 * Keeps per-test-group selection flags in a list sorted by ascending TestGroupID, so lookups and
 * inserts use a lower-bound binary search. Adding, merging or syncing selections, and any item's
 * SelectionChanged event, set UpdateRequired, whose setter raises StateChanged for listeners.
 * SyncWithGroups reconciles the list against a TestGroupCollection by clearing every Found flag,
 * marking or adding each group, then dropping entries still unmarked. The list is persisted
 * through ProjectReader, ProjectWriter and MlReader and written as XML, and disposing detaches the
 * collection's handler from every item and clears its own subscribers.
 */
using EVRALIX.Enums;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace EVRALIX.Project.Tests
{
	public class TestGroupSelectionCollection : IDSISerializer, IXmlReader, IDisposable, IEnumerable<TestGroupSelection>
	{
		/// <summary>
		/// Version number that Write emits ahead of the entry count; Read consumes it through
		/// ReadFileVer without checking it here.
		/// </summary>
		private static readonly short FILEVER = 5;

		public event EventHandler StateChanged;

		/// <summary>
		/// Kept sorted by ascending TestGroupID, which every binary search below depends on; each
		/// path that adds an item also subscribes it to TestGroupSelection_SelectedChanged.
		/// </summary>
		private List<TestGroupSelection> _list;

		private bool _updateRequired;

		private bool disposedValue;

		public bool UpdateRequired
		{
			get
			{
				return _updateRequired;
			}
			set
			{
				_updateRequired = value;
				// Raises StateChanged on every set, even when the value does not change.
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clears the flag without raising StateChanged, unlike the property setter.
		/// </summary>
		public void ResetUpdateRequired()
		{
			_updateRequired = false;
		}

		public string TestSetDescription
		{
			get
			{
				// NONE is tested before ALL so an empty list reads as NONE; for example 3 of 5
				// selected gives "3 tests", and n0 groups large counts such as 1,234.
				int selectedCount = 0;
				for (int index = _list.Count - 1; index >= 0; index--)
				{
					if (_list[index].Selected)
					{
						selectedCount++;
					}
				}
				if (selectedCount == 0)
				{
					return ModelStringsEnglish.NONE;
				}
				if (selectedCount == _list.Count)
				{
					return ModelStringsEnglish.ALL;
				}
				if (selectedCount == 1)
				{
					return "1 test";
				}
				return $"{selectedCount:n0} tests";
			}
		}

		public TestGroupSelectionCollection()
		{
			_list = new List<TestGroupSelection>();
		}

		public void AddOrUpdateSelection(TestGroupSelection tsel)
		{
			// Null input is ignored and raises nothing.
			if (tsel != null)
			{
				int groupId = tsel.TestGroupID;
				int low = 0;
				int high = _list.Count;
				while (low < high)
				{
					// Lower-bound search: ends at the first index whose ID is not below groupId, which
					// is both the match position and the insertion point that keeps the order.
					int mid = low + (high - low) / 2;
					if (_list[mid].TestGroupID < groupId)
					{
						low = mid + 1;
					}
					else
					{
						high = mid;
					}
				}
				if (low < _list.Count && _list[low].TestGroupID == groupId)
				{
					// A match only takes the new Selected value; the passed instance is neither
					// stored nor subscribed.
					_list[low].Selected = tsel.Selected;
				}
				else
				{
					if (low >= _list.Count)
					{
						_list.Add(tsel);
					}
					else
					{
						_list.Insert(low, tsel);
					}
					tsel.SelectionChanged += TestGroupSelection_SelectedChanged;
				}
				// Set on every non-null call, even if the selection value was already the same.
				UpdateRequired = true;
			}
		}

		public void SyncWithGroups(TestGroupCollection tgc)
		{
			// The steps must run in this order: flags cleared, then each group marks or adds its
			// entry, then entries left unmarked are removed.
			SetAllToNotFound();
			using IEnumerator<TestGroup> enumerator = tgc.GetEnumerator();
			while (enumerator.MoveNext())
			{
				TestGroup current = enumerator.Current;
				AddIfMissing(current);
			}
			RemoveNotFound();
		}

		private void AddIfMissing(TestGroup testGroup)
		{
			if (testGroup == null)
			{
				return;
			}
			int iD = testGroup.ID;
			int low = 0;
			int high = _list.Count;
			while (low < high)
			{
				int mid = low + (high - low) / 2;
				if (_list[mid].TestGroupID < iD)
				{
					low = mid + 1;
				}
				else
				{
					high = mid;
				}
			}
			if (low < _list.Count && _list[low].TestGroupID == iD)
			{
				_list[low].Found = true;
				return;
			}
			TestGroupSelection testGroupSelection = new TestGroupSelection(iD);
			// Marked Found at once so the later RemoveNotFound pass keeps the new entry.
			testGroupSelection.Found = true;
			if (low >= _list.Count)
			{
				_list.Add(testGroupSelection);
			}
			else
			{
				_list.Insert(low, testGroupSelection);
			}
			testGroupSelection.SelectionChanged += TestGroupSelection_SelectedChanged;
			UpdateRequired = true;
		}

		private void RemoveNotFound()
		{
			// Walks backwards so RemoveAt does not shift entries still to be checked.
			for (int index = _list.Count - 1; index >= 0; index--)
			{
				if (!_list[index].Found)
				{
					_list.RemoveAt(index);
				}
			}
		}

		private void SetAllToNotFound()
		{
			foreach (TestGroupSelection item in _list)
			{
				item.Found = false;
			}
		}

		private void TestGroupSelection_SelectedChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}

		private void Member_UpdateStateChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}

		public bool IsGroupSelected(int testSetID)
		{
			int low = 0;
			int high = _list.Count;
			while (low < high)
			{
				int mid = low + (high - low) / 2;
				if (_list[mid].TestGroupID < testSetID)
				{
					low = mid + 1;
				}
				else
				{
					high = mid;
				}
			}
			if (low < _list.Count && _list[low].TestGroupID == testSetID)
			{
				return _list[low].Selected;
			}
			// Unknown IDs count as not selected.
			return false;
		}

		public void MergeFrom(TestGroupSelectionCollection tsc)
		{
			using IEnumerator<TestGroupSelection> enumerator = tsc.GetEnumerator();
			while (enumerator.MoveNext())
			{
				TestGroupSelection current = enumerator.Current;
				int testGroupID = current.TestGroupID;
				int low = 0;
				int high = _list.Count;
				while (low < high)
				{
					int mid = low + (high - low) / 2;
					if (_list[mid].TestGroupID < testGroupID)
					{
						low = mid + 1;
					}
					else
					{
						high = mid;
					}
				}
				if (low < _list.Count && _list[low].TestGroupID == testGroupID)
				{
					// A match only copies Selected; this branch does not set UpdateRequired
					// itself.
					_list[low].Selected = current.Selected;
				}
				else if (low >= _list.Count)
				{
					// Clones so the two collections never share instances; each added clone is
					// subscribed and marks the collection for update.
					_list.Add(current.Clone());
					_list[low].SelectionChanged += TestGroupSelection_SelectedChanged;
					UpdateRequired = true;
				}
				else
				{
					_list.Insert(low, current.Clone());
					_list[low].SelectionChanged += TestGroupSelection_SelectedChanged;
					UpdateRequired = true;
				}
			}
		}

		public TestGroupSelection FindByGroupID(int testSetID)
		{
			int low = 0;
			int high = _list.Count;
			while (low < high)
			{
				int mid = low + (high - low) / 2;
				if (_list[mid].TestGroupID < testSetID)
				{
					low = mid + 1;
				}
				else
				{
					high = mid;
				}
			}
			if (low < _list.Count && _list[low].TestGroupID == testSetID)
			{
				return _list[low];
			}
			// Returns null when no entry has this ID.
			return null;
		}

		public void Read(ProjectReader pr)
		{
			// Reads in the order Write emits: file version, entry count, then each object; null
			// objects are skipped.
			pr.ReadFileVer();
			int count = pr.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				TestGroupSelection item = pr.ReadObject<TestGroupSelection>();
				if (item != null)
				{
					// Appended as read, so the stored order must already be ascending by ID for
					// the lookups; UpdateRequired is left unchanged.
					_list.Add(item);
					item.SelectionChanged += TestGroupSelection_SelectedChanged;
				}
			}
		}

		public int Write(ProjectWriter pw)
		{
			int size = default(int);
			pw.WriteFileVer(FILEVER);
			int count = _list.Count;
			pw.Write(count);
			for (int i = 0; i < count; i++)
			{
				// Sums the sizes reported by WriteObject; the total returned adds a fixed 18 to
				// that sum.
				size += pw.WriteObject(_list[i]);
			}
			return 18 + size;
		}

		public bool Import(MlReader mlr, string path)
		{
			// Handles only the "tsg:" path and returns true for it even when no item was read, so
			// false means the path belongs elsewhere.
			if (path == "tsg:")
			{
				if (mlr.ReadClassData<TestGroupSelection>(path) is TestGroupSelection item)
				{
					// Appended without sorting, so imports must arrive in ascending ID order.
					_list.Add(item);
					item.SelectionChanged += TestGroupSelection_SelectedChanged;
				}
				return true;
			}
			return false;
		}

		public void WriteXml(XmlWriter wtr)
		{
			// Each entry writes its own element inside one TestGroupSelections wrapper, in list
			// order.
			wtr.WriteStartElement("TestGroupSelections");
			using (List<TestGroupSelection>.Enumerator enumerator = _list.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.WriteXml(wtr);
				}
			}
			wtr.WriteEndElement();
		}

		protected virtual void Dispose(bool disposing)
		{
			// Guarded so a second Dispose does nothing.
			if (!disposedValue)
			{
				if (disposing)
				{
					// Drops every StateChanged subscriber before detaching from the items.
					StateChanged = null;
					ClearItems();
				}
				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		public void ClearItems()
		{
			// Unsubscribes each item first so selections cleared from the list no longer mark this
			// collection for update.
			for (int index = _list.Count - 1; index >= 0; index--)
			{
				_list[index].SelectionChanged -= TestGroupSelection_SelectedChanged;
			}
			_list.Clear();
		}

		public IEnumerator<TestGroupSelection> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		private void OnUpdateStateChanged(EventArgs e)
		{
			if (this.StateChanged != null)
			{
				this.StateChanged(this, e);
			}
		}
	}
}
