using System;
using System.Xml;
using System.Xml.Schema;
using EVRALIX.Project;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Project.Design;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Overlays
{
	/// <summary>
	/// This structure identifies an Item, ItemObject or ItemAspect and is used as an attribute in design drawings.
	/// </summary>
	public class HierItemReference : IXmlReader, IXmlReaderPreProcess
	{
		#region properties
        /// <summary>
        /// Database ID of the ItemData class associated with this hierarchical item.
        /// </summary>
		public int ItemID { get; set; }

		/// <summary>
		/// Database ID of the HierarchyData class associated with this hierarchical item.
		/// </summary>
		public int HierID { get; set; }

		/// <summary>
		/// Database ID of the ItemObject associated with the hierarchical item.
		/// </summary>
		public int ObjectID { get; set; }

        public IReferenceObject ReferenceObject { get; set; }
		#endregion

        #region constructors

        public HierItemReference()
        {
            // All three IDs start at 0, and a reference built from an unrecognised object type
            // also keeps 0 for each.
            int num = ObjectID = 0;
            ItemID = num;
            HierID = num;
            ReferenceObject = null;
        }

        public HierItemReference(IReferenceObject reference)
        {
            // If the reference is none of the three handled types, or null, no branch runs and
            // every ID stays 0 with ReferenceObject null.
            if (reference is Item)
            {
                Item item = reference as Item;
                ItemID = item.ID;
                HierID = item.HierID;
                ObjectID = 0;
                ReferenceObject = item;
            }
            else if (reference is ItemObject)
            {
                ItemObject itemObject = reference as ItemObject;
                // ItemID is taken from the parent item, while ObjectID holds the object's own ID.
                ItemID = itemObject.ParentItem.ID;
                HierID = itemObject.HierID;
                ObjectID = itemObject.ID;
                ReferenceObject = itemObject;
            }
            else if (reference is ItemAspect)
            {
                ObjectID = 0;
                ItemAspect itemAspect = reference as ItemAspect;
                // For an aspect, its own ID goes into ItemID and HierID stays 0.
                ItemID = itemAspect.ID;
                HierID = 0;
                ReferenceObject = itemAspect;
            }
        }

        #endregion

        #region IXmlReader support

        public void InitializeReader(MlReader reader)
		{
			// Any failure while reading or casting an attribute is swallowed, so IDs read before
			// the failure keep their new values and the rest keep their old ones.
			try
			{
				ItemID = (int)ConvertData.XmlReadValue(reader, "ItemID", true);
                HierID = (int)ConvertData.XmlReadValue(reader, "HierID", true);
				ObjectID = (int)ConvertData.XmlReadValue(reader, "ObjectID", true);
			}
			catch { }
		}

		public bool Import(MlReader reader, string NodeName)
		{
			// This type takes its data from attributes in InitializeReader, so child nodes are
			// never consumed.
			return false;
		}

		#endregion

		#region IXmlWriter support

		public void WriteXml(XmlWriter writer)
		{
			// Attribute names here must match the names read in InitializeReader.
			writer.WriteStartElement("HierItemReference");

			//ItemID
			writer.WriteAttributeString("ItemID", ItemID.ToString());

            //HierID
			writer.WriteAttributeString("HierID", HierID.ToString());

            //ObjectID	
			writer.WriteAttributeString("ObjectID", ObjectID.ToString());

			writer.WriteEndElement();
		}

		#endregion

	}

    /// <summary>
    /// Helper class to store storing and sorting design item HierIDs
    /// and the associated view and page indices.
    /// </summary>
    internal class OverlayItemReference
    {
        public IProjectView View 
        {
            get;
            private set;
        }

        public ItemReference Reference 
        {
            get;
            private set;
        }

        public int Page 
        {
            get;
            private set;
        }

        public OverlayItemReference(
            IProjectView view, ItemReference reference, int page)
        {
            View = view;
            Reference = reference;
            Page = page;
        }
    }

    /// <summary>
    /// Class that holds design drawings that are paralell
    /// to the HML hierarchy.
    /// </summary>
    internal class ParallelView : EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader
    {
        #region Update Signaling

        /// <summary>
        /// Event that signals when parts of the view change which
        /// requires an update.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Signals when the UpdateRequired status changes.
        /// </summary>
        /// <param name="e"></param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        #endregion

        #region Properties

        /// <summary>
        /// DataBase HierID of the top node in the master
        /// HierarchyData tree.
        /// </summary>
        public int HierID
        {
            get
            {
                return hierID;
            }
            set
            {
                if (hierID != value)
                {
                    hierID = value;
                    // Setting the same value again does not mark the view for update.
                    UpdateRequired = true;
                }
            }
        }
        private int hierID;

        /// <summary>
        /// Name associated with the view.
        /// </summary>
        public string ViewName
        {
            get
            {
                return viewName;
            }
            set
            {
                if (viewName != value)
                {
                    viewName = value;
                    UpdateRequired = true;
                }
            }
        }
        private string viewName;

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
                    // The event is raised only on a real change of the flag, so repeated changes
                    // to HierID or ViewName while an update is pending raise it once.
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }
        private bool updateRequired = false;
        #endregion

        #region Serialization

        public void ResetUpdateRequired()
        {
            // Clears the flag without raising StateChanged, unlike assigning UpdateRequired =
            // false.
            updateRequired = false;
        }

        public ParallelView() 
        {
            Initialize();
        }

        public void Initialize()
        {
            // Writes the backing fields so that resetting does not raise StateChanged.
            hierID = 0;
            viewName = string.Empty;
            updateRequired = false;
        }

        #region IXmlReader implementation
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "HierID")
            {
                // Assigns the backing fields directly, so a load never sets UpdateRequired or
                // raises StateChanged.
                this.hierID = reader.ReadInt(NodeName);
            }
            else if (NodeName == "ViewName")
            {
                this.viewName = reader.ReadString(NodeName);
            }
            else
            {
                // Returning false tells the caller this node name is not handled here.
                return false;
            }

            return true;
        }
        #endregion

        #region IXmlWriter implementation
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ParallelView");
            writer.WriteElementString("HierID", hierID.ToString());
            writer.WriteElementString("ViewName", viewName);
            writer.WriteEndElement();
        }
        #endregion

        #region System.IO.BinaryWriter and BinaryReader implementation

        /// <summary>
        /// Version of the serialized ParallelView.
        /// VERSION 1: Initial implementation.
        /// </summary>
        private static readonly short FILEVER = 1;

        #region IDSISerializer implementation

        public void Read(ProjectReader reader)
        {
            // The sub-version is read to keep the stream aligned, but its value is not checked, so
            // every version is read with the same layout as version 1.
            reader.ReadSubVersionNumber();

            this.hierID = reader.ReadInt();
            this.viewName = reader.ReadString();
        }

        public int Write(ProjectWriter writer)
        {
            // The version short must come first because Read consumes a sub-version number before
            // the HierID.
            writer.Write(FILEVER);
            int nBytes = 0;

            writer.Write(this.hierID);

            nBytes += writer.Write(this.viewName);

            // Return the number of bytes written.
            return sizeof(short) + sizeof(int) + nBytes;
        }

        #endregion

        #endregion

        #endregion
    }
}
