/*
 * Holds one project's data (identity, description, version, publisher, item tree, file properties,
 * script, database settings, banners and configuration) and tracks whether it has unsaved changes.
 * Change events of the child objects are wired to MemberChanged, which sets UpdateRequired and
 * raises ProjectUpdateStateChanged unless the loading flag is on. Projects are stored in two
 * forms: binary through Read/Write and FileSerializer, and XML through
 * WriteFile/WriteProjectElement and the MlReader callbacks InitializeReader, Import and
 * ReaderPostProcessing. InitializeReader turns loading on and ReaderPostProcessing turns it off,
 * so setter calls made while Import fills fields raise no change notification. XML saves also
 * write a .gdb configuration beside the project, which ReaderPostProcessing loads back, and
 * OpenAndRecord moves the opened file to the top of a registry recent-files list.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using EVRALIX.Project.Banners;
using EVRALIX.Project.Events;
using EVRALIX.Project.Scripting;
using EVRALIX.Serialization;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Configuration;
using EVRALIX.Xml;
using EVRALIX.Common;
using EVRALIX.Controls;
using EVRALIX.Project.Publishing;

namespace EVRALIX.Project
{
	/// <summary>
	/// A top-level object for a complete project
	/// </summary>
	public sealed class DiagnosticProject : IDSISerializer, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing
	{
		#region Events

		#region DiagnosticSelectionChanged
		public event EventHandler DiagnosticSelectionChanged;
		/// <summary>
		/// Each raise helper checks for subscribers first, because invoking an event that has none
		/// would throw NullReferenceException.
		/// </summary>
		private void OnSelectedDiagnosticChanged(EventArgs e)
		{
			if ( DiagnosticSelectionChanged != null )
				DiagnosticSelectionChanged( this, e );
		}
		#endregion

		#region ProjectItemSelectionChanged
		public event SelectedProjectItemChangedHandler ProjectItemSelectionChanged;
		private void OnSelectedProjectItemChanged( SelectedProjectItemChangedArgs e )
		{
			if ( ProjectItemSelectionChanged != null )
				ProjectItemSelectionChanged( this, e );
		}
		#endregion

		#region WorkbenchViewUpdated
		public event WorkbenchViewChangedHandler WorkbenchViewUpdated;
		private void OnWorkbenchViewChanged( WorkbenchViewChangedArgs e )
		{
			if ( WorkbenchViewUpdated != null )
				WorkbenchViewUpdated( this, e );
		}
		#endregion

		#region ProjectUpdateStateChanged
		public event EventHandler ProjectUpdateStateChanged;
		private void OnUpdateStateChanged(EventArgs e)
		{
			if ( ProjectUpdateStateChanged != null )
				ProjectUpdateStateChanged( this, e );
		}
		#endregion 

		#region ProjectRenamed
		public event ProjectNameChangedHandler ProjectRenamed;
		private void OnProjectNameChanged( ProjectNameChangedArgs e )
		{
			if ( ProjectRenamed != null )
				ProjectRenamed( this, e );
		}
		#endregion
		#endregion

		#region Fields
		private int project_ID;
		private Guid guid;
		private string name;
		private string description;
		private ProjectDatabase databaseConfiguration;
		private ProjectVersion version;
		private string thumbnailImage;
		private Publisher publisher;
		private ProjectItemCollection projectItems;
		private FilePropertiesCollection fileProperties;
		private bool excludeThumbnail = false;
		private bool excludeLogo = false;
		private ProjectBanner topBanner, bottomBanner;
		private RtfProjectMenuBanner wb5_TopBanner;
		private RtfProjectMenuBanner wb5_BottomBanner;
		/// <summary>
		/// Version number written first by Write; Read only reads the two RTF banners when the
		/// stored number is at least this value, so a file stored with 0 loads without them and
		/// they keep their defaults.
		/// </summary>
		private static readonly short FILEVER = 1;
		/// <summary>
		/// While true, the UpdateRequired setter returns early, so neither the flag nor
		/// ProjectUpdateStateChanged changes; it is on during InitializeDefaults, most of binary
		/// Read, and the whole XML load.
		/// </summary>
		private bool loading = false;
		/// <summary>
		/// Next value handed out by GetNextItemID; starts at 1 and is saved and restored with the
		/// project, so IDs keep increasing across sessions.
		/// </summary>
		private int nextItemID;
		private string filename;
		private ProjectItem selectedProjectItem;
		private WorkbenchDiagnostic selectedDiagnostic;
		private WorkbenchView workbenchView;
		private WorkbenchConfiguration configuration;
		/// <summary>
		/// Backing field for UpdateRequired; InitializeDefaults and ClearContents write it directly
		/// to reset the flag without raising ProjectUpdateStateChanged.
		/// </summary>
		private bool updateRequired;
		private bool disposedValue = false;
		/// <summary>
		/// Number of registry values, File1 to File4, that AdjustRecentFileList rotates.
		/// </summary>
		private const int RecentFileCount = 4;
		private const string RecentFilesKey = @"HKEY_CURRENT_USER\Software\DesignViewer\RecentFiles";
		/// <summary>
		/// Set by Import when a GUID element is read; OpenAndRecord and TryOpenFile rewrite the
		/// file when it stays false, so the GUID made in InitializeDefaults gets stored.
		/// </summary>
		private bool foundGuid;
		#endregion

		#region Properties

		public int Project_ID
		{
			get
			{
				return project_ID;
			}
			set
			{
				// Like most setters here, it marks the project changed only when the value
				// differs, so assigning the same ID raises no ProjectUpdateStateChanged.
				if ( project_ID != value )
				{
					project_ID = value;
					UpdateRequired = true;
				}
			}
		}

		public Guid Guid
		{
			get
			{
				return guid;
			}
			set
			{
				if ( guid != value )
				{
					guid = value;
					UpdateRequired = true;
				}
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// A real rename both marks the project changed and raises ProjectRenamed carrying
				// the new name.
				if ( name != value )
				{
					name = value;
					UpdateRequired = true;
					OnProjectNameChanged( new ProjectNameChangedArgs( value ) );
				}
			}
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				if ( description != value )
				{
					description = value;
					UpdateRequired = true;
				}
			}
		}

		public ProjectVersion Version
		{
			get
			{
				return version;
			}
			set
			{
				// Moves the MemberChanged subscription from the old version to the new one, so
				// only the current version can mark the project changed; null is allowed on either
				// side.
				if ( version == value )
					return;

				if ( version != null )
					version.StateChanged -= new EventHandler( MemberChanged );

				version = value;

				if ( version != null )
					version.StateChanged += new EventHandler( MemberChanged );

				UpdateRequired = true;
			}
		}

		public string ThumbnailImage
		{
			get
			{
				return thumbnailImage;
			}
			set
			{
				if ( thumbnailImage != value )
				{
					thumbnailImage = value;
					UpdateRequired = true;
				}
			}
		}

		public Publisher Publisher
		{
			get
			{
				return publisher;
			}
			set
			{
				// Same subscription handover as Version; InitializeDefaults, Read and Import
				// assign through this setter so a replaced publisher is rewired.
				if ( publisher == value )
					return;

				if ( publisher != null )
					publisher.StateChanged -= new EventHandler( MemberChanged );

				publisher = value;
				UpdateRequired = true;

				if ( publisher != null )
					publisher.StateChanged += new EventHandler( MemberChanged );
			}
		}

		public ProjectItemCollection ProjectItems
		{
			get
			{
				return projectItems;
			}
		}

		public FilePropertiesCollection FileProperties
		{
			get
			{
				return fileProperties;
			}
		}

		public bool ExcludeThumbnail
		{
			get
			{
				return excludeThumbnail;
			}
			set
			{
				if ( excludeThumbnail != value )
				{
					excludeThumbnail = value;
					UpdateRequired = true;
				}
			}
		}

		public bool ExcludeLogo
		{
			get
			{
				return excludeLogo;
			}
			set
			{
				if ( excludeLogo != value )
				{
					excludeLogo = value;
					UpdateRequired = true;
				}
			}
		}

		public ProjectBanner TopBanner
		{
			get
			{
				return topBanner;
			}
			set
			{
				if ( topBanner != value )
				{
					topBanner = value;
					UpdateRequired = true;
				}
			}
		}

		public ProjectBanner BottomBanner
		{
			get
			{
				return bottomBanner;
			}
			set
			{
				if ( bottomBanner != value )
				{
					bottomBanner = value;
					UpdateRequired = true;
				}
			}
		}

		public RtfProjectMenuBanner WB5_TopBanner
		{
			get
			{
				return wb5_TopBanner;
			}
			set
			{
				if ( wb5_TopBanner == value )
					return;
				wb5_TopBanner = value;
				UpdateRequired = true;
			}
		}

		public RtfProjectMenuBanner WB5_BottomBanner
		{
			get
			{
				return wb5_BottomBanner;
			}
			set
			{
				if ( wb5_BottomBanner == value )
					return;
				wb5_BottomBanner = value;
				UpdateRequired = true;
			}
		}

		public string Filename
		{
			get
			{
				return filename;
			}
			set
			{
				// Plain setter that does not mark the project changed; the save methods set it
				// before writing and the open methods after reading.
				filename = value;
			}
		}

		public string RootPath
		{
			// Folder the relative-path helpers work against; set from the file's folder during XML
			// loading and by TrySetRootPath, and null on a freshly constructed project.
			get;
			set;
		}

		public ProjectItem SelectedProjectItem
		{
			get
			{
				return selectedProjectItem;
			}
			set
			{
				// Selection is view state: it raises ProjectItemSelectionChanged but never touches
				// UpdateRequired.
				if ( selectedProjectItem != value )
				{
					selectedProjectItem = value;
					OnSelectedProjectItemChanged( new SelectedProjectItemChangedArgs( value ) );
				}
			}
		}

		public WorkbenchDiagnostic SelectedDiagnostic
		{
			get
			{
				return selectedDiagnostic;
			}
			set
			{
				if ( selectedDiagnostic != value )
				{
					selectedDiagnostic = value;
					OnSelectedDiagnosticChanged( EventArgs.Empty );
				}
			}
		}

		public WorkbenchView WorkbenchView
		{
			get
			{
				return workbenchView;
			}
			set
			{
				// Like the selection properties, a view change notifies listeners but does not
				// mark the project changed.
				if ( workbenchView == value )
					return;
				workbenchView = value;
				OnWorkbenchViewChanged( new WorkbenchViewChangedArgs( value ) );
			}
		}

		public WorkbenchConfiguration Configuration
		{
			get
			{
				return configuration;
			}
		}

		public ProjectDatabase DatabaseConfiguration
		{
			get
			{
				return databaseConfiguration;
			}
		}

		/// <summary>
		/// Determines if the project has unsaved changes
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				return updateRequired;
			}
			set
			{
				// No update notifications while loading
				if ( loading )
					return;

				// Outside loading this runs on every assignment, whether or not the value changed,
				// so listeners also hear when the flag is set to false.
				updateRequired = value;
				OnUpdateStateChanged( EventArgs.Empty );
			}
		}

		public EVRALIX.Project.Scripting.Script Script
		{
			get;
			// Replaced during Read and Import; both paths move the MemberChanged subscription to
			// the new script object.
			private set;
		}

		#endregion

		#region Paths

		/// <summary>
		/// Moves the project to a new root path
		/// </summary>
		/// <param name="rootPath"></param>
		/// <returns></returns>
		public bool TrySetRootPath( string rootPath )
		{
			bool result = false;
			try
			{
				string oldRootPath = RootPath;
				// The folder is moved first, so paths are only rewritten once the move succeeded;
				// if Directory.Move throws (for example RootPath is null or the target exists)
				// nothing else changes and false is returned.
				Directory.Move( oldRootPath, rootPath );
				// Keeps the file name and swaps the folder, e.g. C:\A\Project.xml with rootPath
				// C:\B becomes C:\B\Project.xml.
				Filename = Path.Combine( rootPath, Path.GetFileName( Filename ) );
				RootPath = rootPath;
				projectItems.RenameItems( oldRootPath, rootPath );
				fileProperties.ReplaceRootPath( oldRootPath, rootPath );
				result = true;
			}
			catch ( Exception x )
			{
				// Failures are only traced, not shown; the caller learns of them through the false
				// return.
				System.Diagnostics.Trace.WriteLine( x.Message, "EVRALIX Workbench" );
			}
			return result;
		}

		/// <summary>
		/// Returns the path relative to the project root path
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public string GetRelativePath( string file )
		{
			string rootPath = RootPath;
			// The prefix test is case-sensitive StartsWith; e.g. root C:\Proj and file
			// C:\Proj\img\a.png give img\a.png, while files outside the root or a null RootPath
			// come back unchanged.
			if ( ( rootPath != null ) && file.StartsWith( rootPath ) )
				return file.Substring( rootPath.Length ).TrimStart( new char[] { '\\' } );

			return file;
		}

		/// <summary>
		/// Returns the full path of a file below the project root path if it exists
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public string ResolvePath( string file )
		{
			string returnValue = null;
			if ( file.StartsWith( @".\" ) )
			{
				// A leading .\ marks a path relative to RootPath, e.g. .\img\a.png becomes
				// RootPath\img\a.png after the dots and backslashes are trimmed.
				string relativePath = file.TrimStart( new char[] { '.' } ).TrimStart( new char[] { '\\' } );
				returnValue = Path.Combine( RootPath, relativePath );
			}
			else
			{
				if ( RootPath == null )
					return file;

				// Path.Combine returns file itself when file is already rooted, so absolute paths
				// simply go through the existence check.
				returnValue = Path.Combine( RootPath, file );
			}

			// If the combined path does not exist the input is returned as given, so callers get
			// either an existing full path or their own string back.
			if ( File.Exists( returnValue ) )
				return returnValue;

			return file;
		}

		#endregion

		/// <summary>
		/// Clears the update state of the project and its members
		/// </summary>
		public void ClearContents()
		{
			// Written to the field directly so no ProjectUpdateStateChanged is raised; WriteFile
			// calls this after a successful save.
			updateRequired = false;

			// ResetItems runs once for each top-level item, and not at all when the collection is
			// empty.
			for ( int i = projectItems.Count - 1; i >= 0; i-- )
				projectItems.ResetItems();

			// Requires a non-null publisher; InitializeDefaults creates one, but Read and Import
			// replace it with what the file holds.
			publisher.RequestUpdate();

			if ( version != null )
				version.MarkUpdateRequired();
		}

		/// <summary>
		/// Returns a new item ID
		/// </summary>
		/// <returns></returns>
		public int GetNextItemID()
		{
			// Post-increment: on a new project the first call returns 1 and leaves 2 for the next
			// call.
			return nextItemID++;
		}

		#region Construction & Destruction

		/// <summary>
		/// Constructor
		/// </summary>
		public DiagnosticProject()
		{
			InitializeDefaults();
		}

		/// <summary>
		/// Initialize the object
		/// </summary>
		public void InitializeDefaults()
		{
			// Loading is on while members are replaced so setters such as Version and Publisher
			// raise no change notification; it is turned off again before SetupEvents, which only
			// subscribes.
			loading = true;

			guid = Guid.NewGuid();
			project_ID = 0;

			name = string.Empty;
			description = string.Empty;

			// Assigned through the setter so any earlier version's subscription is removed.
			Version = null;
			thumbnailImage = string.Empty;

			this.Publisher = new Publisher();
			projectItems = new ProjectItemCollection();

			fileProperties = new FilePropertiesCollection();
			Filename = string.Empty;

			// Cleared directly so a project re-initialized after edits starts out unchanged.
			updateRequired = false;
			loading = false;

			nextItemID = 1;
			excludeThumbnail = false;

			excludeLogo = false;
			topBanner = new ProjectBanner( BannerPosition.Top, 12 );

			bottomBanner = new ProjectBanner( BannerPosition.Bottom, 10 );
			wb5_TopBanner = new RtfProjectMenuBanner( BannerPosition.Top );

			wb5_BottomBanner = new RtfProjectMenuBanner( BannerPosition.Bottom );
			Script = new Script();

			configuration = new WorkbenchConfiguration();
			// The same level is applied to a configuration loaded from a .gdb file in
			// ReaderPostProcessing.
			configuration.ConfigurationLevel = "Project";

			databaseConfiguration = new ProjectDatabase();
			// Must come after every member above is created, since it subscribes to each of them.
			SetupEvents();
		}

		private void SetupEvents()
		{
			// Every subscription here has a matching removal in ClearEvents; the item collection's
			// StateChanged goes to a separate handler that checks the collection's own flag.
			this.Publisher.StateChanged += new EventHandler( MemberChanged );
			wb5_BottomBanner.StateChanged += new EventHandler( MemberChanged );
			fileProperties.ItemsChanged += new EventHandler( MemberChanged );
			bottomBanner.StateChanged += new EventHandler( MemberChanged );
			projectItems.ItemsChanged += new EventHandler( MemberChanged );
			projectItems.StateChanged += new EventHandler( projectItems_UpdateStateChanged );
			wb5_TopBanner.StateChanged += new EventHandler( MemberChanged );
			configuration.UpdateRequiredChanged += new EventHandler( MemberChanged );
			databaseConfiguration.StateChanged += new EventHandler( MemberChanged );
			topBanner.StateChanged += new EventHandler( MemberChanged );
			fileProperties.StateChanged += new EventHandler( MemberChanged );
			Script.StateChanged += new EventHandler( MemberChanged );
		}

		/// <summary>
		/// Removes the handlers SetupEvents adds; a new delegate for the same method and instance
		/// compares equal to the one added, so -= finds and removes it.
		/// </summary>
		private void ClearEvents()
		{
			this.Publisher.StateChanged -= new EventHandler( MemberChanged );
			wb5_BottomBanner.StateChanged -= new EventHandler( MemberChanged );
			projectItems.StateChanged -= new EventHandler( projectItems_UpdateStateChanged );
			configuration.UpdateRequiredChanged -= new EventHandler( MemberChanged );
			databaseConfiguration.StateChanged -= new EventHandler( MemberChanged );
			topBanner.StateChanged -= new EventHandler( MemberChanged );
			wb5_TopBanner.StateChanged -= new EventHandler( MemberChanged );
			bottomBanner.StateChanged -= new EventHandler( MemberChanged );
			fileProperties.ItemsChanged -= new EventHandler( MemberChanged );
			Script.StateChanged -= new EventHandler( MemberChanged );
			fileProperties.StateChanged -= new EventHandler( MemberChanged );
			projectItems.ItemsChanged -= new EventHandler( MemberChanged );
		}

		private void projectItems_UpdateStateChanged( object sender, EventArgs e )
		{
			// Only passes a change upward when the collection reports it needs saving, so the
			// collection clearing its own flag never clears the project's.
			if ( projectItems.UpdateRequired )
				UpdateRequired = true;
		}
		
		private void MemberChanged( object sender, EventArgs e )
		{
			// Shared handler for child change events; it ignores sender and arguments and just
			// marks the project changed, subject to the loading guard.
			UpdateRequired = true;
		}
		#endregion

		#region Disposing

		/// <summary>
		/// Determines if the class has been disposed
		/// </summary>
		public bool IsDisposed
		{
			get
			{
				return disposedValue;
			}
		}

		/// <summary>
		/// Perform clean up for the class.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Disposes of class resources
		/// </summary>
		/// <param name="disposing"></param>
		public void Dispose( bool disposing )
		{
			// Guarded by disposedValue so a second call does nothing; with disposing false only
			// the flag is set.
			if ( ! disposedValue )
			{
				if ( disposing )
				{
					// Each event's subscribers are removed one by one from a snapshot of its
					// invocation list, so later raises reach nobody and the project drops its
					// references to the listeners.
					if ( DiagnosticSelectionChanged != null )
					{
						var listeners = DiagnosticSelectionChanged.GetInvocationList();
						for (int i = 0; i < listeners.Length; i++)
						{
							var del = (EventHandler)listeners[i];
							DiagnosticSelectionChanged -= del;
						}
					}
					
					if ( ProjectItemSelectionChanged != null )
					{
						var listeners = ProjectItemSelectionChanged.GetInvocationList();
						for (int i = 0; i < listeners.Length; i++)
						{
							var del = (SelectedProjectItemChangedHandler)listeners[i];
							ProjectItemSelectionChanged -= del;
						}
					}

					if ( WorkbenchViewUpdated != null )
					{
						var listeners = WorkbenchViewUpdated.GetInvocationList();
						for (int i = 0; i < listeners.Length; i++)
						{
							var del = (WorkbenchViewChangedHandler)listeners[i];
							WorkbenchViewUpdated -= del;
						}
					}

					if ( ProjectUpdateStateChanged != null )
					{
						var listeners = ProjectUpdateStateChanged.GetInvocationList();
						for (int i = 0; i < listeners.Length; i++)
						{
							var del = (EventHandler)listeners[i];
							ProjectUpdateStateChanged -= del;
						}
					}

					if ( ProjectRenamed != null )
					{
						var listeners = ProjectRenamed.GetInvocationList();
						for (int i = 0; i < listeners.Length; i++)
						{
							var del = (ProjectNameChangedHandler)listeners[i];
							ProjectRenamed -= del;
						}
					}

					if ( version != null )
						version.Dispose();

					if ( publisher != null )
					{
						publisher.StateChanged -= new EventHandler( MemberChanged );
						publisher.Dispose();
					}

					// Clear the update eventhandler so that it does not get triggered when the
					// script is cleared at project disposal
					Script.StateChanged -= new EventHandler( MemberChanged );

					// Because the rights for the configuration are lost as we discard it
					// we need to ensure that we don't alter the update state
					configuration.UpdateRequiredChanged -= new EventHandler( MemberChanged );

					projectItems.Dispose();

					fileProperties.Dispose();

					Script.Dispose();

					Configuration.Dispose();

					if ( databaseConfiguration != null )
						databaseConfiguration.Dispose();

					// Banners are not disposed: each is unsubscribed, then ReleaseHandlers is
					// called on the ProjectBanner pair and Refresh on the RTF pair.
					if ( topBanner != null )
					{
						topBanner.StateChanged -= new EventHandler( MemberChanged );
						topBanner.ReleaseHandlers();
					}

					if ( bottomBanner != null )
					{
						bottomBanner.StateChanged -= new EventHandler( MemberChanged );
						bottomBanner.ReleaseHandlers();
					}

					if ( wb5_TopBanner != null )
					{
						wb5_TopBanner.StateChanged -= new EventHandler( MemberChanged );
						wb5_TopBanner.Refresh();
					}

					if ( wb5_BottomBanner != null )
					{
						wb5_BottomBanner.StateChanged -= new EventHandler( MemberChanged );
						wb5_BottomBanner.Refresh();
					}
				}
				
				// Set on both the disposing and non-disposing path, so IsDisposed reports true
				// after either.
				disposedValue = true;
			}
		}

		#endregion

		/// <summary>
		/// Removes every WorkbenchViewUpdated subscriber the same way Dispose does, while all other
		/// events keep theirs.
		/// </summary>
		public void DetachWorkbenchViewHandlers()
		{
			if ( WorkbenchViewUpdated != null )
			{
				var listeners = WorkbenchViewUpdated.GetInvocationList();

				for (int i = 0; i < listeners.Length; i++)
				{
					var del = (WorkbenchViewChangedHandler)listeners[i];
					WorkbenchViewUpdated -= del;
				}
			}
		}
		
		/// <summary>
		/// Read data from the reader into this object
		/// </summary>
		/// <param name="reader"></param>
		public void Read( ProjectReader reader )
		{
			// Ensure update notifications are off while loading
			loading = true;

			// Fields are read in exactly the order Write writes them; a change to one side needs
			// the same change on the other.
			short fileVersion = reader.ReadInt16();
			project_ID = reader.ReadInt32();
			// ReadBytes must return the 16 bytes Write stored from Guid.ToByteArray, otherwise the
			// Guid constructor throws.
			guid = new Guid( reader.ReadBytes() );
			name = reader.ReadString();
			description = reader.ReadString();
			// Version and Publisher go through their setters so the old objects are unsubscribed
			// and the loaded ones wired to MemberChanged.
			this.Version = reader.ReadObject<ProjectVersion>();
			thumbnailImage = reader.ReadString();
			this.Publisher = reader.ReadObject<Publisher>();
			projectItems.Read( reader );

			nextItemID = reader.ReadInt32();

			excludeThumbnail = reader.ReadBoolean();
			excludeLogo = reader.ReadBoolean();

			// The script object is swapped, so the handler is taken off the old one and put on the
			// replacement.
			Script.StateChanged -= new EventHandler( MemberChanged );
			Script = reader.ReadObject<EVRALIX.Project.Scripting.Script>();
			Script.StateChanged += new EventHandler( MemberChanged );

			// Loading ends here, before database and banner data are read, so any change event
			// those raise is no longer suppressed.
			loading = false;
			// Links the loaded items back to this project; the XML path makes the same call with
			// false as the last argument.
			projectItems.SetParentProjects( this, null, true );

			databaseConfiguration.StateChanged -= new EventHandler( MemberChanged );
			databaseConfiguration = reader.ReadObject<ProjectDatabase>();
			databaseConfiguration.StateChanged += new EventHandler( MemberChanged );

			reader.ReadClassData<ProjectBanner>( topBanner );
			reader.ReadClassData<ProjectBanner>( bottomBanner );
			// With FILEVER at 1, only files that stored 1 or more carry the RTF banners; older
			// files stop after the bottom banner.
			if ( fileVersion >= FILEVER )
			{
				reader.ReadClassData<RtfProjectMenuBanner>( wb5_TopBanner );
				reader.ReadClassData<RtfProjectMenuBanner>( wb5_BottomBanner );
			}
		}

		/// <summary>
		/// Write the project to the writer specified
		/// </summary>
		/// <param name="writer"></param>
		/// <returns></returns>
		public int Write( ProjectWriter writer )
		{
			int size = 0;
			// Always writes the current FILEVER, so files saved now are read back with the RTF
			// banners.
			writer.Write( FILEVER );

			writer.Write( project_ID );
			writer.Write( Guid.ToByteArray() );
			size += writer.Write( name );
			size += writer.Write( description );
			size += writer.Write( version );
			size += writer.Write( thumbnailImage );
			size += writer.Write( publisher );
			size += projectItems.Write( writer );

			writer.Write( nextItemID );

			writer.Write( excludeThumbnail );
			writer.Write( excludeLogo );

			size += writer.Write( Script );

			size += writer.Write( databaseConfiguration );

			size += writer.Write( topBanner );
			size += writer.Write( bottomBanner );
			size += writer.Write( wb5_TopBanner );
			size += writer.Write( wb5_BottomBanner );

			// Adds 2 bytes for the version short and 4 bytes each for two int fields to the summed
			// sizes of the variable-length members.
			return sizeof(short) + sizeof(int) + sizeof(int) + size;
		}

		/// <summary>
		/// Project name
		/// </summary>
		public override string ToString()
		{
			return string.Format( "{0}", name );
		}

		/// <summary>
		/// Saves the project to the specified file
		/// </summary>
		/// <param name="file"></param>
		/// <param name="bReadOnly"></param>
		/// <param name="bTempFile"></param>
		public void SaveAs( string file, bool bReadOnly, bool bTempFile )
		{
			// Filename changes even when the save is then refused or cancelled.
			Filename = file;
			SaveWithPrompt( bReadOnly, bTempFile );
		}

		/// <summary>
		/// Saves the project to the specified file
		/// </summary>
		/// <param name="file"></param>
		/// <param name="bReadOnly"></param>
		/// <param name="bTempFile"></param>
		public void SaveAs( Uri file, bool bReadOnly, bool bTempFile )
		{
			Filename = file.LocalPath;
			SaveWithPrompt( bReadOnly, bTempFile );
		}

		/// <summary>
		/// Saves the project to its file, asking first if an existing file is to be replaced
		/// </summary>
		/// <param name="bReadOnly"></param>
		/// <param name="bTempFile"></param>
		public void SaveWithPrompt( bool bReadOnly, bool bTempFile )
		{
			// A relative or empty Filename stops here with an error box and nothing is written.
			if ( Path.IsPathRooted( Filename ) == false )
			{
				MessageBox.Show( "The specified report project does not exist: " + Filename, "EVRALIX Workbench", MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}

			DialogResult result = DialogResult.OK;
			// bReadOnly only matters when the file already exists; choosing Cancel returns without
			// touching the file.
			if ( File.Exists( Filename ) && bReadOnly )
				result = MessageBox.Show( "The project file is read-only.\nWould you like this project to be saved as a new working copy?", "EVRALIX Workbench", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning );

			if ( result != DialogResult.OK )
				return;

			if ( File.Exists( Filename ) )
			{
				// With bTempFile the old file is kept as Filename.temp, replacing any earlier
				// .temp; otherwise it is deleted before the new one is created.
				if ( bTempFile )
				{
					string newFilename = Filename + ".temp";
					if ( File.Exists( newFilename ) )
						File.Delete( newFilename );

					File.Move( Filename, newFilename );
				}
				else
					File.Delete( Filename );
			}

			// Writes the binary form through FileSerializer, unlike WriteFile which writes XML;
			// this path does not call ClearContents.
			FileStream fs = File.Create( Filename );
			FileSerializer.Write( FileSerializer.DataFileFormatter, fs, this );
			fs.Close();
		}

		/// <summary>
		/// Prompts for a file name and saves the project to it
		/// </summary>
		/// <returns></returns>
		public bool ShowSaveDialog()
		{
			System.Windows.Forms.SaveFileDialog d = new System.Windows.Forms.SaveFileDialog();
			d.Title = "Save Project...";
			// Opens at the current file; the dialog confirms overwrites itself, so WriteFile is
			// then called with protectExisting false and deletes an existing file.
			d.FileName = Filename;
			d.Filter = "Project Files (*.xml)|*.xml|All Files (*.*)|*.*";
			d.FilterIndex = 1;
			d.AddExtension = true;
			d.OverwritePrompt = true;
			d.RestoreDirectory = true;

			if ( d.ShowDialog() != DialogResult.OK )
				return false;

			Filename = d.FileName;
			// bTempFile is passed true, but WriteFile only uses it when protectExisting is true.
			return WriteFile( false, true, false );
		}

		/// <summary>
		/// Writes the project to the specified file
		/// </summary>
		/// <param name="file"></param>
		/// <param name="protectExisting"></param>
		/// <param name="bTempFile"></param>
		/// <param name="forceWrite"></param>
		/// <returns></returns>
		public bool TrySaveAs( string file, bool protectExisting, bool bTempFile, bool forceWrite )
		{
			// Filename is changed before writing, so a failed write still leaves the project
			// pointing at the new file.
			Filename = file;

			return WriteFile( protectExisting, bTempFile, forceWrite );
		}

		/// <summary>
		/// Writes the project to the specified file
		/// </summary>
		/// <param name="file"></param>
		/// <param name="protectExisting"></param>
		/// <param name="bTempFile"></param>
		/// <param name="forceWrite"></param>
		/// <returns></returns>
		public bool TrySaveAs( Uri file, bool protectExisting, bool bTempFile, bool forceWrite )
		{
			Filename = file.LocalPath;

			return WriteFile( protectExisting, bTempFile, forceWrite );
		}

		/// <summary>
		/// Writes the project and its configuration to the project file
		/// </summary>
		/// <param name="protectExisting"></param>
		/// <param name="bTempFile"></param>
		/// <param name="forceWrite"></param>
		/// <returns></returns>
		public bool WriteFile( bool protectExisting, bool bTempFile, bool forceWrite )
		{
			try
			{
				// For an existing file: protectExisting false deletes it; protectExisting true
				// only proceeds when the name is exactly Project.xml, optionally backing it up as
				// .temp, e.g. Report.xml with protectExisting true returns false without writing.
				if ( File.Exists( Filename ) )
				{
					if ( protectExisting == false )
						File.Delete( Filename );
					else if ( string.Equals( "Project.xml", Path.GetFileName( Filename ) ) )
					{
						if ( File.Exists( Filename ) && bTempFile )
						{
							string tempFilename = Filename + ".temp";
							if ( File.Exists( tempFilename ) )
								File.Delete( tempFilename );

							File.Move( Filename, tempFilename );
						}
					}
					else
						return false;
				}

				// Save to file
				XmlWriterSettings settings = new XmlWriterSettings();
				// XmlWriter.Create with a file path creates or overwrites the file; Encoding.UTF8
				// makes it begin with a byte-order mark.
				settings.Encoding = System.Text.Encoding.UTF8;
				using ( XmlWriter writer = XmlWriter.Create( Filename, settings ) )
				{
					writer.WriteStartDocument();
					WriteProjectElement( writer, "Project", forceWrite );
					writer.WriteEndDocument();
					writer.Flush();
				}

				// Save the configuration beside the project file
				string configurationName = Path.GetFileNameWithoutExtension( Filename ) + ".gdb";
				// Example: C:\P\Project.xml gives C:\P\Project.gdb, the same name
				// ReaderPostProcessing looks for when loading.
				string configurationFile = Path.Combine( Path.GetDirectoryName( Filename ), configurationName );
				Configuration.SaveReleasedConfiguration( configurationFile, false, false );

				// Only reached after both files are written, so a failure leaves UpdateRequired as
				// it was.
				ClearContents();

				return true;
			}
			catch ( System.Exception x )
			{
				// Any exception, from deletion, XML writing or the configuration save, is shown to
				// the user and reported as false; a .temp backup made above stays in place.
				MessageBox.Show( x.Message, "EVRALIX Workbench", MessageBoxButtons.OK, MessageBoxIcon.Error );
				return false;
			}
		}

		/// <summary>
		/// Writes the project element
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="nodeName"></param>
		/// <param name="forceWrite"></param>
		public void WriteProjectElement( System.Xml.XmlWriter writer, string nodeName, bool forceWrite )
		{
			// Write opening tag
			writer.WriteStartElement( nodeName );

			// Write project data
			writer.WriteElementString( "Reference", project_ID.ToString() );
			// Element names here must match the ones Import recognises; Import also accepts
			// ProjectReference for the ID, but only Reference is written.
			writer.WriteElementString( "Name", name );
			writer.WriteElementString( "GUID", Guid.ToString() );
			// Empty or whitespace-only description and thumbnail are left out, so on load those
			// fields keep their empty defaults.
			if ( description.Trim().Length > 0 )
				writer.WriteElementString( "Description", description );

			if ( version != null )
				version.ExportXml( writer, "Version" );

			if ( this.ThumbnailImage.Trim().Length > 0 )
				writer.WriteElementString( "ThumbnailImage", thumbnailImage );

			publisher.WriteXml( writer );

			// forceWrite is only passed to the item collection; the other members write the same
			// way regardless.
			projectItems.WriteItems( writer, forceWrite );

			fileProperties.XmlWrite( writer );

			writer.WriteElementString( "NextItemID", nextItemID.ToString() );

			// bool.ToString writes True or False.
			writer.WriteElementString( "ExcludeThumbnail", excludeThumbnail.ToString() );
			writer.WriteElementString( "ExcludeLogo", excludeLogo.ToString() );

			Script.WriteXml( writer );

			databaseConfiguration.WriteSettings( writer );

			topBanner.WriteXml( writer, "TopBanner" );

			bottomBanner.WriteXml( writer, "BottomBanner" );

			wb5_TopBanner.WriteXml( writer, "WB5_TopBanner" );

			wb5_BottomBanner.WriteXml( writer, "WB5_BottomBanner" );

			// Write end tag
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads a project from a binary project file
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public static DiagnosticProject OpenUri( Uri file )
		{
			// Unlike OpenUriIfValid, the URI is not checked for being a file URI before its
			// LocalPath is used.
			return OpenFile( file.LocalPath );
		}

		/// <summary>
		/// Reads a project from a binary project file
		/// </summary>
		public static DiagnosticProject OpenFile( string file )
		{
			DiagnosticProject project = null;

			try
			{
				// Missing files and read errors are reported in a message box and give null; no
				// exception reaches the caller.
				if ( File.Exists( file ) )
				{
					using (FileStream fs = new FileStream( file, FileMode.Open ))
					{
						// Reads the binary form SaveWithPrompt writes; if the stream holds another
						// type the cast throws and is reported like any other error.
						project = (DiagnosticProject)FileSerializer.Read( FileSerializer.DataFileFormatter, fs );
						// Filename is set after deserialisation; RootPath is not set on this path.
						project.Filename = file;
						fs.Close();
					} // Close input stream
				}
				else
					MessageBox.Show("The specified report project does not exist: " + file, "EVRALIX Workbench", MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
			catch ( Exception x )
			{
				MessageBox.Show(x.Message, "EVRALIX Workbench", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			return project;
		}

		/// <summary>
		/// Reads a project from a local file uri
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public static DiagnosticProject OpenUriIfValid( Uri file )
		{
			return OpenUriIfValid( file, false );
		}

		/// <summary>
		/// Reads a project from a local file uri
		/// </summary>
		/// <param name="file"></param>
		/// <param name="replaceHiddenMenu"></param>
		/// <returns></returns>
		public static DiagnosticProject OpenUriIfValid( Uri file, bool replaceHiddenMenu )
		{
			// Null, non-file and missing-file URIs return null silently, before OpenAndRecord's
			// missing-file message could be shown.
			if ( file == null )
				return null;

			if ( file.IsFile == false )
				return null;

			if ( File.Exists( file.LocalPath ) == false )
				return null;

			return OpenAndRecord( file.LocalPath, replaceHiddenMenu );
		}

		/// <summary>
		/// Reads a project and adds it to the recent files
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public static DiagnosticProject OpenAndRecord( string file )
		{
			return OpenAndRecord( file, false );
		}

		/// <summary>
		/// Reads a project and adds it to the recent files
		/// </summary>
		/// <param name="file"></param>
		/// <param name="replaceHiddenMenu"></param>
		/// <returns></returns>
		public static DiagnosticProject OpenAndRecord( string file, bool replaceHiddenMenu )
		{
			DiagnosticProject project = null;

			try
			{
				if ( File.Exists( file ) )
				{
					System.Xml.XmlNamespaceManager namemgr = new System.Xml.XmlNamespaceManager( new System.Xml.NameTable() );
					// The parser context uses a fresh name table and keeps whitespace through
					// XmlSpace.Preserve.
					System.Xml.XmlParserContext pc = new System.Xml.XmlParserContext( null, namemgr, null, System.Xml.XmlSpace.Preserve );
					using ( Stream myFileStream = File.Open( file, FileMode.Open, FileAccess.Read ) )
					{
						using ( System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader( myFileStream, System.Xml.XmlNodeType.Document, pc ) )
						{
							// A null XmlResolver stops the reader from fetching external DTDs or
							// entities.
							xtr.XmlResolver = null;
							using ( MlReader reader = MlReader.Generate( xtr ) )
							{
								if ( reader != null )
								{
									// When IsProjectElement is false nothing is read and null is
									// returned without any message.
									if ( IsProjectElement( reader ) )
									{
										// The file name travels through Parameters because
										// InitializeReader reads index 0 to set Filename and
										// RootPath; it is cleared once reading is done.
										reader.Parameters = new object[] { file };
										project = reader.ReadClassData<DiagnosticProject>("Project");
										reader.Parameters = null;
									}
								}
							} // Close reader
						} // Close XmlTextReader
					} // Close input stream
				}
				else
					MessageBox.Show("The specified report project does not exist: " + file, "EVRALIX Workbench", MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
			catch ( Exception x )
			{
				MessageBox.Show(x.Message, "EVRALIX Workbench", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Update the most recent Workbench projects list
			if ( project != null )
			{
				// A file without a GUID element is rewritten at once so the GUID generated at
				// construction is stored; protectExisting false means the file is deleted and
				// replaced.
				if ( project.foundGuid == false )
					project.WriteFile( false, false, false );

				// Update the recent files settings
				AdjustRecentFileList( project.Filename );
			}

			if ( project != null )
				project.Configuration.InheritedRights = WorkbenchConfiguration.LoadProgramConfiguration( false ).DefaultUser;

			return project;
		}

		/// <summary>
		/// Reads a project without reporting errors
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static DiagnosticProject TryOpenFile( string filename )
		{
			DiagnosticProject project = null;

			// Same read as OpenAndRecord, but errors are swallowed and neither the recent-files
			// list nor inherited rights are touched.
			try
			{
				if ( File.Exists( filename ) )
				{
					System.Xml.XmlNamespaceManager namemgr = new System.Xml.XmlNamespaceManager( new System.Xml.NameTable() );
					System.Xml.XmlParserContext pc = new System.Xml.XmlParserContext( null, namemgr, null, System.Xml.XmlSpace.Preserve );
					using ( Stream myFileStream = File.Open( filename, FileMode.Open, FileAccess.Read ) )
					{
						using ( System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader( myFileStream, System.Xml.XmlNodeType.Document, pc ) )
						{
							xtr.XmlResolver = null;
							using ( MlReader reader = MlReader.Generate( xtr ) )
							{
								if ( reader != null )
								{
									if ( IsProjectElement( reader ) )
									{
										reader.Parameters = new object[] { filename };
										project = reader.ReadClassData<DiagnosticProject>("Project");
										reader.Parameters = null;
									}
								}
							} // Close reader
						} // Close XmlTextReader
					} // Close input stream
				}
			}
			catch
			{
				// do nothing, just return what has been read
			}

			// The GUID rewrite still happens here, and WriteFile shows a message box if it fails.
			if ( ( project != null ) && ( project.foundGuid == false ) )
				project.WriteFile( false, false, false );

			return project;
		}

		/// <summary>
		/// Moves the file to the top of the recent files list
		/// </summary>
		/// <param name="filename"></param>
		private static void AdjustRecentFileList( string filename )
		{
			// Finds the slot already holding filename; 0 means not found and is treated as the
			// last slot, so the oldest entry drops off.
			int recentFileIndex = 0;
			for ( int recentFileNumber = 1; recentFileNumber <= RecentFileCount; recentFileNumber++ )
			{
				// object.Equals compares the stored value with the name exactly, so the same file
				// spelled with different case takes a separate slot.
				if ( object.Equals( Registry.GetValue( RecentFilesKey, "File" + recentFileNumber, "" ), filename ) )
				{
					recentFileIndex = recentFileNumber;
					break;
				}
			}

			if ( recentFileIndex == 0 )
				recentFileIndex = RecentFileCount;

			// Shifts the slots above the found one down by one, from the bottom up so nothing is
			// overwritten before it is copied; e.g. found in File3: File2 goes to File3, File1 to
			// File2, then File1 gets the file.
			for ( int recentFileNumber = RecentFileCount; recentFileNumber > 0 ; recentFileNumber-- )
			{
				if ( recentFileIndex > recentFileNumber )
				{
					// Registry.GetValue returns null when the key itself does not exist, so ??
					// stores an empty string instead.
					Registry.SetValue( RecentFilesKey, "File" + ( recentFileNumber + 1 ), Registry.GetValue( RecentFilesKey, "File" + recentFileNumber, "" ) ?? string.Empty );
				}
			}

			// A file already in File1 needs no shifts and no write.
			if ( recentFileIndex != 1 )
			{
				Registry.SetValue( RecentFilesKey, "File" + ( 1 ), filename );
			}
		}

		/// <summary>
		/// Determines if the reader holds a project
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static bool IsProjectElement( MlReader reader )
		{
			return reader.Exists( "Project", "DiagnosticProject" );
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="reader"></param>
		void IXmlReaderPreProcess.InitializeReader( MlReader reader )
		{
			// Starts the XML load: loading stays on until ReaderPostProcessing, so setter calls
			// made by Import raise no change notification.
			loading = true;

			// Requires reader.Parameters[0] to hold the file path string, as OpenAndRecord and
			// TryOpenFile set it; otherwise this throws.
			Filename = (string)reader.Parameters[0];

			FileInfo file = new FileInfo( Filename );

			// RootPath becomes the project file's folder, e.g. C:\P for C:\P\Project.xml.
			RootPath = file.DirectoryName;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="NodeName"></param>
		/// <returns></returns>
		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			// Called with each child element name; returns true for names it consumed and false
			// for any other name.
			if (NodeName == "ProjectReference" || NodeName == "Reference")
				project_ID = reader.ReadInt32( NodeName );
			else if (NodeName == "GUID")
			{
				// The Guid constructor throws on text that is not a GUID, in which case foundGuid
				// stays false.
				guid = new Guid( reader.ReadString( NodeName ) );

				foundGuid = true;
			}

			else if (NodeName == "Name")
				name = reader.ReadString( NodeName );

			else if (NodeName == "Description")
				description = reader.ReadString( NodeName );

			else if (NodeName == "Version")
				this.Version = reader.ReadClassData<ProjectVersion>( NodeName );

			else if (NodeName == "ThumbnailImage")
				thumbnailImage = reader.ReadString( NodeName );

			else if (NodeName == "Publisher")
				this.Publisher = reader.ReadClassData<Publisher>( NodeName );

			else if (NodeName == "ProjectItems")
				projectItems.ReadItem( reader, NodeName, this );

			else if (NodeName == "FileProperties")
				fileProperties.ReadXML( reader, NodeName, this );

			else if (NodeName == "NextItemID")
				nextItemID = reader.ReadInt32( NodeName );

			else if (NodeName == "ExcludeThumbnail")
				excludeThumbnail = reader.ReadBoolean( NodeName );

			else if (NodeName == "ExcludeLogo")
				excludeLogo = reader.ReadBoolean( NodeName );

			else if (NodeName == "Script")
			{
				// The script object is swapped, so the handler moves from the old one to the
				// replacement.
				Script.StateChanged -= new EventHandler( MemberChanged );
				Script = reader.ReadClassData<EVRALIX.Project.Scripting.Script>( NodeName );
				Script.StateChanged += new EventHandler( MemberChanged );
			}

			else if (NodeName == "Database")
				reader.ReadObjectData<ProjectDatabase>( databaseConfiguration, NodeName );

			else if (NodeName == "TopBanner")
				reader.ReadObjectData<ProjectBanner>( topBanner, NodeName );

			else if (NodeName == "BottomBanner")
				reader.ReadObjectData<ProjectBanner>( bottomBanner, NodeName );

			else if (NodeName == "WB5_TopBanner")
				reader.ReadObjectData<RtfProjectMenuBanner>( wb5_TopBanner, NodeName );

			else if (NodeName == "WB5_BottomBanner")
				reader.ReadObjectData<RtfProjectMenuBanner>( wb5_BottomBanner, NodeName );

			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="reader"></param>
		void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
		{
			// Looks for the .gdb written by WriteFile beside the project; if it is missing or does
			// not load, the default configuration from InitializeDefaults stays.
			string configurationName = Path.GetFileNameWithoutExtension( Filename ) + ".gdb";
			string GDB_Filename = Path.Combine( Path.GetDirectoryName( Filename ), configurationName );

			if ( File.Exists( GDB_Filename ) )
			{
				WorkbenchConfiguration release_configuration = WorkbenchConfiguration.LoadReleasedConfiguration( GDB_Filename, false );

				if ( release_configuration != null )
				{
					release_configuration.ConfigurationLevel = "Project";

					if ( configuration != null )
					{
						// Handlers move from the old configuration to the loaded one so only the
						// current configuration can mark the project changed.
						configuration.UpdateRequiredChanged -= new EventHandler( MemberChanged );
						configuration.CurrentAppliedRightsChanged -= new EventHandler( Configuration_CurrentAppliedRightsChanged );
					}

					configuration = release_configuration;

					if ( configuration != null )
					{
						configuration.UpdateRequiredChanged += new EventHandler( MemberChanged );
						configuration.CurrentAppliedRightsChanged += new EventHandler( Configuration_CurrentAppliedRightsChanged );
					}
				}
			}

			// Items get their parent project only after all elements are read, and loading is
			// turned off last so this linking raises no change notification.
			projectItems.SetParentProjects( this, null, false );

			// Enable Update Notifications
			loading = false;
		}

		private void Configuration_CurrentAppliedRightsChanged( object sender, EventArgs e )
		{
		}

		/// <summary>
		/// Adds a new project item and its tree node
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="bNewFolder"></param>
		/// <param name="nodes"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		public ProjectItem AddProjectItem(string Name, bool bNewFolder, EVRALIX.Controls.NodeCollection nodes, EVRALIX.Controls.Node node)
		{
			ProjectItemTreeNode item = node as ProjectItemTreeNode;
			ProjectItem parentItem;
			// A plain item node that is not a ProjectTreeNode makes the new item a sibling under
			// that item's parent; the project node or no node puts it at top level.
			if ((item != null) && ((node as ProjectTreeNode) == null))
				parentItem = item.Item.Parent;
			else
				parentItem = null;

			ProjectItem itemAdded = ProjectItem.Create( this.GetNextItemID(), Name, parentItem, this );

			ProjectItemCollection collection;
			if (parentItem == null)
				collection = ProjectItems;
			else
				collection = parentItem.SubItems;

			EVRALIX.Controls.NodeCollection nodeCol;
			int index = 0;
			// Without a node the item goes at the end of the top-level nodes; with one it goes at
			// the node's index, or just after it unless bNewFolder is true, e.g. node index 2
			// gives 3 for an item and 2 for a folder.
			if (node == null)
			{
				nodeCol = nodes;
				index = nodeCol.Count;
			}
			else
			{
				index = node.Index;
				if (bNewFolder == false)
					index++;
				nodeCol = node.Parent == null ? nodes : node.Parent.Nodes;
			}
			// The same index is used for the item collection and the tree nodes, so both orders
			// stay aligned.
			collection.SetItem( index, itemAdded );
			collection.UpdateSortPositions();

			ProjectItemTreeNode newItemNode = new ProjectItemTreeNode( itemAdded );
			// The new node's children follow the same sorting setting as the top-level nodes.
			newItemNode.Nodes.Sorted = nodes.Sorted;
			nodeCol.Insert( index, newItemNode );
			newItemNode.UpdateText();
			EVRALIX.Controls.Node parentNode = newItemNode.Parent;
			// Each ancestor up to the root updates its count for the added child.
			while (parentNode != null)
			{
				parentNode.KeepCount();
				parentNode = parentNode.Parent;
			}
			nodeCol.TreeControl.SelectedNode = newItemNode;
			return itemAdded;
		}

		/// <summary>
		/// Adds a new project item and creates its diagnostic
		/// </summary>
		/// <param name="workbenchDiagnostic"></param>
		/// <param name="Name"></param>
		/// <param name="isSubFolder"></param>
		/// <param name="nodes"></param>
		/// <param name="node"></param>
		/// <param name="proj"></param>
		/// <param name="viewId"></param>
		/// <param name="subDirectory"></param>
		/// <returns></returns>
		public ProjectItem AddProjectItemWithDiagnostic(out WorkbenchDiagnostic workbenchDiagnostic, string Name, bool isSubFolder, EVRALIX.Controls.NodeCollection nodes, EVRALIX.Controls.Node node, ProjectData proj, string viewId, string subDirectory)
		{
			ProjectItem project = this.AddProjectItem( Name, isSubFolder, nodes, node );
			// SubDirectory is set on the item before CreateWorkbenchDiagnostic, which also
			// receives it.
			project.SubDirectory = subDirectory;
			workbenchDiagnostic = project.CreateWorkbenchDiagnostic( proj, viewId, subDirectory );
			return project;
		}

		private void CheckLicense()
		{
		}

		/// <summary>
		/// Generates the hash code for this object
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			Guid guid = Guid;
			byte[] bytes = guid.ToByteArray();
			// Uses bytes 0, 4, 8 and 12 of the GUID, so equal GUIDs give equal hashes; e.g. bytes
			// 1, 2, 3, 4 give 13 + 29 × 10 = 303.
			return 13 + 29*bytes[0] + 29*bytes[4] + 29*bytes[8] + 29*bytes[12];
		}
	}
}
