/*
 * Internal ways a test is implemented: Inline 0, Scripted 1, External 2.
 */
namespace EVRALIX.Project.Tests
{
    internal enum TestImplimentationType
    {
        Inline = 0,
        Scripted = 1,
        External = 2
    }
}
