/*
 * Holds one view category: an ID, a name, a description and a sorted list of view numbers, all
 * read from and written to XML. A setter raises StateChanged only when its value actually changes.
 * A change to ViewList sets UpdateRequired through the CollectionChanged handler, and that setter
 * raises StateChanged in turn. Import assigns the ID, name and description straight to their
 * fields, so those assignments raise no events, and ReaderPostProcessing calls MakeStrict on the
 * list once every element has been read. The binary Read and Write throw NotSupportedException.
 */
using EVRALIX;
using EVRALIX.Collections;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.Views
{
	internal class ViewCategoryReference : IDSISerializer, IXmlReader, IXmlReaderPostProcessing
	{
		private int id;

		private string name;

		private string description;

		private bool updateRequired;

		public event EventHandler StateChanged;

		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				if (id != value)
				{
					id = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				if (name != value)
				{
					name = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				if (description != value)
				{
					description = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}

		public SortedIntList ViewList
		{
			get;
			private set;
		}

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

		/// <summary>
		/// The setters run before any handler can subscribe, so they notify no one; the list
		/// handler is attached last.
		/// </summary>
		public ViewCategoryReference(int categoryID, string categoryName)
		{
			ID = categoryID;
			Name = categoryName;
			Description = string.Empty;
			ViewList = new SortedIntList();
			ViewList.CollectionChanged += new EventHandler(ViewList_CollectionChanged);
		}

		private void ViewList_CollectionChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}

		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
			{
				StateChanged(this, e);
			}
		}

		/// <summary>
		/// Clears the field directly, so unlike the UpdateRequired setter it raises no
		/// StateChanged.
		/// </summary>
		public void MarkUpdateRequired()
		{
			updateRequired = false;
		}

		/// <summary>
		/// Removes every StateChanged subscriber through DetachStateHandlers with its flag set.
		/// </summary>
		public void ResetState()
		{
			DetachStateHandlers(true);
			GC.SuppressFinalize(this);
		}

		public void DetachStateHandlers(bool bBase)
		{
			// With false this does nothing; only true detaches handlers.
			if (!bBase)
			{
				return;
			}
			if (StateChanged == null)
			{
				return;
			}
			// Each handler is taken from a snapshot of the invocation list, so removing it does
			// not disturb the loop.
			Delegate[] invocationList = StateChanged.GetInvocationList();
			for (int index = 0; index < invocationList.Length; index++)
			{
				EventHandler eventHandler = (EventHandler)invocationList[index];
				StateChanged -= eventHandler;
			}
		}

		public void Read(ProjectReader src)
		{
			throw new NotSupportedException();
		}

		public int Write(ProjectWriter dst)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns true when it recognizes the element name. A repeated ID, Name or Description
		/// element overwrites the earlier value, while each View element adds one more entry.
		/// </summary>
		public bool Import(MlReader src, string eName)
		{
			if (eName == "ID")
			{
				id = src.ElValInt(eName);
			}
			else if (eName == "Name")
			{
				name = src.ElValStr(eName);
			}
			else if (eName == "Description")
			{
				description = src.ElValStr(eName);
			}
			else if (eName == "View")
			{
				ViewList.Add(src.ElValInt(eName));
			}
			else
			{
				return false;
			}
			return true;
		}

		public void ReaderPostProcessing(MlReader src)
		{
			ViewList.MakeStrict();
		}

		/// <summary>
		/// Writes the fields in the same element names that Import reads, with one View element per
		/// list entry in list order.
		/// </summary>
		public void WriteXml(XmlWriter dst)
		{
			dst.WriteStartElement("DiagnosticOpenViewCategory");
			dst.WriteElementString("ID", id.ToString());
			dst.WriteElementString("Name", name);
			dst.WriteElementString("Description", description);
			foreach (int view in ViewList)
			{
				dst.WriteElementString("View", view.ToString());
			}
			dst.WriteEndElement();
		}
	}
}
