/*
 * Kinds of measurement element, each a single bit in a ushort, so several can be combined with
 * bitwise OR and tested with AND.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Types
{
   /// <summary>
   /// Enumerator of types of measurement elements.
   /// </summary>
   [Flags]
   public enum MeasurementElementType : ushort
   {
      /// <summary>
      /// Unknown is 0, meaning no bit is set; for example, Port | Net is 4 | 8 = 12.
      /// </summary>
      [StringValue("Unknown")]
      Unknown = 0,
      [StringValue("IOFlag")]
      IOFlag = 1 << 0,
      [StringValue("Function")]
      Function = 1 << 1,
      [StringValue("Port")]
      Port = 1 << 2,
      [StringValue("Net")]
      Net = 1 << 3,
      [StringValue("Item")]
      Item = 1 << 4,
      [StringValue("Object")]
      Object = 1 << 5,
      /// <summary>
      /// Other is the highest bit used, 64, so seven of the ushort's 16 bits are taken.
      /// </summary>
      [StringValue("Other")]
      Other = 1 << 6
   }
}
