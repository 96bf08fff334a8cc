using System;
using System.Linq;

namespace EVRALIX.Project.Types
{
   /// <summary>
   /// The Object Status is intended to associate a colored badge with design object
   /// to clearly indicate if the obbject is isolated (single suspect), or under suspicion),
   /// or deemed as good (passed). This will give users a higher degree of visibility
   /// to isolation results and troubleshooting progress.
   /// </summary>
   /// This enumeration is being defined as an internally data structure, as opposed to exposing 
   /// it as public in the EVRALIXLib library. This type of information is also currently tightly coupled to the
   /// current implementation of Fault Codes, therefore it is not being exposed in the EVRALIXLib to the user interface.
   /// 
   /// Initial support is being provided for the design object to indicate TTT ISOLATED,, ISOLATED AMOBIGUITY, PRIMARY SUSPECT, and SECONDARY SUSPECT, and
   /// for candidate/non-suspect items NOT IN SCOPE, NOT IN SCOPE DIAGNOLATICALLY MEANINGFUL, PASS, and POSSIBLE FAILURE MODE.
   public enum ObjectStatus : byte
   {
      /// <summary>
      /// The order runs from most isolated to least, then the special states.
      /// </summary>
      IsolatedWithin,      // isolated within - TTT Isolated
      Isolated,            // isolated - Isolated + Ambiguity
      PrimarySuspect,      // primary suspect
      SecondarySuspect,    // secondary suspect
      /// <summary>
      /// PartiallyGood is marked in the comment as not currently used.
      /// </summary>
      PartiallyGood,       // NOT currently used
      Good,                // normally not used
      /// <summary>
      /// Default is the starting value; Unknown marks an object not yet set up while fault codes
      /// are parsed.
      /// </summary>
      Normal,              // default initialized value
      Active = Normal,
      Unknown,             // used to indicate the object hasn't been initialized in support of a fault code parsing operation
      /// <summary>
      /// TestLocation and Stimuli mark object roles rather than how suspect the object is.
      /// </summary>
      TestLocation,        // location
      Stimulus,            // stimuli
      /// <summary>
      /// NotInScope is last, so adding members after it keeps the stored byte values of the others.
      /// </summary>
      Gray,                // not in scope - need to parse from XML - is at !candidate
      NotModified,         // design comparison: unchanged
      Modified,
      Added,
      Deleted,
      Switched,
      Untested,
      NotApplicable,
      None
   }
}
