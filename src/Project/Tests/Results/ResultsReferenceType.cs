using System.Diagnostics.CodeAnalysis;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   /// <summary>
   /// Indicates whether the test results reference is a specified filename or directory (Location).
   /// </summary>
   enum ResultsReferenceType : byte
   {
      /// <summary>
      /// The reference is a single named file.
      /// </summary>
      [StringValue("Filename")]
      [DisplayValue("Specified File")]
      Filename,         // reference is a filename
      
      /// <summary>
      /// The reference is a directory; the results are looked for inside it.
      /// </summary>
      [StringValue("Location")]
      [DisplayValue("Specified Directory")]
      Location, // reference is a directory location
        NotSpecified, UnitSerial
    }
}
