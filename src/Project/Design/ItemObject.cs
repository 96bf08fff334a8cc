/*
 * Represents an item placed as an object in a design. It joins the functional-object data from its
 * base class with attributes, a distribution, scripts and the ID lists of its functions and
 * failure modes. Data enters in one of three ways: by copying from an Item, through the binary
 * Read path, or through XML Import calls followed by ReaderPostProcessing. It leaves through
 * Write, WriteEmbeddedFormat and WriteXmlData. Each binary reader mirrors its writer field for
 * field, so the two must change together. Both load paths end in SetParents, which points every
 * port back at this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using EVRALIX.Serialization;
using EVRALIX.Reports;
using EVRALIX.Collections;
using EVRALIX.Project.Info;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Types;
using EVRALIX.Xml;

namespace EVRALIX.Project.Design
{
    public class ItemObject : FunctionalObject, IID, IDSISerializer, IItemObject, IReferenceObject, IScriptedObject, IAspectObject, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IInfoObject, IAttr, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Both version shorts come from the same resource element, so the full and embedded
        /// formats stamp the same value after the base data.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);
        /// <summary>Joins the parent item's name and the object's name, as ItemReference.GetDisplayText does.</summary>
        public static readonly string PARENT_OBJECT_SEPARATOR = StringResolver.GetString(121193);

        #region Variables

        /// <summary>
        /// Gets/sets the Attributes for the current Instance
        /// </summary>
        public AttributeCollection Attributes { get; set; }

        /// <summary>
        /// Gets/sets the Distribution object for the current Instance
        /// </summary>
        public Distribution Distribution { get; set; }

        /// <summary>
        /// Gets the Collection of Function IDs.
        /// </summary>
        public SortedIntList FunctionIDs { get; set; }

        /// <summary>
        /// Gets the Collection of FailureMode IDs.
        /// </summary>
        public SortedIntList FailureModeIDs { get; set; }

        /// <summary>
        /// Gets/sets the Parent Item for the current Instance.
        /// </summary>
        public Item ParentItem { get; set; }

        /// <summary>
        /// Gets the IDictionary of ScriptedObjectObjectScripts in the current instance
        /// </summary>
        public ScriptedObjectObjectScriptCollection Scripts { get; private set; }

        /// <summary>
        /// The the type of object for the current instance
        /// </summary>
        public override ObjectType ObjectType { get { return IsAssembly ? ObjectType.Assembly : ObjectType.Part; } }

        #endregion Variables

        #region Properties

        /// <summary>
        /// [For internal use only]
        /// The TreeNode associated with this item object
        /// </summary>
        public EVRALIX.Controls.Node TreeNode { get; set; }

        /// <summary>
        /// [For internal use only]
        /// The TreeNode associated with this item object
        /// </summary>
        public Telerik.WinControls.UI.RadTreeNode RadTreeNode { get; set; }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor to initialize the subclass values of the item object.
        /// </summary>
        public ItemObject(int id, int parentitemid, int parentobjectid, int eXpressid, string name, DiagMLVersion fileversion,
            ObjectAppearance Appearance, bool objectinscope, bool IsAssembly, SortedIIDList<Port> ports, string description,
            Item parentitem, AttributeCollection attributes, Distribution distribution, ScriptedObjectObjectScriptCollection scripts) :
            base(id, parentitemid, parentobjectid, eXpressid, name, fileversion, Appearance, objectinscope, IsAssembly, ports, description)
        {
            // Runs after the base constructor to give every field a default value; the assignments
            // below then replace those defaults with the arguments passed in.
            Initialize();

            Attributes = attributes;
            ParentItem = parentitem;
            Distribution = distribution;
            ParentItemObject = null;
            FailureModeIDs = new SortedIntList();
            FunctionIDs = new SortedIntList();

            Scripts = scripts;
        }

        /// <summary>
        /// Constructor to copy from an Item.
        /// </summary>
        /// <param name="imageObject">The Item to copy from.</param>
        public ItemObject(Item imageObject)
        {
            // Defaults are set first, so members not copied below, such as TreeNode and
            // RadTreeNode, stay null.
            Initialize();

            Distribution = imageObject.Distribution;

            Ports = imageObject.Ports;
            Parent_Item_ID = imageObject.Parent_Item_ID;
            Attributes = imageObject.Attributes;

            ID = imageObject.ID;
            eXpressID = imageObject.eXpressID;
            Name = imageObject.Name;
            Parent_Object_ID = imageObject.Parent_Object_ID;
            IsAssembly = imageObject.IsAssembly;
            Description = imageObject.Description;
            InScope = imageObject.InScope;
            Version = imageObject.Version;

            // Only the IDs of the item's failure modes and functions are kept, gathered into
            // freshly created lists.
            FailureModeIDs = new SortedIntList();
            foreach (FailureMode fm in imageObject.FailureModes)
                FailureModeIDs.Add(fm.ID);

            FunctionIDs = new SortedIntList();
            foreach (Function f in imageObject.Functions)
                FunctionIDs.Add(f.ID);

            Appearance = imageObject.Appearance;

            // The source item is held both as ParentItem and, at the end, as ParentItemObject.
            ParentItem = imageObject;

            Scripts = imageObject.Scripts;

            ParentItemObject = imageObject;
        }

        public ItemObject()
        {
            // Gives an object whose attribute collection, ID lists and script collection already
            // exist, so Import can add entries to them.
            Initialize();
        }

        /// <summary>
        /// Attributes, the two ID lists and Scripts get empty collections rather than null. Import
        /// relies on this when it adds Attribute, FunctionID and FailureModeID entries.
        /// </summary>
        private void Initialize()
        {
            Attributes = new AttributeCollection();
            Distribution = null;
            TreeNode = null;
            RadTreeNode = null;

            FailureModeIDs = new SortedIntList();
            Scripts = new ScriptedObjectObjectScriptCollection();
            ParentItem = null;
            FunctionIDs = new SortedIntList();
        }

        #endregion Constructors

        #region Reading and Writing

        /// <summary>
        /// Reads the layout that Write produces: the base data, a version short that is read and
        /// dropped, then attributes, distribution, function IDs and failure mode IDs.
        /// </summary>
        public override void Read(ProjectReader aStreamReader)
        {
            base.Read(aStreamReader);

            aStreamReader.ReadInt16();
            Attributes = aStreamReader.ReadObject<AttributeCollection>();
            Distribution = aStreamReader.ReadObject<Distribution>();
            FunctionIDs = SortedIntList.Read(aStreamReader);
            FailureModeIDs = SortedIntList.Read(aStreamReader);
            // Ports arrive with the base data, so their parent links are set only after the whole
            // record has been read.
            SetParents();
        }

        public override int Write(ProjectWriter aStreamWriter)
        {
            int FullSize = base.Write(aStreamWriter);

            aStreamWriter.Write(FILEVER);

            FullSize += Serializer.WriteBody(aStreamWriter, Attributes);
            FullSize += Serializer.WriteBody(aStreamWriter, Distribution);
            FullSize += SortedIntList.Write(aStreamWriter, FunctionIDs);
            FullSize += SortedIntList.Write(aStreamWriter, FailureModeIDs);

            // The count adds the base bytes, the two-byte version and each body. For example, a
            // 40-byte base and bodies totalling 60 bytes give 2 + 40 + 60 = 102.
            return sizeof(short) + FullSize;
        }

        /// <summary>
        /// The embedded format carries only the base data, a version short and the attributes; the
        /// distribution and the ID lists are not touched here.
        /// </summary>
        public override void ReadEmbeddedFormat(ProjectReader aStreamReader)
        {
            base.ReadEmbeddedFormat(aStreamReader);

            aStreamReader.ReadInt16();
            Attributes = aStreamReader.ReadEmbeddedClassData<AttributeCollection>(Attributes);
        }

        public override int WriteEmbeddedFormat(ProjectWriter aStreamWriter)
        {
            int FullSize = base.WriteEmbeddedFormat(aStreamWriter);

            aStreamWriter.Write(EmbeddedFILEVER);

            FullSize += Serializer.WriteEmbeddedFormatClass(aStreamWriter, Attributes);

            return sizeof(short) + FullSize;
        }
        #endregion

        #region Utility Overrides

        /// <summary>
        /// Returns the name of the object.
        /// </summary>
        /// <returns>A string with the name of the object.</returns>
        public override string ToString()
        {
            return Name;
        }

        #endregion Utility Overrides
        
        #region IMXmlSerializer Members

        public void InitializeReader(MlReader mReader)
        {
            // Expects the reader's first two parameters to be boxed ints, the parent item ID first
            // and then the parent object ID; any other type makes the cast throw.
            Parent_Item_ID = (int)mReader.Parameters[0];
            Parent_Object_ID = (int)mReader.Parameters[1];
        }

        public override bool Import(MlReader mReader, string rootName)
        {
            // Base elements are tried first, and a true result there ends the call, so this class
            // never handles names its base already knows.
            if (base.Import(mReader, rootName))
            {
                return true;
            }
            else if (rootName.Equals("ItemID"))
            {
                // The item ID is read as text and mapped to an int through the loader's sorted
                // item ID list, so ID holds whatever that list returns.
                ID = ProjectLoader.loader.SortedItemIDs.Add(mReader.ReadString(rootName), null);
            }
            else if (rootName.Equals("eXpressID"))
            {
                eXpressID = mReader.ReadIntValue(rootName);
            }
            else if (rootName.Equals("Attribute"))
            {
                Attr tempAttr = mReader.ReadClassData<Attr>(rootName);
                // Each Attribute element adds one entry, so repeated elements accumulate in the
                // collection.
                Attributes.Add(tempAttr);
            }
            else if (rootName.Equals("Distribution"))
            {
                Distribution = mReader.ReadClassData<Distribution>(rootName);
            }
            else if (rootName.Equals("FunctionID"))
            {
                // Function and failure mode IDs accumulate one per element; PostProcessing
                // normalizes both lists once reading has finished.
                FunctionIDs.AddExpand(mReader.ReadIntValue(rootName));
            }
            else if (rootName.Equals("FailureModeID"))
            {
                FailureModeIDs.AddExpand(mReader.ReadIntValue(rootName));
            }
            else 
            {
                // False tells the caller that the element name is not one this class or its base
                // recognizes.
                return false; 
            }

            return true;
        }

        /// <summary>Writes a text element only when the value is not empty.</summary>
        private static void ExportData(XmlWriter writer, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
                writer.WriteElementString(name, value);
        }

        public void WriteXmlData(XmlWriter mWriter, string rootName)
        {
            MlWriter.WriteStartElement(mWriter, rootName);

            // Elements go out in a fixed order: IDs and names, comment, attributes, distribution,
            // ports, appearance, and then the two ID lists with one element per entry, matching
            // the names Import reads.
            MlWriter.WriteElementString(mWriter, "ItemID", ID);
            MlWriter.WriteElementString(mWriter, "eXpressID", eXpressID);
            MlWriter.WriteElementString(mWriter, "ItemName", Name);
            // MultiLine_Name and Description produce elements only when they are non-empty.
            ExportData(mWriter, StringResolver.GetString(102517), MultiLine_Name);
            ExportData(mWriter, "Comment", Description);
            foreach (EVRALIX.Project.Types.Attr attr in Attributes)
                attr.WriteXml(mWriter, "Attribute");

            // A null distribution or appearance produces no element at all.
            if (Distribution != null)
                Distribution.WriteXml(mWriter, "Distribution");

            foreach (Port port in Ports)
                port.WriteXml(mWriter, "Port");

            // These parameters must be written in the correct order for displaying inside reports
            if(Appearance != null)
                Appearance.Export(mWriter, "Appearance");

            foreach (int functionID in FunctionIDs)
                MlWriter.WriteElementString(mWriter, "FunctionID", functionID);

            foreach (int failureModeID in FailureModeIDs)
                MlWriter.WriteElementString(mWriter, "FailureModeID", failureModeID);

            MlWriter.WriteEndElement(mWriter);
        }

        public void ReaderPostProcessing(MlReader mReader)
        {
            // Delegates to PostProcessing, which links the ports and normalizes the ID lists.
            PostProcessing();
        }

        #endregion

        #region Import/Export Private Functions

        private void PostProcessing()
        {
            SetParents();

            // Entries added with AddExpand during import are normalized here, once per load.
            FunctionIDs.Normalize();
            FailureModeIDs.Normalize();
        }

        #endregion Import/Export Private Functions

        private void SetParents()
        {
            // Sets each port's ParentObject to this object. This must run after Ports is filled,
            // and it does nothing when the port list is empty.
            for (int portIndex = 0; portIndex < Ports.Count; ++portIndex)
                Ports.List[portIndex].ParentObject = this;
        }
    }
}
