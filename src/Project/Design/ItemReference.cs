/*
 * Holds a reference from design data to an Item, an ItemObject or an ItemAspect, kept both as the
 * live object and as keys: Hier_Ext_ItemID, express_ID, express_Object_ID and a relative flag. The
 * constructor and SetReference derive the keys from an object. Read, InitializeReader and Import
 * restore the keys (the XML path also restores the type), and ResolveInto later looks the object
 * up again in ProjectData. Write and WriteXml persist the keys, the Matches methods compare them,
 * and GetDisplayText builds the shown text from the resolved object or, for relative references,
 * from the keys.
 */
using System;
using System.Xml;

using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Collections;



namespace EVRALIX.Project.Design
{
	/// <summary>
	/// This class provides a way to reference between Application and ApplicationObjects.
	/// </summary>
	public class ItemReference : IDSISerializer, IXmlReader, IXmlReaderPreProcess
	{
#region Members
		#region Constants
			/// <summary>
			/// Version number passed to StartRecord on every binary write; Read consumes it through
			/// GetFileVersion before the fields.
			/// </summary>
			private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
		#endregion
		#region Instance Data
		/// <summary>
		/// Not part of the binary record, so after Read it keeps its previous value until
		/// ResolveInto or SetReference sets it again.
		/// </summary>
		private ItemReferenceType itemType;
		private string hier_ExtItemID;
		/// <summary>
		/// For an Item or ItemObject this is the item's eXpressID (the parent's, for an
		/// ItemObject); for an ItemAspect it is the aspect's ID.
		/// </summary>
		private int expressID;
		/// <summary>
		/// Zero when the reference points at a whole Item rather than one of its objects.
		/// </summary>
		private int expressObjectID;
		/// <summary>
		/// Selects how ResolveInto searches: relative references are looked up inside the root
		/// item, others across the project.
		/// </summary>
		private bool relative;
		/// <summary>
		/// Null, if item reference is unassigned.
		/// </summary>
		private IReferenceObject _referenceObject;
		#endregion
#endregion


#region Interface
		#region Properties
		public ItemReferenceType ItemType
        {
            get => this.itemType;
            set
            {
				this.itemType = value;
				return;
            }
        }

		public string Hier_Ext_ItemID
        {
            get => this.hier_ExtItemID;
            set
            {
				this.hier_ExtItemID = value;
				return;
            }
        }

		public int express_ID
		{
			get {return expressID;}
			protected set {expressID = value;}
		}

		public int express_Object_ID
		{
			get {return expressObjectID;}
			protected set {expressObjectID = value;}
		}

		public bool IsRelative
        {
            get => this.relative;
            set
            {
				this.relative = value;
				return;
            }
        }

		/// <summary>
		/// Example: express_ID 5 and express_Object_ID 3 give (3 &lt;&lt; 28) | 5 = 805306373. The
		/// two parts stay separable only while express_ID is non-negative and below 2^28.
		/// </summary>
		public long ID
		{
			get
			{
				// 28 bits express_ID + 28 bits express_Object_ID = 56 bits = 63 bits long
				return ( ((long)express_Object_ID << 28) | (long)express_ID );
			}
		}

        /// <summary>
		/// Null, if item reference is unassigned.
		/// </summary>
		public IReferenceObject ReferenceObject
        {
            get => this._referenceObject;
            set
            {
				this._referenceObject = value;
				return;
            }
        }
		#endregion
		#region Construction
		/// <summary>
		/// Unlike the parameterless constructor, this does not call Reset. For an ItemAspect,
		/// Hier_Ext_ItemID stays null and express_Object_ID stays 0, and for any other type only
		/// the object and the flag are stored.
		/// </summary>
		public ItemReference(IReferenceObject reference, bool relative)
		{
			_referenceObject = reference;
			this.relative = relative;

			if (reference is Item)
			{
				this.itemType = ItemReferenceType.Item;
				this.Hier_Ext_ItemID = ((Item)reference).Hier_Ext_ID;
				this.express_Object_ID = 0;
				this.express_ID = ((Item)reference).eXpressID;
			}
			else if (reference is ItemObject)
			{
				this.itemType = ItemReferenceType.ItemObject;
				ItemObject itemObject = reference as ItemObject;
				Item item = itemObject.ParentItem;

				// ItemID:
				this.express_Object_ID = itemObject.eXpressID;
				this.express_ID = item.eXpressID;
				this.Hier_Ext_ItemID = item.Hier_Ext_ID;
			}
			else if (reference is ItemAspect)
			{
				itemType = ItemReferenceType.ItemAspect;
				ItemAspect a = reference as ItemAspect;
				express_ID = a.ID;
			}
			else
				return;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Stores the object for any input, but only recomputes the keys and type for the three
		/// known types; otherwise the previous keys remain. IsRelative is left unchanged.
		/// </summary>
		public void SetReference(IReferenceObject referenceObject)
		{
			if (referenceObject is Item)
			{
				itemType = ItemReferenceType.Item;
				Hier_Ext_ItemID = ((Item)referenceObject).Hier_Ext_ID;
				express_Object_ID = 0;
				express_ID = ((Item)referenceObject).eXpressID;
			}
			else if (referenceObject is ItemObject)
			{
				ItemObject itemObject = referenceObject as ItemObject;
				Item item = itemObject.ParentItem;
				itemType = ItemReferenceType.ItemObject;

				// ItemID:
				express_Object_ID = itemObject.eXpressID;
				express_ID = item.eXpressID;
				Hier_Ext_ItemID = item.Hier_Ext_ID;
			}
			else if (referenceObject is ItemAspect)
			{
				itemType = ItemReferenceType.ItemAspect;
				ItemAspect a = referenceObject as ItemAspect;
				express_ID = a.ID;
			}

			this.ReferenceObject = referenceObject;
		}
		#endregion
		#region Construction
		public ItemReference() {
			Reset();
		}//constructor
		#endregion Construction

		#region Methods
		/// <summary>
		/// IsRelative is not cleared, so a reset reference keeps its relative flag.
		/// </summary>
		public void Reset() {
			itemType = ItemReferenceType.Unknown;
			Hier_Ext_ItemID = string.Empty;
			express_ID = 0;
			express_Object_ID = 0;
			_referenceObject = null;
		}//Reset
		#endregion Methods
		#endregion Construction

		#region IDSISerializer Members

		/// <summary>
		/// Field order must mirror Write: string, two Int32 values, then the bool.
		/// </summary>
		public void Read(ProjectReader reader)
		{
			reader.GetFileVersion();
			Hier_Ext_ItemID = reader.GetString();
			express_ID = reader.GetInt32();
			express_Object_ID = reader.GetInt32();
			relative = reader.GetBool();
		}//Read

		/// <summary>
		/// The result is a ResourceArrays constant plus the size that Put reports for
		/// Hier_Ext_ItemID alone.
		/// </summary>
		public int Write(ProjectWriter writer)
		{
			int dataSize = 0;

			writer.StartRecord( FILEVER );
			dataSize += writer.Put(Hier_Ext_ItemID);
			writer.Put(express_ID);
			writer.Put(express_Object_ID);
			writer.Put(relative);

			return ResourceArrays.GetInt32Element(32) + dataSize;
		}//Write

		#endregion


		#region IXmlReader Members

		/// <summary>
		/// When the ItemType attribute is absent, itemType keeps its current value.
		/// </summary>
		public void InitializeReader(MlReader reader)
		{
			string itempType = reader.GetRawValue("ItemType");
			if(itempType != null)
				itemType = ItemReferenceTypeClass.ParseByName(itempType);
		}

		/// <summary>
		/// Returns true only for the four element names it consumed, so the caller can handle any
		/// other row itself.
		/// </summary>
		public bool Import(MlReader reader, string xmlRow)
		{
			if(xmlRow == "Hier_Ext_ItemID")
				Hier_Ext_ItemID = reader.GetString(xmlRow);
			else if(xmlRow == "express_ID")
				express_ID = reader.GetInt32(xmlRow);
			else if(xmlRow == "express_Object_ID")
				express_Object_ID = reader.GetInt32(xmlRow);
			else if(xmlRow == "IsRelative")
				IsRelative = reader.GetBool(xmlRow);
			else
				return false;

			return true;
		}
		#endregion

		#region IXmlWritable Members

		/// <summary>
		/// Uses the same attribute and element names that InitializeReader and Import read back.
		/// </summary>
		public virtual void WriteXml(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("ItemReference");
            writer.WriteAttributeString("ItemType", itemType.ToString());

			writer.WriteElementString("Hier_Ext_ItemID",Hier_Ext_ItemID);
			writer.WriteElementString("express_ID",express_ID.ToString());
			writer.WriteElementString("express_Object_ID",express_Object_ID.ToString());
			writer.WriteElementString("IsRelative",IsRelative.ToString());
			writer.WriteEndElement();
		}

		#endregion

		#region Public methods, Comparison
		/// <summary>
		/// Compares keys only, with ordinal string comparison; itemType and ReferenceObject are
		/// ignored, so an unresolved copy matches its resolved original.
		/// </summary>
		public bool Matches(ItemReference refer)
		{
			if( !string.Equals( this.Hier_Ext_ItemID, refer.Hier_Ext_ItemID, StringComparison.Ordinal)
				|| (this.express_ID != refer.express_ID)
				|| (this.express_Object_ID != refer.express_Object_ID)
				|| (this.IsRelative != refer.IsRelative ) )
				return false;

			return true;			
		}


		/// <summary>
		/// An Item matches on Hier_Ext_ID and eXpressID regardless of express_Object_ID. An
		/// ItemObject must match its parent's two keys and its own eXpressID. Any other type never
		/// matches.
		/// </summary>
		public bool MatchesFunctionalItem(FunctionalObject item)
		{
			Item designItem = item as Item;
			if(designItem != null)
			{
				if(!string.Equals(this.Hier_Ext_ItemID, designItem.Hier_Ext_ID))
					return false;
				if(this.express_ID != designItem.eXpressID)
					return false;
				else 
					return true;
			}	
			ItemObject itemObject = item as ItemObject;
			if(itemObject !=null)
			{
				if(!string.Equals(this.Hier_Ext_ItemID, itemObject.ParentItem.Hier_Ext_ID))
					return false;
				if(this.express_ID != itemObject.ParentItem.eXpressID)
					return false;

				if(this.express_Object_ID == itemObject.eXpressID)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same as MatchesFunctionalItem but ignores Hier_Ext_ItemID, so two items with equal
		/// eXpressIDs both match.
		/// </summary>
		public bool MatchesFunctionalObject(FunctionalObject item)
		{
			Item designItem = item as Item;
			if(designItem != null)
			{
				if(this.express_ID != designItem.eXpressID)
					return false;
  
                return true;
			}	
			ItemObject itemObject = item as ItemObject;
			if(itemObject !=null)
			{
				if(this.express_ID != itemObject.ParentItem.eXpressID)
					return false;
				if(this.express_Object_ID != itemObject.eXpressID )
					return false;
 
                return true;
			}
			return false;
		}//MatchesFunctionalObject

		/// <summary>
		/// A shallow copy: the clone shares the same ReferenceObject instance.
		/// </summary>
		private ItemReference(ItemReference reference)
		{
			Hier_Ext_ItemID = reference.Hier_Ext_ItemID;
			express_ID = reference.express_ID;
			express_Object_ID = reference.express_Object_ID;
			IsRelative = reference.IsRelative;
			ItemType = reference.ItemType;
			ReferenceObject = reference.ReferenceObject;
		}

		public virtual ItemReference Clone()
		{
			return new ItemReference(this);
		}	
		
		#endregion //Comparison


		/// <summary>
		/// Returns the display text of the referenced object; a relative reference that is not colorized returns its ID key.
		/// </summary>
        public string GetDisplayText(bool colorize, out System.Drawing.Color keyTextColor)
		{
			// Example: express_ID 12 with express_Object_ID 7 yields "12-7", and with 0 it yields
			// "12-" followed by twenty zeros.
			if(!colorize && this.IsRelative)
			{
				keyTextColor = System.Drawing.SystemColors.ControlText;

				if(express_Object_ID != 0)
					return express_ID.ToString() + "-" + express_Object_ID.ToString();
				else
					return express_ID.ToString() + "-00000000000000000000";
			}

			IReferenceObject refObj = this.ReferenceObject;

			// Reached only when colorize is true; a relative reference is then shown with a
			// crimson key colour instead of the object's name.
			if( this.IsRelative )
			{
				keyTextColor = System.Drawing.Color.Crimson;
				return string.Format("Unresolved relative reference", refObj?.Name); 
			}

			keyTextColor = System.Drawing.SystemColors.ControlText;
			string context = string.Empty;

			if (refObj is ItemObject)
			{
				ItemObject itemObject = refObj as ItemObject;
				string parentContext = itemObject.ParentItem.Context;
				// An ItemObject gets the prefix only when its parent has a non-blank Context; the
				// prefix is that Context, the parent's name and a resolved separator string.
				if (parentContext != null && parentContext.Trim().Length > 0)
					context = string.Concat(parentContext, itemObject.ParentItem.Name, StringResolver.GetString(121193));
			}
			else if (refObj is Item)
			{
				Item item = refObj as Item;
				if (item.Context != null && item.Context.Trim().Length > 0)
					context = item.Context.Trim();
			}

			// Checked after the type tests, which are simply false for null.
			if (refObj == null)
				return StringResolver.GetString(121171);

			if (context.Length > 0)
				return context + refObj.Name;

			return refObj.Name;
		}

		/// <summary>
		/// Gets reference among DataObjects.
		/// </summary>
		public void ResolveInto(EVRALIX.Collections.SortedIntList itemIds, 
			EVRALIX.Project.ProjectData projData, ItemAspectCollection comAspColl, int rootItemID )
		{
			// The lookup result replaces any previous ReferenceObject, even when it is null.
			if(!this.IsRelative)
				this.ReferenceObject = projData.FindItemByReference(this);
			else
				this.ReferenceObject = projData.FindObjectInItem(this, rootItemID);

			IReferenceObject refer = this.ReferenceObject;

			if (refer == null)
			{
				// Fallback when no item or object is found: try a common aspect with the same
				// express_ID. itemType changes only if an ItemAspect comes back, so
				// ReferenceObject can remain null.
				this.ReferenceObject = comAspColl.GetAspect(this.express_ID);
				if (this.ReferenceObject is ItemAspect)
					this.itemType = ItemReferenceType.ItemAspect;
				return;
			}

			if (refer is Item)
			{
				this.itemType = ItemReferenceType.Item;
				itemIds.Add( ((EVRALIX.Project.Design.Item)refer).ID );
			}
			else if (refer is ItemObject)
			{
				this.itemType = ItemReferenceType.ItemObject;
				// For an object, the owning item's ID is recorded rather than the object's, so
				// itemIds collects item IDs in both branches.
				itemIds.Add(((ItemObject)refer).ParentItem.ID );
			}
		}
	}
}// namespace EVRALIX.Project.Design
