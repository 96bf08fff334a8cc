using System;
using System.Collections.Generic;
using EVRALIX.Xml;
using System.Xml;
using EVRALIX;
using EVRALIX.Project;
using EVRALIX.Reports;
using TXTextControl;

namespace EVRALIX.Project.Text
{
    public class DescriptionSourceCollection : IDisposable, IEnumerable<DescriptionSource>, IXmlReader
    {
        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (null != StateChanged)
            {
                StateChanged(this, e);
            }
        }

        public event EventHandler ItemsChanged;

        private void OnCollectionChanged(EventArgs e)
        {
            if (null != ItemsChanged)
            {
                ItemsChanged(this, e);
            }
        }

        List<DescriptionSource> _list;
        bool updateRequired;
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
                    // StateChanged is raised only when the value actually flips. Repeated sets to
                    // the same value are silent.
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        ///     Resets the update state of the collection and marks every
        ///     item as requiring an update.
        /// </summary>
        public void Initialize()
        {
            // The field is assigned directly so StateChanged is not raised during initialization.
            // Each item is still marked, and any item that raises StateChanged because of this
            // will set UpdateRequired back to true through Item_UpdateStateChanged.
            updateRequired = false;
            for (int i = _list.Count - 1; i >= 0; i--)
            {
                _list[i].MarkUpdateRequired();
            }
        }

        /// <summary>
        ///     Creates an instance of the object.
        /// </summary>
        public DescriptionSourceCollection()
        {
            _list = new List<DescriptionSource>();
            Initialize();
        }

        /// <summary>
        ///     Releases resources used by a specific instance of the object.
        /// </summary>
        public void Dispose()
        {
            Release(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Releases resources used by a specific instance of the object.
        /// </summary>
        /// <param name="disposing">
        ///     Indicates if the <c>Dispose</c> method has been called.
        /// </param>
        public void Release(bool disposing)
        {
            if (disposing)
            {
                // Every subscriber is detached one by one from a snapshot of the invocation list.
                // This lets the event be modified while the loop runs, and afterwards neither
                // event references outside handlers.
                if (StateChanged != null)
                {
                    Delegate[] d = StateChanged.GetInvocationList();
                    for (int i = 0; i < d.Length; i++)
                    {
                        EventHandler h = (EventHandler)d[i];
                        StateChanged -= h;
                    }
                }
                if (ItemsChanged != null)
                {
                    Delegate[] d = ItemsChanged.GetInvocationList();
                    for (int i = 0; i < d.Length; i++)
                    {
                        EventHandler h = (EventHandler)d[i];
                        ItemsChanged -= h;
                    }
                }

                // Items are disposed but left in the list. Clear disposes items and also empties
                // the list.
                foreach (DescriptionSource item in _list)
                {
                    item.Dispose();
                }
            }
        }


        /// <summary>
        ///     Gets the object located at the specified index.
        /// </summary>
        /// <param name="index">
        ///     The index of the element to retrieve.
        /// </param>
        /// <returns>
        ///     The element at the specified index.
        /// </returns>
        public DescriptionSource this[int index]
        {
            get
            {
                return (_list[index]);
            }
        }


        /// <summary>
        ///     Imports an XML-encoded object from the specified reader.
        /// </summary>
        /// <param name="reader">
        ///     The <see cref="MlReader"/> containing the XML-encoded object.
        /// </param>
        /// <param name="name">
        ///     The XML name of the XML-encoded object.
        /// </param>
        public void ReadItem(MlReader reader, string name)
        {
            IDescriptionSourceObject parent = null;
            if (reader.Parameters != null)
            {
                if (reader.Parameters.Length > 0)
                {
                    parent = reader.Parameters[0] as IDescriptionSourceObject;
                }
            }
            // Items read from XML get the parent passed as the reader's first parameter, or null
            // if no parameters were supplied. They are added without setting UpdateRequired, so
            // loading does not count as an unsaved change.
            DescriptionSource item = reader.ReadClassData<DescriptionSource>(name);
            if (item != null)
            {
                item.Parent = parent;
                AddItem(item, false);
            }
        }

        void Item_UpdateStateChanged(object sender, EventArgs e)
        {
            // Any change reported by an item marks the whole collection as needing an update.
            UpdateRequired = true;
        }

        /// <summary>
        ///     Gets or sets the number of elements that the
        ///     DescriptionSourceCollection can contain.
        /// </summary>
        /// <returns>
        ///     The number of elements that the DescriptionSourceCollection can
        ///     contain.
        /// </returns>
        public int Capacity
        {
            get
            {
                return _list.Capacity;
            }
            set
            {
                _list.Capacity = value;
            }
        }

        /// <summary>
        ///     Gets the number of elements contained in the
        ///     <c>DescriptionSourceCollection</c>.
        /// </summary>
        /// <returns>
        ///     The number of elements contained in the
        ///     <c>DescriptionSourceCollection</c>.
        /// </returns>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        ///     Releases resources used by the
        ///     <c>DescriptionSourceCollection</c>.
        /// </summary>
        public void Clear()
        {
            // Handlers attached to the items are not removed here, and neither ItemsChanged nor
            // UpdateRequired is signalled.
            foreach (DescriptionSource item in _list)
            {
                item.Dispose();
            }
            _list.Clear();
        }


        /// <summary>
        ///     Adds an object to the end of the
        ///     DescriptionSourceCollection.
        /// </summary>
        /// <param name="item">
        ///     The object to be added to end of the
        ///     DescriptionSourceCollection.  The value can be <c>null</c>
        ///     for reference types.
        /// </param>
        public void Add(DescriptionSource item)
        {
            AddItem(item, true);
        }


        /// <summary>
        ///     Adds an object to the end of the
        ///     DescriptionSourceCollection.
        /// </summary>
        /// <param name="item">
        ///     The object to be added to end of the
        ///     DescriptionSourceCollection.  The value can be <c>null</c>
        ///     for reference types.
        /// </param>
        /// <param name="markUpdateRequired">
        ///     Indicates if <c>UpdateRequired</c> property should be set to
        ///     <c>true</c>.
        /// </param>
        public void AddItem(DescriptionSource item, bool markUpdateRequired)
        {
            _list.Add(item);
            // Every item added through AddItem or Insert is subscribed here. RemoveItem
            // unsubscribes it, which is needed so a removed item no longer marks this collection
            // as changed.
            item.StateChanged += new EventHandler(Item_UpdateStateChanged);
            OnCollectionChanged(EventArgs.Empty);
            if (markUpdateRequired)
            {
                UpdateRequired = true;
            }
        }

        /// <summary>
        ///     Removes the first occurrence of a specific object from the
        ///     DescriptionSourceCollection.
        /// </summary>
        /// <param name="item">
        ///     The object to remove from the
        ///     DescriptionSourceCollection.  The value can be <c>null</c>
        ///     for reference types.
        /// </param>
        public bool RemoveItem(DescriptionSource item)
        {
            // UpdateRequired is set and ItemsChanged is raised even when the item was not in the
            // list and Remove returned false.
            bool result = _list.Remove(item);
            item.StateChanged -= new EventHandler(Item_UpdateStateChanged);
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
            return (result);
        }


        /// <summary>
        ///     Removes the object at the specified index of the
        ///     DescriptionSourceCollection.
        /// </summary>
        /// <param name="index">
        ///     The zero-based index of the object to remove.
        /// </param>
        public void RemoveAt(int index)
        {
            RemoveItem(_list[index]);
        }


        /// <summary>
        ///     Determines the index of a specific object of the
        ///     DescriptionSourceCollection.
        /// </summary>
        /// <param name="item">
        ///     The object to locate in the
        ///     DescriptionSourceCollection.  The value can be <c>null</c>
        ///     for reference types.
        /// </param>
        /// <returns>
        ///     The index of <c>item</c> if found in the list; otherwise, -1.
        /// </returns>
        public int IndexOf(DescriptionSource item)
        {
            return (_list.IndexOf(item));
        }


        /// <summary>
        ///     Inserts an object to the DescriptionSourceCollection at the
        ///     specified index.
        /// </summary>
        /// <param name="index">
        ///     The zero-based index at which value should be inserted.
        /// </param>
        /// <param name="item">
        ///     The object to insert into the DescriptionSourceCollection. 
        ///     The value can be <c>null</c> for reference types.
        /// </param>
        public void Insert(int index, DescriptionSource item)
        {
            _list.Insert(index, item);
            item.StateChanged += new EventHandler(Item_UpdateStateChanged);
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
        }


        /// <summary>
        ///     Returns an enumerator that can iterate through the
        ///     DescriptionSourceCollection.
        /// </summary>
        /// <returns>
        ///     An enumerator object for the DescriptionSourceCollection.
        /// </returns>
        public IEnumerator<DescriptionSource> GetItemEnumerator()
        {
            return (_list.GetEnumerator());
        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (_list.GetEnumerator());
        }

        #endregion


        IEnumerator<DescriptionSource> IEnumerable<DescriptionSource>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #region Methods


        /// <summary>
        ///     Gets <see cref="DescriptionSource"/> with specified type.
        /// </summary>
        /// <param name="type">Type of <see cref="DescriptionSourceType"/></param>
        public DescriptionSource FindOrCreate(IDescriptionSourceObject _parent, DescriptionSourceDefinition type)
        {            
            // With no definition there is nothing to match against, so a new detached source is
            // returned. FindOrCreate never adds the new source to the collection; the caller must
            // call Add to keep it.
            if (type == null)
            {
                return new DescriptionSource(type, _parent);
            }
            int type_ID = type.ID;
            DescriptionSource result = null;
            // The first item whose SourceDefinitionID equals the definition's ID is returned.
            // Later duplicates are never reached here or in FindByDefinitionId.
            foreach (DescriptionSource item in _list)
            {                
                if (item.SourceDefinitionID == type_ID)
                {
                    result = item;
                    break;
                }
            }
            if (result == null)
            {
                return new DescriptionSource(type, _parent);
            }
            else
            {
                return (result);
            }
        }

        /// <summary>
        ///     Imports an XML-encoded object from the specified reader.
        /// </summary>
        /// <param name="reader">
        ///     The <see cref="MlReader"/> containing the XML-encoded object. 
        /// </param>
        /// <param name="name">
        ///     The XML name of the XML-encoded object.
        /// </param>
        /// <returns>
        ///     <c>false</c> if the object cannot be imported; otherwise,
        ///     <c>true</c>.
        /// </returns>
        public bool Import(MlReader reader, string name)
        {
            // This reads the legacy collection element name and appends the item straight to the
            // list. The item gets the parent passed as the reader's first parameter, if any, and
            // is subscribed to, but ItemsChanged is not raised and UpdateRequired is not set.
            if (name == "EVRALIX.Project.Mapping.SequenceCollection")
            {
                DescriptionSource item = reader.ReadClassData<DescriptionSource>(name);
                if (item != null)
                {
                    if (reader.Parameters != null && reader.Parameters.Length > 0)
                    {
                        item.Parent = reader.Parameters[0] as IDescriptionSourceObject;
                    }
                    _list.Add(item);
                    item.StateChanged += new EventHandler(Item_UpdateStateChanged);
                }
                return (true);
            }
            return (false);
        }


        /// <summary>
        ///     Produces an XML document out of the DescriptionSourceCollection object.
        /// </summary>
        /// <param name="writer">
        ///     The <see cref="XmlWriter "/> writer with which to write to.
        /// </param>
        public void WriteXml(XmlWriter writer)
        {
            // Write opening IXmlProducer tag.
            IXmlProducer.WriteBeginCollectionTag(writer, "EVRALIX.Project.Mapping.SequenceCollection");
            // Write the contents from each item.
            try
            {
                // Items are written in ascending SourceDefinitionID order, so the saved XML does
                // not depend on insertion order. The sort reorders the live list as well, so
                // indexes held before a save may point at other items afterwards. A failing
                // comparison is logged and the items are then written in whatever order the list
                // is in.
                _list.Sort(CompareItems);
            }
            catch (Exception ex)
            {
                Global.Logger.WriteException(ex);
            }
            foreach (DescriptionSource item in _list)
            {
                item.WriteXml(writer);
            }
            // Write closing IXmlProducer tag.
            IXmlProducer.WriteEndTag(writer);
        }

        /// <summary>
        ///     This compares the two objects of this class type given.
        /// </summary>
        /// <param name="x">
        ///     The first object of this type.
        /// </param>
        /// <param name="y">
        ///     The second object of this type.
        /// </param>
        public int CompareItems(DescriptionSource x, DescriptionSource y)
        {
            // Non-null items sort before null ones, and two nulls compare equal. For example, IDs
            // 3, null, 1 sort to 1, 3, null.
            if (x != null)
            {
                if (y != null)
                {
                    return (x.SourceDefinitionID.CompareTo(y.SourceDefinitionID));
                }
                return (-1);
            }
            if (y != null)
            {
                return (1);
            }
            return (0);
        }

        /// <summary>
        ///     Finds an object in the collection by its source definition id.
        /// </summary>
        /// <param name="id">
        ///     The source definition id to look for.
        /// </param>
        /// <returns>
        ///     The matching object; otherwise, <c>null</c>.
        /// </returns>
        public DescriptionSource FindByDefinitionId(int id)
        {
            foreach (var item in _list)
            {
                if (item.SourceDefinitionID == id)
                {
                    return item;
                }
            }

            return null;
        }

        public DescriptionSource GetSourceByID(int id) => FindByDefinitionId(id);

        /// <summary>The source for <paramref name="definition"/>, or <c>null</c>; unlike FindOrCreate it creates none.</summary>
        public DescriptionSource FindDescription(IDescriptionSourceObject parent, DescriptionSourceDefinition definition) => definition == null ? null : FindByDefinitionId(definition.ID);

        #endregion
    }



    /// <summary>
    ///     This manages the XML-representation of a specified text.
    /// </summary>
    class SpecifiedDescriptionText : TextControlDescription
    {
        #region Fields  (1)

        private byte[] specifiedText;
        #endregion Fields

        #region Properties  (2)

        /// <summary>
        ///     This contains the type of the description source.
        /// </summary>
        public override TextSourceType type
        {
            get
            {
                return (TextSourceType.SpecifiedText);
            }
        }

        /// <summary>
        ///     This contains the specified text
        /// </summary>
        public byte[] SpecifiedText
        {
            get
            {
                // A non-empty array is copied on read and on write, so callers can never change
                // the stored bytes in place. An empty array is shared as is, since it has no
                // contents that could be changed.
                if (specifiedText == null)
                {
                    return null;
                }
                else
                {
                    if (specifiedText.Length == 0)
                        return specifiedText;
                    else
                        return specifiedText.Clone() as byte[];
                }
            }
            set
            {
                // The comparison is by reference. Assigning a different array with the same bytes
                // still sets UpdateRequired.
                if (specifiedText == value)
                {
                    return;
                }
                if (value == null)
                {
                    specifiedText = null;
                }
                else
                {
                    if (value.Length == 0)
                        specifiedText = value;
                    else
                        specifiedText = value.Clone() as byte[];
                }
                UpdateRequired = true;
            }
        }

        #endregion Properties

        #region Constructors  (1)

        /// <summary>
        ///     Creates an instance of this class.
        /// </summary>
        public SpecifiedDescriptionText()
        {
            specifiedText = null;
        }

        #endregion Constructors

        #region Methods  (3)

        // Public Methods  (3) 

        /// <summary>
        ///     This is used to load the specified text into a text control.
        /// </summary>
        /// <param name="control">
        ///     The text control to load the text into.
        /// </param>
        public override void ApplyTo(TXTextControl.TextControl control)
        {
            // Both null and empty text leave the control cleared rather than passing an empty
            // buffer to Load.
            if (SpecifiedText == null)
            {
                control.Clear();
                return;
            }
            if (SpecifiedText.Length == 0)
            {
                control.Clear();
                return;
            }
            // The bytes must be in the control's internal Unicode binary format, the same format
            // Load is told to expect here.
            control.Load(SpecifiedText, BinaryStreamType.InternalUnicodeFormat);
        }


        public override bool Import(EVRALIX.Xml.MlReader reader, string name)
        {
            if (name == "EVRALIX.Project.Mapping.LanguageText")
            {
                // The stored bytes are converted with SSM_ToASM on read, and Export applies
                // ASM_ToSSM on write. The two conversions must stay paired so a loaded text saves
                // back the same way. This assignment bypasses the property, so importing does not
                // set UpdateRequired.
                specifiedText = ResourceHelper.SSM_ToASM(reader.ReadBase64Tag(name));
            }
            else
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        ///     Produces an XML document out of the specified text.
        /// </summary>
        /// <param name="writer">
        ///     The <see cref="XmlWriter"/> instance with which to write to.
        /// </param>
        public override void WriteAttributes(XmlWriter writer)
        {
            // The base content is written before the text element, so the text follows the base
            // data in the output.
            base.WriteAttributes(writer);
            // When there is no text, only the base content is written. A later Import then finds
            // no LanguageText element and leaves specifiedText null.
            if (specifiedText == null)
            {
                return;
            }
            // Write the specified text.
            XmlProducer.WriteBytes(writer, "EVRALIX.Project.Mapping.LanguageText", ResourceHelper.ASM_ToSSM(specifiedText));
        }
        #endregion Methods
    }
}
