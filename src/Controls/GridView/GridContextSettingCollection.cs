/*
 * Groups the visibility settings of one content type and mirrors them into a tree control as a
 * context node tagged with this collection, with one child node per setting tagged with that
 * setting. PopulateTree builds the nodes, and SetShowInGrid later toggles a clicked node and keeps
 * the ShowInGrid flags and the subtree in step. Child nodes exist only while at least one setting
 * is visible, so PopulateTree must run before SetShowInGrid, which relies on these tags and
 * parents.
 */
using System;
using System.Collections.Generic;

namespace EVRALIX.Controls.GridView
{

    class GridContextSettingCollection : IEnumerable<GridContextSettings>
    {
        private List<GridContextSettings> list;

        /// <summary>
        /// Set only by the constructors; every setting created by this collection is given this
        /// same type.
        /// </summary>
        public GridContentsType ContextType { get; private set; }
        public int Count { get { return this.list.Count; } }

        public GridContextSettingCollection(GridContentsType contextType)
        {
            this.ContextType = contextType;
            this.list = new List<GridContextSettings>();
        }

        /// <summary>
        /// Each name becomes a new hidden setting; duplicate names produce duplicate settings.
        /// </summary>
        public GridContextSettingCollection(GridContentsType contextType, String[] itemNames)
        {
            this.ContextType = contextType;
            this.list = new List<GridContextSettings>();

            foreach (var name in itemNames)
            {
                this.list.Add(new GridContextSettings(contextType, name));
            }
        }

        public void AddSetting(String itemName)
        {
            this.list.Add(new GridContextSettings(ContextType, itemName));
        }

        public void PopulateTree(TreeControl treeControl)
        {
            Boolean visibleItems = false;
            var contextNode = new Node(this.ContextType.GetDisplayValue());

            contextNode.Tag = this;
            treeControl.Nodes.Add(contextNode);

            // The context node is checked only if some setting is visible; otherwise its children
            // are never added, so an unchecked context has an empty subtree.
            foreach (var item in this.list)
            {
                if (item.ShowInGrid)
                {
                    visibleItems = true;
                    break;
                }
            }

            if (!visibleItems)
            {
                contextNode.Checked = false;
                return;
            }

            contextNode.Checked = true;

            AddContextNodes(contextNode.Nodes);
        }

        /// <summary>
        /// Appends one node per setting without clearing the collection first, so callers pass an
        /// empty node collection.
        /// </summary>
        private void AddContextNodes(NodeCollection nodes)
        {
            Node node;

            foreach (var setting in this.list)
            {
                node = new Node(setting.Name);

                node.Tag = setting;
                node.Checked = setting.ShowInGrid;

                nodes.Add(node);
            }
        }

        public void SetShowInGrid(Node node)
        {
            Boolean visibleItems;

            // The toggle happens first and everything below reads the new state; for example,
            // unchecking a checked child sets that setting's ShowInGrid to false.
            node.Checked = !node.Checked;

            if (node.Tag == this)
            {
                // Update the context columns' visibility
                if (!node.Checked)
                {
                    node.Checked = false;
                    // Children are removed so the unchecked context matches the empty subtree
                    // PopulateTree gives a context with no visible settings.
                    node.Nodes.Clear();

                    foreach (var item in this.list)
                        item.ShowInGrid = false;
                }
                else
                {
                    foreach (var item in this.list)
                        item.ShowInGrid = true;

                    // After all settings are made visible the children are rebuilt from the list,
                    // so each appears checked.
                    AddContextNodes(node.Nodes);
                    node.Checked = true;
                }
            }
            else if (node.Tag is GridContextSettings)
            {
                (node.Tag as GridContextSettings).ShowInGrid = node.Checked;
                visibleItems = false;

                foreach (var item in this.list)
                {
                    if (item.ShowInGrid == false)
                        continue;

                    visibleItems = true;
                    break;
                }

                if (visibleItems == false)
                {
                    // Unchecking the last visible child clears the parent's children and unchecks
                    // it; this assumes the child's parent is the context node built by
                    // PopulateTree.
                    var treeNode = node.Parent;

                    treeNode.Nodes.Clear();
                    treeNode.Checked = false;
                }
            }
        }

        public IEnumerator<GridContextSettings> GetSettingsEnumerator()
        {
            return this.list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        System.Collections.Generic.IEnumerator<GridContextSettings> System.Collections.Generic.IEnumerable<GridContextSettings>.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        /// <summary>
        /// Runs the action on each setting in list order.
        /// </summary>
        public void ForEachSetting(Action<GridContextSettings> action)
        {
            foreach (var item in this.list)
                action(item);
        }
    }
}
