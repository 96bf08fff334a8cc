/*
 * Holds one description source entry (name, description, source type, attribute name, sort order,
 * default flag and reference document ID) and tracks unsaved edits. Each property setter ignores a
 * write of the current value; otherwise it sets UpdateRequired, whose setter raises StateChanged
 * so that subscribers hear of the edit. Loading goes through InitializeReader for the element's
 * attributes and Import for each child element. Both write fields directly, so loading neither
 * marks the entry dirty nor raises the event. WriteXml emits the same attributes and elements,
 * adding AttributeName or ReferenceDocumentID only for source types that use them.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Project;
using EVRALIX.Project.Text;

namespace EVRALIX.Project.Text
{
	/// <summary>
	/// Also acts as its own comparer by SortOrder; Compare reads only its two arguments, so any
	/// instance can be handed to a sort.
	/// </summary>
	public class DescriptionSourceDefinition: IXmlReaderPreProcess, IXmlReader, IDisposable, IComparer<DescriptionSourceDefinition>
	{
		#region Members
		private int _id;
		private string _name;
		private string _description;
		private DescriptionSourceType _sourceType;
		private string _attributeName;
		/// <summary>
		/// The parameterless constructor sets this to -1, so such entries sort before any entry
		/// with order 0 or higher.
		/// </summary>
		private int _sortOrder;
		private bool _isDefault;
		/// <summary>
		/// Neither constructor assigns this, so it keeps the language default 0, which WriteXml
		/// writes because it accepts any value of 0 or higher.
		/// </summary>
		private int _referenceDocumentID;

		/// <summary>
		/// Dirty flag; it is set through UpdateRequired, which raises StateChanged, and cleared
		/// silently by ClearUpdateRequired.
		/// </summary>
		protected bool _updateRequired;
		#endregion // Members

		#region Event Handling

		public event EventHandler StateChanged;

		/// <summary>
		/// Called only from the UpdateRequired setter.
		/// </summary>
		private void OnUpdateStateChanged(EventArgs e)
		{
			// Make a temporary copy of the event to avoid possibility of
			// a race condition if the last subscriber unsubscribes
			// immediately after the null check and before the event is raised.
			EventHandler handler = StateChanged;

			if (handler != null)
			{
				handler(this, e);
			}
		} // OnUpdateStateChanged()
		#endregion // Event Handling

		#region Properties
		[Browsable(false)]
		public int ID
		{
			get
			{
				return _id;
			} // Get()
			set
			{
				// An equal value returns early, so repeating a value neither marks the entry dirty
				// nor raises StateChanged; every property setter below uses the same guard.
				if (_id == value) return;
				_id = value;
				UpdateRequired = true;
			} // Set()
		} // ID Property

		[Browsable(false)]
		public string Name
		{
			get
			{
				return _name;
			} // Get()
			set
			{
				// String == compares content, so assigning an equal but distinct string instance
				// is also ignored.
				if (_name == value) return;
				_name = value;
				UpdateRequired = true;
			} // Set()
		} // Name Property

		[Browsable(false)]
		public string Description
		{
			get
			{
				return _description;
			} // Get()
			set
			{
				if (_description == value) return;
				_description = value;
				UpdateRequired = true;
			} // Set()
		} // Description Property

		public DescriptionSourceType SourceType
		{
			get
			{
				return _sourceType;
			} // Get()
			set
			{
				if (_sourceType == value) return;
				_sourceType = value;
				UpdateRequired = true;
			} // Set()
		} // SourceType Property

		public string AttributeName
		{
			get
			{
				return _attributeName;
			} // Get()
			set
			{
				if (_attributeName == value) return;
				_attributeName = value;
				UpdateRequired = true;
			} // Set()
		} // AttributeName Property

		/// <summary>
		/// ReadOnly affects only designers and property grids; code can still assign SortOrder.
		/// </summary>
		[ReadOnly(true)]
		public int SortOrder
		{
			get
			{
				return _sortOrder;
			} // Get()
			set
			{
				if (_sortOrder == value) return;
				_sortOrder = value;
				UpdateRequired = true;
			} // Set()
		} // SortOrder Property

		public bool IsDefault
		{
			get { return _isDefault; }
			set {
                if (_isDefault == value) return;
				_isDefault = value;
				UpdateRequired = true;
			} // Set()
		} // IsDefault Property

		public int ReferenceDocumentID
		{
			get
			{
				return _referenceDocumentID;
			} // Get()
			set
			{
				if (_referenceDocumentID == value) return;
				_referenceDocumentID = value;
				UpdateRequired = true;
			} // Set()
		} // ReferenceDocumentID Property
		#endregion // Properties

		#region Interface Population Methods

		public bool UpdateRequired
		{
			get
			{
				return _updateRequired;
			} // Get()
			set
			{
				// Every assignment raises StateChanged, even when the flag already holds that
				// value, including an assignment of false.
				_updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
			} // Set()
		} // UpdateRequired Property

		/// <summary>
		/// Resets the flag without raising StateChanged, so listeners are not told of this change.
		/// </summary>
		public void ClearUpdateRequired()
		{
			_updateRequired = false;
		}
		#endregion Interface Population Methods

		#region Construction and Destruction
		/// <summary>
		/// Starts with DefaultDescription, SortOrder -1 and empty strings; the fields are assigned
		/// directly, so the dirty flag stays false.
		/// </summary>
		public DescriptionSourceDefinition(): base()
		{
            _id = 0;
            _isDefault = false;
			_name = String.Empty;
			_description = String.Empty;
			_sourceType = DescriptionSourceType.DefaultDescription;
			_attributeName = String.Empty;
			_sortOrder = -1;
		}

		/// <summary>
		/// Takes the sort order from the caller instead of using -1; ReferenceDocumentID stays 0.
		/// </summary>
		public DescriptionSourceDefinition(int id, int order, string name)
		{
			_id = id;
			_sortOrder = order;
			_name = name;
			_description = String.Empty;
			_sourceType = DescriptionSourceType.DefaultDescription;
			_attributeName = String.Empty;
			_isDefault = false;
		}

		public void Dispose()
		{
			// Dispose9(true) detaches every StateChanged subscriber, so the entry no longer holds
			// references to them.
			Dispose9(true);
			GC.SuppressFinalize(this);
		} // Dispose()

		public void Dispose9(bool disposing)
		{
			if (disposing && StateChanged != null)
			{
				// Loops over a snapshot of the invocation list, so removing handlers inside the
				// loop is allowed; afterwards StateChanged is null.
				foreach (Delegate temp in StateChanged.GetInvocationList())
					StateChanged -= (temp as EventHandler);
			}
		}
		#endregion // Construction and Destruction

        #region IXmlReader
        /// <summary>
        /// Reads only the element's attributes; child elements arrive one at a time through Import.
        /// </summary>
        public void InitializeReader(MlReader reader)
        {
            _id = reader.ReadAttributeInt32("ID");
            _isDefault =reader.ReadBooleanAttribute("IsDefault");
            _sortOrder = reader.ReadAttributeInt32("SortOrder");
        }

        /// <summary>
        /// Called once per child tag and returns false for any tag it does not recognise; a tag
        /// that appears twice overwrites the earlier value.
        /// </summary>
        public virtual bool Import(MlReader reader, string tag)
        {
            switch (tag)
            {
                case "Name":
                    _name = reader.ReadString(tag);
                    break;
                case "Description":
                    _description = reader.ReadString(tag);
                    break;
                case "SourceType":
                    // Converts the SourceType element text back to the enum through
                    // DescriptionSourceTypeClass.
                    _sourceType = DescriptionSourceTypeClass.Parse(reader.ReadString(tag));
                    break;
                case "AttributeName":
                    _attributeName = reader.ReadString(tag);
                    break;
                case "ReferenceDocumentID":
                    _referenceDocumentID = reader.ReadInt32(tag);
                    break;
                default:
                    return false;
            }
            return true;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("DescriptionSourceDefinition");
            {
                // XmlWriter needs attributes written before any child element, so IsDefault, ID
                // and SortOrder come first; Convert.ToString gives True or False for the flag.
                writer.WriteAttributeString("IsDefault", Convert.ToString(_isDefault));
                writer.WriteAttributeString("ID", Convert.ToString(_id));
                writer.WriteAttributeString("SortOrder", Convert.ToString(_sortOrder));
                writer.WriteElementString("SourceType", Convert.ToString(SourceType.GetStringValue()));
                writer.WriteElementString("Name", _name);
                // An empty description is not written, so on reading the field keeps its
                // constructor value of an empty string.
                if (CommonOperations.IsStringNullOrEmpty(Description) == false)
                {
                    writer.WriteElementString("Description", Description);
                }
                // Only source types that use an attribute name or a reference document write the
                // matching element; for example, a ReferenceDocument entry with ID 0 writes it but
                // one with -1 does not, and other types write neither.
                switch (SourceType)
                {
                    case DescriptionSourceType.Attribute:
                    case DescriptionSourceType.DetectionAttribute:
                        if (!CommonOperations.IsStringNullOrEmpty(AttributeName))
                        {
                            writer.WriteElementString("AttributeName", _attributeName);
                        }
                        break;
                    case DescriptionSourceType.ReferenceDocument:
                    case DescriptionSourceType.DetectionReferenceDocument:
                        if (ReferenceDocumentID >= 0)
                        {
                            writer.WriteElementString("ReferenceDocumentID", Convert.ToString(_referenceDocumentID));
                        }
                        break;


                } // switch
            }
            writer.WriteEndElement();
        }
        #endregion // IXmlReader

        /// <summary>
        /// Builds a new instance on each get, so callers may change it freely; the initializer goes
        /// through the setters, so UpdateRequired comes back true.
        /// </summary>
        public static DescriptionSourceDefinition DefaultTestDefinition
        {
            get
            {
                DescriptionSourceDefinition def = new DescriptionSourceDefinition()
                {
                    Name = WinFormStrings.TestProcedure,
                    IsDefault = true
                };
                return def;
            }
        }

        /// <summary>
        /// Same as DefaultTestDefinition but with the repair instructions name; both keep
        /// SourceType DefaultDescription and SortOrder -1.
        /// </summary>
        public static DescriptionSourceDefinition DefaultFaultGroupDefinition
        {
            get
            {
                DescriptionSourceDefinition def = new DescriptionSourceDefinition()
                {
                    Name = WinFormStrings.RepairInstructions,
                    IsDefault = true
                };
                return def;
            }
        }

        public override string ToString()
        {
            return Name;
        } // ToString()

        /// <summary>
        /// Specific comparison to allow sorting columns
        /// </summary>
        public static int CompareBySortOrder(DescriptionSourceDefinition left, DescriptionSourceDefinition right)
        {
            // Ascending by SortOrder: an entry with -1 goes before one with 2, and equal orders
            // compare as 0.
            return left.SortOrder.CompareTo(right.SortOrder);
        }

        public int Compare(DescriptionSourceDefinition left, DescriptionSourceDefinition right)
        {
            // Same ordering as CompareBySortOrder; a null left argument throws
            // NullReferenceException.
            return left.SortOrder.CompareTo(right.SortOrder);
        }
    }
}
