namespace EVRALIX.Project.Diagnostics
{
    internal static class DataMemberControl
    {
        internal const string DOWNSTREAMINPUTS = "DOWNSTREAMINPUTS";
        internal const string UPSTREAMINPUTS = "UPSTREAMINPUTS";
    }

    internal static class XmlConstants
    {
        internal const string BaseCoverageOutcomeProperty = "BaseCoverageOutcomeProperty";
        internal const string BaseCoverageText = "BaseCoverageText";
        internal const string Error = "Error";
        internal const string ExcludedObject = "ExcludedObject";
        internal const string IDProperty = "IDProperty";
        internal const string NameProperty = "NameProperty";
        internal const string NextStepKey = "NextStepKey";
        internal const string NextStepOutcome = "NextStepOutcome";
    }

    internal static class XmlElementName
    {
        internal const string DownstreamInputs = "DownstreamInputs";
        internal const string UpstreamInputs = "UpstreamInputs";
    }
}

namespace EVRALIX.Project.Diagnostics
{
    internal static class StringNameExtensions
    {
        public static bool Is(this string name, string other) => name == other;
        public static string ParseMFAKey(this string key) => key;
    }
}

namespace EVRALIX.Project.Diagnostics
{
    internal static class StringTable
    {
        public static string Lookup(int id) => StringResolver.GetString(id);
    }

    /// <summary>Step kinds as the diagnosis compares them with an execution's type.</summary>
    internal static class StepType
    {
        internal const ExecutionType Test = ExecutionType.Test;
        internal const ExecutionType Procedure = ExecutionType.DiagnosticProcedure;
        internal const ExecutionType Repair = ExecutionType.MaintenanceProcedure;
        internal const ExecutionType Init = ExecutionType.Init;
        internal const NextStepType reloop = NextStepType.Reloop;
    }
}

namespace EVRALIX.Project.Diagnostics
{
    using EVRALIX.Project.Tests.Results;

    /// <summary>Result values as the diagnosis compares them.</summary>
    internal static class TestResultStatus
    {
        internal const Result PASS = Result.Pass;
        internal const Result FAIL = Result.Fail;
    }

    internal static class FrequentEnums
    {
        internal static class NextStep
        {
            internal const NextStepType CompletePass = NextStepType.CompletePass;
        }
    }
}

namespace EVRALIX.Project.Diagnostics
{
    internal static class DiagnosticProcedureLevel
    {
        /// <summary>A procedure the diagnosis starts in rather than one called from another.</summary>
        internal const ProcedureLevel Top = ProcedureLevel.Primary;
        internal const ProcedureLevel Main = Top;
    }
}

namespace EVRALIX.Project.Diagnostics
{
    using System;
    using EVRALIX.Serialization;

    internal static class ConstantProvider
    {
        public static int GetInt32Element(int index) => ResourceArrays.GetInt32Element(index);
    }

    internal static class VersionWriter
    {
        public static int WriteVersionMarker(ProjectWriter writer, short version) => writer.Write(version);
    }

    internal static class IntWriter
    {
        public static int WriteMarker(ProjectWriter writer, int value) => writer.Write(value);
    }
}

namespace EVRALIX.Project.Diagnostics
{
    using System;
    using System.Collections.Generic;

    internal static class ListActionExtensions
    {
        public static void IfNotNullPerformActionOnElement<T>(this IEnumerable<T> list, Action<T> action) where T : class
        {
            if (list == null) return;
            foreach (T item in list)
                if (item != null) action(item);
        }
    }
}

namespace EVRALIX.Project.Diagnostics
{
    using System;
    using System.Collections.Generic;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;

    internal static class XmlHelper
    {
        public static string ReadString(MlReader reader, string name) => reader.ReadStringData(name);
        public static double ReadDouble(MlReader reader, string name) => reader.ReadDouble(name);
    }

    internal static class Export
    {
        public static string ReadValueNode(MlReader reader, string name) => reader.ReadStringData(name);
        public static bool ReadValueNodeBoolean(MlReader reader, string name) => reader.ReadBooleanData(name);
    }

    internal static class StrUtils
    {
        public static string SafeReadNext(ProjectReader reader) => reader.ReadString() ?? string.Empty;
    }

    internal static class StaticUtils
    {
        /// <summary>Separates the IDs of a list held in one DiagML element.</summary>
        internal const char CorrespondenceSplitter = ',';
    }

    internal static class BinaryWriterExt
    {
        public static int WriteShortVersion(ProjectWriter writer, short version) => writer.Write(version);
    }

    internal static class ListProc<T>
    {
        public static void ClearList(List<T> list) => list?.Clear();

        public static void ClearAndDisposeList(List<T> list)
        {
            if (list == null) return;
            foreach (T item in list) (item as IDisposable)?.Dispose();
            list.Clear();
        }
    }
}

namespace EVRALIX.Project.Diagnostics
{
    /// <summary>The next-step list a step reader starts with (AbstractStep.NextFailSteps).</summary>
    public class NextStepCollection : System.Collections.Generic.List<AbstractStep>
    {
    }
}

namespace EVRALIX.Project.Diagnostics
{
    internal static class NullListExtensions
    {
        public static bool IsNull<T>(this T value) where T : class => value == null;
        public static void DeleteAndClear<T>(this System.Collections.Generic.List<T> list) => list?.Clear();
    }
}

namespace EVRALIX.Project.Diagnostics
{
    internal static class DiagnosticExecutionTypes
    {
        internal const ExecutionType Repair = ExecutionType.MaintenanceProcedure;
    }
}

namespace EVRALIX.Project.Diagnostics
{
    internal static class XmlWriterElementExtensions
    {
        /// <summary>An element holding the value as invariant text.</summary>
        public static void WriteElement(this System.Xml.XmlWriter writer, string name, object value) =>
            writer.WriteElementString(name, System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
    }
}

namespace EVRALIX.Project.Diagnostics
{
    internal static class App
    {
        /// <summary>Records an exception a load caught and went on from.</summary>
        public static void HandleException(System.Exception e) => BasicExceptionHandler.Instance.AddException(e, typeof(App));
    }
}
