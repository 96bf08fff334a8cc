/*
 * Plain class of public fields for one listed configuration item; every field starts unset.
 */
using System;

namespace EVRALIX.FlexNet
{
    internal class ListConfig
    {
        public String Title;
        public String Value;
        public String Path;
        public String Owner;
        public int Count;
        public String Comment;
        public String Source;
    }

}
