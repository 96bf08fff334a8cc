/*
 * Rebuilds a ProjectData from a ProjectReader stream, in either the full format (Read) or the
 * embedded format (ReadEmbeddedFormat). Both methods pull fields in a fixed sequence, so the order
 * of reads must match the order in which the data was written. Between reads they call helpers
 * that link objects already loaded, such as parent item objects and failure references. After
 * loading, FillAttributeLists sorts the project's attribute templates into per-entity lists and
 * marks, on each template's Entity flags, which kinds of object actually use it.
 * AssignMaintenanceProceduresToFaultGroups links fault groups to maintenance procedures once,
 * guarded by a flag.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;

using EVRALIX.Xml;
using EVRALIX.Workbench;
using EVRALIX.Serialization;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Design;
using EVRALIX.Project.Events;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Implement;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Types;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;

namespace EVRALIX.Project
{
    public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Reads the full format. Each value comes from the current stream position, so reordering,
        /// adding or removing a read shifts every later field and corrupts the rest of the load.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            // Set before anything is read from the stream.
            project = this;
            // The stream version read here decides below which optional sections exist. Sections
            // gated on a threshold are skipped entirely for older streams.
            short version = reader.ReadInt16();

            this.DiagML_Version = reader.ReadString();
            this.DataKind = reader.ReadString();
            this.Name = reader.ReadString();
            this.Description = reader.ReadString();
            this.Version = reader.ReadObject<DiagnosticVersion>();
            this.Attributes = reader.ReadObject<ValueTemplateList>();
            this.Parameters = reader.ReadObject<ValueTemplateList>();
            this.UUT = reader.ReadObject<UUT>();

            var designComments = reader.ReadList<DesignComments>();
            this.DesignComments = designComments;
            var dcCount = DesignComments.Count;
            // Walks the list backwards with a pre-decrement: for three comments it visits indexes
            // 2, 1, 0, and an empty list gives -1 at once, so nothing is subscribed.
            while (--dcCount >= 0)
            {
                DesignComments[dcCount].StateChanged += Object_UpdateStateChanged;
            }

            this.Items = SortedIIDList<Item>.Read(reader);

            // Runs as soon as Items is loaded, before the other lists are read.
            SetupSortedItemLists();
            this.IoObjects = SortedIIDList<IoObject>.Read(reader);

            this.AnnoObjects = SortedIIDList<AnnoObject>.Read(reader);
            this.Functions = SortedIIDList<Function>.Read(reader);

            Severities = reader.ReadList<EndItemSeverity>();
            this.FailureModes = SortedIIDList<FailureMode>.Read(reader);

            // Called right after FailureModes is read, because it needs both Functions and
            // FailureModes in place.
            FillFunctionFailureModes();
            this.Nets = SortedIIDList<Net>.Read(reader);

            this.Symbols = SortedIIDList<Symbol>.Read(reader);
            this.AggregateFailRate = reader.ReadDouble();

            AggregateFailRate_Full = reader.ReadDouble();
            // Runs only after both failure rates have been read.
            UpdateFailureReferences();

            ResetDesignColors();
            FillParentItemObjects();

            this.MaintenanceProcedures = reader.ReadList<MaintenanceProcedure>();
            // Sorted by ID right after reading, so later ID lookups see an ordered list regardless
            // of the stored order.
            this.MaintenanceProcedures.Sort(CompareIIDByID);

            this.Tests = reader.ReadObject<TestCollection>();
            this.TestProcedures = reader.ReadList<TestProcedure>();

            this.TestInterpretations = reader.ReadList<TestDataInterpretation>();
            // Unlike its neighbours, TestGroups is not replaced. The existing collection reads its
            // own data.
            this.TestGroups.ReadData(reader);

            // Needs Tests, TestProcedures, TestInterpretations and TestGroups, so it must stay
            // after all four reads.
            FillTestDetails();
            this.DiagnosticStrategies = reader.ReadList<DiagnosticStrategy>();

            // On newer streams the labels are read into the existing ColorLabels instance. Older
            // streams have no such section, so a fresh empty instance replaces whatever was there.
            if (version >= ResourceArrays.GetInt32Element(361)) reader.ReadClassData<ColorLabels>(this.ColorLabels);
            else this.ColorLabels = new ColorLabels();

            if (version >= ResourceArrays.GetInt32Element(363))
            {
                // Older streams leave _isDynamicProcedure at its current value.
                _isDynamicProcedure = reader.ReadBoolean();
            }

            // The same threshold pattern applies here: on older streams DesignAttributes keeps its
            // previous value and gets no new StateChanged subscriptions.
            if (version >= ResourceArrays.GetInt32Element(52))
            {
                DesignAttributes = reader.ReadList<DesignAttributes>();
                var daCount = DesignAttributes.Count;
                while (--daCount >= 0)
                {
                    DesignAttributes[daCount].StateChanged += Object_UpdateStateChanged;
                }
            }

            if (version >= ResourceArrays.GetInt32Element(221))
            {
                // Measurements, Stimuli, Resources and Conditions are filled in place, each only
                // if the stream version is at least its threshold.
                reader.ReadClassData<MeasurementCollection>(Measurements);
            }

            if (version >= ResourceArrays.GetInt32Element(373))
            {
                reader.ReadClassData<StimulusCollection>(Stimuli);
                reader.ReadClassData<ResourceCollection>(Resources);
            }

            if (version >= ResourceArrays.GetInt32Element(220))
            {
                reader.ReadClassData<SystemConditionCollection>(Conditions);
            }

            // The final steps run after every section has been read, so they see the complete
            // project.
            FillHierData();
            //Views
            StatusObjects = new List<ViewDetails>();
            FillAttributeLists();
            DiagnosticPostRead();
            DiagnosticPostProcessing();
        }

        /// <summary>
        /// Builds the Item, Test, Maintenance, FailureMode and Function attribute lists. For each
        /// list, the project templates whose Entity passes the matching flag check go in first. If
        /// none do, the list falls back to the templates referenced by values on the actual
        /// objects, skipping ones already added. Each list is then sorted by name.
        /// </summary>
        private void FillAttributeLists()
        {
            foreach (var attribute in Attributes)
            {
                if (attribute.Entity.IsBaseFlag()) { ItemAttributes.Add(attribute); }
            }

            // The fallback only runs when no template passed the flag check. For items it collects
            // the templates used by each item's Objects, not by the item itself.
            if (ItemAttributes.Count == 0)
            {
                foreach (var item in Items)
                {
                    foreach (var asPart in item.Objects)
                    {
                        foreach (var value in asPart.Attributes)
                        {
                            if (!ItemAttributes.Contains(value.Template)) { ItemAttributes.Add(value.Template); }
                        }
                    }
                }
            }

            // Uses CompareAttrByName, which is ordinal only if string.CompareTo is. It is
            // culture-sensitive, so the order can vary with the current culture.
            ItemAttributes.Sort(CompareAttrByName);

            foreach (var attribute in Attributes)
            {
                if (attribute.Entity.HasAllFlagBits()) { TestAttributes.Add(attribute); }
            }

            if (TestAttributes.Count == 0)
            {
                foreach (var test in Tests)
                {
                    foreach (var value in test.Attributes)
                    {
                        if (!TestAttributes.Contains(value.Template)) { TestAttributes.Add(value.Template); }
                    }
                }
            }

            TestAttributes.Sort(CompareAttrByName);

            foreach (var attribute in Attributes)
            {
                if (attribute.Entity.HasLowNibbleFlags()) { MaintenanceAttributes.Add(attribute); }
            }

            if (MaintenanceAttributes.Count == 0)
            {
                foreach (var procedure in MaintenanceProcedures)
                {
                    foreach (var value in procedure.Attributes)
                    {
                        if (!MaintenanceAttributes.Contains(value.Template)) { MaintenanceAttributes.Add(value.Template); }
                    }
                }
            }

            MaintenanceAttributes.Sort(CompareAttrByName);

            foreach (var attribute in Attributes)
            {
                if (attribute.Entity.HasTertiaryFlag()) { FailureModeAttributes.Add(attribute); }
            }

            if (FailureModeAttributes.Count == 0)
            {
                foreach (var failureMode in FailureModes)
                {
                    foreach (var value in failureMode.Attributes)
                    {
                        if (!FailureModeAttributes.Contains(value.Template)) { FailureModeAttributes.Add(value.Template); }
                    }
                }
            }

            FailureModeAttributes.Sort(CompareAttrByName);

            foreach (var attribute in Attributes)
            {
                if (attribute.Entity.IsSecondaryFlag()) { FunctionAttributes.Add(attribute); }
            }

            if (FunctionAttributes.Count == 0)
            {
                foreach (var function in Functions)
                {
                    foreach (var value in function.Attributes)
                    {
                        if (!FunctionAttributes.Contains(value.Template)) { FunctionAttributes.Add(value.Template); }
                    }
                }
            }

            FunctionAttributes.Sort(CompareAttrByName);

            //backward compatibility

            foreach (var attribute in Attributes)
            {
                // The per-object scans below match on this ID. An attribute already flagged for a
                // kind of object skips that scan.
                var id = attribute.ID;
                if (!attribute.Entity.IsBaseFlag())
                {
                    bool found = false;
                    foreach (var item in Items)
                    {
                        // The break here exits only the parts loop. The check after it then stops
                        // the item loop, so the search ends at the first hit.
                        if (item.Attributes.GetById(id) != null) { found = true; break; }
                        if (item.Objects.Count > 0)
                        {
                            foreach (var part in item.Objects)
                            {
                                if (part.Attributes.GetById(id) != null) { found = true; break; }
                            }
                        }
                        if (found) break;
                    }
                    // These flags are added after the per-entity lists above were built, so they
                    // do not change the lists produced in this call.
                    if (found) { attribute.Entity |= EntityType.Item; }
                }

                if (!attribute.Entity.IsSecondaryFlag())
                {
                    foreach (var function in Functions)
                    {
                        if (function.Attributes.GetById(id) != null)
                        {
                            attribute.Entity |= EntityType.Function;
                            break;
                        }
                    }
                }

                if (!attribute.Entity.HasTertiaryFlag())
                {
                    foreach (var failureMode in FailureModes)
                    {
                        if (failureMode.Attributes.GetById(id) != null)
                        {
                            attribute.Entity |= EntityType.FailureMode;
                            break;
                        }
                    }
                }

                if (!attribute.Entity.HasExtendedFlags())
                {
                    foreach (var procedure in TestProcedures)
                    {
                        // For test procedures the match is on a parameter's template ID rather
                        // than an attribute lookup.
                        if (procedure.Parameters.Find(delegate (Parameter parameter) { return parameter.Template.ID == id; }) != null)
                        {
                            attribute.Entity |= EntityType.TestProcedure;
                            break;
                        }
                    }
                }

                // Both this test scan and the test group scan below are gated by HasAllFlagBits.
                // If setting EntityType.Test makes that check true, the test group scan is
                // skipped.
                if (!attribute.Entity.HasAllFlagBits())
                {
                    foreach (var test in Tests)
                    {
                        if (test.Attributes.GetById(id) != null)
                        {
                            attribute.Entity |= EntityType.Test;
                            break;
                        }
                    }
                }

                if (!attribute.Entity.HasAllFlagBits())
                {
                    foreach (var testGroup in TestGroups)
                    {
                        if (testGroup.Attributes.Find(delegate (Attr attr) { return attr.Template.ID == id; }) != null)
                        {
                            attribute.Entity |= EntityType.TestGroup;
                            break;
                        }
                    }
                }

                if (!attribute.Entity.HasLowNibbleFlags())
                {
                    foreach (var procedure in MaintenanceProcedures)
                    {
                        if (procedure.Attributes.Find(delegate (Attr attr) { return attr.Template.ID == id; }) != null)
                        {
                            attribute.Entity |= EntityType.Maintenance;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares only by Name, so two templates with equal names count as equal and their order
        /// after sorting is not defined.
        /// </summary>
        private int CompareAttrByName(ValueTemplate t1, ValueTemplate t2)
        {
            return t1.Name.CompareTo(t2.Name);
        }

        private void AssignMaintenanceProceduresToFaultGroups()
        {
            MaintenanceProcedureExecution mp;
            MaintenanceProcedure proc;

            // The flag is set before the loops run, so the assignment happens at most once per
            // ProjectData, even if a later call comes after strategies change.
            if (proceduresAssigned) return;
            proceduresAssigned = true;

            foreach (var strategy in DiagnosticStrategies)
            {
                foreach (var procedure in strategy.DiagnosticProcedures.List)
                {
                    foreach (var step in procedure.DetectionSteps)
                    {
                        if (step is AbstractStep ns)
                        {
                            // A step is only linked when its fault group has no procedure yet and
                            // its execution is a maintenance procedure, so an existing assignment
                            // is never overwritten.
                            if (ns.FaultGroup != null && ns.FaultGroup.AssignedMaintenanceProcedure == null && ns.Execution.ExecutionKind == ExecutionType.MaintenanceProcedure)
                            {
                                mp = (MaintenanceProcedureExecution)ns.Execution;
                                // The result of the lookup is stored as is, so a missing ID gives
                                // whatever FindMaintenanceProcedureByID returns for no match.
                                proc = FindMaintenanceProcedureByID(mp.ID);
                                ns.FaultGroup.AssignedMaintenanceProcedure = proc;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the embedded layout. Most collections are filled in place, and several stream
        /// fields are read and discarded just to move past them.
        /// </summary>
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            project = this;

            var workbenchDiagnostic = reader.ReadEmbeddedClassData<WorkbenchDiagnostic>();
            // The value is read only to advance the stream and is not stored.
            reader.ReadInt16();

            this.Name = reader.ReadString();
            this.Description = reader.ReadString();

            reader.ReadEmbeddedClassData<DiagnosticVersion>(this.Version);
            reader.ReadEmbeddedClassData<ValueTemplateList>(this.Attributes);
            reader.ReadEmbeddedClassData<ValueTemplateList>(this.Parameters);

            // Only the UUT name is kept. The four strings after it are read to keep the stream
            // aligned and then dropped.
            UUT.Name = reader.ReadString();
            reader.ReadString();
            reader.ReadString();
            reader.ReadString();
            reader.ReadString();

            ReadSortedIIDList<Item>(reader, Items);
            var itemCount = Items.Count;
            // The parent links are resolved only after the whole item list is read, so a parent
            // stored later in the list is still found.
            for (int i = 0; i < itemCount; i += 1)
            {
                var item = Items.List[i];
                item.ParentItemObject = FindItemObject(item.Parent_Item_ID, item.Parent_Object_ID);
            }

            ReadSortedIIDList<Function>(reader, Functions);

            reader.ReadEmbeddedList<EndItemSeverity>(Severities);
            ReadSortedIIDList<FailureMode>(reader, FailureModes);

            AggregateFailRate = reader.ReadDouble();
            UpdateFailureReferences();

            // Fault groups and test result references are loaded into the WorkbenchDiagnostic read
            // at the start of this method, not into this project.
            reader.ReadEmbeddedClassData<FaultGroupCollection>(workbenchDiagnostic.FaultGroups);
            reader.ReadEmbeddedClassData<TestCollection>(Tests);
            reader.ReadEmbeddedClassData<TestGroupCollection>(TestGroups);
            reader.ReadEmbeddedClassData<EVRALIX.Project.Tests.Results.TestResultsReferenceCollection>(workbenchDiagnostic.TestResultsConfiguration.TestResultsReferences);

            DiagnosticStrategy strategy;
            DiagnosticProcedure procedure;
            procedure = new DiagnosticProcedure();
            // A single byte is cast straight to DetectionApproach. The cast accepts any byte
            // value, even one that matches no named member.
            procedure.DetectionApproach = (DetectionApproach)reader.ReadByte();
            strategy = new DiagnosticStrategy();
            strategy.DiagnosticProcedures.Add(procedure);
            // Adds one new strategy holding one procedure to the existing DiagnosticStrategies
            // list without clearing it first.
            DiagnosticStrategies.Add(strategy);
        }
    }
}
