/*
 * Writes a diagnostic project into an embedded binary layout through a ProjectWriter.
 * WriteEmbeddedFormat sets the order of the layout: header strings, configuration and attributes,
 * ten design sections each passed to writer.EmbedDataFormat as a WriteData callback, then fault
 * groups built from repair steps, tests, and diagnostic steps from the first strategy. The writer
 * calls each callback with only itself, so fault-group writing passes its step through the field
 * _faultGroupStep. It also shares the field _isolatedProbability, which
 * WriteEmbeddedMaintenanceActionCollection fills and WriteEmbeddedFaultGroupStep then writes. Most
 * section methods return the sum of their Write results plus a fixed 2 or 6.
 */
using System;
using System.ComponentModel;

using EVRALIX.Serialization;

namespace EVRALIX.Project
{
    public sealed partial class ProjectData : EVRALIX.Serialization.IDSISerializer, IDisposable, EVRALIX.Xml.IXmlReader, EVRALIX.Xml.IXmlReaderPreProcess, EVRALIX.Xml.IXmlReaderPostProcessing, EVRALIX.Serialization.IDSIEmbeddedSerializer
    {
        /// <summary>
        /// writer.SourceObject must be a WorkbenchDiagnostic, because wd is used without a null
        /// check. A reader must consume the fields in exactly the order they are written here.
        /// </summary>
        public int WriteEmbeddedFormat
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {
            writer.Write(DiagnosticDesignFILEVER);
            EVRALIX.Workbench.WorkbenchDiagnostic wd = writer.SourceObject as EVRALIX.Workbench.WorkbenchDiagnostic;

            //write Name and Descr.
            int filesize = writer.Write(wd.ParentItem.Name);
            filesize += writer.Write(this.Description);

            EVRALIX.EmbeddedFormat.EmbeddedDiagnosticConfiguration config = wd.EmbeddedConfiguration;

            //write Version 
            filesize += writer.Write(config);
            filesize += writer.Write(this.Version);

            filesize += writer.Write(this.Attributes);
            filesize += writer.Write(this.Parameters);

            // EmbedDataFormat invokes each delegate with this writer and returns its size, so the
            // order of these calls is the order of the sections in the output.
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteUnitSystemInfo));
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedDesignCommentsCollection));
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedItemCollection));
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedIoObjectCollection));
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedAnnoObjectCollection));
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedFunctionCollection));
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedSeveritiesCollection));
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedFailureModeCollection));
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedNetCollection));
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedSymbolCollection));
            writer.Write(this.AggregateFailRate);

            //write Maintenance Actions ************************************************
            EVRALIX.Project.Maintenance.EmbeddedFaultGroupCollection efgc = new EVRALIX.Project.Maintenance.EmbeddedFaultGroupCollection();
            EVRALIX.Project.Diagnostics.DiagnosticStrategy fs = this.FirstStrategy;
            EVRALIX.Project.Diagnostics.DiagnosticProcedure fp = this.FirstProcedure;
            if (fs != null && fp != null)
            {
                foreach (EVRALIX.Project.Diagnostics.DiagnosticProcedure dp in fs.DiagnosticProcedures)
                {
                    foreach (EVRALIX.Project.Diagnostics.DiagnosticStep ds in dp.DiagnosticSteps)
                    {
                        // Only non-null steps whose execution kind is Repair go into the fault
                        // group collection, together with the diagnostic.
                        if (ds != null && ds.Execution.ExecutionKind == EVRALIX.Project.Diagnostics.DiagnosticExecutionTypes.Repair)
                        {
                            efgc.UpsertFaultGroup(ds, wd);
                        }
                    }
                }
            }
            filesize += writer.Write(efgc);

            //write Test & Test Groups ************************************************
            filesize += writer.Write(this.Tests);
            filesize += writer.Write(this.TestGroups);
            // Collects the repair item IDs of every procedure in the first strategy. It is written
            // at the end of the method and stays empty when there is no strategy or procedure.
            EVRALIX.Collections.SortedIntList resources = new Collections.SortedIntList();
            filesize += writer.Write(wd.TestResultsConfiguration.TestResultsReferences);

            if (fs != null && fp != null)
            {

                // Gathers the steps of all procedures into one list. The steps are then written as
                // a count followed by one record each, through the diagnostics extension method.
                IDs.SortedIIDList<EVRALIX.Project.Diagnostics.DiagnosticStep> dos = new IDs.SortedIIDList<EVRALIX.Project.Diagnostics.DiagnosticStep>();
                //write diagnostic strategies ************************************************
                foreach (EVRALIX.Project.Diagnostics.DiagnosticProcedure dp in fs.DiagnosticProcedures)
                {
                    EVRALIX.Project.IDs.SortedIIDList<EVRALIX.Project.Diagnostics.DiagnosticStep>.AddAll(resources, dp.RepairItems);
                    foreach (EVRALIX.Project.Diagnostics.DiagnosticStep ds in dp.DiagnosticSteps)
                    {
                        dos.Add(ds);
                    }
                }
                // The detection approach of the first procedure is stored as a single byte, ahead
                // of the step count.
                writer.Write((byte)this.FirstProcedure.DetectionApproach);

                int count = dos.Count;
                writer.Write(count);

                for (int i = 0; i < count; i++)
                {
                    EVRALIX.Project.Diagnostics.DiagnosticStep ds = dos.List[i];
                    filesize += EVRALIX.Project.Diagnostics.ProjectWriterExtensions.WriteEmbeddedFormat(writer, ds);
                }
            }

            filesize += writer.Write(resources);

            return filesize;
        }

        /// <summary>
        /// Writes one embedded record for each Repair step of the first strategy. If there is no
        /// strategy or procedure, only the version and a zero count are written, and the method
        /// returns 6.
        /// </summary>
        private int WriteEmbeddedFaultGroupCollection(EVRALIX.Serialization.ProjectWriter writer)
        {
            writer.Write(EmbeddedFaultGroupCollectionFILEVER);

            EVRALIX.Project.Diagnostics.DiagnosticStrategy fs = this.FirstStrategy;
            EVRALIX.Project.Diagnostics.DiagnosticProcedure fp = this.FirstProcedure;
            new Maintenance.EmbeddedFaultGroupCollection();
            IDs.SortedIIDList<EVRALIX.Project.Diagnostics.DiagnosticStep> dos = new IDs.SortedIIDList<EVRALIX.Project.Diagnostics.DiagnosticStep>();
            if (fs != null && fp != null)
            {
                foreach (EVRALIX.Project.Diagnostics.DiagnosticProcedure dp in fs.DiagnosticProcedures)
                {
                    foreach (EVRALIX.Project.Diagnostics.DiagnosticStep ds in dp.DiagnosticSteps)
                    {
                        if (ds!=null && ds.Execution.ExecutionKind == EVRALIX.Project.Diagnostics.DiagnosticExecutionTypes.Repair)
                        {
                            dos.Add(ds);
                        }
                    }
                }
            }

            int count = dos.Count;
            writer.Write(count);
            int filesize = 0;

            for (int i = 0; i < count; i++)
            {
                EVRALIX.Project.Diagnostics.DiagnosticStep ds = dos.List[i];
                // The WriteData delegate receives only the writer, so the step is handed over
                // through this field. The field must be set before each EmbedDataFormat call.
                this._faultGroupStep = ds;
                filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedFaultGroupStep));
            }
            return 6 + filesize;
        }

        /// <summary>
        /// Saves all of the data contained in a FaultGroup
        /// </summary>
        public int WriteEmbeddedFaultGroupStep(EVRALIX.Serialization.ProjectWriter writer)
        {
            // The step comes from _faultGroupStep, so the caller must set it first. ds.Execution
            // must be a MaintenanceProcedureExecution, or mpe is null and reading mpe.ID throws.
            writer.Write(EmbeddedFaultGroupFILEVER);
            int filesize = 0;
            var fromWriter = writer.SourceObject as EVRALIX.Workbench.WorkbenchDiagnostic;

            EVRALIX.Project.Diagnostics.DiagnosticStep ds = this._faultGroupStep;

            EVRALIX.Project.Maintenance.FaultGroup fg = ds.FaultGroup;

            EVRALIX.Project.Diagnostics.MaintenanceProcedureExecution mpe = ds.Execution as EVRALIX.Project.Diagnostics.MaintenanceProcedureExecution;
            writer.Write(mpe.ID);

            // A fault group whose name starts with "Pass" is written under the step's name
            // instead. For example, group "Pass 1" on step "Check pump" writes "Check pump".
            if (fg.Name.StartsWith("Pass"))
            {
                filesize = writer.Write(ds.Name);
            }
            else
            {
                filesize = writer.Write(fg.Name);
            }

            filesize = writer.Write(fg.Description);

            string fc = fromWriter.EmbeddedConfiguration.FaultCodeAttribute;
            string fcValue = null;
            // The procedure is looked up by the execution ID and may be null. That decides both
            // how the fault code is found and which attribute collection closes the record.
            EVRALIX.Project.Maintenance.MaintenanceProcedure mp = this.FindMaintenanceProcedureByID(ds.Execution.ID);

            // The configured fault code attribute chooses the source. An empty value gives an
            // empty code, and "Name" gives the fault group name. A value starting with "Fault
            // Information" looks up a maintenance procedure attribute, using the text after that
            // prefix as its name. Anything else gives an empty code.
            if (fc == null || fc == string.Empty)
            {
                fcValue = string.Empty;
            }
            else if(fc.Equals("Name"))
            {
                fcValue = fg.Name;
            }
            else if (fc.StartsWith("Fault Information"))
            {
                // Only the prefix is removed. For example, "Fault InformationPart No" looks up the
                // attribute "Part No", and a space right after the prefix would stay in the name.
                string aname = fc.Substring("Fault Information".Length);
                if (mp == null)
                {
                    fcValue = string.Empty;
                }
                else
                {
                    EVRALIX.Project.Types.Attr asn = mp.Attributes.FindByName(aname);
                    if (asn != null)
                    {
                        fcValue = asn.AsString();
                    }
                    else
                    {
                        fcValue = string.Empty;
                    }
                }
            }
            else
            {
                fcValue = string.Empty;
            }
            filesize = writer.Write(fcValue);
            filesize += writer.Write(string.Empty);

            // The probability is reset before the maintenance actions are embedded, because that
            // callback adds each action's IsolatedFailProb to it. The total is written only after
            // the suspected connections, so it must follow the EmbedDataFormat call.
            this._isolatedProbability = 0;
            filesize += writer.EmbedDataFormat(new EVRALIX.Serialization.ProjectWriter.WriteData(WriteEmbeddedMaintenanceActionCollection));
            filesize += writer.Write(fg.RootFunction_IDs);

            filesize += writer.Write(fg.RootFailureMode_IDs);
            filesize += writer.Write(mpe.SuspectedConnections);
            writer.Write(this._isolatedProbability);

            // When a maintenance procedure was found, its attributes are written; otherwise the
            // fault group's attributes are written.
            if (mp != null)
            {
                filesize += writer.Write(mp.Attributes);
            }
            else
            {
                new EVRALIX.Project.Types.AttributeCollection();
                filesize += writer.Write(fg.Attributes);
            }

            return 6 + filesize;
        }

        /// <summary>
        /// Writes the same version header in both branches, but the data comes from different
        /// places. With a matching maintenance procedure, each of its actions is written, and their
        /// IsolatedFailProb values are summed into _isolatedProbability; for example, 0.2 and 0.3
        /// give 0.5. Without one, a new action is written for each fault group repair item, and the
        /// probability stays zero.
        /// </summary>
        private int WriteEmbeddedMaintenanceActionCollection(EVRALIX.Serialization.ProjectWriter writer)
        {
            EVRALIX.Project.Maintenance.FaultGroup fg = this._faultGroupStep.FaultGroup;
            EVRALIX.Project.Maintenance.MaintenanceProcedure mp  = this.FindMaintenanceProcedureByID(this._faultGroupStep.Execution.ID);
            // Resetting here as well means the total covers only the current step's actions,
            // whichever caller runs this method.
            this._isolatedProbability = 0;

            if (mp != null)
            {
                // First, write the version of the section:
                writer.Write(MaintenanceActionCollectionFILEVER);

                #region WRITE MAINTENANCE ACTION DATA
                int Count = mp.Actions.Count;
                writer.Write(Count);
                int filesize = 0;


                for (int i = 0; i < Count; i++)
                {
                    EVRALIX.Project.Maintenance.MaintenanceAction ma = mp.Actions[i];
                    this._isolatedProbability += ma.IsolatedFailProb;
                    filesize += writer.Write(ma);
                }
                #endregion

                return 6 + filesize;
            }

            // If the process gets to this point, we are going to write out the maintenance 
            //  procedure that is in the FaultGroup from the diagnostic crawler.
            // First, write the version.
            writer.Write(MaintenanceActionCollectionFILEVER);


            #region WRITE MAINTENANCE ACTION DATA
            int count = fg.RepairItems.Count;
            writer.Write(count);
            int Filesize = 0;


            for (int i = 0; i < count; i++)
            {
                // Each action is freshly constructed and given only its DesignItem, so all its
                // other fields keep the constructor's defaults.
                EVRALIX.Project.Maintenance.MaintenanceAction ma = new Maintenance.MaintenanceAction();

                ma.DesignItem = fg.RepairItems[i];
                Filesize += writer.Write(ma);
            }
            #endregion

            return 6 + Filesize;
        }

        /// <summary>
        /// Writes a version, then lets the shared sorted-ID helper write the list. The returned
        /// size is the helper's result plus 2.
        /// </summary>
        private int WriteEmbeddedAnnoObjectCollection
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {
            writer.Write( EmbeddedAnnoObjectCollectionFILEVER);

            int filesize = this.WriteEmbeddedSortedIIDListFormat<EVRALIX.Project.Design.AnnoObject>(writer, this.AnnoObjects);

            return 2 + filesize;

        }

        /// <summary>
        /// The comments are written as a count followed by each comment in index order. With no
        /// comments, the method returns 6.
        /// </summary>
        private int WriteEmbeddedDesignCommentsCollection
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {
            writer.Write(EmbeddedDesignCommentsCollectionFILEVER);
            int count, i;
            count = this.DesignComments.Count;
            writer.Write(count);
            int filesize = 0;
            for (i = 0; i < count; i++)
                filesize += writer.Write(this.DesignComments[i]);
            return 6 + filesize;
        }

        /// <summary>
        /// The item, IO object, function, failure mode, net and symbol sections all follow the same
        /// pattern: a version, then the shared sorted-ID list helper, then a return of 2 plus the
        /// helper's size.
        /// </summary>
        private int WriteEmbeddedItemCollection
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {
            writer.Write(EmbeddedItemCollectionFILEVER);

            int filesize = this.WriteEmbeddedSortedIIDListFormat<EVRALIX.Project.Design.Item>(writer, this.Items);

            return 2 + filesize;

        }

        private int WriteEmbeddedIoObjectCollection
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {
            writer.Write(EmbeddedIoOjbectCollectionFILEVER);

            int filesize = this.WriteEmbeddedSortedIIDListFormat<EVRALIX.Project.Design.IoObject>(writer, this.IoObjects);

            return 2 + filesize;

        }

        private int WriteEmbeddedFunctionCollection
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {
            writer.Write(EmbeddedFunctionCollectionFILEVER);

            int filesize = this.WriteEmbeddedSortedIIDListFormat<EVRALIX.Project.Design.Function>(writer, this.Functions);

            return 2 + filesize;

        }

        private int WriteEmbeddedSeveritiesCollection
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {
            writer.Write(EmbeddedSeveritiesCollectionFILEVER);

            // Severities are written through the writer's generic embedded-list method rather than
            // the sorted-ID helper used by the other sections.
            int filesize = writer.WriteEmbeddedList<EVRALIX.Project.Design.EndItemSeverity>(this.Severities);

            return 2 + filesize;

        }

        private int WriteEmbeddedFailureModeCollection
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {
            writer.Write(EmbeddedFailureModeCollectionFILEVER);

            int filesize = this.WriteEmbeddedSortedIIDListFormat<EVRALIX.Project.Design.FailureMode>(writer, this.FailureModes);

            return 2 + filesize;

        }

        private int WriteEmbeddedNetCollection
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {
            writer.Write(EmbeddedNetCollectionFILEVER);

            int filesize = this.WriteEmbeddedSortedIIDListFormat<EVRALIX.Project.Design.Net>(writer, this.Nets);

            return 2 + filesize;

        }

        private int WriteEmbeddedSymbolCollection
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {

            writer.Write(EmbeddedSymbolCollectionFILEVER);

            int filesize = this.WriteEmbeddedSortedIIDListFormat<EVRALIX.Project.Design.Symbol>(writer, this.Symbols);

            return 2 + filesize;
        }

        /// <summary>
        /// Writes the model and model version, then three empty strings, so the section always
        /// holds five strings after its version.
        /// </summary>
        private int WriteUnitSystemInfo
        (
            EVRALIX.Serialization.ProjectWriter writer
        )
        {
            writer.Write(UnitSystemInfoFILEVER);
            
            int size = 0;
            size = writer.Write(this.Model);
            size += writer.Write(this.ModelVersion);
            size += writer.Write(string.Empty);
            size += writer.Write(string.Empty);
            size += writer.Write(string.Empty);

            return 2 + size;
        }
    }
}
