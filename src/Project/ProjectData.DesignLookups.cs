/*
 * Lookups on ProjectData that find design comments, attributes, items, objects, functions and
 * failure modes by ID or by reference. Three finders use a lower-bound binary search, so
 * DesignComments, DesignAttributes and Objects.List must stay sorted ascending by ID. The
 * reference finders go through two-level maps keyed first by a hierarchy ID and then by express
 * ID. They then scan the item's objects for the object ID, where an object ID of zero means the
 * item itself. Only FindItemByReference calls SetupSortedItemLists, and only when its map is
 * empty.
 */
using System;
using System.Collections.Generic;

using EVRALIX.Serialization;
using EVRALIX.Utilities;
using EVRALIX.Xml;
using EVRALIX.Project.Types;
using EVRALIX.Project.IDs;
using EVRALIX.Collections;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design;
using EVRALIX.Project.References;

namespace EVRALIX.Project
{
	public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
	{
		/// <summary>
		/// Lower-bound binary search. With IDs [3,7,9] and a target of 7, mid=1 sets M=1, then
		/// mid=0 sets m=1, and ID 7 matches. A target of 8 ends at m=2 (ID 9) and returns null.
		/// </summary>
		public DesignComments FindDesignComment(int passedDesignCommentID)
		{
			int m = 0;
			int M = DesignComments.Count;

			while (m < M)
			{
				// Writing the midpoint as m + (M - m) / 2 keeps m + M from overflowing int.
				int mid = m + (M - m) / 2;
				if (DesignComments[mid].ID < passedDesignCommentID)
					m = mid + 1;
				else
					M = mid;
			}
			// m equals Count when the target is above every ID, so the bounds test must come
			// before the index.
			if (m < DesignComments.Count && DesignComments[m].ID == passedDesignCommentID)
				return DesignComments[m];
			return null;
		}

		/// <summary>
		/// This is the same lower-bound search, and it depends on DesignAttributes being sorted by
		/// ID.
		/// </summary>
		public DesignAttributes FindDesignAttribute(int passedDesignAttributesID)
		{
			int m = 0;
			int M = DesignAttributes.Count;

			while (m < M)
			{
				int mid = m + (M - m) / 2;
				if (DesignAttributes[mid].ID < passedDesignAttributesID)
					m = mid + 1;
				else
					M = mid;
			}
			if (m < DesignAttributes.Count && DesignAttributes[m].ID == passedDesignAttributesID)
				return DesignAttributes[m];
			return null;
		}

		/// <summary>
		/// The object is found by binary search over Objects.List, which must be sorted by ID. The
		/// result is the object's ParentItem, or null when the ID is absent.
		/// </summary>
		public EVRALIX.Project.Design.Item FindObjectParentItem(int ID)
		{
			int m = 0;
			int M = Objects.Count;

			while (m < M)
			{
				int mid = m + (M - m) / 2;
				if (Objects.List[mid].ID < ID)
					m = mid + 1;
				else
					M = mid;
			}
			if (m < Objects.Count && Objects.List[m].ID == ID)
				return Objects.List[m].ParentItem;
			return null;
		}

		/// <summary>
		/// The collections are checked in order: Items, Objects, IoObjects, AnnoObjects. If an ID
		/// occurs in more than one, the first match wins.
		/// </summary>
		public DesignObject FindDesignObject(int ID)
		{
			DesignObject designObject = Items.TryGetValue(ID);

			if(designObject == null)
				designObject = Objects.TryGetValue(ID);

			if(designObject == null)
				designObject = IoObjects.TryGetValue(ID);

			if(designObject == null)
				designObject = AnnoObjects.TryGetValue(ID);

			return designObject;
		}

		/// <summary>
		/// When p is zero, the item itself is returned. Otherwise p is looked up among that item's
		/// Objects. If the item is missing, the result is null whatever p is.
		/// </summary>
		public IItemObject FindItemObject(int iD, int p)
		{
			IItemObject io = Items.TryGetValue(iD);

			if (io != null && p != 0)
			{
				io = ((EVRALIX.Project.Design.Item)io).Objects.FindById(p);
			}

			return io;
		}

		/// <summary>
		/// Items are checked before Objects, so an item with that ID wins over an object with the
		/// same ID.
		/// </summary>
		public IItemObject FindItemOrObject(int PreviousID)
		{
			IItemObject itemOrObject = null;
			EVRALIX.Project.Design.Item it = Items.TryGetValue(PreviousID);
			if (it != null)
				itemOrObject = it;
			if (itemOrObject == null)
				itemOrObject = Objects.TryGetValue(PreviousID);
			return itemOrObject;
		}

		public EVRALIX.Project.Design.IItemObject FindItemByReference(EVRALIX.Project.Design.ItemReference itemRef)
		{
			// The hierarchy/express map is built on first use, when it has no entries.
			if (ItemsByHierExtIDAndeXpressID.Count == 0)
			{
				SetupSortedItemLists();
			}

			if (!ItemsByHierExtIDAndeXpressID.ContainsKey(itemRef.Hier_Ext_ItemID))
			{
				return null;
			}

			SortedList<int, EVRALIX.Project.Design.Item> items = ItemsByHierExtIDAndeXpressID[itemRef.Hier_Ext_ItemID];
			if (!items.ContainsKey(itemRef.express_ID))
			{
				return null;
			}

			EVRALIX.Project.Design.Item item = items.TryGetValue(itemRef.express_ID);
			// An express_Object_ID of zero selects the item. Any other value is matched against
			// each object's eXpressID by linear scan, and the result is null if none matches.
			if (itemRef.express_Object_ID == 0)
				return item;

			ItemObjectCollection objects = item.Objects;

			for (int i = 0; i < objects.Count; i++)
			{
				if (objects[i].eXpressID == itemRef.express_Object_ID)
					return objects[i];
			}

			return null;
		}

		/// <summary>
		/// Here p keys ItemsByHierIDAndeXpressID, not the Ext map, and that map is never built
		/// here. On success the found item's Hier_Ext_ID is written into itemRef.Hier_Ext_ItemID.
		/// </summary>
		public IItemObject FindObjectInItem(EVRALIX.Project.Design.ItemReference itemRef, int p)
		{
			if (!ItemsByHierIDAndeXpressID.ContainsKey(p))
				return null;
			SortedList<int, EVRALIX.Project.Design.Item> items = ItemsByHierIDAndeXpressID[p];

			if (!items.ContainsKey(itemRef.express_ID))
			{
				return null;
			}

			EVRALIX.Project.Design.Item item = items.TryGetValue(itemRef.express_ID);
			if (itemRef.express_Object_ID == 0)
			{
				itemRef.Hier_Ext_ItemID = item.Hier_Ext_ID;
				return item;
			}

			ItemObjectCollection objects = item.Objects;
			for (int i = 0; i < objects.Count; i++)
			{
				if (objects[i].eXpressID == itemRef.express_Object_ID)
				{
					itemRef.Hier_Ext_ItemID = objects[i].ParentItem.Hier_Ext_ID;
					return objects[i];
				}
			}

			return null;
		}

		/// <summary>
		/// This finder does not call SetupSortedItemLists. It returns null until
		/// ItemsByHierExtIDAndeXpressID has been filled elsewhere.
		/// </summary>
		public IItemObject FindObjectByReference(EVRALIX.Project.References.ObjectReference objRef)
		{
			if (!ItemsByHierExtIDAndeXpressID.ContainsKey(objRef.Hier_Ext_ItemID))
			{
				return null;
			}
				
			SortedList<int, EVRALIX.Project.Design.Item> items = ItemsByHierExtIDAndeXpressID[objRef.Hier_Ext_ItemID];
			if (!items.ContainsKey(objRef.eXpress_ID))
			{
				return null;
			}

			EVRALIX.Project.Design.Item item = items.TryGetValue(objRef.eXpress_ID);
			if (objRef.eXpress_Object_ID == 0)
				return item;

			ItemObjectCollection objects = item.Objects;

			for(int i = 0; i < objects.Count; i++)
			{
				if (objects[i].eXpressID == objRef.eXpress_Object_ID)
					return objects[i];
			}

			return null;
		}

		/// <summary>
		/// This follows the same steps as FindObjectByReference, using the DesignReference fields,
		/// and it also relies on the map already being built.
		/// </summary>
		public IItemObject FindObjectByDesignReference(EVRALIX.Project.References.DesignReference designRef)
		{
			if(!ItemsByHierExtIDAndeXpressID.ContainsKey(designRef.Hier_Ext_ItemID))
			{
				return null;
			}

			SortedList<int, EVRALIX.Project.Design.Item> items = ItemsByHierExtIDAndeXpressID[designRef.Hier_Ext_ItemID];
			if (!items.ContainsKey(designRef.eXpress_ID))
			{
				return null;
			}

			EVRALIX.Project.Design.Item item = items.TryGetValue(designRef.eXpress_ID);
			if (designRef.eXpress_Object_ID == 0)
				return item;

			ItemObjectCollection objects = item.Objects;

			for (int i = 0; i < objects.Count; i++)
			{
				if (objects[i].eXpressID == designRef.eXpress_Object_ID)
					return objects[i];
			}
			return null;
		}

		/// <summary>
		/// IDs that are not found in Functions are skipped, so the result can be shorter than the
		/// input.
		/// </summary>
		public SortedIIDList<Function> GetFunctionsByIds(SortedIntList functionIDs)
		{
			SortedIIDList<Function> result = new SortedIIDList<Function>();

			for (int i = 0; i < functionIDs.Count; i++)
			{
				Function function = Functions.TryGetValue(functionIDs[i]);
				if (function != null)
					result.Add(function);
			}
			return result;
		}

		public SortedIIDList<Function> GetItemFunctions(int iD)
		{
			// The ID must exist in Items, because the result of TryGetValue is used without a null
			// check.
			return Items.TryGetValue(iD).Functions;
		}

		public SortedIIDList<Function> GetFunctionsForItems(List<int> itemIDs)
		{
			SortedIIDList<Function> result = new SortedIIDList<Function>();

			for(int i = 0; i < itemIDs.Count; i++)
			{
				// Each item's whole function list is passed to Add, one item at a time.
				result.Add(GetItemFunctions(itemIDs[i]));
			}

			return result;
		}

		public SortedIIDList<Function> GetFunctionsByFailureMode(int failureModeID)
		{
			SortedIIDList<Function> result = new SortedIIDList<Function>();

			// The break after the first match means each function is added at most once, even if
			// it lists the failure mode twice.
			for (int i = Functions.Count - 1; i >= 0; i--)
			{
				Function f = Functions.List[i];
				for (int j = f.FailureMode_IDs.Count - 1; j >= 0; j--)
				{
					int failmodeID = f.FailureMode_IDs[j];
					if (failmodeID == failureModeID)
					{
						result.Add(f);
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// An ItemObject yields a copy of its FunctionIDs. An Item yields the IDs of its Functions.
		/// Any other FunctionalObject yields an empty list.
		/// </summary>
		public SortedIntList GetFunctionIds(FunctionalObject functionalObject)
		{
			SortedIntList result = new SortedIntList();

			EVRALIX.Project.Design.ItemObject itemObject = functionalObject as EVRALIX.Project.Design.ItemObject;
			if (itemObject != null)
				return new SortedIntList(itemObject.FunctionIDs);

			EVRALIX.Project.Design.Item item = functionalObject as EVRALIX.Project.Design.Item;
			if (item == null)
				return result;

			for(int i = 0; i < item.Functions.Count; i++)
			{
				result.Add(item.Functions.List[i].ID);
			}
			return result;
		}

		public SortedIntList GetParentFunctionIds(ObjectAppearance typeAppearance)
		{
			// A parent that is not a FunctionalObject, including a null one, gives an empty list.
			if (typeAppearance.ParentObject is FunctionalObject)
				return GetFunctionIds((FunctionalObject)typeAppearance.ParentObject);
			
			return new SortedIntList();
		}

		public SortedIIDList<FailureMode> GetFailureModesByIds(SortedIntList failmodeIDs)
		{
			SortedIIDList<FailureMode> result = new SortedIIDList<FailureMode>();
			for (int i = 0; i < failmodeIDs.Count; i++)
			{
				// Unknown failure mode IDs are dropped, not returned as null entries.
				FailureMode failMode = FailureModes.TryGetValue(failmodeIDs[i]);
				if (failMode != null)
					result.Add(failMode);
			}
			return result;
		}

		public SortedIIDList<FailureMode> GetItemFailureModes(int iD)
		{
			// An unknown ID gives a new empty list rather than null. A known ID returns the item's
			// own FailureModes list.
			if (Items.TryGetValue(iD) != null)
				return Items.TryGetValue(iD).FailureModes;
			return new SortedIIDList<FailureMode>();
		}
	}
}
