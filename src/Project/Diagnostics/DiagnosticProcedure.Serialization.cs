/*
 * DiagnosticStrategy holds a set of diagnostic procedures, loaded either from a versioned binary
 * project stream or from XML through the MlReader callbacks InitializeReader, Import and
 * ReaderPostProcessing. Both load paths end in PostRead, which splits the procedures into primary
 * and secondary lists and links each procedure-execution step to its target procedure by ID. The
 * XML path relies on the shared static DiagStratIDs.StratIDs. The "name" element fills it, later
 * elements use it to turn string IDs into ints, and post-processing clears it again. Write emits
 * fields in the same order Read consumes them.
 */
using System;
using System.Collections.Generic;

using EVRALIX.Serialization;
using EVRALIX.Xml;
using Td = EVRALIX.Project.Types;
using X = System.Xml;

namespace EVRALIX.Project.Diagnostics
{
	public class DiagnosticStrategy : IDSISerializer, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing
	{
		#region Variables and Properties

		#region Variables

		/// <summary>
		/// Full list of procedures. The primary and secondary lists are filled only by PostRead,
		/// not when procedures are added here.
		/// </summary>
		private DiagnosticProcedureCollection procedures;
		private DiagnosticProcedureCollection primaryProcedures;
		private DiagnosticProcedureCollection secondaryProcedures;
		private ProjectData design;

		#endregion

		#region Properties

		public int ID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public Td::DiagMLVersion Version { get; set; }

		#region StartDiagnosticProcedure_ID

		public int StartDiagnosticProcedure_ID { get; set; }

		/// <summary>
		/// Returns the diagnostic procedure with the StartDiagnosticProcedureID.
		/// </summary>
		public DiagnosticProcedure StartDiagnosticProcedure
		{
			get
			{
				// Gives null when no procedure carries that ID, for example after Initialize
				// unless some procedure has ID 0.
				return FindProcedureById(StartDiagnosticProcedure_ID);
			}
		}

		#endregion

		/// <summary>
		/// Holds all the diagnostic procedures held by this diagnostic strategy.
		/// </summary>
		public DiagnosticProcedureCollection DiagnosticProcedures
		{
			get { return procedures; }
		}

		public DiagnosticProcedureCollection PrimaryProcedures
		{
			get { return primaryProcedures; }
		}

		public DiagnosticProcedureCollection SecondaryProcedures
		{
			get { return secondaryProcedures; }
		}

		/// <summary>
		/// The project data this diagnostic strategy belongs to.
		/// </summary>
		public ProjectData Design
		{
			get { return design; }
		}
		#endregion

		public bool IsMultipleProcedures
		{
			get
			{
				// Only meaningful after PostRead has sorted the procedures, since the primary list
				// is empty until then.
				return PrimaryProcedures.Count > 1;
			}
		}

		/// <summary>
		/// Describes whether this DS has Multilevel recursion or not.
		/// </summary>
		public bool IsMultilevel { get; private set; }

		#endregion // Variables and Properties

		public DiagnosticStrategy()
		{
			Initialize();	
		}

		#region Managing the Diagnostic Strategy
		/// <summary>
		/// Resets the diagnostic strategy to its initial state.
		/// </summary>
		public void Initialize()
		{
			ID = 0;
			// Clears the shared string-to-int ID map that the XML import fills and reads.
			EVRALIX.Project.IDs.DiagStratIDs.StratIDs = null;
			StartDiagnosticProcedure_ID = 0;
			procedures = new DiagnosticProcedureCollection();
			Name = "";
			Description = "";
			Version = null;
			primaryProcedures = new DiagnosticProcedureCollection();
			secondaryProcedures = new DiagnosticProcedureCollection();
			
		}
		#endregion

        public void Release()
        {
            ReleaseProcedures(true);

            GC.SuppressFinalize(this);
        }

        public void Dispose() => Release();

        public void ReleaseProcedures(bool disposing)
        {
            // With disposing false nothing is released.
            if (disposing)
            {
                procedures.Dispose();
            }
        }


		#region Serialization and Deserialization

		#region Read
		public void Read(ProjectReader reader)
		{
			// The leading version short decides below how the procedures are stored.
			short version = reader.ReadShort();
			// The owning project comes from the static ProjectData.project, not from the stream.
			design = EVRALIX.Project.ProjectData.project;
			Name = StrUtils.SafeReadNext(reader);
			Description = StrUtils.SafeReadNext(reader);
			Version = reader.ReadObject<Td::DiagMLVersion>();
			StartDiagnosticProcedure_ID = reader.ReadInt();

			#region Reading the Diagnostic Procedures "Node"
			// Streams older than FILEVER (3) store a plain list of procedures. Version 3 and later
			// let the collection read its own node.
			if (version < FILEVER)
			{
				// Older versions hold a LIST of DPs embedded within the DS, and not its own node.
				#region Handling Embedded DPs
				List<DiagnosticProcedure> embeddedProcedures = reader.ReadList<DiagnosticProcedure>();
				foreach (DiagnosticProcedure procedure in embeddedProcedures)
					procedures.Add(procedure);
				#endregion
			}
			else
			{
				procedures.Read(reader);
			}

			// Parents are set before PostRead so every procedure already knows its strategy when
			// references are resolved.
			if (procedures != null)
			{
				for (int x = 0, count = procedures.Count; x < count; x++)
					procedures[x].ParentStrategy = this;
			}
			#endregion // Reading the Diagnostic Procedures "Node"

			#region Post-Reading Initialization
			// Must run after the whole list is loaded, because execution references are looked up
			// among all procedures.
			PostRead();
			#endregion
		}
		#endregion // Read

		#region Write

		/// <summary>
		/// Written first by Write and compared against by Read to choose the procedures layout.
		/// </summary>
		static readonly short FILEVER = 3;

		public int Write(ProjectWriter writer)
		{
			int dataLength = 0;

			writer.Write(FILEVER);

			// Field order here must match Read: version, Name, Description, Version, start ID,
			// procedures.
			dataLength = writer.WriteSafe(Name);
			dataLength += writer.WriteSafe(Description);
			dataLength += writer.WriteSafe(Version);
			writer.Write(StartDiagnosticProcedure_ID);
			dataLength += procedures.Write(writer);

			// The 6 covers the 2-byte version short and the 4-byte start ID, which are not counted
			// in the other return values.
			return 6 + dataLength;
		}

		#endregion Write

		#region Post Deserialization Support

		/// <summary>
		/// Sorts the procedures into primary and secondary ones and initializes references for
		/// DiagnosticProcedureExecutions to refer to their procedures.
		/// </summary>
		private void PostRead()
		{
			using (IEnumerator<DiagnosticProcedure> enumerator = procedures.GetProcedureEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DiagnosticProcedure p = enumerator.Current;

					// Level 1 is primary. Any other level goes to the secondary list and marks the
					// strategy as multilevel.
					if ((byte)p.Level == 1)
					{
						primaryProcedures.Add(p);
					}
					else
					{
						secondaryProcedures.Add(p);
						IsMultilevel = true;
					}

					foreach (AbstractStep step in p.ProcedureSteps)
					{
						DiagnosticProcedureExecution exec = step.Execution as DiagnosticProcedureExecution;
						if (exec != null)
						{
							// The execution's ID is resolved against the whole procedures
							// collection, so a step can point to a procedure listed later.
							exec.Procedure = procedures.FindById(exec.ID);
						}
					}
				}
			}
		}
		#endregion

		#region Lookup
		/// <summary>
		/// Performs an O(N) lookup for the Diagnostic Procedure with identifier ID.
		/// </summary>
		/// <param name="id">The ID of the diagnostic procedure to look for.</param>
		/// <returns>Returns the DP with that ID, null if it doesn't exist.</returns>
		public DiagnosticProcedure FindProcedure(int id) => FindProcedureById(id);
		public DiagnosticProcedure GetProcedure(int id) => FindProcedureById(id);

		public DiagnosticProcedure FindProcedureById(int id)
		{
			// Scans from the end, so when IDs repeat the last matching procedure is returned.
			for (int x = DiagnosticProcedures.Count - 1; x >= 0; x--)
				if (DiagnosticProcedures[x].ID == id)
					return DiagnosticProcedures[x];

			return null;
		}
		#endregion

		#region String and misc support
		public override string ToString()
		{
			// Falls back to Description when Name is empty or only whitespace.
			return Name.Trim().Length > 0 ? Name : Description;
		}
		#endregion

		#endregion // Serialization and Deserialization

		#region Xml Support

		void IXmlReaderPreProcess.InitializeReader(MlReader reader)
		{
			// The incoming parent is kept as the design, and the strategy becomes the parent that
			// nested elements see.
			design = (ProjectData)reader.Parent;
			reader.Parent = this;
		}

		bool IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
		{
			// The NodeName argument is replaced by the reader's current local name.
			NodeName = reader.LocalName;

			if (String.Equals(NodeName, "name"))
			{
				Name = reader.ReadString(NodeName);
				// The "name" element must come first. The ID map it loads is required by
				// startingDiagnosticProcedure and diagnosticProcedure, which throw without it.
				EVRALIX.Project.IDs.DiagStratIDs.StratIDs = ProjectLoader.loader.FindDiagnosticStrategyIDs(Name);
			}
			else if (String.Equals(NodeName, "description"))
				Description = reader.ReadString(NodeName);
			else if (String.Equals(NodeName, "version"))
				Version = reader.ReadClassData<EVRALIX.Project.Types.DiagMLVersion>(NodeName);
			else if (String.Equals(NodeName, "startingDiagnosticProcedure"))
				if (EVRALIX.Project.IDs.DiagStratIDs.StratIDs != null)
					StartDiagnosticProcedure_ID = EVRALIX.Project.IDs.DiagStratIDs.StratIDs.GetIntID(reader.ReadString(NodeName));
				else
					throw new Exceptions.InvalidDiagMLStructureException("No EquipmentStratID found prior to startingDiagnosticProcedure.");
			else if (String.Equals(NodeName, "diagnosticProcedure"))
			{
				if (EVRALIX.Project.IDs.DiagStratIDs.StratIDs != null)
					DiagnosticProcedures.Add(reader.ReadClassData<DiagnosticProcedure>(NodeName));
				else
					throw new Exceptions.InvalidDiagMLStructureException("No EquipmentStratID found prior to startingDiagnosticProcedure.");
			}
			else
				return false;

			return true;
		}

		void IXmlReaderPostProcessing.ReaderPostProcessing(EVRALIX.Xml.MlReader reader)
		{
			// The parent is cleared before the procedures are sorted and linked.
			reader.Parent = null;
			PostProcessing();
		}

		/// <summary>
		/// Performs post processing necessary for sanity of the DiagnosticStrategy and related objects, including resolving
		/// procedure references among others.
		/// </summary>
		private void PostProcessing()
		{
			// Clears the shared ID map so a later strategy does not reuse this one's IDs.
			EVRALIX.Project.IDs.DiagStratIDs.StratIDs = null;

			PostRead();
		}

		#endregion
	}
}
