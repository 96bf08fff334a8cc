/*
 * Holds one project file's publishing metadata (path, description, and whether it is included or
 * excluded) and shows it in a property grid through the component-model attributes. Changes made
 * through the Path, Description and Action setters set UpdateRequired, and when that flag changes
 * value it raises StateChanged. The same three fields are saved as XML elements by WriteXml and
 * loaded by Import, and are also saved by Write and loaded by Read in a binary form. Dispose
 * clears the fields and drops every StateChanged subscriber.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Windows;

namespace EVRALIX.Project.Publishing
{

	public class FileProperties : EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader, IDisposable
	{
		/// <summary>
		/// Version value written first by Write; Read consumes a short in the same position without
		/// checking it.
		/// </summary>
		readonly static short FILEVER = (short)ResourceArrays.GetInt32Element( 5 );
		
		EventHandler? UpdateStateChanged;

		/// <summary>
		/// Explicit accessors store subscribers in UpdateStateChanged so that ClearHandlers can
		/// drop all of them at once.
		/// </summary>
		public event EventHandler? StateChanged
		{
			add => UpdateStateChanged = (EventHandler?)System.Delegate.Combine(UpdateStateChanged, value);
			remove => UpdateStateChanged = (EventHandler?)System.Delegate.Remove(UpdateStateChanged, value);
		}

		void OnUpdateStateChanged( EventArgs e )
		{
			if ( UpdateStateChanged != null ) UpdateStateChanged( this, e );
		}


		/// <summary>
		/// Fields are assigned directly rather than through the setters, so a new instance starts
		/// with UpdateRequired false and raises no event.
		/// </summary>
		public FileProperties( string path )
		{
			this.path = path;

			description = string.Empty;

            // The extension is lower-cased with the invariant culture, so "Report.XPSD" also
            // becomes ".xpsd" and is set to Exclude.
            string extension = System.IO.Path.GetExtension(path).ToLower(System.Globalization.CultureInfo.InvariantCulture);

            if (extension.Equals(".xpsd"))
            { 
				action = PublishingAction.Exclude;
            }
            else
            {
                action = PublishingAction.Include;
            }
		}

		public FileProperties()
		{
			ResetDefaults();
		}

		/// <summary>
		/// Also assigns fields directly, so calling this does not change UpdateRequired.
		/// </summary>
		public void ResetDefaults()
		{
			path = string.Empty;
			description = string.Empty;
			action = PublishingAction.Include;
		}

		private string? path;
        
        [Browsable(false)]
		public string? Path
		{
			get { return path; }

			private set
			{
				if ( path != value )
				{
					path = value;

					UpdateRequired = true;
				}
			}
		}

		private string? description;

		[DisplayName( "File Name" )]
		[Description( "The filename of the associated project file." )]
		[Category( "Definition" )]
		[Browsable(true)]
		public string? Filename
		{
			// Returns only the last path segment, e.g. "docs\a.png" gives "a.png".
			get { return Path != null ? System.IO.Path.GetFileName( Path ) : null; }
			set { Rename( value ); }
		}

		[Browsable(true)]
		[System.ComponentModel.Category( "Definition" )]
		[System.ComponentModel.Description( "The description of the associated project file." )]
		[DisplayName( "Description" )]
		public string? Description
		{
			get { return description; }
			set 
			{ 
				if ( description != value )
				{
					description = value;

					UpdateRequired = true;
				}
			}
		}

		private PublishingAction action;

		[Browsable(true)]
		[System.ComponentModel.Category("Publishing")]
		[System.ComponentModel.Description("Species wether the file with be published to the EVRALIX workbench project.")]
		[System.ComponentModel.DefaultValue(typeof(PublishingAction), "Include")]
		[System.ComponentModel.DisplayName("Publishing Action")]
		public PublishingAction Action
		{
			get { return action; }
			// Unlike Description, this marks an update even when the same value is assigned again.
			set { action = value; UpdateRequired = true; }
		}

		[Browsable(true)]
		[System.ComponentModel.Category("Definition")]
		[System.ComponentModel.Description("The file type of the associated project file.")]
		[System.ComponentModel.DisplayName("File Type")]
		[System.ComponentModel.ReadOnly(true)]
		public string FileType
		{
			get
			{
                // The extension is lower-cased and the leading dot is removed, so "photo.JPG" maps
                // to "jpg" and then "JPEG image".
                string? ext = System.IO.Path.GetExtension(path)?.ToLower(System.Globalization.CultureInfo.InvariantCulture);

                if (ext?.StartsWith(".", StringComparison.Ordinal) == true)
                    ext = ext.Substring(1);


                switch (ext)
				{
					case "doc":
						return "Word document";

					case "docx":
						return "Word document";

                    case "dpj":
                        return "EVRALIX Project";

                    case "jpg":
						return "JPEG image";

					case "jpeg":
						return "JPEG image";

					case "jxr":
						return "JPEG image";

					case "mp4":
						return "MP4 video";

					case "png":
						return "PNG image";

                    case "pdf":
                        return "PDF document";

                    case "pfx":
                        return "Certificate document";

                    case "prt":
                        return "3D Model";
                    
                    case "rtf":
                        return "Rich Text document";

					case "svg":
						return "SVG image";
                    
                    case "txt":
                        return "Text document";

                    case "xfl":
                        return "XPS Form";

					case "xml":
						return "XML document";

					case "xpsd":
						return "XPS Document";

					default:

						// Unlisted extensions are echoed back, e.g. "foo" gives "foo Document". A
						// file with no extension gives an empty ext, which results in " Document".
						return ext + " Document";
				}
			}
		}

		[Browsable(false)]
		public string? RootPath
		{
			get { return GetRootPath( Path ); }
		}

        /// <summary>
        /// Returns the directory part using only the platform separator, e.g. "a\b\c.txt" gives
        /// "a\b". A path with no separator gives an empty string.
        /// </summary>
        private string? GetRootPath( string? path )
        {
            int idx;

            if ((idx = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) >= 0)
            {
                if (idx < path.Length - 1)
                {
                    return path.Substring(0, idx);
                }
                else
                {
					// A trailing separator would leave an empty file part, so it is trimmed and
					// the search repeats: "a\b\" becomes "a\b" and the result is "a".
					return GetRootPath( path.TrimEnd( System.IO.Path.DirectorySeparatorChar ) );
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Goes through the private Path setter, so a rename that changes the path sets
        /// UpdateRequired.
        /// </summary>
        public void Rename( string newFilename )
        {
			Check.IfDebugged.DoesNotContain( Path, newFilename );

            Path = FileSystem.ChangeFilename( this.Path, newFilename );
        }
		[Browsable(false)]
		public bool Exists
		{
			get { return File.Exists(Path); }
		}

		private bool updateRequired;

		[Browsable(false)]
		public bool UpdateRequired
		{
			get { return updateRequired; }

			set
			{
				// StateChanged fires only on a real transition, so repeated assignments of true
				// notify listeners only once.
				if ( updateRequired != value )
				{
					updateRequired = value;

					OnUpdateStateChanged( EventArgs.Empty );
				}
			}
		}


		/// <summary>
		/// Writes the backing field directly, so no StateChanged event is raised.
		/// </summary>
		public void MarkUpdateRequired()
		{
			updateRequired = true;
		}

		/// <summary>
		/// Replaces every occurrence of the given text in the path, not only a leading directory.
		/// </summary>
		public void ReplaceText( string path, string newDirectory )
		{
			Path = Path.Replace( path, newDirectory );
		}

		/// <summary>
		/// Returns false when the node name is one of the three known ones and it was consumed.
		/// Returns true for any other name. Enum.Parse throws if the Action text is not a
		/// PublishingAction name.
		/// </summary>
		bool EVRALIX.Xml.IXmlReader.Import( EVRALIX.Xml.MlReader reader, string NodeName )
        {
			if ( NodeName == "Path" ) path = reader.ReadNext( NodeName ); else
			if ( NodeName == "Description" ) description = reader.ReadNext( NodeName ); else
			if ( NodeName == "Action" ) action = (PublishingAction)Enum.Parse( typeof(PublishingAction), reader.ReadNext( NodeName ) ); else
				return true;

			return false;
        }


		/// <summary>
		/// Element names match the ones Import recognises, so output from this method can be read
		/// back by Import.
		/// </summary>
		public void WriteXml( System.Xml.XmlWriter xmlWriter )
		{
			xmlWriter.WriteStartElement( "FileProperties" );

			xmlWriter.WriteXmlElement( "Path", path );
			xmlWriter.WriteXmlElement( "Description", description );
			xmlWriter.WriteXmlElement( "Action", action.ToString() );

			xmlWriter.WriteEndElement();
		}

		#region EVRALIX.Serialization.IDSISerializer Members

		public void Read( EVRALIX.Serialization.ProjectReader reader )
		{
			// Discards the version short that Write puts first.
			reader.ReadShort();

			path = reader.ReadString();
			description = reader.ReadString();
			// The action is stored as one byte, matching the cast in Write.
			action = (PublishingAction) reader.ReadByte();
		}

		public int Write( EVRALIX.Serialization.ProjectWriter writer )
		{
			int count;

			writer.Write( FILEVER );

			count = writer.Write( path );
			count += writer.Write( description );
			writer.Write( (byte)action );

			// Adds 3 to the counts returned by the two string writes. The return values of the
			// version and action writes are not used.
			return 3 + count;
		}

		#endregion

		public void Dispose()
		{
			ClearHandlers( true );

			GC.SuppressFinalize( this );
		}
		/// <summary>
		/// Nulls path and description, and removes all StateChanged subscribers, only when
		/// disposing is true.
		/// </summary>
		public void ClearHandlers( bool disposing )
		{
			if ( disposing )
			{
				path = default(string);
				description = default(string);

				UpdateStateChanged = default(EventHandler);
			}
		}

	}
}
