/*
 * Keeps one IDScriptList per scripted object in a list sorted by ascending object ID, so that
 * adding, removing and both lookups can share the same lower-bound binary search.
 * AddScriptedObject spreads one ObjectScript over every object it names. For each object it either
 * adds the script to that object's existing list or inserts a new list at the sorted position.
 * RemoveScriptedObject drops whole per-object lists. Changed is raised only when entries are
 * inserted or removed, and Dispose detaches every subscriber.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EVRALIX.Project.Scripting
{
    public class IDScriptListCollection : IEnumerable<IDScriptList>, IDisposable
    {
        public event EventHandler Changed;

        private void OnCollectionChanged(EventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        public List<IDScriptList> IDScriptLists { get; private set; }

        public IDScriptListCollection()
        {
            IDScriptLists = new List<IDScriptList>();
        }

        public void Dispose()
        {
            ReleaseHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When disposing is false this does nothing; otherwise it unsubscribes each handler in
        /// turn, leaving Changed with no subscribers.
        /// </summary>
        public void ReleaseHandlers(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (Changed != null)
            {
                // The invocation list is taken as an array before the loop, so each removal
                // changes the event while the loop still walks a fixed set of handlers.
                var delegates = Changed.GetInvocationList();
                for (var i = 0; i < delegates.Length; i++)
                {
                    Changed -= (EventHandler)delegates[i];
                }
            }
        }

        /// <summary>
        /// The setter replaces an entry without re-sorting; the binary searches below assume
        /// ascending IDs, so assigned values must keep that order.
        /// </summary>
        public IDScriptList this[int index]
        {
            get { return IDScriptLists[index]; }
            set { IDScriptLists[index] = value; }
        }

        public void AddScriptedObject(ObjectScript id)
        {
            var isCollectionUpdated = false;

            foreach (var scriptedObject in id.ScriptObjects)
            {
                // Search for the ids and object in the collection.
                var idScriptLists = IDScriptLists;
                // With no entries there is nothing to search, so the first object gets a new list
                // directly.
                if (idScriptLists.Count == 0)
                {
                    isCollectionUpdated = true;
                    idScriptLists.Add(new IDScriptList(scriptedObject, id));
                    continue;
                }

                // Lower-bound search for the first entry whose ID is not below the target. For IDs
                // [3,7,9] and target 8: mid=1 (7<8) gives low=2, then mid=2 (9 is not below 8)
                // gives high=2. The search stops at 2, so a new list goes in before 9 and the
                // order holds.
                var low = 0;
                var high = idScriptLists.Count;
                var targetID = scriptedObject.ID;
                while (low < high)
                {
                    var mid = low + ((high - low) / 2);
                    if (idScriptLists[mid].ScriptedObject.ID < targetID)
                    {
                        low = mid + 1;
                    }
                    else
                    {
                        high = mid;
                    }
                }

                if ((low < idScriptLists.Count) && (idScriptLists[low].ScriptedObject.ID == targetID))
                {
                    // The object already has a list, so the script joins it and the collection's
                    // entries stay the same; this branch alone does not raise Changed.
                    idScriptLists[low].InsertSorted(id);
                }
                else
                {
                    isCollectionUpdated = true;
                    idScriptLists.Insert(low, new IDScriptList(scriptedObject, id));
                }
            }

            // At most one Changed event per call, however many new lists were inserted.
            if (isCollectionUpdated)
            {
                OnCollectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes the entire IDScriptList of each object the script names, including any other
        /// scripts held in those lists, not just this script.
        /// </summary>
        public void RemoveScriptedObject(ObjectScript id)
        {
            foreach (var scriptedObject in id.ScriptObjects)
            {
                RemoveScriptedObject(scriptedObject.ID);
            }
        }

        /// <summary>
        /// Uses the same lower-bound search; an ID with no entry is ignored, and each removal
        /// raises its own Changed event.
        /// </summary>
        private void RemoveScriptedObject(int targetID)
        {
            var count = IDScriptLists.Count;

            // Search for the ids and object in the collection.
            var low = 0;
            var high = count;
            while (low < high)
            {
                var mid = low + ((high - low) / 2);
                if (IDScriptLists[mid].ScriptedObject.ID < targetID)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }

            if ((low < count) && (IDScriptLists[low].ScriptedObject.ID == targetID))
            {
                IDScriptLists.RemoveAt(low);
                OnCollectionChanged(EventArgs.Empty);
            }
        }

        public int Count
        {
            get { return IDScriptLists.Count; }
        }

        public int Capacity
        {
            get { return IDScriptLists.Capacity; }
            set { IDScriptLists.Capacity = value; }
        }

        /// <summary>
        /// Gives the same enumerator as the interface methods; as with any List&lt;T&gt;, adding or
        /// removing entries while enumerating throws InvalidOperationException.
        /// </summary>
        public IEnumerator<IDScriptList> GetScriptListEnumerator()
        {
            return this.IDScriptLists.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.IDScriptLists.GetEnumerator();
        }

        IEnumerator<IDScriptList> IEnumerable<IDScriptList>.GetEnumerator()
        {
            return this.IDScriptLists.GetEnumerator();
        }

        /// <summary>
        /// Gets a list of object scipts by object.
        /// </summary>
        /// <param name="scriptedObject">The object to look up the object scripts.</param>
        /// <returns>List of object scipts. Returns empty list if no objects found.</returns>
        public List<ObjectScript> FindObjectScripts(IScriptedObject scriptedObject)
        {
            // Created up front so that an empty collection or a missing object both return an
            // empty list rather than null.
            var objectScripts = new List<ObjectScript>();
            var count = IDScriptLists.Count;
            if (count == 0)
            {
                return objectScripts;
            }

            // Search for the ids and object in the collection.
            var low = 0;
            var high = count;
            var targetID = scriptedObject.ID;
            while (low < high)
            {
                var mid = low + ((high - low) / 2);
                if (IDScriptLists[mid].ScriptedObject.ID < targetID)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }

            // Because the search stops at the lower bound, a mismatch at low means the ID is
            // absent.
            if ((low < count) && (IDScriptLists[low].ScriptedObject.ID == targetID))
            {
                objectScripts = IDScriptLists[low].ObjectScripts;
            }

            return objectScripts;
        }

        /// <summary>
        /// Gets an object script by object and action type.
        /// </summary>
        /// <param name="scriptedObject">The object to look up the object scripts.</param>
        /// <param name="type">The action type of the object script.</param>
        /// <returns>The object script. Returns null if no objects found.</returns>
        public ObjectScript FindObjectScript(IScriptedObject scriptedObject, ScriptActionType type)
        {
            var count = IDScriptLists.Count;
            if (count == 0)
            {
                return null;
            }

            // Search for the ids and object in the collection.
            var low = 0;
            var high = count;
            var targetID = scriptedObject.ID;
            while (low < high)
            {
                var mid = low + ((high - low) / 2);
                if (IDScriptLists[mid].ScriptedObject.ID < targetID)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }

            if ((low < count) && (IDScriptLists[low].ScriptedObject.ID == targetID))
            {
                // Find yields the first script of the object whose action type matches, or null
                // when none does.
                return IDScriptLists[low].ObjectScripts.Find(oscript => oscript.ScriptAction.type == type);
            }

            return null;
        }
    }
}
