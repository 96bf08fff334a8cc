/*
 * Lists the primitive kinds an attribute value can hold, stored in a byte. Each kind is paired
 * with a text name through its StringValue attribute.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Types
{
   /// <summary>
   /// Enumeration of primitive types in attribute value set.
   /// </summary>
   public enum PrimType : byte
   {
      /// <summary>
      /// Members count up from zero in declaration order, so URI is 0 and Null is 18. Reordering or
      /// inserting a member shifts the number of every member after it.
      /// </summary>
      [StringValue("URI")]
      URI = 0,
      [StringValue("base64Binary")]
      Base64Binary,
      [StringValue("elaspedTime")]
      ElaspedTime,
      [StringValue("dateTime")]
      DateTime,
      [StringValue("file")]
      File,
      [StringValue("byte")]
      SignedByte,
      [StringValue("unsignedByte")]
      UnsignedByte,
      [StringValue("short")]
      SignedShort,
      [StringValue("unsignedShort")]
      UnsignedShort,
      [StringValue("int")]
      SignedInt,
      [StringValue("unsignedInt")]
      UnsignedInt,
      [StringValue("long")]
      SignedLong,
      [StringValue("unsignedLong")]
      UnsignedLong,
      [StringValue("float")]
      Float,
      [StringValue("double")]
      Double,
      [StringValue("string")]
      String,
      [StringValue("array")]
      Array,
      [StringValue("group")]
      Group,
      [StringValue("null")]
      Null
   }
}
