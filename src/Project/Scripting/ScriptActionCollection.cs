/*
 * Keeps an ordered list of script actions and tracks whether the list or any action in it has
 * changed since the last refresh. It also reads and writes those actions as XML or in a binary
 * project format. Adding an action subscribes the collection to that action's StateChanged, so a
 * change in any action sets UpdateRequired, and StateChanged fires only when the flag flips. Every
 * add or remove raises ContentChanged. The binary layout is an Int16 version, an Int32 count, and
 * then a type byte followed by each action's own data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Enums;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Scripting
{
	public class ScriptActionCollection : IDSISerializer, IDisposable, IEnumerable<ScriptAction>
	{
		/// <summary>
		/// Version number that Write puts first; Read reads this value back and discards it.
		/// </summary>
		private static readonly short FILEVER = 5;

		public event EventHandler StateChanged;
		public event EventHandler ContentChanged;

		private List<ScriptAction> references;
		/// <summary>
		/// Dirty flag; set it through UpdateRequired so that StateChanged fires only on a real
		/// change.
		/// </summary>
		private bool updateRequired;

		public bool UpdateRequired
		{
			get
			{
				return updateRequired;
			}
			set
			{
				// For example, setting true twice in a row raises StateChanged once.
				if (updateRequired != value)
				{
					updateRequired = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Clears the flag on the collection and on every item by writing the field directly, so no
		/// StateChanged is raised here.
		/// </summary>
		public void RefreshItems()
		{
			updateRequired = false;
			for (int i = references.Count - 1; i >= 0; i--)
			{
				references[i].ClearUpdateRequired();
			}
		}

		public ScriptActionCollection()
		{
			references = new List<ScriptAction>();
			// Makes sure a new collection starts out clean.
			RefreshItems();
		}

		public void Dispose()
		{
			ReleaseResources(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// When disposing is true, drops all subscribers and disposes every item; when it is false,
		/// does nothing.
		/// </summary>
		public void ReleaseResources(bool disposing)
		{
			if (disposing)
			{
				StateChanged = null;
				ContentChanged = null;
				foreach (ScriptAction item in references)
				{
					item.Dispose();
				}
			}
		}

		public ScriptAction this[int index]
		{
			get
			{
				return references[index];
			}
		}

		/// <summary>
		/// Reads a single script action from the given XML reader and adds it to the collection.
		/// </summary>
		/// <param name="reader">XML file to read the xml action defintion from</param>
		/// <param name="name">The current xml element from within the given reader</param>
		public void ReadAction(MlReader reader, string name)
		{
			// The attribute text is matched against the string values of ScriptActionType; unknown
			// or missing text gives Nothing, and no item is added.
			ScriptActionType actionType = ScriptActionTypeClass.FromStringValue(reader.GetAttribute("ActionType"));
			ScriptAction item = null;

			switch (actionType)
			{
				case ScriptActionType.TestDescriptionType:
					// Both description kinds use the same class, so the kind is set after reading
					// to record which one the item is.
					item = reader.ReadClassData<DescriptionTypeAction>(name);
					((DescriptionTypeAction)item).type = ScriptActionType.TestDescriptionType;
					break;
				case ScriptActionType.FaultGroupDescriptionType:
					item = reader.ReadClassData<DescriptionTypeAction>(name);
					((DescriptionTypeAction)item).type = ScriptActionType.FaultGroupDescriptionType;
					break;
				case ScriptActionType.Panel:
					item = reader.ReadClassData<ScriptPanelReference>(name);
					break;
				default:
					break;
			}

			if (item != null)
			{
				// Passes false so that loading from XML does not set UpdateRequired, though
				// ContentChanged is still raised.
				AddAction(item, false);
			}
		}

		/// <summary>
		/// A state change in any single item marks the whole collection as needing an update.
		/// </summary>
		private void Item_UpdateStateChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}

		/// <summary>
		/// Writes each item's XML in list order; this method writes no enclosing element.
		/// </summary>
		public void WriteActions(System.Xml.XmlWriter writer)
		{
			int countd = references.Count;
			for (int i = 0; i < countd; i++)
			{
				references[i].WriteXml(writer);
			}
		}

		public int Capacity
		{
			get
			{
				return references.Capacity;
			}
			set
			{
				references.Capacity = value;
			}
		}

		public int Count
		{
			get
			{
				return references.Count;
			}
		}

		public void Add(ScriptAction item)
		{
			AddAction(item, true);
		}

		/// <summary>
		/// ContentChanged is raised on every add; markForUpdate only decides whether the add itself
		/// sets UpdateRequired.
		/// </summary>
		public void AddAction(ScriptAction item, bool markForUpdate)
		{
			references.Add(item);
			item.StateChanged += new EventHandler(Item_UpdateStateChanged);
			OnCollectionChanged(EventArgs.Empty);
			if (markForUpdate)
			{
				UpdateRequired = true;
			}
		}

		/// <summary>
		/// Unsubscribes, raises ContentChanged and sets UpdateRequired even when the item was not
		/// in the list; the return value tells whether it was.
		/// </summary>
		public bool Remove(ScriptAction item)
		{
			bool removed= references.Remove(item);
			item.StateChanged -= Item_UpdateStateChanged;
			OnCollectionChanged(EventArgs.Empty);
			UpdateRequired = true;
			return removed;
		}

		public void RemoveAt(int index)
		{
			// An index out of range throws from the list indexer before anything changes.
			Remove(references[index]);
		}

		public int IndexOf(ScriptAction item)
		{
			return references.IndexOf(item);
		}

		/// <summary>
		/// Inserts the item at index and shifts the item there and all later ones up by one; an
		/// index equal to Count appends.
		/// </summary>
		public void SetAction(int index, ScriptAction item)
		{
			references.Insert(index, item);
			item.StateChanged += new EventHandler(Item_UpdateStateChanged);
			OnCollectionChanged(EventArgs.Empty);
			UpdateRequired = true;
		}

		/// <summary>
		/// Appends to any items already present and raises neither ContentChanged nor StateChanged,
		/// leaving UpdateRequired as it was.
		/// </summary>
		public void Read(ProjectReader reader)
		{
			reader.ReadInt16();
			Int32 size = reader.ReadInt();

			int i = 0;
			while (i < size)
			{
				ScriptAction item = null;
				// The type byte chooses the concrete class; a byte that matches no case adds no
				// item.
				ScriptActionType actionType = (ScriptActionType)reader.ReadByte();

				switch (actionType)
				{
					case ScriptActionType.TestDescriptionType:
						item = reader.ReadObject<DescriptionTypeAction>();
						((DescriptionTypeAction)item).type = ScriptActionType.TestDescriptionType;
						break;
					case ScriptActionType.FaultGroupDescriptionType:
						item = reader.ReadObject<DescriptionTypeAction>();
						((DescriptionTypeAction)item).type = ScriptActionType.FaultGroupDescriptionType;
						break;
					case ScriptActionType.Panel:
						item = reader.ReadObject<ScriptPanelReference>();
						break;
					default:
						break;
				}

				if (item != null)
				{
					// Loaded items are added with a StateChanged subscription, so their changes
					// set UpdateRequired.
					references.Add(item);
					item.StateChanged += new EventHandler(Item_UpdateStateChanged);
				}
				i++;
			}
		}

		public int Write(ProjectWriter writer)
		{
			// version info 
			int rVal = 6;
			writer.WriteInt16(FILEVER);
			// the file version will hold the size of the collection as an integer, and each item will have 
			// its preceeding type byte
			int num_items = references.Count;
			writer.WriteInt(num_items);

			for (int i = 0; i < num_items; i++)
			{
				// This byte goes before the item's data so Read can choose which class to create.
				writer.WriteByte((byte)references[i].type);
				rVal += references[i].Write(writer);
			}

			return rVal;
		}

		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
			{
				StateChanged(this, e);
			}
		}

		private void OnCollectionChanged(EventArgs e)
		{
			if (ContentChanged != null)
			{
				ContentChanged(this, e);
			}
		}

		/// <summary>
		/// Hands out the list's own enumerator, so changing the collection during a foreach makes
		/// the enumerator throw.
		/// </summary>
		public IEnumerator<ScriptAction> GetEnumerator()
		{
			return references.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return references.GetEnumerator();
		}

		IEnumerator<ScriptAction> IEnumerable<ScriptAction>.GetEnumerator()
		{
			return references.GetEnumerator();
		}
	}
}
