/*
 * Holds the name, content type and grid-visibility flag of one context item; the two-argument
 * constructor starts it hidden, while the three-argument one takes the flag.
 */
namespace EVRALIX.Controls.GridView
{
    class GridContextSettings
    {
        public GridContentsType ContextType { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// Flipped by GridContextSettingCollection when tree nodes are checked or unchecked.
        /// </summary>
        public bool ShowInGrid { get; set; }

        public GridContextSettings(GridContentsType contextType, string itemName)
        {
            this.ContextType = contextType;
            this.Name = itemName;
            this.ShowInGrid = false;
        }

        public GridContextSettings(GridContentsType contextType, string itemName, bool showInGrid)
        {
            this.ContextType = contextType;
            this.Name = itemName;
            this.ShowInGrid = showInGrid;
        }
    }
}
