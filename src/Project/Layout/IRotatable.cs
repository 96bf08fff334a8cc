/*
 * Contract for objects that rotate clockwise or counterclockwise through argument-free calls.
 */
namespace EVRALIX.Project.Layout
{
    internal interface IRotatable
    {
        void RotateClockwise();

        void RotateCounterclockwise();
    }
}
