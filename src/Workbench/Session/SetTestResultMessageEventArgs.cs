using System;

namespace EVRALIX.Workbench.Session
{
    /// <summary>
    /// Carries a user-chosen result for one test.
    /// </summary>
    public class SetTestResultMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Get/set the Test Result command (i.e. 'P' or 'F')
        /// </summary>
        public string Result { get; private set; }

        /// <summary>
        /// Get/set the TestID associated with the result
        /// </summary>
        public int TestID { get; private set; }

        /// <summary>
        /// Get/set the failure outcome ID on a designtest failure result
        /// </summary>
        public string FailureOutcomeID { get; private set; }

        /// <summary>
        /// Ctor: creates an event with the Test ID and the Result that the user wants
        /// </summary>
        /// <param name="argTestID"></param>
        /// <param name="argResult"></param>
        public SetTestResultMessageEventArgs(string argResult, int argTestID, string argFailureOutcomeID)
        {
            // Values are fixed at construction; the setters are private.
            Result = argResult;
            TestID = argTestID;
            FailureOutcomeID = argFailureOutcomeID;
        }
    }
}
