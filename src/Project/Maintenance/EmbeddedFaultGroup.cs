/*
 * Captures a fault group reached by a maintenance-procedure diagnostic step as a self-contained
 * record that can be embedded in a diagnostic's serialized data. CreateFromDiagnostic finds the
 * design's maintenance procedure for the step's execution, picks a description according to the
 * fault group's description source, and copies actions, suspected items and attributes into the
 * record. WriteEmbeddedFormat emits a short format version and then every field, and
 * ReadEmbeddedFormat consumes them in the same order into the collections the constructor creates,
 * so the two sequences must change together.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TXTextControl;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.References;
using EVRALIX.Project.Text;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Collections;
using EVRALIX.DataConverters;
using EVRALIX.Workbench;

namespace EVRALIX.Project.Maintenance
{
	/// <summary>
	/// A version of a Fault Group that is embedded in a diagnostic for serialization.
	/// </summary>
	internal class EmbeddedFaultGroup : IDSIEmbeddedSerializer
	{
		/// <summary>
		/// Written first by WriteEmbeddedFormat as the format version of the embedded record.
		/// </summary>
		private static readonly short EmbeddedFILEVER = 1;
		public int ID { get; set; }
		public string Name { get; set; }
		public string DefaultDescription { get; set; }
		public string DesignDescription { get; set; }
		/// <summary>
		/// These private collections are created by the constructor and filled in place by
		/// CreateFromDiagnostic and ReadEmbeddedFormat; neither replaces them.
		/// </summary>
		private MaintenanceActionCollection MaintenanceActions { get; set; }
		private SortedIntList SuspectedFunctions { get; set; }
		private SortedIntList SuspectedFailureModes { get; set; }
		private SuspectedConnections SuspectedConnections { get; set; }
		public AttributeCollection Attributes { get; set; }

		/// <summary>
		/// Default Constructor
		/// </summary>
		public EmbeddedFaultGroup()
		{
			// The initial ID comes from a resource table; CreateFromDiagnostic overwrites it with
			// the execution's procedure ID, and reading overwrites it from the stream.
			this.ID = ResourceArrays.GetInt32Element(1);
			// Every string and collection is set here, so writing a fresh record passes no null
			// string or collection to the writer.
			this.DesignDescription = string.Empty;
			this.SuspectedConnections = new SuspectedConnections();
			this.SuspectedFailureModes = new SortedIntList();
			this.SuspectedFunctions = new SortedIntList();
			this.Name = string.Empty;
			this.DefaultDescription = string.Empty;
			this.Attributes = new AttributeCollection();
			this.MaintenanceActions = new MaintenanceActionCollection();
		}

		/// <summary>
		/// Build an Embedded Fault Group based on a Diagnostic Step and the ProjectData
		/// </summary>
		public static EmbeddedFaultGroup CreateFromDiagnostic(DiagnosticStep step, WorkbenchDiagnostic diagnostic)
		{
			// Returns null instead of throwing when any required piece is missing: no diagnostic,
			// no design, a step that is not a maintenance procedure, no execution or fault group,
			// or no matching procedure in the design.
			if (diagnostic == null) return null;
			ProjectData design = diagnostic.Design;
			if (design == null) return null;

			// The null test on step must come first; short-circuiting keeps a null step from being
			// dereferenced through Execution.
			if (step == null || step.Execution.ExecutionKind != DiagnosticExecution.Type.MaintenanceProcedure) return null;

			MaintenanceProcedureExecution execution = step.Execution as MaintenanceProcedureExecution;
			FaultGroup fg = step.FaultGroup;
			if (execution == null || fg == null) return null;

			MaintenanceProcedure mp = design.FindMaintenanceProcedureByID(execution.ID);
			if (mp == null) return null;

			EmbeddedFaultGroup efg = new EmbeddedFaultGroup();

			string defaultDescription;
			// Fallback descriptions come from the defaults of the workbench strategy that matches
			// the design's first strategy.
			DiagnosticDefaults defaults = diagnostic.FindWorkbenchStrategy(design.FirstStrategy).Defaults;

			efg.ID = execution.ID;

			DescriptionSource src = fg.DescriptionSource;
			TextSourceType type;
			DescriptionSourceDefinition defn = src.Definition;
			type = src.TextSource;

			// Sources without text of their own, a missing attribute and a missing reference
			// document all fall back to the fault group defaults.
			switch (type)
			{
				case TextSourceType.Default:
				case TextSourceType.DetectionAttribute:
				case TextSourceType.DetectionReferenceDocument:
				case TextSourceType.NotShown:
					defaultDescription = defaults.FaultGroupDefaults.GetFaultGroupDescription(design, fg);
					break;
				case TextSourceType.File:
					defaultDescription = GetDefaultDescriptionFromFile(design, src.TextReference, defaults, fg);
					break;
				case TextSourceType.Specified:
					// Specified text is stored in the text control's internal Unicode format, so
					// it is loaded into a temporary control to extract only the visible text, and
					// the control is disposed afterwards.
					TXTextControl.TextControl tx = TextUtility.CreateTextControl();
					tx.Load(src.SpecifedText, BinaryStreamType.InternalUnicodeFormat);
					defaultDescription = TextUtility.GetVisibleTextOnly(tx);
					TextUtility.Dispose(tx);
					break;
				case TextSourceType.Attribute:
					EVRALIX.Project.Types.Attr att;
					att = fg.Attributes.FindByName(src.Definition.AttributeName);
					if (att != null)
					{
						defaultDescription = AttributeModule.GetTextValue(att);
					}
					else
					{
						defaultDescription = defaults.FaultGroupDefaults.GetFaultGroupDescription(design, fg);
					}
					break;
				case TextSourceType.ReferenceDocument:
					EVRALIX.Project.References.DocumentReference dr;
					// The reference document is found by ID in the diagnostic, and its filename is
					// then read the same way as a File source.
					dr = diagnostic.DocumentReferences.FindByID(src.DocumentReferenceID);
					if (dr != null)
					{
						defaultDescription = GetDefaultDescriptionFromFile(design, dr.Filename, defaults, fg);
					}
					else
					{
						defaultDescription = defaults.FaultGroupDefaults.GetFaultGroupDescription(design, fg);
					}
					break;
				default:
					defaultDescription = defaults.FaultGroupDefaults.GetFaultGroupDescription(design, fg);
					break;
			}
			// Replaces blank results from the branches above, such as the empty string returned
			// for a missing file or specified text with no visible characters, with the fault
			// group defaults.
			if (string.IsNullOrWhiteSpace(defaultDescription) == true)
			{
				defaultDescription = defaults.FaultGroupDefaults.GetFaultGroupDescription(design, fg);
			}

			efg.Name = fg.Name;
			efg.DefaultDescription = defaultDescription;
			// The design description comes from the maintenance procedure, not from the fault
			// group.
			efg.DesignDescription = mp.Description;

			foreach (MaintenanceAction a in mp.Actions)
			{
				efg.MaintenanceActions.AddAction(a);
			}

			// Suspected functions and failure modes are the execution's root IDs, added to sorted
			// lists.
			foreach (int p in execution.RootFunction_IDs)
			{
				efg.SuspectedFunctions.Add(p);
			}

			foreach (int p in execution.RootFailureMode_IDs)
			{
				efg.SuspectedFailureModes.Add(p);
			}

			foreach (EVRALIX.Project.Diagnostics.SuspectedConnection p in execution.SuspectedConnections.DownstreamInputs)
			{
				efg.SuspectedConnections.DownstreamInputs.Add(p);
			}

			foreach (EVRALIX.Project.Diagnostics.SuspectedConnection p in execution.SuspectedConnections.UpstreamInputs)
			{
				efg.SuspectedConnections.UpstreamInputs.Add(p);
			}

			foreach (EVRALIX.Project.Types.Attr attribute in mp.Attributes)
			{
				efg.Attributes.Add(attribute);
			}

			return efg;
		}

		/// <summary>
		/// Reads the default description from a referenced file.
		/// Returns an empty string when the file does not exist and the design's
		/// default description when the file type is not supported.
		/// </summary>       
		private static string GetDefaultDescriptionFromFile(ProjectData design, string file, DiagnosticDefaults defaults, FaultGroup faultGroup)
		{
			string text = string.Empty;

			// The reference is resolved against the design's root path before its existence is
			// checked.
			string loadFileName = ProjectGlobals.GetFullPathToDocumentReference(design.RootPath, file);

			if (EVRALIXFile.FileExists(loadFileName) == false)
			{
				return text;
			}

			// The extension is compared lower-cased; a null extension and any unrecognized
			// extension both fall back to the defaults.
			string extension = Path.GetExtension(file)?.ToLower();
			if (extension == null)
			{
				return defaults.FaultGroupDefaults.GetFaultGroupDescription(design, faultGroup);
			}

			// The first two resolved extensions are read as plain text.
			if (extension == StringResolver.GetString(121692) || extension == StringResolver.GetString(120345))
			{
				using (StreamReader reader = new StreamReader(loadFileName))
				{
					text = reader.ReadToEnd();
				}
			}
			else if (extension == StringResolver.GetString(110354))
			{
				// The third extension holds text-control data in the internal Unicode format; the
				// whole file is read into a byte array and only its visible text is kept, as for
				// Specified text.
				using (FileStream stream = new FileStream(loadFileName, FileMode.Open, FileAccess.Read))
				{
					using (BinaryReader reader = new BinaryReader(stream))
					{
						byte[] data = reader.ReadBytes((int)reader.BaseStream.Length);
						TXTextControl.TextControl tx = TextUtility.CreateTextControl();
						tx.Load(data, BinaryStreamType.InternalUnicodeFormat);
						text = TextUtility.GetVisibleTextOnly(tx);
						TextUtility.Dispose(tx);
					}
				}
			}
			else
			{
				text = defaults.FaultGroupDefaults.GetFaultGroupDescription(design, faultGroup);
			}
			return text;
		}

		/// <summary>
		/// Reads this object from the stream.
		/// </summary>
		public void ReadEmbeddedFormat(ProjectReader reader)
		{
			// Get the version of the maintenance procedure being read
			short version = reader.ReadFileVersion();

			// Fields follow the version in exactly the order WriteEmbeddedFormat writes them, and
			// the collections are filled in place.
			ID = reader.ReadInt();
			Name = reader.ReadString();
			DefaultDescription = reader.ReadString();
			DesignDescription = reader.ReadString();
			reader.ReadClassData(this.MaintenanceActions);
			reader.ReadSortedIntList(this.SuspectedFunctions);
			reader.ReadSortedIntList(this.SuspectedFailureModes);
			reader.ReadClassData(this.SuspectedConnections);
			reader.ReadClassData(this.Attributes);
		}

		/// <summary>
		/// Writes this object to the automation procedure
		/// Returns the number of bytes written
		/// </summary>
		public int WriteEmbeddedFormat(ProjectWriter writer)
		{
			// Return value contains the number of bytes written.
			int ret = 0;

			// Add support for future versions of this file using this field
			writer.Write(EmbeddedFILEVER);
			// Fixed-size values are counted by hand: 2 bytes for the version here and 4 for the ID
			// below, so the total is 6 before the first string.
			ret += sizeof(short);

			writer.Write(ID);
			ret += sizeof(int);                                           // ID;
			ret += writer.Write(Name);
			ret += writer.Write(DefaultDescription);
			ret += writer.Write(DesignDescription);
			// Strings and collections return their own byte counts, which are added to the total.
			ret += writer.Write(MaintenanceActions);
			ret += writer.Write(SuspectedFunctions);
			ret += writer.Write(SuspectedFailureModes);
			ret += writer.Write(SuspectedConnections);
			ret += writer.Write(Attributes);

			return ret;
		}
	}
}
