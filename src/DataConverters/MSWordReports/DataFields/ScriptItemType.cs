using System;

namespace EVRALIX.DataConverters.MSWordReports.DataFields
{
    /// <summary>
    /// Defines the different script item types.
    /// </summary>
    /// <remarks><b>Since</b>: Version 3.8</para> <para><b>Revisions</b>: None.</remarks>
    internal enum ScriptItemType
    {
        /// <summary>
        /// Specifies a script.
        /// </summary>
        Script,

        /// <summary>
        /// Specifies a function.
        /// </summary>
        Function,

        /// <summary>
        /// Specifies a statement.
        /// </summary>
        Statement,

        /// <summary>
        /// Specifies an expression.
        /// </summary>
        Expression,

        /// <summary>
        /// Specifies a block.
        /// </summary>
        Block,

        /// <summary>
        /// Specifies a variable.
        /// </summary>
        Variable,

        /// <summary>
        /// Specifies a parameter.
        /// </summary>
        Parameter,

        /// <summary>
        /// Specifies a comment.
        /// </summary>
        Comment,
    }
}
