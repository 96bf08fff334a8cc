/*
 * Public fields carry the value forms of a host identifier's detail: a 64-bit number, uint and
 * short arrays, and StringBuilder text forms. None are initialised, so every reference field
 * starts null.
 */
using System.Text;

namespace EVRALIX.FlexNet
{
    internal class HostIDID
    {
        public ulong LongValue;
        public StringBuilder szLong;
        public uint[] Word;
        public uint[] MAC;
        public uint[] MAC16;
        public StringBuilder szDisk;
        public StringBuilder szHostname;
        public StringBuilder szEthernet;
        public StringBuilder szInternet;
        public StringBuilder szUserName;
        public short[] us_array;
        public StringBuilder sz_text;
    }
}
