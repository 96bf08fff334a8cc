namespace EVRALIX.Project.Overlays
{
    /// <summary>Element names of the association XML and the overlay texts.</summary>
    internal static class Strings
    {
        public const string Association = "Association";
        public const string AssociationView = "AssociationView";
        public const string Name = "Name";
        public const string Group = "Group";
        public const string ItemReference = "ItemReference";
        public const string ItemAspectReference = "ItemAspectReference";
        public const string Association_New_Association_Name = "New Association";
        public const string Association_Name_Members = "Association ({0} views, {1} references)";
        public const string FromOrder_Deleted_Non_Item_Text = "{0} (deleted)";
        public const string Copied_Messages_Multiple_Aspects_To = "Copied to multiple aspects";
        public const string Copied_EVRALIXNo_Group_Assembly_May_Take_Long_Message = "Assembly: this may take a while";
        public const string Copied_Messages_Multiple_Item_To = "Copied to multiple items";
        public const string Copied_EVRALIXNo_Group_Item_May_Take_Long_Message = "Item: this may take a while";
        public const string TelerikIdOverlayTreeVectorOverlayArcString = "Arc";
    }
}

namespace EVRALIX.Project.Overlays
{
    internal static class ExceptionStrings
    {
        public const string ExMsg_Project_ImplEVRALIXSerializationViaIXML = "This object is stored through its XML reader and writer only.";
    }
}
