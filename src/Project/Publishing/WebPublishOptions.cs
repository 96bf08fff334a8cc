/*
 * Holds the settings for publishing a project to the web (file names, target folder, content flags
 * and a symbol selection) and saves them both as XML and in a positional binary form. Public
 * setters store a value only when it differs, then set UpdateRequired; StateChanged fires when
 * that flag changes, not on every edit. SetPaths fills the folder and names from one path and
 * raises ValuesReset. XML goes through WriteXml and the name-keyed Import, binary through Write
 * and Read, which must keep one field sequence. ResetDefaults and most loading branches assign
 * fields directly, so they raise no events.
 */
namespace EVRALIX.Project.Publishing
{
	using EVRALIX.Serialization;
	using EVRALIX.Xml;
	using System;
	using System.Xml;

	public class WebPublishOptions : IDSISerializer, IXmlReader
	{
		#region Variables

		private string projectName;
		private string dataFilename;
		private string htmlFilename;

		private string publishLoc;
		private bool createDir;
		private bool overwritePrompt;
		private bool sameFilename;
		private bool includeDesign;
		private bool includeDiagnostics;
		private bool includeCoverage;
		private bool includeRelatedNets;
		/// <summary>
		/// Stored as the enum, saved as a string in XML and as a single byte in the binary form.
		/// </summary>
		private IncludedSymbols includedSymbols;
		private bool excludeNullParameters;
		private bool openUponCompletion;
		private bool includeJarFile;

		#endregion

		#region Events

		/// <summary>
		/// Raised only when UpdateRequired changes value, so a run of edits while it is already
		/// true gives a single notification.
		/// </summary>
		public event EventHandler StateChanged;
		/// <summary>
		/// Raised by SetPaths after the folder and names have been replaced.
		/// </summary>
		public event EventHandler ValuesReset;

		#endregion

		#region Properties

		private void OnUpdateStateChanged (EventArgs e)
		{
			if (this.StateChanged != null)
			{
				StateChanged(this, e);
			}
		}

		private void OnPublishedValuesReset (EventArgs e)
		{
			if (this.ValuesReset != null)
			{
				this.ValuesReset(this, e);
			}
		}

		/// <summary>
		/// Every setter in this region follows the same pattern: ignore an equal value, else store
		/// it and set UpdateRequired, which may in turn raise StateChanged.
		/// </summary>
		public string ProjectName
		{
			get
			{
				return projectName;
			}
			set
			{
				if (projectName != value)
				{
					projectName = value;
					UpdateRequired = true;
				}
			}
		}
		public string DataFilename
		{
			get
			{
				return dataFilename;
			}
			set
			{
				if (dataFilename != value)
				{
					dataFilename = value;
					UpdateRequired = true;
				}
			}
		}
		public string HtmlFilename
		{
			get
			{
				return htmlFilename;
			}
			set
			{
				if (htmlFilename != value)
				{
					htmlFilename = value;
					UpdateRequired = true;
				}
			}
		}
		public string PublishLoc
		{
			get
			{
				return publishLoc;
			}
			set
			{
				if (publishLoc != value)
				{
					publishLoc = value;
					UpdateRequired = true;
				}
			}
		}
		public bool CreateDir
		{
			get
			{
				return createDir;
			}
			set
			{
				if (createDir != value)
				{
					createDir = value;
					UpdateRequired = true;
				}
			}
		}
		public bool OverwritePrompt
		{
			get
			{
				return overwritePrompt;
			}
			set
			{
				if (overwritePrompt != value)
				{
					overwritePrompt = value;
					UpdateRequired = true;
				}
			}
		}
		public bool SameFilename
		{
			get
			{
				return sameFilename;
			}
			set
			{
				if (sameFilename != value)
				{
					sameFilename = value;
					UpdateRequired = true;
				}
			}
		}
		public bool IncludeDesign
		{
			get
			{
				return includeDesign;
			}
			set
			{
				if (includeDesign != value)
				{
					includeDesign = value;
					UpdateRequired = true;
				}
			}
		}
		public bool IncludeDiagnostics
		{
			get
			{
				return includeDiagnostics;
			}
			set
			{
				if (includeDiagnostics != value)
				{
					includeDiagnostics = value;
					UpdateRequired = true;
				}
			}
		}
		public bool IncludeCoverage
		{
			get
			{
				return includeCoverage;
			}
			set
			{
				if (includeCoverage != value)
				{
					includeCoverage = value;
					UpdateRequired = true;
				}
			}
		}
		public bool IncludeRelatedNets
		{
			get
			{
				return includeRelatedNets;
			}
			set
			{
				if (includeRelatedNets != value)
				{
					includeRelatedNets = value;
					UpdateRequired = true;
				}
			}
		}
		public IncludedSymbols IncludedSymbols
		{
			get
			{
				return includedSymbols;
			}
			set
			{
				if (includedSymbols != value)
				{
					includedSymbols = value;
					UpdateRequired = true;
				}
			}
		}
		public bool ExcludeNullParameters
		{
			get
			{
				return excludeNullParameters;
			}
			set
			{
				if (excludeNullParameters != value)
				{
					excludeNullParameters = value;
					UpdateRequired = true;
				}
			}
		}
		public bool OpenUponCompletion
		{
			get
			{
				return openUponCompletion;
			}
			set
			{
				if (openUponCompletion != value)
				{
					openUponCompletion = value;
					UpdateRequired = true;
				}
			}
		}
		public bool IncludeJarFile
		{
			get
			{
				return includeJarFile;
			}
			set
			{
				if (includeJarFile != value)
				{
					includeJarFile = value;
					UpdateRequired = true;
				}
			}
		}
		/// <summary>
		/// PublishLoc takes whatever IOMethods.GetDirName returns for file, and the three names all
		/// become basename.
		/// </summary>
		public void SetPaths(string file, string basename)
		{
			PublishLoc = IOMethods.GetDirName(file);
			// The chained assignment runs right to left, so HtmlFilename, DataFilename and
			// ProjectName each receive basename through their setters and may set UpdateRequired.
			ProjectName = DataFilename = HtmlFilename = basename;
			// ValuesReset fires even when none of the four values actually changed.
			OnPublishedValuesReset(EventArgs.Empty);
		}

		#endregion

		#region IDSISerializer Members
		private bool updateRequired;
		/// <summary>
		/// The event fires on either transition, including a reset to false through this property.
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				return updateRequired;
			}
			set
			{
				if (updateRequired != value)
				{
					updateRequired = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Writes the field rather than the property, so the flag is cleared without StateChanged;
		/// the next real property change then raises it again.
		/// </summary>
		public void MarkUpdateRequired()
		{
			updateRequired = false;
		}

		public WebPublishOptions()
		{
			// ResetDefaults assigns fields, so construction starts with UpdateRequired false and
			// raises no events.
			ResetDefaults();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Strings become empty rather than null, flags false and symbols All; a pending
		/// UpdateRequired is dropped silently because no setter or event is involved.
		/// </summary>
		public void ResetDefaults()
		{
			projectName = string.Empty;
			dataFilename = string.Empty;
			htmlFilename = string.Empty;

			publishLoc = string.Empty;
			createDir = false;
			overwritePrompt = false;
			sameFilename = false;
			includeDesign = false;
			includeDiagnostics = false;
			includeCoverage = false;
			includeRelatedNets = false;
			includedSymbols = EVRALIX.Project.Publishing.IncludedSymbols.All;
			excludeNullParameters = false;
			openUponCompletion = false;
			includeJarFile = false;
			updateRequired = false;
		}

		public void Release() => ResetState();

		public void ResetState()
		{
			ClearStateChangedHandlers(true);
			// Tells the runtime not to run a finalizer for this instance.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Does nothing when b is false; only StateChanged subscribers are removed, ValuesReset
		/// subscribers stay attached.
		/// </summary>
		public void ClearStateChangedHandlers(bool b)
		{
			if (!b || StateChanged == null)
				return;

			// GetInvocationList returns an array snapshot, so removing handlers inside the loop
			// does not disturb the iteration.
			foreach (EventHandler d in StateChanged.GetInvocationList())
			{
				StateChanged -= d;
			}
		}

		#region IXmlReader Members

		/// <summary>
		/// Written as a short at the start of every binary record produced by Write.
		/// </summary>
		private static readonly short FILEVER = FileVersions.WebPublishOptions;

		/// <summary>
		/// Returns true when NodeName matched and its value was consumed, false to leave the node
		/// to the caller.
		/// </summary>
		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			if (NodeName == StringConsts.ProjNameProp)
				projectName = reader.XR.ReadString(NodeName);
			else if (NodeName == StringConsts.HTMLFileProp)
				DataFilename = reader.XR.ReadString(NodeName);
			else if (NodeName == "HTMLFilenameProp")
				htmlFilename = reader.XR.ReadString(NodeName);
			else if (NodeName == StringConsts.PublishLocProp)
				publishLoc = reader.XR.ReadString(NodeName);
			else if (NodeName == StringConsts.CreateDirProp)
				createDir = reader.XR.ReadBool(NodeName);
			else if (NodeName == StringConsts.OverWriteProp)
				overwritePrompt = reader.XR.ReadBool(NodeName);
			else if (NodeName == StringConsts.SameFilenameProp)
				sameFilename = reader.XR.ReadBool(NodeName);
			else if (NodeName == StringConsts.IncludeDesignProp)
				includeDesign = reader.XR.ReadBool(NodeName);
			else if (NodeName == StringConsts.IncludeDiagsProp)
				includeDiagnostics = reader.XR.ReadBool(NodeName);
			else if (NodeName == StringConsts.IncludeCoverageProp)
				includeCoverage = reader.XR.ReadBool(NodeName);
			else if (NodeName == StringConsts.IncludeRelatedProp)
				includeRelatedNets = reader.XR.ReadBool(NodeName);
			else if (NodeName == StringConsts.IncSymbolsProp)
				includedSymbols = EVRALIX.Project.Publishing.IncludedSymbolsClass.FindBySymbolValue(reader.XR.ReadString(NodeName));
			else if (NodeName == StringConsts.ExcludeNulls)
				excludeNullParameters = reader.XR.ReadBool(NodeName);
			else if (NodeName == StringConsts.OpenUponCompletionProp)
				openUponCompletion = reader.XR.ReadBool(NodeName);
			else if (NodeName == StringConsts.JarAttached)
				includeJarFile = reader.XR.ReadBool(NodeName);
			else
				return false;
			return true;
		}

		#endregion

		#endregion

		#region IDSISerializer Members

		/// <summary>
		/// Everything is wrapped in one WebPublishOptions element; bools are written with
		/// bool.ToString, giving "True" or "False".
		/// </summary>
		public void WriteXml(XmlWriter xw)
		{
			xw.WriteStartElement(StringConsts.WebPublishOptions);
			xw.WriteElementString(StringConsts.PublishLocProp, publishLoc);
			// This literal element name must stay identical to the one Import compares against.
			xw.WriteElementString("HTMLFilenameProp", htmlFilename);

			// Element order differs from field order; Import selects each value by name, not
			// position.
			xw.WriteElementString(StringConsts.IncludeDiagsProp, includeDiagnostics.ToString());
			xw.WriteElementString(StringConsts.ProjNameProp, projectName);
			xw.WriteElementString(StringConsts.IncludeRelatedProp, includeRelatedNets.ToString());
			xw.WriteElementString(StringConsts.SameFilenameProp, sameFilename.ToString());
			xw.WriteElementString(StringConsts.IncSymbolsProp, includedSymbols.GetStringValue());
			xw.WriteElementString(StringConsts.CreateDirProp, createDir.ToString());
			xw.WriteElementString(StringConsts.ExcludeNulls, excludeNullParameters.ToString());
			xw.WriteElementString(StringConsts.IncludeCoverageProp, includeCoverage.ToString());
			xw.WriteElementString(StringConsts.OverWriteProp, overwritePrompt.ToString());
			// HTMLFileProp carries dataFilename, matching the branch in Import that reads it.
			xw.WriteElementString(StringConsts.HTMLFileProp, dataFilename);
			xw.WriteElementString(StringConsts.OpenUponCompletionProp, openUponCompletion.ToString());
			xw.WriteElementString(StringConsts.JarAttached, includeJarFile.ToString());
			xw.WriteElementString(StringConsts.IncludeDesignProp, includeDesign.ToString());

			xw.WriteEndElement();
		}
		/// <summary>
		/// Purely positional: after MoveToElement it reads the values in exactly the order Write
		/// emits them following its version short, so any reordering on one side shifts every later
		/// field.
		/// </summary>
		public void Read(EVRALIX.Serialization.ProjectReader reader)
		{
			reader.MoveToElement();

			projectName = reader.GetString();
			// Goes through the property, so loading can set UpdateRequired and raise StateChanged,
			// unlike the neighbouring field assignments.
			DataFilename = reader.GetString();
			htmlFilename = reader.GetString();
			publishLoc = reader.GetString();
			createDir = reader.GetBool();
			overwritePrompt = reader.GetBool();
			sameFilename = reader.GetBool();
			includeDesign = reader.GetBool();
			includeDiagnostics = reader.GetBool();
			includeCoverage = reader.GetBool();
			includeRelatedNets = reader.GetBool();
			// Read as one byte and cast back, mirroring the (byte) cast in Write.
			includedSymbols = (EVRALIX.Project.Publishing.IncludedSymbols)reader.GetByte();
			excludeNullParameters = reader.GetBool();
			openUponCompletion = reader.GetBool();
			includeJarFile = reader.GetBool();
		}
		/// <summary>
		/// The returned count is the string-write results plus four: the starting 1 plus the
		/// trailing sizeof(short) and 1.
		/// </summary>
		public int Write(ProjectWriter pw)
		{
			int outputLength = 1;

			pw.Write(FILEVER);

			// Only the four string writes return a length that is added; the version, bool and
			// byte writes add nothing to outputLength.
			outputLength += pw.Write(projectName);
			outputLength += pw.Write(DataFilename);
			outputLength += pw.Write(htmlFilename);
			outputLength += pw.Write(publishLoc);
			pw.Write(createDir);
			pw.Write(overwritePrompt);
			pw.Write(sameFilename);
			pw.Write(includeDesign);
			pw.Write(includeDiagnostics);
			pw.Write(includeCoverage);
			pw.Write(includeRelatedNets);
			pw.Write((byte)includedSymbols);
			pw.Write(excludeNullParameters);
			pw.Write(openUponCompletion);
			pw.Write(includeJarFile);

			// For example, if the four string writes report 3, 5, 5 and 10, outputLength is 1 + 23
			// = 24 and the method returns 24 + 2 + 1 = 27.
			return outputLength + sizeof(short) + 1;
		}

		#endregion
	}
}
