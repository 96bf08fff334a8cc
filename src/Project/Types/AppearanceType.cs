namespace EVRALIX.Project.Types
{
   /// <summary>
   /// Represents the type of appearance configuration to support, such as object, port, or net.
   /// </summary>
   public enum AppearanceType
   {
      /// <summary>
      /// The member names are spelled Appearnce here and for ports; code must use these exact
      /// spellings.
      /// </summary>
      ObjectAppearnce,
      NetAppearance,
      PortAppearnce
   }
}
