/*
 * Keeps an ordered list of FileProperties items, folds their individual StateChanged events into
 * one UpdateRequired flag, and raises ItemsChanged whenever items are added, inserted or removed.
 * Items arriving through Read or ReadXML are added without setting the flag, while Add, Insert,
 * Remove and a new entry from GetFromFilePath set it. Write emits a version short, an Int32 count
 * and then each object, the layout Read consumes. Dispose detaches all event listeners and
 * disposes each item.
 */
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace EVRALIX.Project.Publishing
{
	public class FilePropertiesCollection : EVRALIX.Serialization.IDSISerializer, IDisposable
	{

		public event EventHandler StateChanged;
		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
			{
				StateChanged(this, e);
			}
		}
		public event EventHandler ItemsChanged;
		private void OnCollectionChanged(EventArgs e)
		{
			if (ItemsChanged != null)
			{
				ItemsChanged(this, e);
			}
		}
		/// <summary>
		/// Version stamp that Write puts first in the stream.
		/// </summary>
		private static readonly short FILEVER = 5;

		/// <summary>
		/// The setter raises StateChanged only on an actual change: false to true fires once, and
		/// further true assignments stay silent until the flag is cleared.
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				return updateRequired;
			}
			set
			{
				if (updateRequired != value)
				{
					updateRequired = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}

		private bool updateRequired;

		private List<FileProperties> fileProperties;

		/// <summary>
		/// Writes the field directly, so clearing the flag raises no StateChanged event; the
		/// constructor calls this on an empty list, where the loop does nothing.
		/// </summary>
		public void ResetUpdateRequired()
		{
			updateRequired = false;
			for (int i = fileProperties.Count - 1; i >= 0; i--)
			{
				fileProperties[i].MarkUpdateRequired();
			}
		}

		public FilePropertiesCollection()
		{
			fileProperties = new List<FileProperties>();
			ResetUpdateRequired();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public void Dispose(bool disposing)
		{
			// Removing every delegate in each invocation list leaves both events with no
			// subscribers before the items are disposed.
			if (disposing)
			{
				if (StateChanged != null)
				{
					Delegate[] delegates = StateChanged.GetInvocationList();
					for (int i = 0; i < delegates.Length; i++)
					{
						this.StateChanged -= (EventHandler)delegates[i];
					}
				}
				if (ItemsChanged != null)
				{
					Delegate[] listeners = ItemsChanged.GetInvocationList();
					for (int i = 0; i < listeners.Length; i++)
					{
						this.ItemsChanged -= (EventHandler)listeners[i];
					}
				}
				foreach (FileProperties item in this.fileProperties)
				{
					item.Dispose();
				}
			}
		}

		public FileProperties this[int index]
		{
			get
			{
				return this.fileProperties[index];
			}
		}

		/// <summary>
		/// Reads one FileProperties element and adds it as loaded state, leaving UpdateRequired
		/// untouched.
		/// </summary>
		public void ReadXML(MlReader xr, string elementName, DiagnosticProject project)
		{
			FileProperties xp = xr.ReadClassData<FileProperties>(elementName);
			Add(xp, false);
		}

		/// <summary>
		/// Any item change marks the whole collection as needing an update.
		/// </summary>
		private void Item_UpdateStateChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}

		public void XmlWrite(System.Xml.XmlWriter xw) => WriteXML(xw);

		public void WriteXML(System.Xml.XmlWriter xw)
		{
			int count = fileProperties.Count;
			for (int i = 0; i < count; i++)
			{
				fileProperties[i].WriteXml(xw);
			}
		}

		public int Capacity
		{
			get { return fileProperties.Capacity; }
			set { fileProperties.Capacity = value; }
		}

		public int Count
		{
			get { return fileProperties.Count; }
		}

		public void Add(FileProperties item)
		{
			Add(item, true);
		}

		/// <summary>
		/// Subscribes to the item's StateChanged so later item edits reach Item_UpdateStateChanged;
		/// ItemsChanged fires before the flag is set.
		/// </summary>
		public void Add(FileProperties item, bool setUpdateRequired)
		{
			fileProperties.Add(item);
			item.StateChanged += new EventHandler(Item_UpdateStateChanged);
			OnCollectionChanged(EventArgs.Empty);
			if (setUpdateRequired)
				UpdateRequired = true;
		}


		/// <summary>
		/// The handler is detached, and ItemsChanged and UpdateRequired fire, even when the item
		/// was not in the list and retValue is false.
		/// </summary>
		public bool Remove(FileProperties item)
		{
			bool retValue = fileProperties.Remove(item);
			item.StateChanged -= new EventHandler(Item_UpdateStateChanged);
			OnCollectionChanged(EventArgs.Empty);
			UpdateRequired = true;
			return retValue;
		}

		public void RemoveAt(int index)
		{
			Remove(fileProperties[index]);
		}

		public void RemoveNonExistantFiles()
		{
			int index;
			// Walks backwards so a removal only shifts entries already visited; with three items,
			// removing index 2 leaves indices 1 and 0 in place.
			for (index = Count - 1; index >= 0; index--)
			{
				if (fileProperties[index].Exists)
					continue;
				Remove(fileProperties[index]);
			}

		}

		/// <summary>
		/// Matches Path with ordinal, case-sensitive equality; when nothing matches, a new entry
		/// for filePath is created and added through Add, which sets UpdateRequired.
		/// </summary>
		public FileProperties GetFromFilePath(string filePath)
		{
			FileProperties retValue = null;
			for (int index = Count - 1; index >= 0; index--)
			{
				if (fileProperties[index].Path == filePath)
				{
					return fileProperties[index];
				}
			}
			retValue = new FileProperties(filePath);
			Add(retValue);
			return retValue;
		}


		public int IndexOf(FileProperties item)
		{
			return fileProperties.IndexOf(item);
		}

		public void Insert(int index, FileProperties item)
		{
			fileProperties.Insert(index, item);
			item.StateChanged += new EventHandler(Item_UpdateStateChanged);
			OnCollectionChanged(EventArgs.Empty);
			UpdateRequired = true;
		}

		public void Read(EVRALIX.Serialization.ProjectReader reader)
		{
			int count;
			short fileVersion;
			// Fields are read in Write's order: version short, Int32 count, then count objects.
			fileVersion = reader.ReadInt16();
			count = reader.ReadInt32();
			// Each object is read and added as already published state, so loading does not set
			// UpdateRequired.
			for (int i = 0; i < count; i++)
			{
				FileProperties fp = reader.ReadObject<FileProperties>();
				Add(fp, false);
			}
		}

		public int Write(EVRALIX.Serialization.ProjectWriter writer)
		{
			int count, size = 0;
			writer.WriteInt16(FILEVER);
			count = fileProperties.Count;
			writer.WriteInt32(count);
			for (int i = 0; i < count; i++)
			{
				size += writer.WriteObject(fileProperties[i]);
			}
			return size + 2;
		}

		public void ReplaceRootPath(string oldPath, string newPath) => ChangeRemoteFailoverDirectory(oldPath, newPath);

		/// <summary>
		/// Applies ReplaceText with the old and new path to every item; ReplaceRootPath routes
		/// here.
		/// </summary>
		public void ChangeRemoteFailoverDirectory(string oldPath, string newPath)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				fileProperties[i].ReplaceText(oldPath, newPath);
			}
		}

	}
}
