/*
 * Holds one host identifier record as public fields: short header values, text forms, a HostIDID
 * detail and a link to a parent record.
 */
using System;
using System.Text;

namespace EVRALIX.FlexNet
{
    internal class HostID
    {
        public short Kind;
        public short Flags;
        public short Reserved;
        public short Length;
        public HostIDID Detail;
        public StringBuilder Text;
        public String Label;
        public HostID Parent;
        public short Status;
    }
}
