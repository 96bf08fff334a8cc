/*
 * Declares the contracts for design items. IReferenceObject is a read-only view of id, name,
 * description, associations and assembly flag. IAspectObject exposes aspects and the two tree
 * nodes. IItemObject combines these with IID and IScriptedObject and adds hierarchy, ports,
 * appearance, attributes and classifications. IParentItemObject exposes only the parent link.
 */
using System.Collections.Generic;
using EVRALIX.Controls;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Types;
using Telerik.WinControls.UI;

namespace EVRALIX.Project.Design
{
    public interface IAspectObject
    {
        string Name { get; }
        List<ItemAspect> Aspects { get; }
        /// <summary>
        /// Node and RadTreeNode are separate links: one to a project Node, one to a Telerik tree
        /// control node.
        /// </summary>
        Node TreeNode { get; set; }
        RadTreeNode RadTreeNode { get; set; }
    }

    /// <summary>
    /// IItemObject redeclares ID, Name, Description, Aspects, Associations, IsAssembly and TreeNode
    /// from its base interfaces, some with setters added. These hide the inherited members. One
    /// public property satisfies both declarations, but an explicit implementation would have to
    /// cover each interface separately.
    /// </summary>
    public interface IItemObject : IID, IReferenceObject, IScriptedObject, IAspectObject
    {
        int ID { get; set; }
        int eXpressID { get; set; }
        int Parent_Item_ID { get; set; }
        int Parent_Object_ID { get; set; }
        string Name { get; set; }
        string MultiLine_Name { get; set; }
        DiagMLVersion Version { get; set; }
        ObjectAppearance Appearance { get; set; }
        bool IsAssembly { get; set; }
        bool InScope { get; set; }
        /// <summary>
        /// HierID has no setter here, so through this interface it can only be read.
        /// </summary>
        int HierID { get; }
        SortedIIDList<Port> Ports { get; set; }
        string Description { get; set; }
        IItemObject ParentItemObject { get; set; }
        ObjectType ObjectType { get; }
        AttributeCollection Attributes { get; set; }
        Distribution Distribution { get; set; }
        List<Association> Associations { get; }
        List<ItemAspect> Aspects { get; }
        ClassificationInstanceCollection Classifications { get; }
        Node TreeNode { get; set; }
    }

    /// <summary>
    /// Internal counterpart exposing only the ParentItemObject link, matching the member on
    /// IItemObject.
    /// </summary>
    internal interface IParentItemObject
    {
        IItemObject ParentItemObject { get; set; }
    }

    public interface IReferenceObject
    {
        int ID { get; }
        string Name { get; }
        string Description { get; }
        List<Association> Associations { get; }
        bool IsAssembly { get; }
    }
}
