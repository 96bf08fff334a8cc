using System;

namespace EVRALIX.DataConverters.MSWordReports.DataFields
{
    /// <summary>
    /// Defines the choice template types.
    /// </summary>
    /// <remarks><b>Since</b>: Version 3.8</para> <para><b>Revisions</b>: None.</remarks>
    internal enum ChoiceTemplateType
    {
        /// <summary>
        /// The default choice template.
        /// </summary>
        Default,

        /// <summary>
        /// A single choice template.
        /// </summary>
        Single,

        /// <summary>
        /// A multiple choice template.
        /// </summary>
        Multiple,

        /// <summary>
        /// A nested choice template.
        /// </summary>
        Nested,

        /// <summary>
        /// An inline choice template.
        /// </summary>
        Inline,

        /// <summary>
        /// A table choice template.
        /// </summary>
        Table,
        /// <summary>A choice made by an item attribute value.</summary>
        ItemReferenceType,
        /// <summary>A choice made by the test.</summary>
        TestType,
        /// <summary>A choice made by the element.</summary>
        ElementType,
    }
}
