/*
 * Tracks three publish settings (project name, location, create-directory flag) next to a snapshot
 * of their last saved values, so UpdateRequired can report unsaved changes. Property setters raise
 * StateChanged only on a real change, and listeners then re-read UpdateRequired. Values load
 * through XML import (the snapshot is taken in post-processing) or Read. They are saved through
 * WriteXml or Write, and each of these retakes the snapshot afterwards, which clears the dirty
 * state. Dispose detaches every subscribed handler.
 */
using System;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Publishing
{
    /// <summary>
    /// Workbench Publish Options.
    /// </summary>
    internal sealed partial class WorkbenchPublishOptions : IDSISerializer, IXmlReader, IXmlReaderPostProcessing, IDisposable
    {
        /// <summary>
        /// Marker value that Write emits ahead of the binary record; it is fetched once, at type
        /// initialization.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element( 5 );

        public event EventHandler StateChanged;

        /// <summary>
        /// The org fields hold the values from the last snapshot, and comparing them with the live
        /// fields drives UpdateRequired.
        /// </summary>
        private string orgProjectName;
        private string projectName;
        private string orgPublishLoc;
        private string publishLoc;
        private bool orgCreateDir;
        private bool createDir;

        /// <summary>
        /// Explicit dirty flag that forces UpdateRequired true even when every value matches its
        /// snapshot; SnapshotOriginals clears it.
        /// </summary>
        private bool updateRequired;

        private void OnUpdateStateChanged( EventArgs e )
        {
            StateChanged?.Invoke( this, e );
        }

        public string ProjectName
        {
            get => projectName;
            set
            {
                // Assigning the value already held raises no event, e.g. setting "App" when
                // projectName is already "App".
                if ( projectName != value )
                {
                    projectName = value;
                    CheckUpdateRequiredState();
                }
            }
        }

        public string PublishLoc
        {
            get => publishLoc;
            set
            {
                if ( publishLoc != value )
                {
                    publishLoc = value;
                    CheckUpdateRequiredState();
                }
            }
        }

        public bool CreateDir
        {
            get => createDir;
            set
            {
                if ( createDir != value )
                {
                    createDir = value;
                    CheckUpdateRequiredState();
                }
            }
        }

        /// <summary>Tells listeners that a setting changed, so they can read UpdateRequired again.</summary>
        private void CheckUpdateRequiredState() => OnUpdateStateChanged( EventArgs.Empty );

        public bool UpdateRequired
        {
            // Example: the snapshot has createDir true and it is set to false, so this returns
            // true; setting it back to true returns false again unless the explicit flag is set.
            get =>
                (orgProjectName != projectName) || (orgPublishLoc != publishLoc) ||
                (orgCreateDir != createDir) || updateRequired;

            set
            {
                updateRequired = value;
                // Unlike the property setters, this raises the event on every assignment, even
                // when the flag does not change.
                OnUpdateStateChanged( new EventArgs() );
            }
        }

        public void SnapshotOriginals()
        {
            orgProjectName = projectName;
            orgPublishLoc = publishLoc;
            orgCreateDir = createDir;

            // The flag is cleared only when it is set, so snapshotting an unchanged object raises
            // no event.
            if ( updateRequired )
                UpdateRequired = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WorkbenchPublishOptions()
        {
            // Taking a snapshot of the defaults means a new instance starts with UpdateRequired
            // false.
            ResetToDefaults();
        }

        /// <summary>
        /// Writes the fields directly, bypassing the setters, so no StateChanged fires and the
        /// snapshot stays as it was; values that differ from the snapshot make UpdateRequired true.
        /// </summary>
        public void SetOptions( string name, string location, bool createDirectory )
        {
            projectName = name;
            publishLoc = location;
            createDir = createDirectory;
        }

        public void ResetToDefaults()
        {
            projectName = string.Empty;
            publishLoc = string.Empty;
            createDir = true;
            SnapshotOriginals();
        }

        public void Dispose()
        {
            ReleaseHandlers( true );

            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// With disposing false, this does nothing.
        /// </summary>
        public void ReleaseHandlers( bool disposing )
        {
            if ( disposing )
            {
                var eventListener = StateChanged;

                if ( eventListener != null )
                    // Note: Can't foreach over the InvocationList of a Multicast delegate in an event,
                    // the first event attempts to remove itself from the list while we are still iterating. Bang!
                    // Iterate the array copy.

                    foreach ( Delegate handler in eventListener.GetInvocationList() )
                        StateChanged -= (EventHandler)handler;
            }
        }

        /// <summary>
        /// Returns true only for the three known node names, so the caller can handle any other
        /// node; the snapshot is retaken later in ReaderPostProcessing.
        /// </summary>
        bool IXmlReader.Import( MlReader reader, string NodeName )
        {
            if ( NodeName == "projectName" )
                projectName = reader.ReadString( NodeName );
            else if ( NodeName == "projectLocation" )
                publishLoc = reader.ReadString( NodeName );
            else if ( NodeName == "createDirectory" )
                createDir = reader.ReadBoolean( NodeName );
            else
                return false;

            return true;
        }

        void IXmlReaderPostProcessing.ReaderPostProcessing( MlReader reader )
        {
            SnapshotOriginals();
        }

        /// <summary>
        /// Serializes <i>PublishOptions</i> object to XML format.
        /// </summary>
        public void WriteXml( XmlWriter xmlWriter )
        {
            xmlWriter.WriteStartElement( "publishOptions" );

            xmlWriter.WriteElementString( "projectName", projectName );

            xmlWriter.WriteElementString( "projectLocation", publishLoc );

            // bool.ToString writes "True" or "False".
            xmlWriter.WriteElementString( "createDirectory", createDir.ToString() );

            xmlWriter.WriteEndElement();

            // After writing, the current values count as saved, so UpdateRequired becomes false.
            SnapshotOriginals();
        }

        public void Read( ProjectReader projectReader )
        {
            projectReader.ReadMaker();

            // Fields are read in the order Write emits them: name, location, flag.
            projectName = orgProjectName = projectReader.ReadStringR();
            publishLoc = orgPublishLoc = projectReader.ReadStringR();
            createDir = orgCreateDir = projectReader.ReadBootR();

            SnapshotOriginals();
        }

        public int Write( ProjectWriter projectWriter )
        {
            projectWriter.WriteMaker( FILEVER );

            var size = projectWriter.WriteStringR( projectName );

            size += projectWriter.WriteStringR( publishLoc );

            projectWriter.WriteBootR( createDir );

            SnapshotOriginals();

            // The size adds the two WriteStringR results to sizeof(short); e.g. results of 10 and
            // 20 return 32.
            return size + sizeof( short );
        }
    }
}
