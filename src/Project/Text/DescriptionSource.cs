/*
 * Holds one description source's settings: where an info panel's description text comes from
 * (default text, a file, embedded bytes, a step attribute or a reference document), plus page,
 * layout name and embedded file links. Property setters, CopyFrom and RefreshEmbeddedLinks set the
 * UpdateRequired flag, whose setter raises StateChanged on every assignment. Import and
 * InitializeReader fill fields directly from an MlReader without raising it, and WriteXml writes
 * the elements Import reads back. UpdateText and ApplyToControl pick the text for a diagnostic
 * step and hand it to a DescriptionControl; HasTextSource and ResolveFilePath check whether that
 * text or file can be found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.References;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Tests;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Workbench.Session;
using EVRALIX.Xml;
using EVRALIX.Project.Info;
using EVRALIX.Project;
using System.Xml;
using EVRALIX.Project.Maintenance;
using IOPath = System.IO.Path;

namespace EVRALIX.Project.Text
{
	/// <summary>
	/// Implements IComparer by SourceDefinitionID, so any instance can order a list of sources.
	/// </summary>
	public class DescriptionSource : IXmlReader, IXmlReaderPreProcess, IDisposable, IComparer<DescriptionSource>
	{
		#region FIELDS
		/// <summary>
		/// ID of the definition this source was built from; it is also the only key Compare uses.
		/// </summary>
		private int _sourceDefinitionID;
		private bool _useTestConfiguration;
		private TextSourceType _textSource;
		private StreamType _streamType;
		/// <summary>
		/// Meaning depends on _textSource: a file path for File, or an attribute name for Attribute
		/// and DetectionAttribute.
		/// </summary>
		private string _textReference;
		/// <summary>
		/// -1 means no reference document is set; WriteXml leaves the element out for that value.
		/// </summary>
		private int _documentReferenceID;
		private string _infoDesignName;
		/// <summary>
		/// Raw bytes of Specified text; RawTextStream exposes this array directly, while
		/// SpecifedText hands out copies.
		/// </summary>
		internal byte[] _specifedText;
		/// <summary>
		/// Page number, 1 by default; WriteXml stores it only when it is above 1.
		/// </summary>
		public int page;
		#endregion

		#region EVENTS
		/// <summary>
		/// Backing delegate for StateChanged, kept private so ReleaseHandlers can walk its
		/// invocation list.
		/// </summary>
		private EventHandler UpdateStateChanged;

		public event EventHandler StateChanged
		{
			add { UpdateStateChanged += value; }
			remove { UpdateStateChanged -= value; }
		}

		private void OnUpdateStateChanged(EventArgs e)
		{
			if (UpdateStateChanged != null)
				UpdateStateChanged(this, e);
		}
		#endregion


		/// <summary>
		/// Copies the byte array and link list through the private constructor, so the clone shares
		/// neither with this instance. UseTestConfiguration and Definition are not passed on, and
		/// the clone starts with UpdateRequired false.
		/// </summary>
		public DescriptionSource CloneWithParent(IDescriptionSourceObject parent)
		{
			return new DescriptionSource(_sourceDefinitionID,
										 _textSource,
										 _streamType,
										 _textReference,
										 _documentReferenceID,
										 _infoDesignName,
										 _specifedText,
										 EmbeddedLinks,
										 parent,
										 this.page);
		}

		/// <summary>
		/// Overwrites every stored setting except Parent and Definition, copying the byte array and
		/// link list element by element, then sets UpdateRequired once at the end. The individual
		/// fields are written directly, so StateChanged fires only that one time.
		/// </summary>
		public void CopyFrom(DescriptionSource source)
		{
			_sourceDefinitionID = source.SourceDefinitionID;
			_useTestConfiguration = source.UseTestConfiguration;
			_textSource = source.TextSource;
			_streamType = source._streamType;
			_textReference = source.TextReference;
			_documentReferenceID = source.DocumentReferenceID;
			_infoDesignName = source.InfoDesignName;
			if (source.RawTextStream == null)
				_specifedText = null;
			else
			{
				// The copy loop runs from the last index down; the order has no effect on the
				// result.
				_specifedText = new byte[source.RawTextStream.Length];
				for (int idx = source.RawTextStream.Length - 1; idx >= 0; idx--)
					_specifedText[idx] = source.RawTextStream[idx];
			}
			if (source.EmbeddedLinks != null)
			{
				EmbeddedLinks = new List<string>(source.EmbeddedLinks.Count);
				foreach (string embeddedLink in source.EmbeddedLinks)
					EmbeddedLinks.Add(embeddedLink);
			}
			else
				EmbeddedLinks = new List<string>(0);

			this.page = source.page;
			this.UpdateRequired = true;
		}

		#region PROPERTIES
		/// <summary>
		/// Each setter returns early when the value is unchanged, so only a real change marks the
		/// source as needing an update.
		/// </summary>
		public bool UseTestConfiguration { get { return _useTestConfiguration; } set { if (_useTestConfiguration == value) return; _useTestConfiguration = value; UpdateRequired = true; } }
		public int SourceDefinitionID { get { return _sourceDefinitionID; } set { if (_sourceDefinitionID == value) return; _sourceDefinitionID = value; UpdateRequired = true; } }
		public TextSourceType TextSource { get { return _textSource; } set { if (_textSource == value) return; _textSource = value; UpdateRequired = true; } }
		public StreamType FileType { get { return _streamType; } set { if (_streamType == value) return; _streamType = value; UpdateRequired = true; } }
		/// <summary>
		/// Setting a non-null path also derives FileType from the extension: for example
		/// "notes.rtf" passes ".rtf" to ParseStreamType. Setting null leaves FileType as it was.
		/// </summary>
		public string TextReference {
			get { return _textReference; }
			set
			{
				if (_textReference == value) return;
				_textReference = value;
				if (value != null)
					_streamType = StreamTypeExtensions.ParseStreamType(IOPath.GetExtension(_textReference));
				UpdateRequired = true;
			}
		}
		public int DocumentReferenceID { get { return _documentReferenceID; } set { if (_documentReferenceID == value) return; _documentReferenceID = value; UpdateRequired = true; } }
		/// <summary>
		/// When the source is a File, a new non-null name makes FileType be parsed again from
		/// TextReference's extension, not from the name itself.
		/// </summary>
		public string InfoDesignName {
			get { return _infoDesignName; }
			set
			{
				if (_infoDesignName == value) return;
				_infoDesignName = value;
				if (value != null && _textSource == TextSourceType.File)
					_streamType = StreamTypeExtensions.ParseStreamType(IOPath.GetExtension(_textReference));
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Non-empty arrays are cloned on get and on set, so callers can't change the stored bytes
		/// through this property. Null and empty arrays pass through unchanged.
		/// </summary>
		public byte[] SpecifedText {
			get
			{
				if (_specifedText == null)
					return null;
				if (_specifedText.Length > 0)
					return _specifedText.Clone() as byte[];
				return _specifedText;
			}
			set
			{
				// This is a reference check, so assigning the array this getter just returned
				// still counts as a change, because the getter returns a clone.
				if (_specifedText == value) return;
				if (value == null)
					_specifedText = null;
				else if (value.Length > 0)
					_specifedText = value.Clone() as byte[];
				else
					_specifedText = value;
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Returns the stored array without copying; a caller who changes it changes this source.
		/// </summary>
		public byte[] RawTextStream { get { return _specifedText; } }
		public int Page { get { return page; } set { if (page == value) return; page = value; UpdateRequired = true; } }
		#endregion
		/// <summary>
		/// File paths taken from hyperlinks, relative to the diagnostic root; RefreshEmbeddedLinks
		/// rebuilds them and WriteXml writes one element per entry.
		/// </summary>
		public List<string> EmbeddedLinks { get; private set; }
		public IDescriptionSourceObject Parent { get; set; }
		public DescriptionSourceDefinition Definition { get; set; }
		#region DIRTY FLAGS
		protected bool updateRequired;
		/// <summary>
		/// The setter raises StateChanged on every assignment, even when the value stays the same.
		/// </summary>
		public bool UpdateRequired {
			get { return updateRequired; }
			set 
			{
				updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}
		/// <summary>
		/// Clears the flag directly, so no StateChanged event is raised.
		/// </summary>
		public void MarkUpdateRequired()
		{
			updateRequired = false;
		}
		#endregion

		/// <summary>
		/// True only when this source still holds just what its Definition implies: a matching
		/// type, no stream type, no layout name, no Specified bytes, page 1 and no embedded links.
		/// </summary>
		public bool MatchesDefinition
		{
			get {
				if (Definition == null) return false;
				if (!Definition.SourceType.MatchesTextSourceType(_textSource)) return false;
				if (!_streamType.Equals(StreamType.None)) return false;
				if (!String.IsNullOrEmpty(_infoDesignName)) return false;
				if (Equals(Definition.AttributeName, _textSource)) return false;
				if (_specifedText != null) return false;
				if (page != 1) return false;
				if (EmbeddedLinks.Count > 0) return false;
				return true;
			}
		}

		public bool IsDefault
		{
			get
			{
				if (Definition == null) return false;
				return Definition.IsDefault;
			}
		}

		/// <summary>
		/// Reports whether text can be found for the step. A null step counts as found. File needs
		/// the path to exist as given (it is not resolved against the root). Attribute types need a
		/// non-empty attribute value, and reference document types need a DocumentReference in the
		/// diagnostic whose ID matches DocumentReferenceID.
		/// </summary>
		public bool HasTextSource(WorkbenchDiagnostic diagnostic, DiagnosticStep step)
		{
			if (step == null) return true;
			switch (_textSource)
			{
				case TextSourceType.Default: return false;
				case TextSourceType.File:
					if (!String.IsNullOrEmpty(TextReference) && File.Exists(TextReference))
						return true;
					return false;
				case TextSourceType.Specified: return true;
				case TextSourceType.Attribute:
					if (!String.IsNullOrEmpty(step.GetAttributeValue(TextReference)))
						return true;
					return false;
				// Reads the attribute from the nearest detection ancestor rather than from the
				// step itself.
				case TextSourceType.DetectionAttribute:
					DiagnosticStep testStep = step.FindDetectionAncestor();
					if (testStep == null) return false;
					if (!String.IsNullOrEmpty(testStep.GetAttributeValue(TextReference)))
						return true;
					return false;
				case TextSourceType.ReferenceDocument:
					foreach (DocumentReference doc in diagnostic.DocumentReferences)
						if (doc.ID == DocumentReferenceID)
							return true;
					return false;
				// Also requires the detection step's test to have a description for this
				// Definition before the document ID is checked.
				case TextSourceType.DetectionReferenceDocument:
					testStep = step.FindDetectionAncestor();
					if (testStep == null) return false;
					// Direct cast: the detection ancestor's Execution is taken to be a
					// TestExecution.
					Test test = ((TestExecution)testStep.Execution).Test;
					if (test == null) return false;
					TestDetails td = test.TestDetails;
					if (td.DescriptionSources.FindDescription(td, Definition) == null)
						return false;
					foreach (DocumentReference doc in diagnostic.DocumentReferences)
						if (doc.ID == DocumentReferenceID)
							return true;
					return false;
				case TextSourceType.NotShown: return false;
				default: return false;
			}
		}

		/// <summary>
		/// Defaults with no definition: SourceDefinitionID 0, Default text, DocumentReferenceID -1
		/// and page 1.
		/// </summary>
		public DescriptionSource()
		{
			_sourceDefinitionID = 0;
			_textSource = TextSourceType.Default;
			_textReference = string.Empty;
			_streamType = StreamType.None;
			_documentReferenceID = -1;
			_infoDesignName = string.Empty;
			_specifedText = null;
			EmbeddedLinks = new List<string>();
			Parent = null;
			page = 1;
		}

		/// <summary>
		/// Used by CloneWithParent; copies the byte array and the link list so the new instance
		/// owns its own.
		/// </summary>
		private DescriptionSource(int sourceDefinitionID, 
								 TextSourceType textSource,
								 StreamType streamType,
						   		 string textReference,
						   		 int documentReferenceID,
								 string infoDesignName,
								 byte[] rawTextStream,
						   		 List<string> embeddedLinks,
						   		 IDescriptionSourceObject parent,
						   		 int page)
		{
			_sourceDefinitionID = sourceDefinitionID;
			_textSource = textSource;
			_streamType = streamType;
			_textReference = textReference;
			_documentReferenceID = documentReferenceID;
			_infoDesignName = infoDesignName;
			if (rawTextStream == null)
				_specifedText = null;
			else
			{
				_specifedText = new byte[rawTextStream.Length];
				for (var idx = rawTextStream.Length - 1; idx >= 0; idx--)
					_specifedText[idx] = rawTextStream[idx];
			}
			if (embeddedLinks != null)
			{
				EmbeddedLinks = new List<string>(embeddedLinks.Count);
				foreach (var embeddedLink in embeddedLinks)
					EmbeddedLinks.Add(embeddedLink);
			}
			else
				EmbeddedLinks = new List<string>(0);

			Parent = parent;
			this.page = page;
		}

		/// <summary>
		/// Maps the definition's source type to a text source and, for attribute types, takes the
		/// attribute name as TextReference. A null definition gives ID -1 and Default text.
		/// </summary>
		public DescriptionSource(DescriptionSourceDefinition sourceDefn, IDescriptionSourceObject parent)
		{
			if (sourceDefn != null)
			{
				this._sourceDefinitionID = sourceDefn.ID;

				switch(sourceDefn.SourceType)
				{
					case DescriptionSourceType.NotUsed:
						this._textSource = TextSourceType.NotShown;
						this._textReference = string.Empty;
						break;
					// Unknown source types fall through to Default as well.
					case DescriptionSourceType.DefaultDescription:
					default:
						this._textSource = TextSourceType.Default;
						this._textReference = string.Empty;
						break;
					case DescriptionSourceType.Attribute:
						this._textSource = TextSourceType.Attribute;
						this._textReference = sourceDefn.AttributeName;
						break;
					case DescriptionSourceType.DetectionAttribute:
						this._textSource = TextSourceType.DetectionAttribute;
						this._textReference = sourceDefn.AttributeName;
						break;
					case DescriptionSourceType.ReferenceDocument:
						this._textSource = TextSourceType.ReferenceDocument;
						this._textReference = string.Empty;
						break;
					case DescriptionSourceType.DetectionReferenceDocument:
						this._textSource = TextSourceType.DetectionReferenceDocument;
						this._textReference = string.Empty;
						break;
				}
			}
			else
			{
				this._sourceDefinitionID = -1;
				this._textSource = TextSourceType.Default;
				this._textReference = string.Empty;
			}

			// Cleared here, then replaced from the definition at the end of the constructor.
			this._documentReferenceID = -1;
			this._infoDesignName = string.Empty;
			this.EmbeddedLinks = new List<string>();
			this.Parent = parent;
			this.Definition = sourceDefn;
			this._streamType = StreamType.None;
			this._specifedText = null;
			this.page = 1;
			// The field is already false, so the setter returns early and raises no event.
			this.UseTestConfiguration = false;
			// The final value: the definition's ReferenceDocumentID, or -1 when there is no
			// definition.
			this._documentReferenceID = (sourceDefn != null) ? sourceDefn.ReferenceDocumentID : -1;
		}

		public void Dispose()
		{
			ReleaseHandlers(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Unsubscribes every handler when disposing is true; with false it does nothing.
		/// </summary>
		public void ReleaseHandlers(bool disposing)
		{
			if (!disposing) return;
			if (UpdateStateChanged == null) return;
			// GetInvocationList returns a copy, so removing handlers while looping over it is
			// allowed.
			foreach (Delegate subDel in UpdateStateChanged.GetInvocationList())
				StateChanged -= (EventHandler)subDel;
		}

		public void RefreshEmbeddedLinks(EVRALIX.Project.Info.DescriptionControl txtDesc, WorkbenchDiagnostic diagnostic)
		{
			bool oldLinks = EmbeddedLinks.Count > 0;
			List<string> links = EmbeddedLinks;
			// links is the same list as EmbeddedLinks, so it is cleared in place; a Default source
			// ends up with no links.
			links.Clear();

			if (this._textSource != TextSourceType.Default)
				if (txtDesc.TheTextControl.HypertextLinks != null)
				{
					foreach (TXTextControl.HypertextLink link in txtDesc.TheTextControl.HypertextLinks)
					{
						string linkTarget = link.Target.Trim();
						string filename;
						if (linkTarget.StartsWith("file://"))
						{
							int filenameIndex = linkTarget.IndexOf("file://");

							filename = linkTarget.Substring(filenameIndex + "file://".Length);
						}
						else
							filename = linkTarget;
						string actual = diagnostic.TrimRootPath(filename);
						if (File.Exists(filename)) 
							if (diagnostic.IsInsideRoot(actual)) links.Add(actual);
					}
				}
			// The flag is raised if there were links before or after, so emptying a list that had
			// links also counts as a change.
			oldLinks |= EmbeddedLinks.Count > 0;
			if (oldLinks) 
				UpdateRequired = true;			
		}

		/// <summary>
		/// Runs before Import: sets Parent from the reader's parent and reads SourceDefinitionID
		/// from the element attribute.
		/// </summary>
		public void InitializeReader(MlReader reader)
		{
			this.Parent = reader.Parent as IDescriptionSourceObject;
			this._sourceDefinitionID = reader.ReadAttributeInt32("SourceDefinitionID");
		}
		
		/// <summary>
		/// Handles one child element by name and returns false for names it doesn't know. Fields
		/// are set directly, so reading XML doesn't set UpdateRequired or raise StateChanged.
		/// EmbeddedLink elements are appended to the list, so repeated elements build it up.
		/// </summary>
		public virtual bool Import(MlReader reader, string name)
		{
			if (name == "UseTestConfiguration")
				_useTestConfiguration = reader.ReadBoolean(name);
			else if (name == "TextSource")
				_textSource = TextSourceTypeClass.FromStringValue(reader.ReadString(name));
			else if (name == "FileType")
				_streamType = (StreamType)Enum.Parse(typeof(StreamType), reader.ReadString(name));
			else if (name == "TextReference")
				_textReference = reader.ReadString(name);
			else if (name == "DocumentReferenceID")
				_documentReferenceID = reader.ReadInt32(name);
			else if (name == "InfoDesignName")
				_infoDesignName = reader.ReadString(name);
			else if (name == "SpecifedText")
				_specifedText = Convert.FromBase64String(reader.ReadString(name));
			else if (name == "EmbeddedLink")
				EmbeddedLinks.Add(reader.ReadString(name));
			else if (name == "Page")
				page = reader.ReadInt32(name);
			else
				return false;
			return true;
		}
	
		/// <summary>
		/// Writes only the elements that matter for the current text source. InfoDesignName is
		/// written only when non-empty, EmbeddedLink once per entry, and Page only above 1. Where
		/// an element is absent, Import leaves the existing field value in place.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("DescriptionSource");

			writer.WriteAttributeString("SourceDefinitionID", _sourceDefinitionID.ToString());

			writer.WriteElementString("UseTestConfiguration", _useTestConfiguration.ToString());

			writer.WriteElementString("TextSource", _textSource.GetStringValue());

			switch(_textSource)
			{
				case TextSourceType.Default:
				case TextSourceType.NotShown:
					break;
				case TextSourceType.File:
					writer.WriteElementString("FileType", _streamType.ToString());
					writer.WriteElementString("TextReference", _textReference);
					break;
				case TextSourceType.Specified:
					writer.WriteElementString("SpecifedText", Convert.ToBase64String(_specifedText));
					break;
				case TextSourceType.Attribute:
				case TextSourceType.DetectionAttribute:
					if (String.IsNullOrEmpty(_textReference) == false)
						writer.WriteElementString("TextReference", _textReference);
					break;
				case TextSourceType.ReferenceDocument:
				case TextSourceType.DetectionReferenceDocument:
					if (_documentReferenceID != -1)
						writer.WriteElementString("DocumentReferenceID", _documentReferenceID.ToString());
					break;
			}

			if (String.IsNullOrEmpty(_infoDesignName) == false)
				writer.WriteElementString("InfoDesignName", _infoDesignName);

			foreach (string link in EmbeddedLinks)
				writer.WriteElementString("EmbeddedLink", link);
			if (page > 1)
				writer.WriteElementString("Page", page.ToString());

			writer.WriteEndElement();
		}

        /// <summary>
        /// Convenience wrapper that takes the control, diagnostic, scripted object and design from
        /// the panel.
        /// </summary>
        public void ApplyToPanel(InfoPanel infoPanel)
        {
			ApplyToControl(infoPanel.DescriptionControl1, infoPanel.Diagnostic, infoPanel.InfoObject as IScriptedObject, infoPanel.InfoDesign);
        }
        
		/// <summary>
		/// Loads the repair details for this diagnostic's design and info design into the control,
		/// with scripting off.
		/// </summary>
		public void ApplyToControl(DescriptionControl textControl, WorkbenchDiagnostic diagnostic, 
									  IScriptedObject infoObject, InfoDesign infoDesign)
		{
			// infoObject is dereferenced directly; ApplyToPanel passes it through an "as" cast.
			textControl.LoadDescription(diagnostic, this, infoObject.GetRepairDetails(diagnostic.Design, infoDesign), false);
		}

		#region IComparer<DescriptionSource> Members

		/// <summary>
		/// Null sorts after any instance: (null, x) gives 1 and (x, null) gives -1. Otherwise the
		/// two SourceDefinitionID values are compared.
		/// </summary>
		public int Compare(DescriptionSource x, DescriptionSource y)
		{
			if (x == null)
				if (y == null)
					return 0;
				else
					return 1;
			if (y == null)
				return -1;
			return x._sourceDefinitionID.CompareTo(y._sourceDefinitionID);
		}

		#endregion

		/// <summary>
		/// Works in two passes. First, a File source whose resolved path is missing falls back to
		/// the test or fault group description and switches TextSource to Default. Then the text is
		/// chosen by source type and by the step's execution kind and loaded into txtDesc. Without
		/// a step, only the passed description string or the empty value is used.
		/// </summary>
		public void UpdateText(DescriptionControl txtDesc, WorkbenchDiagnostic diagnostic,
			DiagnosticDefaults defaults, InfoPanel infoPanel, DiagnosticStep infoStep, WorkbenchSession session, string description)
		{
			string value = string.Empty;
			if (infoStep != null)
			{
				// The fallback sets FileType to PlainText for text from the details, or to
				// RichTextFormat for text from the defaults.
				if (TextSource == TextSourceType.File && !File.Exists(diagnostic.ResolvePath(TextReference)))
				{
					switch (infoStep.Execution.ExecutionKind)
					{
						case ExecutionType.Test:
							Test test = ((TestExecution)infoStep.Execution).Test;
							if (test != null)
							{
								value = test.TestDetails.Description;
								_streamType = StreamType.PlainText;
							}
							if (String.IsNullOrEmpty(value))
							{
								value = defaults.TestDefaults.GetTestDescription(diagnostic.Design, test);
								if (!String.IsNullOrEmpty(value))
									_streamType = StreamType.RichTextFormat;
							}
							break;
						case ExecutionType.DiagnosticProcedure:
							test = ((DiagnosticProcedureExecution)infoStep.Execution).Procedure.Test;
							if (test != null)
							{
								value = test.TestDetails.Description;
								_streamType = StreamType.PlainText;
							}
							if (String.IsNullOrEmpty(value))
							{
								value = defaults.TestDefaults.GetTestDescription(diagnostic.Design, test);
								if (!String.IsNullOrEmpty(value))
									_streamType = StreamType.RichTextFormat;
							}
							break;
						case ExecutionType.MaintenanceProcedure:
							FaultGroup faultGroup = infoStep.FaultGroup;
							if (faultGroup != null)
							{
								value = faultGroup.Description;
								_streamType = StreamType.PlainText;
							}
							if (String.IsNullOrEmpty(value))
							{
								value = defaults.FaultGroupDefaults.GetFaultGroupDescription(diagnostic.Design, faultGroup);
								if (!String.IsNullOrEmpty(value))
									_streamType = StreamType.RichTextFormat;
							}
							break;
						case ExecutionType.End:
							break;
					}
					// Going through the property sets UpdateRequired, so listeners learn that the
					// source type changed.
					TextSource = TextSourceType.Default;
				}
			}
			if (String.IsNullOrEmpty(description)) description = String.Empty;
			if (infoStep == null)
			{
				switch (_textSource)
				{
					case TextSourceType.Default:
						// Default text is loaded with scripting only when it contains a
						// "<Defaults>" marker.
						bool doScript = description.Contains("<Defaults>");					
						txtDesc.LoadDescription(diagnostic, this, description, doScript);
						return;
					case TextSourceType.File:
					case TextSourceType.Specified:
					case TextSourceType.ReferenceDocument:
						// value is still empty on this path, because it is filled only when a step
						// is given.
						txtDesc.LoadDescription(diagnostic, this, value, false);
						return;
					case TextSourceType.NotShown:
					default:
						ClearText(txtDesc, infoPanel);
						return;
				}
			}
			switch (_textSource)
			{
				case TextSourceType.Default:
					// For Default text the description is built from the step's execution kind and
					// loaded with scripting enabled.
					switch (infoStep.Execution.ExecutionKind)
					{
						case ExecutionType.Test:
							TestExecution testExec = (TestExecution)infoStep.Execution;
							Test test = testExec.Test;
							if ((test == null || test.TestDetails == null))
							{
								ClearText(txtDesc, infoPanel);
								return;
							}

							// Without defaults, the test's own RTF report is used instead.
							if (defaults != null)									
								value = defaults.TestDefaults.GetTestDescription(diagnostic.Design, test);									
							else
								value = test.BuildRtfReport(diagnostic.Design);

							break;
						case ExecutionType.DiagnosticProcedure:
							DiagnosticProcedureExecution procExec = (DiagnosticProcedureExecution)infoStep.Execution;
							DiagnosticProcedure proc = procExec.Procedure;
							// When the execution has no procedure, the design is searched for a
							// test that matches the execution.
							if (proc != null)
								test = proc.Test;
							else test = diagnostic.Design.Tests.FindTestByProcedure(procExec);
							if (test != null)
							{
								if (test.TestDetails == null)
								{
									ClearText(txtDesc, infoPanel);
									return;
								}
								value = this._textSource == TextSourceType.Default ? defaults.TestDefaults.GetTestDescription(diagnostic.Design, test) : string.Empty;
							}
							else
								value = string.Empty;
							// When no test description is found, the workbench procedure with the
							// same ID as the execution supplies the text.
							if (String.Equals(value, string.Empty))
							{
								if (diagnostic != null)
									if (diagnostic.WorkbenchStrategies.HasStrategies)
									{
										WorkbenchProcedure workProc = diagnostic.WorkbenchStrategies.FindProcedureById(infoStep.Execution.ID);
										if (workProc != null)
											value = workProc.Description;
									}
							}
							break;
						case ExecutionType.MaintenanceProcedure:
							// A dynamic procedure design uses fresh defaults and the step's fault
							// group and ignores the defaults argument.
							if (diagnostic.Design.IsDynamicProcedure)
								value = new DiagnosticDefaults().FaultGroupDefaults.GetFaultGroupDescription(diagnostic.Design, infoStep.FaultGroup);
							else
							{
								DiagnosticProcedure designProc;
								// The design procedure comes from the current main diagnosis if
								// there is one, otherwise from the design's first procedure.
								// Either can end up null, which FaultGroupLocation receives as it
								// is.
								if (session.CurrentMainDiagnosis != null)
								{
									WorkbenchProcedure workProc = diagnostic.WorkbenchStrategies.FindProcedureById(session.CurrentMainDiagnosis.DiagnosticProcedure.ID);
									designProc = workProc != null ? workProc.DesignProcedure : null;
								}
								else
								{
									WorkbenchProcedure workProc = diagnostic.WorkbenchStrategies.FindProcedureById(diagnostic.Design.FirstProcedure.ID);
									designProc = workProc != null ? workProc.DesignProcedure : null;
								}
								FaultGroupLocation location = new FaultGroupLocation(designProc != null ? designProc.ParentStrategy : null, designProc, infoStep);
								if (defaults != null)
									value = defaults.FaultGroupDefaults.GetLocationDescription(diagnostic, session, location);
								else
									value = new DiagnosticDefaults().FaultGroupDefaults.GetLocationDescription(diagnostic, session, location);
							}
							break;
						case ExecutionType.End:
							break;
					}
					txtDesc.LoadDescription(diagnostic, this, value, true);
					return;

				// Both types read the step attribute named by TextReference.
				case TextSourceType.Attribute:
				case TextSourceType.ReferenceDocument:
					value = infoStep.GetAttributeValue(TextReference);
					txtDesc.LoadDescription(diagnostic, this, value, false);
					return;

				case TextSourceType.DetectionAttribute:
				case TextSourceType.DetectionReferenceDocument:
					// Without a detection ancestor the text stays empty, but it is still loaded,
					// so the control is still updated.
					DiagnosticStep testStep = infoStep.FindDetectionAncestor();
					if (testStep != null)
						value = testStep.GetAttributeValue(TextReference);
					txtDesc.LoadDescription(diagnostic, this, value, false);
					return;

				case TextSourceType.File:
				case TextSourceType.Specified:
					txtDesc.LoadDescription(diagnostic, this, value, false);
					return;

				// Unlike the no-step case, NotShown here leaves the control untouched instead of
				// clearing it.
				case TextSourceType.NotShown:
				default:
					return;
			}
		}

		/// <summary>
		/// Each target is cleared only if present; the panel gets null info.
		/// </summary>
		private void ClearText(DescriptionControl textControl, InfoPanel infoPanel)
		{
			if (textControl != null)
				textControl.ClearText();
			if (infoPanel != null)
				infoPanel.ApplyInfo(null, null, null);
		}

        /// <summary>
        /// Goes through the property setters, so each real change sets UpdateRequired. Reference
        /// document types take the definition's document ID, while other types reset it to -1 and
        /// clear the Specified bytes. A null definition leaves the other settings as they are.
        /// </summary>
        public void ApplyDefinition(DescriptionSourceDefinition sourceDefn)
        {
			this.Definition = sourceDefn;

            if (sourceDefn != null)
            {
				this.SourceDefinitionID = sourceDefn.ID;
				this.TextSource = sourceDefn.SourceType.ToTextSourceType();

                switch (this.TextSource)
                {
                    case TextSourceType.Attribute:
                    case TextSourceType.DetectionAttribute:
                        this.TextReference = sourceDefn.AttributeName;
						this.SpecifedText = null;
						this.DocumentReferenceID = -1;
                        break;
                    case TextSourceType.ReferenceDocument:
                    case TextSourceType.DetectionReferenceDocument:
                        this.TextReference = null;
						this.SpecifedText = null;
						this.DocumentReferenceID = sourceDefn.ReferenceDocumentID;
                        break;
                    default:
                        this.TextReference = null;
						this.SpecifedText = null;
						this.DocumentReferenceID = -1;
                        break;
                }
            }

			this.UseTestConfiguration = false;
        }

		public void ApplyState(DescriptionSource source)
		{
		}

		/// <summary>
		/// With UseTestConfiguration on, the path comes from the definition's reference document;
		/// if anything along the way is missing, the result is empty. Otherwise File and reference
		/// document sources join TextReference to the diagnostic root. Because Path.Combine returns
		/// the second part when it is rooted, an absolute TextReference is returned as it is.
		/// </summary>
		public string ResolveFilePath(WorkbenchDiagnostic diagnostic)
		{
			string filepath = null;
			if (UseTestConfiguration)
			{
				TextSourceType? textSource = Definition?.SourceType.ToTextSourceType();
				if ((textSource == TextSourceType.DetectionReferenceDocument || textSource == TextSourceType.ReferenceDocument) &&
					(diagnostic != null) && (Definition != null))
				{
					DocumentReference docRef = diagnostic.DocumentReferences.FindReferenceById(Definition.ReferenceDocumentID);

					if (docRef != null)
					{
						string filename = docRef.Filename;
						if (!String.IsNullOrEmpty(filename))
						{
							return IOPath.Combine(diagnostic.RootPath, filename);
						}
					}
				}
				return string.Empty;
			}
			// ApplyDefinition sets TextReference to null for reference document types, so those
			// sources usually resolve to an empty string here.
			if (TextSource == TextSourceType.ReferenceDocument || TextSource == TextSourceType.DetectionReferenceDocument || TextSource == TextSourceType.File)
			{
				filepath = TextReference;
			}
			// diagnostic is dereferenced here without a null check, unlike in the test
			// configuration branch.
			if (!String.IsNullOrEmpty(filepath))
				return IOPath.Combine(diagnostic.RootPath, filepath);

			return string.Empty;
		}
	}
}
