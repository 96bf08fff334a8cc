/*
 * Maps enum members to and from the strings in their attributes, and keeps an ordered list of
 * InfoDesign items that it writes as XML or binary and reads back. Add, Remove, RemoveAt, SetItem
 * and a non-suppressed Clear raise ItemsChanged and then set UpdateRequired, which raises
 * StateChanged only when the flag's value actually changes. Each item's StateChanged is wired to
 * set that flag, so a change inside any item marks the whole collection. Loading paths add items
 * through AddInternal with events off, so reading a file raises no events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using EVRALIX.Diagnostics;
using EVRALIX.Enums;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Serialization;
using EVRALIX.Workbench;
using EVRALIX.Xml;

using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace EVRALIX.Project.Info
{
    static class SourceTypeExtensions
    {
        /// <summary>
        /// Finds the enum field whose name matches the value through reflection and returns its
        /// StringValueAttribute text, or an empty string when the member has no such attribute.
        /// </summary>
        public static string GetStringValue(this SourceType a)
        {
            var localv = a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];
            if (localv.Length > 0)
            {
                return localv[0].Value;
            }
            return "";
        }
    }

    class SourceTypeClass  //for xml stream
    {
        /// <summary>
        /// Scans every member in Enum.GetValues order, which is sorted by numeric value, and
        /// returns the first one whose string value matches. If two members share a string, the
        /// lower-valued one wins.
        /// </summary>
        public static SourceType FromStringValue(string stringValue)
        {
            foreach (var item in Enum.GetValues(typeof(SourceType)))
            {
                SourceType a = (SourceType)item;
                if (a.GetStringValue() == stringValue)
                    return a;
            }
            // Any unmatched input, including null or empty text for members that carry an
            // attribute, falls back to CausedBy.
            return SourceType.CausedBy;
        }
    }

    static class InfoDisplayTypeExtensions
    {
        public static string GetStringValue(this InfoDisplayType a)
        {
            var localv = a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];
            if (localv.Length > 0)
            {
                return localv[0].Value;
            }
            return "";
        }

        /// <summary>
        /// Same lookup as GetStringValue but reads DisplayValueAttribute, so the shown label can
        /// differ from the text stored in the stream.
        /// </summary>
        public static string GetDisplayValue(this InfoDisplayType a)
        {
            var localv = a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false) as DisplayValueAttribute[];
            if (localv.Length > 0)
            {
                return localv[0].Value;
            }
            return "";
        }
    }

    class InfoDisplayTypeClass  //for xml stream
    {
        public static InfoDisplayType FromStringValue(string stringValue)
        {
            foreach (var item in Enum.GetValues(typeof(InfoDisplayType)))
            {
                InfoDisplayType a = (InfoDisplayType)item;
                if (a.GetStringValue() == stringValue)
                    return a;
            }
            // Unmatched stream text falls back to Text, as FromDisplayValue does below.
            return InfoDisplayType.Text;
        }

        public static InfoDisplayType FromDisplayValue(string displayValue)
        {
            foreach (var item in Enum.GetValues(typeof(InfoDisplayType)))
            {
                InfoDisplayType a = (InfoDisplayType)item;
                if (a.GetDisplayValue() == displayValue)
                    return a;
            }
            return InfoDisplayType.Text;
        }
    }

    public sealed class InfoDesignCollection : IDSISerializer, IEnumerable<InfoDesign>
    {
        /// <summary>
        /// Write emits this value as the Int16 header, while Read consumes that header and ignores
        /// it.
        /// </summary>
        static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        //--- UpdateState Management ---
        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        public event EventHandler ItemsChanged;
        private void OnCollectionChanged(EventArgs e)
        {
            if (ItemsChanged != null)
                ItemsChanged(this, e);
        }

        /// <summary>
        /// RefreshDesigns and the constructor write this field directly, so resetting it there
        /// raises no StateChanged.
        /// </summary>
        Boolean updateRequired;

        public Boolean UpdateRequired
        {
            get { return this.updateRequired; }
            set
            {
                // The event fires only on a real change: setting true twice raises StateChanged
                // once.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        readonly List<InfoDesign> infoDesigns;

        /// <summary>
        /// Clears the flag silently, then refreshes items from last to first. If an item raises
        /// StateChanged while refreshing, the handler sets the flag true again and StateChanged
        /// fires.
        /// </summary>
        public void RefreshDesigns()
        {
            this.updateRequired = false;
            for (Int32 index = this.infoDesigns.Count - 1; index >= 0; index--)
                this.infoDesigns[index].RefreshState();
        }

        public InfoDesignCollection()
        {
            this.infoDesigns = new List<InfoDesign>();
            this.RefreshDesigns();
        }

        public void Release() => Reset();

        public void Reset()
        {
            Clear(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With suppressEvents true, every handler of both events is detected and removed first.
        /// Later changes then reach no one, and no event is raised here. With false, subscribers
        /// stay and get ItemsChanged followed by the flag update.
        /// </summary>
        public void Clear(Boolean suppressEvents)
        {
            if (suppressEvents && StateChanged != null)
            {
                // Looping over the invocation list's array lets handlers be removed while
                // iterating.
                var listEvent = StateChanged.GetInvocationList();
                for (Int32 index = 0; index < listEvent.Length; index++)
                {
                    var itemUnReged = (EventHandler)listEvent[index];
                    this.StateChanged -= itemUnReged;
                }
            }
            if (suppressEvents && ItemsChanged != null)
            {
                var listEventCol = ItemsChanged.GetInvocationList();
                for (Int32 index = 0; index < listEventCol.Length; index++)
                {
                    var itemUnRegCol = (EventHandler)listEventCol[index];
                    this.ItemsChanged -= itemUnRegCol;
                }
            }
            // Each design is disposed before the list is emptied. After this call the collection
            // holds no items, and no subscribers when events are suppressed.
            foreach (InfoDesign data in this.infoDesigns)
            {
                data.Dispose();
            }
            infoDesigns.Clear();
            if (!suppressEvents)
            {
                this.OnCollectionChanged(EventArgs.Empty);
                this.UpdateRequired = true;
            }
        }

        public InfoDesign this[int index] => this.infoDesigns[index];

        public void ReadObjectInfoDesign(MlReader estream, string tag)
        {
            // Events stay off, so loading many designs does not notify subscribers once per item.
            ObjectInfoDesign BmObject = estream.ReadClassData<ObjectInfoDesign>(tag);
            this.AddInternal(BmObject, false);
        }

        public void ReadTestInfoDesign(MlReader estream, string tag)
        {
            TestInfoDesign BmTest = estream.ReadClassData<TestInfoDesign>(tag);
            this.AddInternal(BmTest, false);
        }

        public void ReadFaultGroupInfoDesign(MlReader estream, string tag)
        {
            FaultGroupInfoDesign FltgrInfoDesign = estream.ReadClassData<FaultGroupInfoDesign>(tag);
            this.AddInternal(FltgrInfoDesign, false);
        }

        /// <summary>Reads an older file's section (BIT descriptions, BIT messages, subset exclusions): the designs
        /// in it, under the element names WriteXml gives them, are added; anything else is skipped.</summary>
        public void ConvertToDescriptions(MlReader estream, string tag) => estream.ReadClassDataWithCallBack(ConvertDesign, tag, null);
        public void ConvertToMessages(MlReader estream, string tag) => ConvertToDescriptions(estream, tag);
        public void ConvertToSelectionSets(MlReader estream, string tag) => ConvertToDescriptions(estream, tag);

        /// <summary>
        /// Dispatches on the element name. It returns true for every name, including ones it does
        /// not read.
        /// </summary>
        private bool ConvertDesign(MlReader estream, string name)
        {
            if (name == ProjectReader.ELE_NAME_DESCRIPTION) ReadObjectInfoDesign(estream, name);
            else if (name == InfoLabels.Label09) ReadTestInfoDesign(estream, name);
            else if (name == Strings.EvralixDesignElementName) ReadFaultGroupInfoDesign(estream, name);
            return true;
        }

        /// <summary>
        /// Attached to each item added through AddInternal or SetItem, and detached on Remove and
        /// RemoveAt.
        /// </summary>
        void NodeView_UpdateStateChanged(object sender, EventArgs e)
        {
            this.UpdateRequired = true;
        }

        public void WriteXml(XmlWriter estream)
        {
                // Writes items in list order with no wrapping element, so the caller supplies any
                // enclosing element.
                foreach (var item in infoDesigns)
                {
                    item.WriteXml(estream);
                }    
        }

        #region IDSISerializer Members

        /// <summary>
        /// Stream layout: an Int16 version, an Int32 count, then for each item a type byte and the
        /// object. Items are appended after any already present, since the list is not cleared
        /// first.
        /// </summary>
        public void Read(ProjectReader nstream)
        {
            nstream.ReadInt16();

            Int32 bmi;
            Int32 bmj = nstream.ReadInt32();
            // Pre-sizes the list to the stored count, so appending does not cause repeated growth.
            this.infoDesigns.Capacity = bmj;
            for (bmi = 0; bmi < bmj; bmi++)
            {
                // Matches the byte Write emits from InfoType: zero reads an ObjectInfoDesign, any
                // other value reads a TestInfoDesign.
                if (nstream.ReadByte() != 0)
                    this.AddInternal(nstream.ReadObject<TestInfoDesign>(), false);
                else
                    this.AddInternal(nstream.ReadObject<ObjectInfoDesign>(), false);
            }
        }

        /// <summary>
        /// Returns a base constant plus one for each type byte plus whatever WriteObject reports.
        /// For two items where WriteObject returns 10 and 12, M_depth is 1+10+1+12 = 24, and that
        /// is added to the constant.
        /// </summary>
        public Int32 Write(ProjectWriter nstream)
        {
            Int32 M_depth = 0;
            Int32 i, count = this.Count;

            nstream.Write(FILEVER);
            nstream.Write(count);

            for (i = 0; i < count; ++i)
            {
                InfoDesign info = this[i];

                // The InfoType value is narrowed to a single byte here.
                nstream.Write((Byte)((info.InfoType)));
                M_depth += 1;
                M_depth += nstream.WriteObject(info);
            }

            return ResourceArrays.GetInt32Element(49) + M_depth;
        }
        #endregion

        #region Collection Members

        public Int32 Capacity
        {
            get
            {
                return infoDesigns.Capacity;
            }
            set
            {
                infoDesigns.Capacity = value;
            }
        }

        public Int32 Count
        {
            get
            {
                return infoDesigns.Count;
            }
        }

        public void Add(InfoDesign item)
        {
            this.AddInternal(item, true);
        }

        /// <summary>
        /// Appends and subscribes to the item's StateChanged first, so a silent add is still
        /// tracked for later changes.
        /// </summary>
        public void AddInternal(InfoDesign item, Boolean raiseEvents)
        {
            this.infoDesigns.Add(item);
            item.StateChanged += this.NodeView_UpdateStateChanged;
            if (!raiseEvents)
                return;
            this.OnCollectionChanged(EventArgs.Empty);
            this.UpdateRequired = true;
        }

        public Boolean Remove(InfoDesign item)
        {
            // ItemsChanged and the flag update follow whether or not the item was present, and the
            // return value tells the caller which case occurred.
            Boolean removed = this.infoDesigns.Remove(item);
            item.StateChanged -= this.NodeView_UpdateStateChanged;

            this.OnCollectionChanged(EventArgs.Empty);
            this.UpdateRequired = true;
            return removed;
        }

        public void RemoveAt(Int32 index)
        {
            // An out-of-range index throws from the list indexer here, before anything is changed
            // or raised.
            InfoDesign item = this.infoDesigns[index];
            this.infoDesigns.RemoveAt(index);
            item.StateChanged -= this.NodeView_UpdateStateChanged;

            this.OnCollectionChanged(EventArgs.Empty);
            this.UpdateRequired = true;
        }

        /// <summary>
        /// Searches from the end with ordinal string equality, so among duplicate names the last
        /// item wins. It returns null when none matches.
        /// </summary>
        public InfoDesign FindByName(String msg)
        {
            for (Int32 i = (this.Count) - 1; i >= 0; i--)
                if ((this[i]).Name == msg)
                    return this[i];
            return null;
        }

        public Int32 IndexOf(InfoDesign item)
        {
            return this.infoDesigns.IndexOf(item);
        }

        public void SetItem(Int32 index, InfoDesign item)
        {
            // Inserts rather than replaces, shifting the item at index and those after it up by
            // one. An index equal to Count appends.
            this.infoDesigns.Insert(index, item);
            item.StateChanged += this.NodeView_UpdateStateChanged;
            this.OnCollectionChanged(EventArgs.Empty);
            this.UpdateRequired = true;
        }

        #endregion

        #region IEnumerable<InfoDesign> Members

        /// <summary>
        /// Returns the list's own enumerator, so changing the collection during enumeration makes
        /// the next MoveNext throw InvalidOperationException.
        /// </summary>
        public IEnumerator<InfoDesign> GetDesignEnumerator()
        {
            return this.infoDesigns.GetEnumerator();
        }

        IEnumerator<InfoDesign> IEnumerable<InfoDesign>.GetEnumerator()
        {
            return this.infoDesigns.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Non-generic path over the same list, with the same rule about changes during
        /// enumeration.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.infoDesigns.GetEnumerator();
        }

        #endregion
    }
}
