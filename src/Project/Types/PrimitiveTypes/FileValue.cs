using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.Types.PrimitiveTypes
{
    /// <summary>
    /// Simple class encapsulating a filename
    /// </summary>
    [Serializable]
    public class FileValue : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Version number written ahead of the binary record; Read skips it rather than checking
        /// it, so raising it changes nothing on load unless Read is changed to branch on it.
        /// </summary>
        private static readonly short FILEVER = 5;
        private static readonly short EmbeddedFILEVER = 5;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public String Name { get; set; }      

        /// <summary>
        /// Gets or sets the encoding.
        /// </summary>
        /// <value>The encoding.</value>
        public String Encoding { get; set; }

        /// <summary>
        /// Gets or sets the CRLF.
        /// </summary>
        /// <value>The CRLF.</value>
        public String CRLF { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public String FileType { get; set; }

        /// <summary>
        /// Gets or sets the extension.
        /// </summary>
        /// <value>The extension.</value>
        public String Extension { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public Byte[] Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileValue"/> class.
        /// </summary>
        public FileValue()
        {
            Initialize();
        }

        /// <summary>
        /// Resets all values to their defaults.
        /// </summary>
        public void Initialize()
        {
            // Empty strings rather than null keep WriteString and WriteElementString fed with a
            // value when a field was never set.
            Name = Encoding = CRLF = FileType = Extension = "";            
            Size = 0;
            // An empty array rather than null lets Convert.ToBase64String and WriteByteArray run
            // on a fresh instance.
            Data = new byte[0];
        }

        /// <summary>
        /// Reads the specified project file.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        public void Read(ProjectReader projectFile)
        {
            // The version short is read and dropped, which keeps the stream aligned for the fields
            // that follow.
            ProjectFileSerializer.Instance().Read2ByteInt(projectFile);

            Name = ProjectFileSerializer.Instance().ReadString(projectFile);
            Encoding = ProjectFileSerializer.Instance().ReadString(projectFile);
            CRLF = ProjectFileSerializer.Instance().ReadString(projectFile);
            FileType = ProjectFileSerializer.Instance().ReadString(projectFile);
            Extension = ProjectFileSerializer.Instance().ReadString(projectFile);
            // Size is read as a 4-byte int but stored in a long, so the binary form only carries
            // sizes that fit in 32 bits.
            Size = ProjectFileSerializer.Instance().Read4ByteInt(projectFile);
            // Field order here must match Write exactly: five strings, the size, then the bytes.
            Data = ProjectFileSerializer.Instance().ReadByteArray(projectFile);
        }

        /// <summary>
        /// Writes the specified project file.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        /// <returns></returns>
        public int Write(ProjectWriter projectFile)
        {
            int byteCount = 0;

            // The version short is not counted in byteCount; the constant 6 in the return covers it.
            ProjectFileSerializer.Instance().Write2ByteInt(projectFile, FILEVER);

            byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, Name);
            byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, Encoding);
            byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, CRLF);
            byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, FileType);
            byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, Extension);
            // The size is written through a 4-byte call and its bytes are not added to byteCount.
            ProjectFileSerializer.Instance().Write4ByteLong(projectFile, Size);
            byteCount += ProjectFileSerializer.Instance().WriteByteArray(projectFile, Data);

            // The 6 covers the 2-byte version plus the 4-byte size. For example, if the field
            // writes return 40, the method returns 46.
            return 6 + byteCount;
        }

        /// <summary>
        /// Reads the embedded format.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        public void ReadEmbeddedFormat(ProjectReader projectFile)
        {
            // The embedded layout is byte-for-byte the same as the plain one; only the version
            // constant differs in name.
            ProjectFileSerializer.Instance().Read2ByteInt(projectFile);

            Name = ProjectFileSerializer.Instance().ReadString(projectFile);
            Encoding = ProjectFileSerializer.Instance().ReadString(projectFile);
            CRLF = ProjectFileSerializer.Instance().ReadString(projectFile);
            FileType = ProjectFileSerializer.Instance().ReadString(projectFile);
            Extension = ProjectFileSerializer.Instance().ReadString(projectFile);
            Size = ProjectFileSerializer.Instance().Read4ByteInt(projectFile);
            Data = ProjectFileSerializer.Instance().ReadByteArray(projectFile);
        }

        /// <summary>
        /// Writes the embedded format.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        /// <returns></returns>
        public int WriteEmbeddedFormat(ProjectWriter projectFile)
        {
            int byteCount = 0;

            ProjectFileSerializer.Instance().Write2ByteInt(projectFile, EmbeddedFILEVER);
            byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, Name);
            byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, Encoding);
            byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, CRLF);
            byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, FileType);
            byteCount += ProjectFileSerializer.Instance().WriteString(projectFile, Extension);
            ProjectFileSerializer.Instance().Write4ByteLong(projectFile, Size);
            byteCount += ProjectFileSerializer.Instance().WriteByteArray(projectFile, Data);
            return 6 + byteCount;
        }

        /// <summary>
        /// Imports the specified ml file.
        /// </summary>
        /// <param name="mlFile">The ml file.</param>
        /// <param name="tag">The tag.</param>
        /// <returns></returns>
        public bool Import(MlReader mlFile, String tag)
        {
            // Tags are matched case-sensitively; the file type is stored under the lowercase
            // "type", unlike the other capitalised tags.
            if (tag.Equals("Name"))
            {
                Name = mlFile.ReadCDataTag(tag);
            }
            else if (tag.Equals("Encoding"))
            {
                Encoding = mlFile.ReadCDataTag(tag);
            }
            else if (tag.Equals("CRLF"))
            {
                CRLF = mlFile.ReadCDataTag(tag);
            }
            else if (tag.Equals("type"))
            {
                FileType = mlFile.ReadCDataTag(tag);
            }
            else if (tag.Equals("Extension"))
            {
                Extension = mlFile.ReadCDataTag(tag);
            }
            else if (tag.Equals("Size"))
            {
                Size = mlFile.ReadLongTag(tag);
            }
            else if (tag.Equals("Data"))
            {
                Data = mlFile.ReadBase64Tag(tag);
            }
            else
            {
                // Returning false means the tag was not one of this value's fields; true means it
                // was consumed.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the values to the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Name", Name);
            writer.WriteElementString("Encoding", Encoding);
            writer.WriteElementString("CRLF", CRLF);
            writer.WriteElementString("type", FileType);
            writer.WriteElementString("Extension", Extension);
            long size = Size;
            writer.WriteElementString("Size", size.ToString());
            writer.WriteElementString("Data", Convert.ToBase64String(Data));
            // This closes an element the caller opened, so the caller must not close it again.
            writer.WriteEndElement();
        }
    }
}
