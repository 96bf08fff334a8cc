/*
 * Wraps an IID in a tree node labelled with its name, keeping the object and a copy of its integer
 * ID.
 */
#region Using Directives

using EVRALIX.Project.IDs;
using System.Windows.Forms;

#endregion

namespace EVRALIX.Project.Subsets
{
    /// <summary>
    /// Summary description for IIDNode.
    /// </summary>
    internal class IIDNode : EVRALIX.Controls.Node
    {
        public IID IIDObject { get; private set; }
        public int ID { get; private set; }
        public IIDNode(IID iid) : base(iid.Name)
        {
            IIDObject = iid;
            // The int ID is read once here, so later changes to the IID's ID are not reflected.
            ID        = iid.ID;
        }
    }
}
