/*
 * Kinds of test stored as a byte, with Unspecified pinned to 0 and each later member one above the
 * one before.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    /// <summary>
    /// Enumeration of types of tests.
    /// </summary>
    public enum TestType : byte
    { // Attribute Table Values

        /// <summary>
        /// Text keys repeat the member names, except that UserInitiated uses User-Initiated.
        /// </summary>
        [StringValue("Unspecified")] Unspecified = 0
       ,[StringValue("Operational")] Operational
       ,[StringValue("User-Initiated")] UserInitiated
       ,[StringValue("Probe")] Probe
       ,[StringValue("Signature")] Signature
       ,[StringValue("Inspection")] Inspection
       ,[StringValue("Hierarchical")] Hierarchical
       ,[StringValue("Group")] Group
       ,[StringValue("Effect")] Effect
       ,[StringValue("BIT")] BIT
       ,[StringValue("TemplateBased")] TemplateBased
       ,[StringValue("DiagnosticProc")] DiagnosticProc 
       ,[StringValue("MultipleOutcome")] MultipleOutcome,
        /// <summary>
        /// From ComplexText at 13 onward, no member has a StringValue.
        /// </summary>
        ComplexText, FailureOutcome, Logging, NumericalValue, Undefined,
        /// <summary>
        /// Message is 18 and Process is 23.
        /// </summary>
        Message, Assertion, Query, Task, Frobbles, Process,
        /// <summary>
        /// Each _generator name sits six above its base, for example Message_generator is 24 and
        /// Process_generator is 29.
        /// </summary>
        Message_generator, Assertion_generator, Query_generator, Task_generator, Frobbles_generator, Process_generator
    }
}
