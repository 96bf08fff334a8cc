/*
 * Int enum of scriptable object kinds. Values 0 to 6 carry StringValue and DisplayValue texts; the
 * rest carry none.
 */
using System;
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    public enum ScriptObjectType
    {
        [StringValue("DiagnosticProcedure")]
        [DisplayValue("Diagnostic Procedure")]
        DiagnosticProcedure = 0,

        [StringValue("IndependentProcedure")]
        [DisplayValue("Independent Procedure")]
        IndependentProcedure = 1,

        [StringValue("DiagnosticStep")]
        [DisplayValue("Diagnostic Step")]
        DiagnosticStep = 2,

        [StringValue("EquivalentFaultGroup")]
        [DisplayValue("Fault Group")]
        EquivalentFaultGroup = 3,

        [StringValue("Test")]
        [DisplayValue("Test")]
        Test = 4,

        [StringValue("Item")]
        [DisplayValue("Item")]
        Item = 5,

        [StringValue("Object")]
        [DisplayValue("Object")]
        Object = 6,
        /// <summary>
        /// These continue at 7 through 16. FaultGroup is 8, separate from EquivalentFaultGroup (3),
        /// and Unknown is 16, so the default is DiagnosticProcedure.
        /// </summary>
        ActiveCBTRule, FaultGroup, FaultMeasurement, File, ItemObject, MPI, PassiveCBTRule, Procedure, Step, Unknown
    }
}
