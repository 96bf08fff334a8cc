/*
 * Saves and restores a workbench session. Read and Write handle the binary form and must keep the
 * same field order. LoadFromFile decompresses a gzip session file, reads the stored text encoding
 * name and then the session object. WriteSuspectedFailures turns the suspected failure modes and
 * functions into an XML tree of suspects, with leaf paths and ratings written by
 * WriteLowestFailure and WriteItemData. LoadFrom copies another session's identity fields and,
 * when the design holds its strategy and procedure, replaces the collected test results.
 */
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.Suspects;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Workbench.Customer;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace EVRALIX.Workbench.Session
{
	public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSISerializer, IDisposable
	{
		#region Methods

		#region Private
		/// <summary>
		/// Always writes one Suspect_Items element, which stays empty when failures is null.
		/// Suspects from failure modes and from functions are merged under one root, so each
		/// top-level suspect is written as a single Suspect_Item.
		/// </summary>
		private void WriteSuspectedFailures(XmlWriter writer, SuspectedFailures failures, ProjectData design)
		{
			writer.WriteStartElement("Suspect_Items");
			if (failures != null)
			{
				RootFailureCollection failureModes = failures.SuspectedFailureModes;
				int count = failureModes.Count;
				// The root has no item and a zero probability; it is only a container whose
				// Children receive the collected suspects.
				SuspectItem mySuspectRoot = new SuspectItem(null, 0.0, new SuspectedConnectionCollection(),
						new SuspectedConnectionCollection());
				for (int i = 0; i < count; i++)
				{
					FailureMode failureMode = design.FailureModes.FindItem(failureModes[i].SuspectID);
					// Entries whose design object has no parent item are skipped and never reach
					// the output.
					if (failureMode.ParentItemObject != null)
					{
						SuspectItem item = SuspectItem.FindSuspect(failureMode, failures.RepairItems, failures);
						SuspectItem.CollectSuspects(mySuspectRoot.Children, item);
					}
				}
				RootFailureCollection functions = failures.SuspectedFunctions;
				int functionCount = functions.Count;
				for (int i = 0; i < functionCount; i++)
				{
					Function function = design.Functions.FindItem(functions[i].SuspectID);
					if (function.ParentItemObject != null)
					{
						SuspectItem item = SuspectItem.FindSuspect(function, failures.RepairItems, failures);
						SuspectItem.CollectSuspects(mySuspectRoot.Children, item);
					}
				}
				foreach (object child in mySuspectRoot.Children)
				{
					// Children may hold objects other than SuspectItem, and only SuspectItem
					// entries are written.
					if (!(child is SuspectItem))
						continue;
					SuspectItem suspectItem = (SuspectItem)child;
					writer.WriteStartElement("Suspect_Item");
					writer.WriteElementString("ID", suspectItem.Item.Name);
					// Leaf paths come before the ratings, so each Suspect_Item holds ID, then
					// LowestItem elements, then three Suspect_Rating elements.
					WriteLowestFailure(writer, suspectItem.Children, "");
					WriteItemData(writer, "SuspectType", suspectItem.FailProbability.ToString());
					WriteItemData(writer, "Status", suspectItem.MinProbability.ToString());
					WriteItemData(writer, "SuspectProbability", suspectItem.MaxProbability.ToString());
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Produces mixed content: a Type child element naming the rating, followed by the value as
		/// plain text inside the same Suspect_Rating element.
		/// </summary>
		private void WriteItemData(XmlWriter writer, string typeString, string value)
		{
			writer.WriteStartElement("Suspect_Rating");
			writer.WriteElementString("Type", typeString);
			writer.WriteString(value);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Walks the suspect tree depth first and writes a LowestItem for each Function or
		/// FailureMode leaf, with the names of its ancestors joined by a fixed separator string. An
		/// empty context means the top level, so no separator is prefixed. For example, a child
		/// SuspectItem named A holding a FailureMode named M yields A, the separator, then M. Items
		/// of other types are ignored, and a null or empty list writes nothing.
		/// </summary>
		private void WriteLowestFailure(XmlWriter writer, List<object> list, string context)
		{
			if (list == null || list.Count == 0)
			{
				return;
			}

			foreach (object item in list)
			{
				if (item is SuspectItem suspect)
				{
					SuspectItem suspectItem = suspect;
					string value = context.Length > 0 ? string.Concat(context, "Xnw0eE7fGBUFFQrQb5psRA==", suspectItem.Item.Name)
						: suspectItem.Item.Name;
					WriteLowestFailure(writer, suspectItem.Children, value);
				}
				else if (item is ItemList itemList)
				{
					string value = context.Length > 0 ? string.Concat(context, "Xnw0eE7fGBUFFQrQb5psRA==", itemList.Item.Name)
						: itemList.Item.Name;
					WriteLowestFailure(writer, itemList.Children, value);
				}
				else if (item is Function)
				{
					// Functions are labelled with the type text "Failure", while failure modes
					// below are labelled "Failure Mode".
					writer.WriteStartElement("LowestItem");
					writer.WriteElementString("Type", "Failure");
					string functionPath = context.Length > 0 ? string.Concat(context, "Xnw0eE7fGBUFFQrQb5psRA==", ((Function)item).Name)
						: ((Function)item).Name;
					writer.WriteString(functionPath);
					writer.WriteEndElement();
				}
				else if (item is FailureMode)
				{
					writer.WriteStartElement("LowestItem");
					writer.WriteElementString("Type", "Failure Mode");
					string failureModePath = context.Length > 0 ? string.Concat(context, "Xnw0eE7fGBUFFQrQb5psRA==", ((FailureMode)item).Name)
						: ((FailureMode)item).Name;
					writer.WriteString(failureModePath);
					writer.WriteEndElement();
				}
			}
		}
		#endregion

		#region Public
		/// <summary>
		/// Reads the session stored at source through ReadFromFile and reports whether its
		/// WorkbenchGuid equals the diagnostic's Guid.
		/// </summary>
		public static bool MatchesSession(WorkbenchDiagnostic diag, string source)
		{
			WorkbenchSession workbenchSession = ReadFromFile(diag, source, true, Path.GetFileName(source), true);
			return diag.Guid == workbenchSession.WorkbenchGuid;
		}

		/// <summary>
		/// Customer, unit, strategy and file fields are copied unconditionally. Test results are
		/// taken over only when the design has the strategy and that strategy contains this
		/// instance's DiagnosticProcedure.
		/// </summary>
		public void LoadFrom(WorkbenchSession session, ProjectData design)
		{
			Customer = session.Customer;
			UUT = session.UUT;
			DiagnosticStrategy strat;
			DiagnosticStrategy = session.DiagnosticStrategy;
			UnitID = session.UnitID;
			// The lookup runs after DiagnosticStrategy is assigned, so it uses the id just copied
			// from session.
			strat = design.DiagnosticStrategies.Find((DiagnosticStrategy a) => a.ID == DiagnosticStrategy);
			Filename = session.Filename;
			SessionStarted = session.SessionStarted;
			if (strat == null)
			{
				return;
			}

			// DiagnosticProcedure is not copied above, so this tests the value this instance
			// already holds.
			if (!strat.DiagnosticProcedures.Exists((DiagnosticProcedure a) => a.ID == DiagnosticProcedure))
			{
				return;
			}

			// Existing results are cleared first so the copy replaces them instead of merging. The
			// results are then compiled once, and the sequence state is refreshed.
			CollectedTestResults.ClearAllResults();
			using (IEnumerator<TestResults> enumerator = session.CollectedTestResults.GetResultEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TestResults item = enumerator.Current;
					CollectedTestResults.AddResult(item, true);
				}
			}

			CollectedTestResults.CompileResults();
			RefreshSequenceState();
		}
		#endregion

		#region External

		public ColorLabelCollection StatusLabels { get; private set; }

		public ColorLabelCollection TestLabels {get; private set;}

		public ColorLabelCollection ObjectLabels { get; private set; }

		public ColorLabelCollection IOFlagLabels { get; private set; }

		public ColorLabelCollection NetLabels { get; private set; }

		/// <summary>
		/// Replaces the status and test label collections with fixed defaults, eight status labels
		/// and five test labels. Some colours are shared, such as Good for both "Good" and
		/// "Passed".
		/// </summary>
		public void InitializeLabels() 
		{
			StatusLabels = new ColorLabelCollection();
			StatusLabels.AddLabel(new ColorLabel(DefaultColors.Isolated, "Isolated", ColorLabelType.Default));
			StatusLabels.AddLabel(new ColorLabel(DefaultColors.IsolatedWithin, "Isolated Within", ColorLabelType.Default));
			StatusLabels.AddLabel(new ColorLabel(DefaultColors.PrimarySuspect, "Primary Suspect", ColorLabelType.Default));
			StatusLabels.AddLabel(new ColorLabel(DefaultColors.SecondarySuspect, "Secondary Suspect", ColorLabelType.Default));
			StatusLabels.AddLabel(new ColorLabel(DefaultColors.Good, "Good", ColorLabelType.Default));
			StatusLabels.AddLabel(new ColorLabel(DefaultColors.PartiallyGood, "Partially Good", ColorLabelType.Default));
			StatusLabels.AddLabel(new ColorLabel(DefaultColors.Session, "Session", ColorLabelType.Default));
			StatusLabels.AddLabel(new ColorLabel(DefaultColors.Location, "Location", ColorLabelType.Default));

			TestLabels = new ColorLabelCollection();
			TestLabels.AddLabel(new ColorLabel(DefaultColors.Good, "Passed", ColorLabelType.Default));
			TestLabels.AddLabel(new ColorLabel(DefaultColors.Interference, "Interference", ColorLabelType.Default));
			TestLabels.AddLabel(new ColorLabel(DefaultColors.Location, "Location", ColorLabelType.Default));
			TestLabels.AddLabel(new ColorLabel(DefaultColors.Stimuli, "Stimuli", ColorLabelType.Default));
			TestLabels.AddLabel(new ColorLabel(DefaultColors.RelatedNet, "Related Net", ColorLabelType.Default));
		}

		/// <summary>
		/// Without a design, the three collections are set to empty ones rather than left null.
		/// </summary>
		public void ApplyDesignLabels()
		{
			if (_design != null)
			{
				ObjectLabels = _design.ColorLabels.Object_Labels;
				NetLabels = _design.ColorLabels.Net_Labels;
				IOFlagLabels = _design.ColorLabels.IO_Labels;
			}
			else
			{
				ObjectLabels = new ColorLabelCollection();
				NetLabels = new ColorLabelCollection();
				IOFlagLabels = new ColorLabelCollection();
			}
		}

		/// <summary>
		/// Fields are read in the order Write emits them: header, name, strategy, procedure,
		/// timestamp, UUT, technician, then results. Changing one side alone makes existing files
		/// unreadable.
		/// </summary>
		public void Read(ProjectReader reader)
		{
			ObjectReader.Preprocess(reader);
			DiagnosticName = StringReaderWriter.Read(reader);
			DiagnosticStrategy = ReaderWriterUtils.ReadToIntWithMarker(reader);
			DiagnosticProcedure = ReaderWriterUtils.ReadToIntWithMarker(reader);
			SessionStarted = TimeStampPrep.ToTimestamp(TimeStampPrep.Read(reader));
			reader.ReadClassData(UUT);
			reader.ReadClassData(Technician);
			reader.ReadClassData(CollectedTestResults);
		}
        #endregion

        /// <summary>
        /// The returned total is 45 plus the counts reported by the string and class writes. The
        /// marker ints and the timestamp add nothing to it.
        /// </summary>
        public int Write(ProjectWriter writer) {
            int result = default;
            ObjectWriter.WriteHeader(writer, FILEVER);
            result += StringReaderWriter.Write(writer, DiagnosticName);
            ReaderWriterUtils.WriteIntWithMarker(writer, DiagnosticStrategy);
            ReaderWriterUtils.WriteIntWithMarker(writer, DiagnosticProcedure);
            TimeStamp timestamp = TimeStampPrep.ConvertTime(SessionStarted);
            TimeStampPrep.Write(writer, timestamp);
            result += ReaderWriterUtils.Write(writer, UUT);
            result += ReaderWriterUtils.Write(writer, this.Technician);
            result += ReaderWriterUtils.Write(writer, CollectedTestResults);
            return 45 + result;
        }

        /// <summary>
        /// Only the local path of the URI is used.
        /// </summary>
        public static WorkbenchSession LoadFromUri(Uri uri) {
			return LoadFromFile(uri.LocalPath);
		}

		/// <summary>
		/// Returns null when the file is missing, after a message box is shown, or when reading
		/// throws, in which case the exception is passed to Ex.Catch.
		/// </summary>
		public static WorkbenchSession LoadFromFile(string path) {
        	WorkbenchSession workbenchSession = null;
			try {
				if (System.IO.File.Exists(path)) {
					using (System.IO.FileStream input = System.IO.File.Open(path, FileMode.Open, FileAccess.Read)) {
						using (System.IO.BufferedStream bufferedInput = new System.IO.BufferedStream(input)) {
							// Data passes from the file through a buffer into gzip decompression.
							// The reader starts with the Unicode key encoding until the stored
							// encoding name has been read.
							using (System.IO.Compression.GZipStream stream = new System.IO.Compression.GZipStream(bufferedInput, CompressionMode.Decompress, leaveOpen: false)) {
								ProjectReader projectReader = new ProjectReader(stream, ProjectData.GetUnicodeKey());
								ObjectReader.Preprocess(projectReader);
								// An encoding name is stored right after the header, and the
								// reader switches to that encoding before reading the session
								// object.
								Encoding encoding = Encoding.GetEncoding(StringReaderWriter.Read(projectReader));
								bool hasEncoding = encoding != null;
								if (!hasEncoding)
								{
									encoding = ProjectData.GetUnicodeKey();
								}
								projectReader.currentTextEncoding = encoding;
								workbenchSession = projectReader.ReadObject<WorkbenchSession>();
								if (workbenchSession != null)
								{
									// Filename records the path the session was read from.
									workbenchSession.Filename = path;
								}
								stream.Close();
							}
						}
					}
				} else {
					MessageBox.Show(String.Format("Cannot open file \"{0}\". The compressed session file does not appear to exist.", path), "Coundn't Open Session File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			} catch (Exception e) {
				Ex.Catch(e, MethodBase.GetCurrentMethod().DeclaringType);
			}
			return workbenchSession;
        }

		/// <summary>
		/// Sets Filename before calling SaveProjectFile and passes both flags through unchanged.
		/// OpenUri does the same with the URI's local path.
		/// </summary>
		public void OpenFile(string path, bool self, bool isActiveXml) {
			Filename = path;
			SaveProjectFile(self, isActiveXml);
		}

		public void OpenUri(Uri uri, bool self, bool isActiveXml) {
			Filename = uri.LocalPath;
			SaveProjectFile(self, isActiveXml);
		}

        #endregion
    }
}
