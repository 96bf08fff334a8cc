/*
 * Callback signature that turns any object into a string.
 */
namespace EVRALIX.Controls.GridView
{
    public delegate string ToStringDelegate(object structure);
}
