/*
 * Internal kinds of expression value: Number 0 through Reference 4.
 */
using System;

namespace EVRALIX.Project.Tests
{
    internal enum ExpressionValueType
    {
        Number,
        Text,
        Boolean,
        Date,
        Reference
    }
}
