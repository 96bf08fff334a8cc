/*
 * Int enum of script action kinds. Values 0 to 8 carry StringValue and DisplayValue texts, and
 * Unknown (0) is the default.
 */
using EVRALIX;
using EVRALIX.Enums;
using System;
using System.Data;

namespace EVRALIX.Project.Scripting
{
    public enum ScriptActionType
    {
        [StringValue("Unknown")]
        [DisplayValue("Unknown")]
        Unknown = 0,

        [StringValue("TestDescriptionType")]
        [DisplayValue("Guided Troubleshouting Test Description Type")]
        TestDescriptionType = 1,

        [StringValue("FaultGroupDescriptionType")]
        [DisplayValue("Guided Troubleshouting Fault Group Description Type")]
        FaultGroupDescriptionType = 2,

        [StringValue("Panel")]
        [DisplayValue("Panel Reference")]
        Panel = 3,

        [StringValue("ViewList")]
        [DisplayValue("View Layout")]
        ViewList = 4,

        [StringValue("ViewRule")]
        [DisplayValue("View Rule")]
        ViewRule = 5,

        [StringValue("Lock")]
        [DisplayValue("Lock Reference")]
        Lock = 6,

        [StringValue("Document")]
        [DisplayValue("Document Reference")]
        Document = 7,

        [StringValue("Method")]
        [DisplayValue("Method Reference")]
        Method = 8,
        /// <summary>
        /// These seven continue at 9 through 15 with no attributes, so Nothing is 12 and
        /// Description is 15. None of them aliases an earlier member.
        /// </summary>
        DescriptionPictureAssociation, IsolationFail, IsolationPass, Nothing, PassedAction, PassedTest, Description
    }
}
