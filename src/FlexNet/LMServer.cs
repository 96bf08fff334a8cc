/*
 * Holds one host name string in a value type, and a default instance has HostName set to null.
 */
namespace EVRALIX.FlexNet
{
    internal struct LMServer
    {
        public string HostName;
    }
}
