/*
 * Holds a maintenance procedure (ID, name, description, DiagML version, attributes and maintenance
 * actions) and loads or saves it in three forms: a versioned binary project stream, an unversioned
 * embedded binary layout, and XML child nodes. Every load path ends by recomputing
 * RepairItemHashCode from the actions' design items and inserting those items into RepairItems;
 * for XML this happens in ReaderPostProcessing, after all nodes are imported. The report methods
 * hand the work to the action collection, and GetDesignItems maps actions back to design items.
 * Two helper classes use reflection to convert MainType values to and from the strings in their
 * StringValue and DisplayValue attributes.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.Enums;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;

namespace EVRALIX.Project.Maintenance
{
    public class MaintenanceProcedure : IID, IDSISerializer, IXmlReader, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Read uses this to branch: below 2, actions were stored as a count plus objects; from 1,
        /// attributes are present; from 2, a stored hash follows. Write always emits the version 2
        /// layout.
        /// </summary>
        private static readonly short FILEVER = 2;
        /// <summary>
        /// ReadEmbeddedFormat reads this short and ignores it, so the embedded layout has no
        /// version branches.
        /// </summary>
        private static readonly short EmbeddedFILEVER = 0;

        #region Initialization
        /// <summary>
        /// Running the defaults first matters because Read and Import add into Actions and
        /// Attributes rather than replacing them.
        /// </summary>
        public MaintenanceProcedure()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Also replaces RepairItems with a new empty list, so calling this on a used instance
        /// discards the previously collected design items.
        /// </summary>
        public void InitializeDefaults()
        {
            ID = 0;
            Name = "";
            Description = "";
            Attributes = new AttributeCollection();
            Actions = new MaintenanceActionCollection();
            Version = null;
            RepairItems = new Collections.SortedIntList();
            RepairItemHashCode = 0;
        }
        #endregion

        #region Properties
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DiagMLVersion Version { get; set; }
        public MaintenanceActionCollection Actions { get; set; }
        public AttributeCollection Attributes { get; set; }
        /// <summary>
        /// Write treats 0 as "not yet computed" and calculates it before saving.
        /// </summary>
        public int RepairItemHashCode { get; private set; }
        public Collections.SortedIntList RepairItems { get; set; }
        public bool HasActions { get { return (Actions.Count > 0); } }
        #endregion

        #region Read
        /// <summary>
        /// Reads the Maintenance Procedure from the project.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            // read the version of the file
            short fileVer = reader.ReadInt16();

            // Used only by the pre-version-2 action layout.
            int count, i;
            // read data
            ID = reader.ReadInt32();
            Name = reader.ReadString();
            Description = reader.ReadString();
            Version = reader.ReadObject<DiagMLVersion>();
            // Legacy layout: an Int32 count, then that many MaintenanceAction objects added one by
            // one.
            if (fileVer < FILEVER)
            {
                count = reader.ReadInt32();
                for (i = 0; i < count; i++)
                    Actions.AddAction(reader.ReadObject<MaintenanceAction>());
            }
            else
                reader.ReadClassData(Actions);
            // Version 0 data has no attributes, so Attributes keeps whatever it held before the
            // read.
            if (fileVer >= 1)
                reader.ReadClassData(Attributes);
            if (fileVer >= 2)
                RepairItemHashCode = reader.ReadInt32();
            // Overwrites any stored hash, so the value always matches the actions just loaded.
            CalculateRepairItemHashCode();
        }
        #endregion

        #region Write
        /// <summary>
        /// Writes the current version of the Maintenance Procedure into the project.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            // write file version
            writer.Write(FILEVER);
            // Sums only the byte counts the writer returns for variable-size fields; the
            // fixed-size fields are added in the return.
            int numBytes = 0;

            writer.Write(ID);
            numBytes += writer.Write(Name);
            numBytes += writer.Write(Description);
            numBytes += writer.Write(Version);
            numBytes += writer.Write(Actions);
            numBytes += writer.Write(Attributes);
            if (RepairItemHashCode == 0)
                CalculateRepairItemHashCode();
            writer.Write(RepairItemHashCode);
            // Adds the version short and the ID and hash ints: 2 + 2 * 4 = 10 bytes on top of
            // numBytes.
            return numBytes + sizeof(short) + 2 * sizeof(int);
        }
        #endregion

        #region ReadEmbeddedFormat
        /// <summary>
        /// Reader for the embedded format.
        /// </summary>
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            // read the version of the file
            reader.ReadInt16();

            // read data
            ID = reader.ReadInt32();
            Name = reader.ReadString();
            Description = reader.ReadString();
            Version = reader.ReadEmbeddedObject<DiagMLVersion>();
            reader.ReadEmbeddedClassData(Actions);
            reader.ReadEmbeddedClassData(Attributes);
            // The stored hash is read only to advance the stream; the next line replaces it.
            RepairItemHashCode = reader.ReadInt32();
            CalculateRepairItemHashCode();
        }
        #endregion

        #region WriteEmbeddedFormat
        /// <summary>
        /// Writes the current version of the embedded Maintenance Procedure into the project.
        /// </summary>
        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            // write file version
            writer.Write(EmbeddedFILEVER);
            int numBytes = 0;

            writer.Write(ID);
            numBytes += writer.Write(Name);
            numBytes += writer.Write(Description);
            // Nested objects use their own embedded writers, matching ReadEmbeddedFormat's
            // ReadEmbedded calls.
            numBytes += writer.WriteEmbeddedFormat(Version);
            numBytes += writer.WriteEmbeddedFormat(Actions);
            numBytes += writer.WriteEmbeddedFormat(Attributes);
            if (RepairItemHashCode == 0)
                CalculateRepairItemHashCode();
            writer.Write(RepairItemHashCode);
            return numBytes + sizeof(short) + 2 * sizeof(int);
        }
        #endregion

        #region IXmlReader
        /// <summary>
        /// Called once per XML child node; returns false for names it does not handle. The ID node
        /// holds text that is turned into a number through the loader's sorted maintenance
        /// procedure ID table. Each action or attribute node appends one entry, so repeated nodes
        /// accumulate.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == GlobalXml.XML_IDNAME)
                ID = ProjectLoader.loader.SortedMaintenanceProcedureIDs.Lookup(reader.ReadString(NodeName), null);
            else if (NodeName == GlobalXml.XML_NAME)
                Name = reader.ReadString(NodeName);
            else if (NodeName == GlobalXml.XML_DESC)
                Description = reader.ReadMultiLine(NodeName);
            else if (NodeName == GlobalXml.XML_DIAGMLVERSION)
                Version = reader.ReadClassData<DiagMLVersion>(NodeName);
            else if (NodeName == GlobalXml.XML_EQUIPMENTACTION)
                Actions.AddAction(reader.ReadClassData<MaintenanceAction>(NodeName));
            else if (NodeName == GlobalXml.XML_ATTR)
                Attributes.Add(reader.ReadClassData<Attr>(NodeName));
            else
                return false;

            return true;
        }

        /// <summary>
        /// Runs after import, so the hash is computed once over the complete action list rather
        /// than per added action.
        /// </summary>
        public void ReaderPostProcessing(MlReader reader)
        {
            CalculateRepairItemHashCode();
        }

        /// <summary>
        /// Calculates maintenance procedure repair item hash code from action DesignItems.
        /// Adds all repair items to RepairItems list.
        /// </summary>
        private void CalculateRepairItemHashCode()
        {
            // Hash = 50 + 86 * sum of design item IDs; items 3 and 5 give 50 + 258 + 430 = 738,
            // and no actions gives 50. It does not depend on order, and a repeated item counts
            // twice.
            int hcode = 50;
            foreach (MaintenanceAction action in Actions)
            {
                hcode = hcode + action.DesignItem * 86;
                RepairItems.Insert(action.DesignItem);
            }
            RepairItemHashCode = hcode;
        }

        /// <summary>
        /// Compares two actions by action type, then by design item.
        /// </summary>
        /// <param name="action1">Action 1</param>
        /// <param name="action2">Action 2</param>
        /// <returns>negative, zero or positive as action1 sorts before, equal to or after action2</returns>
        private int CompareByActionType(MaintenanceAction action1, MaintenanceAction action2)
        {
            int compareResult = action1.ActionType.CompareTo(action2.ActionType);

            if (compareResult == 0)
            {
                compareResult = action1.DesignItem.CompareTo(action2.DesignItem);
            }
            return compareResult;
        }
        #endregion

        #region GetMaintenanceActions - For the Workbench
        /// <summary>
        /// Returns an empty string if an argument or the design is null, if the fault group has no
        /// locations, if no location uses dp, or if no procedure matches the step's execution ID.
        /// </summary>
        public static String GetProcedureText(WorkbenchDiagnostic wb, FaultGroup fg, DiagnosticProcedure dp)
        {
            if ((wb == null) || (fg == null) || (dp == null) || (!fg.Locations.HasLocations) || (wb.Design == null))
                return String.Empty;

            DiagnosticStep step = null;
            // The first location whose procedure compares equal to dp with == supplies the step;
            // later matches are ignored.
            foreach (FaultGroupLocation loc in fg.Locations)
            {
                if (loc.DiagnosticProcedure == dp)
                {
                    step = loc.DiagnosticStep;
                    break;
                }
            }
            if (step == null)
                return String.Empty;

            // The step's Execution.ID names the maintenance procedure to report on.
            MaintenanceProcedure mp = wb.Design.FindMaintenanceProcedureByID(step.Execution.ID);
            if (mp == null)
                return String.Empty;

            return mp.GetDiagnosticText(fg, wb);
        }

        public String GetDiagnosticText(FaultGroup faultGroup, WorkbenchDiagnostic wb)
        {
            return Actions.BuildFaultGroupReport(faultGroup, wb);
        }

        public String GetDiagnosticSummary(FaultGroup faultGroup, WorkbenchDiagnostic wb)
        {
            return Actions.DescribeRepairs(faultGroup, wb);
        }
        #endregion

        #region GetMaintenanceActions - For the MaintenanceExpert
        public String GetDefaultsText(FaultGroup faultGroup , ProjectData design, DiagnosticDefaults averages)
        {
            return Actions.BuildRepairReport(faultGroup, design, averages);
        }

        /// <summary>
        /// Keeps the order of Actions and skips actions whose design item ID is not found. It adds
        /// the display item from ResolveDisplayItem when one exists, otherwise the item itself.
        /// </summary>
        public List<Item> GetDesignItems(ProjectData design)
        {
            List<Item> results = new List<Item>();
            foreach (MaintenanceAction act in Actions)
            {
                Item item = design.Items.FindByID(act.DesignItem);
                if (item != null)
                {
                    Item mdc = design.ResolveDisplayItem(item);
                    if (mdc != null)
                        results.Add(mdc);
                    else
                        results.Add(item);
                }
            }
            return results;
        }
        #endregion
    }

    internal static class MainTypeExtensions
    {
        /// <summary>
        /// value.ToString() gives the member name, which locates the enum field whose attribute is
        /// read; the first matching attribute wins, and a member without one yields an empty
        /// string.
        /// </summary>
        public static String GetStringValue(this MainType value)
        {
            // Get EVRALIX.Enums.StringValueAttribute
            EVRALIX.Enums.StringValueAttribute[] attribs = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true) as EVRALIX.Enums.StringValueAttribute[];
            // Return as String if attribute exists
            return ((attribs == null) || (attribs.Length == 0)) ? "" : attribs[0].Name;
        }

        public static String GetDisplayValue(this MainType value)
        {
            // Get EVRALIX.Enums.DisplayValueAttribute
            EVRALIX.Enums.DisplayValueAttribute[] attribs = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), true) as EVRALIX.Enums.DisplayValueAttribute[];
            // Return as String if attribute exists
            return ((attribs == null) || (attribs.Length == 0)) ? "" : attribs[0].Name;
        }
    }

    internal class MainTypeClass
    {
        /// <summary>
        /// Attempt to convert from a StringValue (i.e. "EQUIPFAIL") to a MainType enum (i.e. MainType.AssemblyFailure)
        /// </summary>
        /// <param name="strVal">The StringValue (i.e. "EQUIPFAIL")</param>
        /// <param name="type">A MainType enum value</param>
        /// <returns>true if successfull, false otherwise</returns>
        public static bool TryGetByStringValue(String strVal, out MainType type)
        {
            // Linear scan of every MainType value with an exact, case-sensitive match; the first
            // member whose attribute string matches wins. A null input never matches, while an
            // empty input matches the first member that lacks the attribute.
            foreach (MainType act in Enum.GetValues(typeof(MainType)))
            {
                if (act.GetStringValue().Equals(strVal))
                {
                    type = act;
                    return true;
                }
            }
            // On failure the out value is the zero value of MainType, whether or not a member is
            // defined for it.
            type = 0;
            return false;
        }

        /// <summary>
        /// Attempt to convert from a DisplayValue to a MainType enum (i.e. MainType.AssemblyFailure)
        /// </summary>
        /// <param name="displayVal">The DisplayValue</param>
        /// <param name="type">A MainType enum value</param>
        /// <returns>true if successfull, false otherwise</returns>
        public static bool TryGetByDisplayValue(String displayVal, out MainType type)
        {
            foreach (MainType act in Enum.GetValues(typeof(MainType)))
            {
                // Same search as TryGetByStringValue, but it compares display strings.
                if (act.GetDisplayValue().Equals(displayVal))
                {
                    type = act;
                    return true;
                }
            }
            type = 0;
            return false;
        }
    }
 }
