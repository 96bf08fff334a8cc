/*
 * Represents one node in a tree of classification items and tracks whether it has unsaved edits.
 * Each property setter ignores a value equal to the current one. Otherwise it stores the value and
 * sets UpdateRequired, which raises StateChanged only when that flag actually flips. ParentItem
 * and ChildItems link the tree. Items load their fields from XML attributes and write them back as
 * a single element, and Compare orders items by Index.
 */
using EVRALIX.Xml;
using System;
using System.Collections;
using System.Xml;

namespace EVRALIX.Project.Design
{
	public partial class ClassificationItem : IDisposable, IXmlReader, IXmlReaderPreProcess, IComparer
	{
		#region Events

		public event EventHandler StateChanged;
		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
				StateChanged(this, e);
		}

		#endregion

		#region Properties

		private int _id;
		public int ID
		{
			get { return _id; }
			set 
			{
				if (_id == value)
					return;
				_id = value;
				this.UpdateRequired = true;
			}
		}

		private int _index;
		public int Index
		{
			get { return _index; }
			set
			{
				if (_index == value)
					return;
				_index = value;
				this.UpdateRequired = true;
			}
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set 
			{
				if (_name.EqualsUsingBinaryComparison(value))
					return;
				_name = value;
				this.UpdateRequired = true;
			}
		}

		private int _parentID;
		public int ParentID
		{
			get { return _parentID; }
			set
			{
				if (_parentID == value)
					return;
				_parentID = value;
				this.UpdateRequired = true;
			}
		}

		private string _attributeItemMatch;
		public string AttributeItemMatch
		{
			get { return _attributeItemMatch; }
			set
			{
				if (_attributeItemMatch.EqualsUsingBinaryComparison(value))
					return;
				_attributeItemMatch = value;
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Setters only ever set this to true. ClearUpdateRequired resets it to false without
		/// raising StateChanged, so the next edit raises the event again.
		/// </summary>
		private bool updateRequired;
		public bool UpdateRequired
		{
			get { return updateRequired; }
			set
			{
				if (updateRequired != value)
				{
					updateRequired = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}
		public void ClearUpdateRequired()
		{
			updateRequired = false;
		}

		public ClassificationItem ParentItem { get; set; }

		public ClassificationItemDisplayCollection ChildItems { get; private set; }

		private Classification _parentClassification;
		/// <summary>
		/// An explicitly assigned classification wins. Otherwise the value is inherited recursively
		/// from ParentItem, and a root item with none assigned yields null.
		/// </summary>
		public Classification ParentClassification
		{
			get 
			{
				if (_parentClassification != null)
					return _parentClassification;

				if (ParentItem != null)
					return ParentItem.ParentClassification;

				return null;
			}
			set
			{
				_parentClassification = value;
			}
		}

		public string HierarchicalName
		{
			get
			{
				// Only the immediate parent's Name is prefixed, not the whole chain. For a chain A
				// > B > C, C gives "B" + separator + "C".
				if (ParentItem != null)
					return ParentItem.Name + LanguageStrings.ItemNameSeparator + _name;
				return _name;
			}
		}
		#endregion

		#region Constructors and Destructor

		private bool disposedValue;

		/// <summary>
		/// A value of -1 for ID, Index and ParentID marks them as not yet assigned, and Name starts
		/// as null.
		/// </summary>
		public ClassificationItem()
		{
			_id = -1;
			_attributeItemMatch = string.Empty;
			this.ParentItem = null;
			this.ChildItems = new ClassificationItemDisplayCollection();
			this._parentID = -1;
			this._parentClassification = null;
			this._name = null;
			this._index = -1;
		}

		internal ClassificationItem(int id, int index, string name)
		{
			this._id = id;
			this._parentClassification = null;
			this._attributeItemMatch = string.Empty;
			this.ParentItem = null;
			this.ChildItems = new ClassificationItemDisplayCollection();
			this._parentID = -1;
			this._index = index;
			this._name = name;
		}

		// Protected implementation of Dispose pattern. 
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					// Every subscribed handler is detached, so the item no longer holds references
					// to its listeners after disposal.
					if (StateChanged != null)
					{
						var invkList = StateChanged.GetInvocationList();
						for (var i = 0; i < invkList.Length; ++i)
							StateChanged -= (EventHandler)invkList[i];
					}
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		#endregion

		#region XmlImportExport

		/// <summary>
		/// Fields are assigned directly rather than through the setters, so loading neither sets
		/// UpdateRequired nor raises StateChanged. Missing integer attributes fall back to -1.
		/// </summary>
		public void InitializeReader(MlReader r)
		{
			_id = r.GetValue(XMLID, -1);
			_index = r.GetValue(XMLIndex, -1);
			_name = r.GetValue(XMLName);
			_attributeItemMatch = r.GetValue(XMLAttributeMatch);
			_parentID = r.GetValue(XMLParentID, -1);
		}

		public bool Import(MlReader r, string xmlFilePath)
		{
			return false;
		}
		/// <summary>
		/// Only ParentID is written. The ParentItem and ChildItems links must be rebuilt from
		/// ParentID after reading.
		/// </summary>
		public void WriteXml(XmlWriter x)
		{
			x.WriteStartElement(XMLClassificationItem);
			x.WriteAttributeString(XMLID, _id.ToString());
			x.WriteAttributeString(XMLIndex, _index.ToString());
			x.WriteAttributeString(XMLName, _name);
			x.WriteAttributeString(XMLParentID, _parentID.ToString());
			x.WriteAttributeString(XMLAttributeMatch, _attributeItemMatch);
			x.WriteEndElement();
		}
		#endregion

		#region Basic Methods (to strings, comparing etc.)
		public override string ToString()
		{
			return HierarchicalName;
		}
		/// <summary>
		/// Objects that are not ClassificationItem sort after items, and two such objects compare
		/// equal. For items with Index 2 and 5, the result is negative.
		/// </summary>
		public int Compare(object x, object y)
		{
			ClassificationItem xCi = x as ClassificationItem;
			ClassificationItem yCi = y as ClassificationItem;
			if (xCi == null)
			{
				if (yCi == null)
					return 0;
				return 1;
			}
			if (yCi == null)
				return -1;

			int xIndex = xCi.Index;


			return xIndex.CompareTo(yCi.Index);
		}
		#endregion

		/// <summary>
		/// Renumbers this level's children first, then recurses depth-first, so every level of the
		/// subtree gets the same treatment.
		/// </summary>
		public void RefreshDescendants()
		{
			ChildItems.RenumberIndexes();
			using (var children = ChildItems.GetEnumerator())
			{
				while (children.MoveNext())
					children.Current.RefreshDescendants();
			}
		}
	}
}
