namespace EVRALIX.Project.Types
{
   /// <summary>
   /// Enumeration of message types for the aggregated event.
   /// </summary>
   public enum MessageType : byte
   {
      /// <summary>
      /// The attribute is written with its full namespace because this file has no using directive.
      /// </summary>
      [EVRALIX.Enums.StringValue("UserInterface")]
      UserInterface = 0,
      [EVRALIX.Enums.StringValue("Log")]
      Log,
      /// <summary>
      /// The trailing comma has no effect.
      /// </summary>
      [EVRALIX.Enums.StringValue("SOAP")]
      SOAP,
   }
}
