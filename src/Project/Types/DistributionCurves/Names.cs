using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types.DistributionCurves
{
    /// <summary>Element names of the Weibull curve, in the pattern of the other curves' nodes.</summary>
    internal static class GlobalDB
    {
        public const string DISTRIBUTION_CURVES_NODE_WEIBULL = "WeibullDistributionNode";
        public const string DISTRIBUTION_CURVES_NODE_SHAPE_PARAM = "Param1";
        public const string DISTRIBUTION_CURVES_NODE_SCALE_PARAM = "Param2";
    }

    internal static class XmlString
    {
        public static string Import(MlReader reader, string name) => reader.ReadStringElement(name);

        public static void Export(XmlWriter writer, string name, string value) => writer.WriteElementString(name, value ?? string.Empty);
    }

    internal static class BinaryWriter
    {
        public static int Write(ProjectWriter writer, string value) => writer.Write(value);
    }
}
