/*
 * Holds the collection of layout items used to paint a test node; the constructor sets it to an
 * empty collection.
 */
namespace EVRALIX.Controls.DiagnosticFlow
{
    public class TestNodePaintSettings
    {
        #region Public Properties
        public NodeLayoutItemCollection TestItems { get; set; }
        #endregion

        #region Public Methods
        public TestNodePaintSettings()
        {
            TestItems = new NodeLayoutItemCollection();
        }
        #endregion

    }
}
