/*
 * Holds a design item's parent item and parent object IDs plus an attribute collection, and tracks
 * a dirty flag that raises StateChanged whenever it flips. The same object reads and writes itself
 * in a binary project stream, in an embedded binary form, and as XML. FailureItemTestsCollection
 * maps failure item IDs to the tests that prove or indict them. It keeps its entries in a list
 * sorted by ID, which it binary-searches both to look entries up and to find where to insert new
 * ones.
 */
namespace EVRALIX.Project.Design
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using EVRALIX.Project;
    using EVRALIX.Project.IDs;
    using EVRALIX.Project.Tests;
    using EVRALIX.Project.Types;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;

    public class DesignAttributes : IDSISerializer, IID, IXmlReader, IDSIEmbeddedSerializer, IAttr
    {
        /// <summary>
        /// Write emits this as the leading short, while Read consumes the header through
        /// ReadClassMagicNumber rather than reading this value directly.
        /// </summary>
        private static readonly short FILEVER = 5;
        private static readonly short EmbeddedFILEVER = 5;

        private EventHandler UpdateStateChanged;

        public event EventHandler StateChanged
        {
            // Lock-free subscribe: combine with a snapshot and publish only if the field still
            // holds that snapshot, otherwise retry with the newly observed value, so concurrent
            // subscribers are not lost.
            add
            {
                EventHandler previousHandler;
                EventHandler currentHandler = UpdateStateChanged;
                do
                {
                    previousHandler = currentHandler;
                    var newHandler = (EventHandler)Delegate.Combine(previousHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, newHandler, previousHandler);
                }
                while (!ReferenceEquals(currentHandler, previousHandler));
            }
            // Mirrors the add accessor, retrying until the removal is published against an
            // unchanged field.
            remove
            {
                EventHandler previousHandler;
                EventHandler currentHandler = UpdateStateChanged;
                do
                {
                    previousHandler = currentHandler;
                    var newHandler = (EventHandler)Delegate.Remove(previousHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, newHandler, previousHandler);
                }
                while (!ReferenceEquals(currentHandler, previousHandler));
            }
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }

        public int Parent_Item_ID
        {
            get { return parent_Item_ID; }
            // Only a real change marks the object dirty; assigning the current value raises
            // nothing.
            set
            {
                if (parent_Item_ID != value)
                {
                    parent_Item_ID = value;
                    UpdateRequired = true;
                }
            }
        }
        /// <summary>
        /// Writing this public field directly, as Read and Import do, bypasses UpdateRequired and
        /// the StateChanged event.
        /// </summary>
        public int parent_Item_ID;

        public int Parent_Object_ID
        {
            get { return parent_Object_ID; }
            set
            {
                if (parent_Object_ID != value)
                {
                    parent_Object_ID = value;
                    UpdateRequired = true;
                }
            }
        }
        public int parent_Object_ID;

        public AttributeCollection Attributes
        {
            get;
            private set;
        }

        /// <summary>
        /// A nonzero object ID wins: object 7 with item 3 gives 7, while object 0 with item 3 gives
        /// 3. The setter discards its value.
        /// </summary>
        public int ID
        {
            get { 
               if ( Parent_Object_ID != 0 )
                  return Parent_Object_ID;
               else
                  return Parent_Item_ID;
            }
            set { }

        }
        public string Name
        {
            // Derived from ID, for example "Design Attributes 7".
            get { return "Design Attributes " + this.ID; }
            set { }

        }

        private bool updateRequired;
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // StateChanged fires on both transitions, false to true and true to false, but not on
            // repeated assignments of the same value.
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
        /// Clears the flag through the field, so unlike setting UpdateRequired to false, no
        /// StateChanged is raised.
        /// </summary>
        public void ResetUpdateRequired()
        {
            updateRequired = false;
        }

        public DesignAttributes()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Resets through fields, raising no event, and replaces Attributes with a fresh empty
        /// collection rather than clearing the old one.
        /// </summary>
        public void InitializeDefaults()
        {
            this.parent_Item_ID = 0;
            this.updateRequired = false;
            this.parent_Object_ID = 0;
            this.Attributes = new AttributeCollection();
        }

        /// <summary>
        /// Field order must match Write: header, item ID, object ID, then the attribute collection,
        /// which is handed the current instance to read into.
        /// </summary>
        public void Read(EVRALIX.Serialization.ProjectReader a)
        {
            a.ReadClassMagicNumber();
            this.parent_Item_ID = a.ReadInt();
            this.parent_Object_ID = a.ReadInt();
            this.Attributes = a.ReadClassData<AttributeCollection>(this.Attributes);
        }

        public int Write(EVRALIX.Serialization.ProjectWriter a)
        {
            int nSize;
            a.WriteShort(FILEVER);
            a.WriteInt32(Parent_Item_ID);
            a.WriteInt32(Parent_Object_ID);
            nSize = a.WriteClassData(Attributes);
            // The returned size adds a fixed count to the byte count WriteClassData reports for
            // the collection.
            return 19 + nSize;
        }

        public void ReadEmbeddedFormat(EVRALIX.Serialization.ProjectReader a)
        {
            a.ReadClassMagicNumber();
            this.parent_Item_ID = a.ReadInt();
            this.parent_Object_ID = a.ReadInt();
            this.Attributes = a.ReadClassData<AttributeCollection>(this.Attributes);
        }

        /// <summary>
        /// Same layout as Write; the two version constants are both 5, so the outputs match.
        /// </summary>
        public int WriteEmbeddedFormat(EVRALIX.Serialization.ProjectWriter a)
        {
            int nSize;
            a.WriteShort(EmbeddedFILEVER);
            a.WriteInt32(Parent_Item_ID);
            a.WriteInt32(Parent_Object_ID);
            nSize = a.WriteClassData(Attributes);
            return 19 + nSize;
        }

        #region IXmlReader Members

        /// <summary>
        /// Called once per XML node. It returns true when the node name is recognised and false
        /// otherwise, so the caller can handle unknown nodes. Item IDs are resolved through the
        /// loader's FindItemIntID, and object IDs take the value returned by adding to
        /// SortedObjectIDs.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName.Equals("Parent_Item_ID"))
            {
                parent_Item_ID = ProjectLoader.loader.FindItemIntID(reader.ReadPrimitiveData(NodeName));
            }
            else if (NodeName.Equals("Parent_Object_ID"))
            {
                parent_Object_ID = ProjectLoader.loader.SortedObjectIDs.Add(reader.ReadPrimitiveData(NodeName), null);
            }
            else if (NodeName.Equals("AttributesV2"))
            {
                // Each AttributesV2 node appends one entry to the existing collection. A null
                // result or a null collection is silently skipped.
                Attr attrs = reader.ReadClassData<Attr>(NodeName);
                if (attrs != null)
                {
                    if (Attributes != null)
                    {
                        Attributes.Add(attrs);
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion
       
        #region IXmlWriter Members

        /// <summary>
        /// IDs become attributes of the IAttributes element and each collection entry becomes a
        /// child element. A null collection yields an element with no children.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("IAttributes");
            writer.WriteAttributeString("Parent_Item_ID", Parent_Item_ID.ToString());
            writer.WriteAttributeString("Parent_Object_ID", Parent_Object_ID.ToString());


            int nAttributes = (Attributes == null) ? 0 : Attributes.Count;
            for (int nAttr = 0; nAttr < nAttributes; nAttr++)
                Attributes[nAttr].WriteXml(writer, "Attributes");

            writer.WriteEndElement();

        }

        #endregion
    }

   //this class is a collection of tests that prove and indict corresponding failures
   internal class FailureItemTests
   {
      public int ID { get; private set; }
      public TestCollection ProvenByTests { get; private set; }
      public TestCollection IndictedByTests { get; private set; }

      /// <summary>
      /// Both test collections start empty, so an entry exists only once a test has been added for
      /// its ID.
      /// </summary>
      public FailureItemTests(int id)
      {
         this.ID = id;
         this.ProvenByTests = new TestCollection();
         this.IndictedByTests = new TestCollection();
      }
   }

   public class FailureItemTestsCollection
    {
      public FailureItemTestsCollection()
      {
         _list = new List<FailureItemTests>();
      }

      public void Clear()
      {
         _list.Clear();
      }


      /// <summary>
      /// Lower-bound search: l ends at the first index whose ID is not below failureItemID. With
      /// IDs [2,5,9] and a search for 5, it probes index 1 (5, so u=1), then index 0 (2, so l=1),
      /// which is a match. A search for 6 stops at l=2, where 9 does not equal 6, so it returns
      /// false.
      /// </summary>
      public bool ContainsProvenTest(int failureItemID, Test testToCheck)
      {
            int i, l, u;
            u = _list.Count;
            l = 0;

            while (l < u)
            {
                // Computing the midpoint as l + (u - l) / 2 keeps the sum of the bounds from
                // overflowing int.
                i = l + (u - l) / 2;
                if (_list[i].ID < failureItemID)
                    l = i + 1;
                else
                    u = i;
            }
            if (l < _list.Count && _list[l].ID == failureItemID)
                return _list[l].ProvenByTests.Contains(testToCheck);

            return false;
      }

      /// <summary>
      /// Same search as ContainsProvenTest, but it checks the indicting set; an unknown ID returns
      /// false.
      /// </summary>
      public bool ContainsIndictedTest(int failureItemID, Test testToCheck)
      {

            int i, l, u;
            u = _list.Count;
            l = 0;

            while (l < u)
            {
                i = l + (u - l) / 2;
                if (_list[i].ID < failureItemID)
                    l = i + 1;
                else
                    u = i;
            }

            if (l < _list.Count && _list[l].ID == failureItemID)
                return _list[l].IndictedByTests.Contains(testToCheck);

            return false;
      }

      /// <summary>
      /// Creates the entry when it is missing, placing it at the lower-bound index so the list
      /// stays sorted. Adding ID 6 to [2,5,9] inserts at index 2, and an ID larger than every
      /// existing one makes l equal Count, which appends.
      /// </summary>
      public void AddProvenTest(int failureItemID, Test testToAdd)
      {
         int i, l, u;
         u = _list.Count;
         l = 0;

         while (l < u)
         {
             i = l + (u - l) / 2;
             if (_list[i].ID < failureItemID)
                 l = i + 1;
             else
                 u = i;
         }

         FailureItemTests failureItem;
         if (l < _list.Count && _list[l].ID == failureItemID)
         {
             failureItem = _list[l];
         }
         else
         {
             failureItem = new FailureItemTests(failureItemID);
             if ( l >= _list.Count )
               _list.Add(failureItem); 
            else
               _list.Insert(l, failureItem);
         }
         failureItem.ProvenByTests.AddTest(testToAdd);
      }

      /// <summary>
      /// Shares the entry with AddProvenTest, so one ID can gather both proven and indicting tests.
      /// </summary>
      public void AddIndictedTest(int failureItemID, Test testToAdd)
      {
            int i, l, u;
            u = _list.Count;
            l = 0;

            while (l < u)
            {
                i = l + (u - l) / 2;
                if (_list[i].ID < failureItemID)
                    l = i + 1;
                else
                    u = i;
            }
            FailureItemTests failureItem;
            if (l < _list.Count && _list[l].ID == failureItemID)
            {
                failureItem = _list[l];
            }
            else
            {
                failureItem = new FailureItemTests(failureItemID);
                if (l >= _list.Count)
                    _list.Add(failureItem);
                else
                    _list.Insert(l, failureItem);
            }
            failureItem.IndictedByTests.AddTest(testToAdd);
      }


      /// <summary>
      /// Sorted ascending with one entry per ID; only the two Add methods insert, each at its
      /// search position, which keeps that order for the binary searches.
      /// </summary>
      private List<FailureItemTests> _list;
    }



}
