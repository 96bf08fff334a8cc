/*
 * Short codes with gaps, running 0 to 4 and then 100 and 9999; any other short cast here stays
 * unnamed.
 */
namespace EVRALIX.FlexNet
{
    internal enum ConfigType : short
    {
        Setting0 = 0,
        Setting1 = 1,
        Setting2 = 2,
        Setting3 = 3,
        Setting4 = 4,
        Setting100 = 100,
        Setting9999 = 9999,
    }
}
