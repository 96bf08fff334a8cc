namespace EVRALIX.Project.Types
{
   /// <summary>
   /// Represents the type of appearance configuration to support, such as object, port, or net.
   /// </summary>
   public enum AppearanceType
   {
      OBJECT,
      Net,
      Port
   }
}
