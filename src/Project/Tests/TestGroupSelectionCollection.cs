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
	/// <summary>
	/// Holds one selection per group, kept sorted ascending by TestGroupID so every lookup can use
	/// a binary search; adding out of order breaks FindByGroupID and IsGroupSelected.
	/// </summary>
	public class TestGroupSelectionCollection : IDSISerializer, IXmlReader, IDisposable, IEnumerable<TestGroupSelection>
	{
		private static readonly short FILEVER = 5;

		public event EventHandler StateChanged;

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
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clears the flag without raising StateChanged, unlike the UpdateRequired setter.
		/// </summary>
		public void ResetUpdateRequired()
		{
			_updateRequired = false;
		}

		public string TestSetDescription
		{
			get
			{
				int num = 0;
				for (int num2 = _list.Count - 1; num2 >= 0; num2--)
				{
					if (_list[num2].Selected)
					{
						num++;
					}
				}
				// Checks run in order, so an empty list reports NONE rather than ALL; with 12 of
				// 40 selected the text is "12 tests".
				if (num == 0)
				{
					return ModelStringsEnglish.NONE;
				}
				if (num == _list.Count)
				{
					return ModelStringsEnglish.ALL;
				}
				if (num == 1)
				{
					return "1 test";
				}
				return $"{num:n0} tests";
			}
		}

		public TestGroupSelectionCollection()
		{
			_list = new List<TestGroupSelection>();
		}

		public void AddOrUpdateSelection(TestGroupSelection tsel)
		{
			if (tsel != null)
			{
				int num = tsel.TestGroupID;
				int num2 = 0;
				int i = _list.Count;
				while (num2 < i)
				{
					// Lower-bound search: ends at the first index whose ID is not below num, which
					// is both the match position and the insertion point that keeps the order.
					int num3 = num2 + (i - num2) / 2;
					if (_list[num3].TestGroupID < num)
					{
						num2 = num3 + 1;
					}
					else
					{
						i = num3;
					}
				}
				if (num2 < _list.Count && _list[num2].TestGroupID == num)
				{
					// Only the Selected flag is copied; the existing instance and its handler stay
					// in place and tsel is dropped.
					_list[num2].Selected = tsel.Selected;
				}
				else
				{
					if (num2 >= _list.Count)
					{
						_list.Add(tsel);
					}
					else
					{
						_list.Insert(num2, tsel);
					}
					// Only newly stored items are subscribed, so no selection gets two handlers.
					tsel.SelectionChanged += TestGroupSelection_SelectedChanged;
				}
				UpdateRequired = true;
			}
		}

		/// <summary>
		/// Marks everything unfound, flags each group that still exists, then drops the rest; a
		/// group that appears twice in tgc still yields one entry.
		/// </summary>
		public void SyncWithGroups(TestGroupCollection tgc)
		{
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
			int num = 0;
			int i = _list.Count;
			while (num < i)
			{
				int num2 = num + (i - num) / 2;
				if (_list[num2].TestGroupID < iD)
				{
					num = num2 + 1;
				}
				else
				{
					i = num2;
				}
			}
			if (num < _list.Count && _list[num].TestGroupID == iD)
			{
				// An existing entry keeps its Selected value; only new groups get a fresh
				// selection.
				_list[num].Found = true;
				return;
			}
			TestGroupSelection testGroupSelection = new TestGroupSelection(iD);
			testGroupSelection.Found = true;
			if (num >= _list.Count)
			{
				_list.Add(testGroupSelection);
			}
			else
			{
				_list.Insert(num, testGroupSelection);
			}
			testGroupSelection.SelectionChanged += TestGroupSelection_SelectedChanged;
			UpdateRequired = true;
		}

		private void RemoveNotFound()
		{
			// Walks backwards so RemoveAt does not shift entries still to be checked.
			for (int num = _list.Count - 1; num >= 0; num--)
			{
				if (!_list[num].Found)
				{
					// Removed entries are not unsubscribed from SelectionChanged, and removal
					// alone does not set UpdateRequired.
					_list.RemoveAt(num);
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
			int i = 0;
			int count = _list.Count;
			while (i < count)
			{
				int num = i + (count - i) / 2;
				if (_list[num].TestGroupID < testSetID)
				{
					i = num + 1;
				}
				else
				{
					count = num;
				}
			}
			if (i < _list.Count && _list[i].TestGroupID == testSetID)
			{
				return _list[i].Selected;
			}
			// A group with no entry counts as not selected.
			return false;
		}

		public void MergeFrom(TestGroupSelectionCollection tsc)
		{
			using IEnumerator<TestGroupSelection> enumerator = tsc.GetEnumerator();
			while (enumerator.MoveNext())
			{
				TestGroupSelection current = enumerator.Current;
				int testGroupID = current.TestGroupID;
				int num = 0;
				int i = _list.Count;
				while (num < i)
				{
					int num2 = num + (i - num) / 2;
					if (_list[num2].TestGroupID < testGroupID)
					{
						num = num2 + 1;
					}
					else
					{
						i = num2;
					}
				}
				if (num < _list.Count && _list[num].TestGroupID == testGroupID)
				{
					_list[num].Selected = current.Selected;
				}
				else if (num >= _list.Count)
				{
					// Clones so the two collections never share instances; each added clone is
					// subscribed and marks the collection for update.
					_list.Add(current.Clone());
					_list[num].SelectionChanged += TestGroupSelection_SelectedChanged;
					UpdateRequired = true;
				}
				else
				{
					_list.Insert(num, current.Clone());
					_list[num].SelectionChanged += TestGroupSelection_SelectedChanged;
					UpdateRequired = true;
				}
			}
		}

		public TestGroupSelection FindByGroupID(int testSetID)
		{
			int i = 0;
			int count = _list.Count;
			while (i < count)
			{
				int num = i + (count - i) / 2;
				if (_list[num].TestGroupID < testSetID)
				{
					i = num + 1;
				}
				else
				{
					count = num;
				}
			}
			if (i < _list.Count && _list[i].TestGroupID == testSetID)
			{
				return _list[i];
			}
			return null;
		}

		public void Read(ProjectReader pr)
		{
			pr.ReadFileVer();
			int num = pr.ReadInt32();
			for (int i = 0; i < num; i++)
			{
				// Items are appended in stored order, relying on the file having been written
				// sorted; null items are skipped, so Count can be below the stored count.
				TestGroupSelection item = pr.ReadObject<TestGroupSelection>();
				if (item != null)
				{
					_list.Add(item);
					item.SelectionChanged += TestGroupSelection_SelectedChanged;
				}
			}
		}

		public int Write(ProjectWriter pw)
		{
			int num = default(int);
			pw.WriteFileVer(FILEVER);
			int count = _list.Count;
			pw.Write(count);
			for (int i = 0; i < count; i++)
			{
				num += pw.WriteObject(_list[i]);
			}
			// The return adds a fixed 18 to the byte totals returned by WriteObject.
			return 18 + num;
		}

		public bool Import(MlReader mlr, string path)
		{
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
			if (!disposedValue)
			{
				if (disposing)
				{
					// Drops listeners before clearing, so ClearItems raises no StateChanged.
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
			for (int num = _list.Count - 1; num >= 0; num--)
			{
				_list[num].SelectionChanged -= TestGroupSelection_SelectedChanged;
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
