/*
 * Keeps the HierData entries of a design in a list ordered by ParentID, so that lookups and
 * inserts can use a binary search. FindOrAddByParentID builds the list and inserts each new entry
 * at its sorted position. FillLists then completes every entry from the ProjectData, setting
 * names, comments and color labels, and resolves appearance symbols through SetSymbols. The other
 * methods walk the whole list to reset colors, statuses or views, or expose it for enumeration.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using EVRALIX.Project.Design.symbols;

namespace EVRALIX.Project.Design
{
    public class HierDataCollection : IEnumerable<HierData>
    {
        private List<HierData> _list;       //a sorted list of hid by parent ID
        /// <summary>
        /// SetSymbols falls back to this symbol when a Symbol_ID is not found, and one instance is
        /// shared by all such appearances in this collection.
        /// </summary>
        private Symbol DefaultSymbol = new Symbol.DefaultSymbol();
        public HierDataCollection()
        {
            _list = new List<HierData>();
        }

        /// <summary>
        /// Lower-bound binary search that stops at the first index whose ParentID is not less than
        /// parentid. With ParentIDs [2,5,9], a search for 5 ends at index 1 and returns that entry.
        /// A search for 6 ends at index 2, where 9 does not match, so it returns null.
        /// </summary>
        public HierData FindByParentID(int parentid)
        {
            int iBegin = 0;                         //default start index
            int iEnd = _list.Count;                 //default end index
            while (iBegin < iEnd)
            {                                        //begin performing the B searchfrom here down..
                int iMid = iBegin + (iEnd - iBegin) / 2;  //Mid point
                if (_list[iMid].ParentID < parentid)   //if the item were looking for has index > mid, and mid is already missing data
                    iBegin = iMid + 1;                  //then it must be located farther down the list. move our low index up.
                else                                    //otherwise the item is in the upper half of the array 
                    iEnd = iMid;                        //so we move the upper bound down
            }
            if (iBegin < _list.Count && _list[iBegin].ParentID == parentid)
                return _list[iBegin];
            else
                return null;
        }

        /// <summary>
        /// Uses the same lower-bound search as FindByParentID. On a miss, iBegin is the position
        /// that keeps the list sorted: adding 6 to [2,5,9] inserts at index 2 and gives [2,5,6,9].
        /// </summary>
        public HierData FindOrAddByParentID(int parentid, ProjectData datadesign)
        {
            int iBegin = 0;
            int iEnd = _list.Count;
            while (iBegin < iEnd)
            {
                int iMid = iBegin + (iEnd - iBegin) / 2;
                if (_list[iMid].ParentID < parentid)
                    iBegin = iMid + 1;
                else
                    iEnd = iMid;
            }
            if (iBegin < _list.Count && _list[iBegin].ParentID == parentid)
                return _list[iBegin];
            else
            {
                var oHierData = new HierData(parentid, datadesign);
                // Inserting anywhere other than iBegin would break the ordering that both binary
                // searches rely on.
                _list.Insert(iBegin, oHierData);
                return oHierData;
            }
        }

        internal void SetDefaultViews()
        {
            foreach (HierData data in _list)
            {
                foreach (var appearance in data.Appearances)
                {
                    // Only appearances whose parent is an Item or an ItemObject get their default
                    // view back; all other appearances keep their current view.
                    if (appearance.ParentObject as Item != null || appearance.ParentObject is ItemObject)
                    {
                        appearance.Symbol.SetDefaultView();
                    }
                }
            }
        }

        internal void SetDesignColorsToGray()
        {
            foreach (HierData data in _list)
            {
                data.ResetColors();
            }
        }

        /// <summary>
        /// Resets the design colors for all items in the design
        /// </summary>
        internal void ResetDesignColors()
        {
            foreach (HierData data in _list)
            {
                data.ApplyColorLabels();
            }
        }

        internal void ClearStatus()
        {
            foreach (HierData data in _list)
            {
                data.ResetStatuses();
            }
        }

        /// <summary>
        /// For each entry this sorts its appearances, computes its bounds and attaches its design
        /// comments. It marks the matching item or object as an assembly, then sets the entry's
        /// name and symbols and builds its color label data.
        /// </summary>
        internal void FillLists(ProjectData design)
        {
            foreach (HierData data in _list)
            {
                data.SortAppearances();
                data.CalculateBounds();
                int id = data.ParentID;
                data.DesignComments = design.FindDesignComment(id);
                IItemObject io = design.FindItemOrObject(id);
                if (io != null)
                    io.IsAssembly = true;
                // The function hierarchy entry takes its name from the UUT. Other entries use the
                // item's name first, then the comment name with a prefix, and otherwise keep the
                // name they already have.
                if (data.ParentID == Constants.FUNCTION_HIER_ID)
                    data.Name = design.UUT.Name;
                else
                {
                    // Any exception thrown while naming is caught and ignored, so the entry keeps
                    // its earlier name and the loop goes on.
                    try
                    {
                        if (io != null)
                            data.Name = io.Name;
                        else if (data.DesignComments != null)
                            data.Name = Constants.COMMENTS_NAME + data.DesignComments.Name;
                    }
                    catch (Exception)
                    {
                    }
                } 
                SetSymbols(data.BackAnnoAppearances, design);
                SetSymbols(data.Appearances, design);
                design.ColorLabels.CreateColorLabelData(design, data, design.FindObjectParentItem(data.ParentID));
            }
        }

        /// <summary>
        /// Appearances with no symbol reference are skipped. For the rest, the stored Symbol_ID is
        /// resolved against the design's symbol table, and both the current and the default view
        /// are set to the same view.
        /// </summary>
        private void SetSymbols(List<EVRALIX.Project.Types.ObjectAppearance> appearances, ProjectData design)
        {
            foreach (var app in appearances)
            {
                var symbol = app.Symbol;
                if (symbol != null)
                {
                    Symbol s = design.Symbols.GetSymbol(symbol.Symbol_ID);
                    symbol.Symbol = s;
                    if (symbol.Symbol != null)
                    {
                        var vw = new { viewname = symbol.DefaultViewName };
                        ShapeView view = s.Views.Find(shapeView => shapeView.ViewName == vw.viewname);

                        // If no view has the default view name, the symbol's first view is used.
                        // If the symbol has no views at all, the view stays null.
                        if (view == null && s.Views.Count > 0)
                            view = s.Views[0];
                        symbol.CurrentView = symbol.DefaultView = view;
                    }
                    else
                    {
                        symbol.Symbol = DefaultSymbol;
                        // This fallback assumes that DefaultSymbol has at least one view.
                        symbol.CurrentView = symbol.DefaultView = DefaultSymbol.Views[0];
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the ParentID of the first entry whose external ID matches, or 0
        /// when none matches.
        /// </summary>
        public int FindParentIDByExtID(string extID)
        {
            foreach (HierData oData in _list)
                if (oData.Hier_Ext_ID == extID)
                    return oData.ParentID;
            return 0;
        }

        /// <summary>
        /// collects all diagram names of this list and delivers them to the viewcategory
        /// </summary>
        public void ApplyViewDetails(EVRALIX.Project.Views.ViewCategory view)
        {
            foreach (HierData oData in _list)
                view.Add(new Project.Views.ViewDetails(oData));
        }

        /// <summary>
        /// exposes the internal list
        /// </summary>
        public List<HierData> GetList()
        {
            // Callers get the live list, so anything they add or reorder bypasses the sorted
            // insert that the searches depend on.
            return _list;
        }

        public List<HierData> List => GetList();

        /// <summary>The entry at <paramref name="index"/> in ParentID order, or null past the end.</summary>
        public HierData Get(int index) => index >= 0 && index < _list.Count ? _list[index] : null;

        public int IndexOfKey(string extID) => FindParentIDByExtID(extID);

        public void Add(EVRALIX.Project.Views.ViewCategory view) => ApplyViewDetails(view);

        /// <summary>"Root" is the top-level page, the one whose parent ID is -1 (ProjectData.TopLevel).</summary>
        public HierData GetByName(string name, ProjectData design) => FindOrAddByParentID(-1, design);

        public IEnumerator<HierData> GetItemEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// All three enumerators walk the same list in ParentID order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator<HierData> IEnumerable<HierData>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
