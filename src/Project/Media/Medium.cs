using System;
using EVRALIX;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Media
{
	/// <summary>This class describes a medium</summary> 
	public sealed class Medium : IDSISerializer, IXmlReader
	{
		#region - events -

		/// <summary>Is raised if the UpdateRequired flag is changed</summary>
		public event EventHandler StateChanged;

		#endregion
		#region - methods -

		/// <summary>Raises the StateChanged event</summary>
		/// <param name="e">EventArgs containing the event data</param>
		void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
				StateChanged(this, e);
		}

		/// <summary>Clears the update flag without raising the event</summary>
		public void MarkUpdateRequired()
		{
			// Assigns the field directly, so StateChanged is not raised even though the flag may
			// change from true to false.
			updateRequired = false;
		}

		/// <summary>Removes all handlers attached to the StateChanged event</summary>
		public void DetachStateHandlers(bool detach)
		{
			if (detach && StateChanged != null)
			{
				Delegate[] handlers = StateChanged.GetInvocationList();
				for (int i = 0; i < handlers.Length; ++i)
					StateChanged -= (EventHandler)handlers[i];
			}
		}

		/// <summary>Detaches all event handlers of this instance</summary>
		public void Refresh()
		{
			DetachStateHandlers(true);
			// Suppresses finalization of this instance after all StateChanged handlers are
			// removed.
			GC.SuppressFinalize(this);
		}

		#endregion
		/// <summary>Initializes an instance of this class</summary>
		public Medium()
		{
			//set default values
			Initialize();
		}

		#region - private fields and properties-

		static readonly short FILEVER = 6; //current version - short

		private string caption;

		/// <summary>Gets or sets the medium's caption</summary> 
		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				if (!string.Equals(caption, value))
				{
					caption = value;
					UpdateRequired = true;
				}
			}
		}

		private MimeType mimeType;

		/// <summary>Gets or sets the mime type of the medium</summary> 
		public MimeType MimeType
		{
			get
			{
				return mimeType;
			}
			set
			{
				if (mimeType != value)
				{
					mimeType = value;
					UpdateRequired = true;
				}
			}
		}

		private string mediumFile;

		/// <summary>This property contains the external file to use if used as an link</summary>
		public string MediumFile
		{
			get
			{
				return mediumFile;
			}
			set
			{
				if (!string.Equals(mediumFile, value))
				{
					mediumFile = value;
					UpdateRequired = true;
				}
			}
		}

		private string comment;

		/// <summary>Gets or sets the comment for this medium</summary> 
		public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				if (!string.Equals(comment, value))
				{
					comment = value;
					UpdateRequired = true;
				}
			}
		}

		private bool updateRequired;

		/// <summary>This property contains a flag that shows that this medium has to be updated</summary>
		public bool UpdateRequired
		{
			get
			{
				return updateRequired;
			}
			set
			{
				// The event fires only on a real change, so repeated edits after the first raise
				// it once until the flag is cleared.
				if (updateRequired != value)
				{
					updateRequired = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region - Implementation of IDSISerializer -

		/// <summary>Sets this instance to its initial state</summary>
		public void Initialize()
		{
			caption = "";
			mimeType = MimeType.other;
			mediumFile = "";
			comment = "";
			updateRequired = false;
		}


		/// <summary>Writes the data to a stream</summary>
		public int Write(ProjectWriter o)
		{
			// Starts at 1 and adds only the string writes' results; the version short and the mime
			// byte are never added, and the fixed 14 is added on return.
			int size = 1;
			// The cases run in ascending order, so field order in the stream is version, caption,
			// mime byte, file, comment, and Read must consume them in that same order.
			for (int i = 99; i < 107; ++i)
			{
				switch (i)
				{
					case 99: o.Write(FILEVER); break;
					case 100: size += o.Write(caption); break;
					case 101: o.Write((byte)mimeType); break;
					case 102: size += o.Write(mediumFile); break;
					case 103: size += o.Write(comment); break;
					// Steps 104 and 105 match no case, so the loop reaches this exit; the -1 below
					// is reached only if the range no longer includes 106.
					case 106: return size + 14;
				}
			}
			return -1;
		}


		/// <summary>Reads the data from a stream</summary>
		public void Read(ProjectReader i)
		{
			// The version is read to advance past it but is not inspected here; a stream from
			// another version is read with the same layout.
			short fileVersion = i.Read_int16();
			//revisions not served and usupported versions are discovered by the caller
			caption = i.ReadLengthPrefixedUTF16String();
			// The byte is cast without checking, so a value outside the enum's members is kept as
			// it is.
			mimeType = (MimeType)i.Read_byte();
			mediumFile = i.ReadLengthPrefixedUTF16String();
			comment = i.ReadLengthPrefixedUTF16String();
		}

		#endregion

		#region IXmlReader Member

		/// <summary>This method is invoked try to read from a Xml node with the given node name. 
		/// In that method you can read from the Xml node with the methods available of the
		/// XmlInputReader class. If the method is returning true is the node was found to be
		/// read by you.
		/// EVRALIXInterchange invokes this method on each external root element.</summary>
		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			// Setting through the properties marks the medium for update and can raise
			// StateChanged on import, unlike Read, which assigns fields directly.
			if (NodeName == "Caption")
				this.Caption = reader.ReadInnerText_String(NodeName);
			else if (NodeName == "MimeType")
				this.MimeType = MimeTypeClass.FromStringValue(reader.ReadInnerText_String(NodeName));
			else if (NodeName == "MediumFile")
				this.MediumFile = reader.ReadInnerText_String(NodeName);
			else if (NodeName == "Comment")
				this.Comment = reader.ReadInnerText_String(NodeName);
			else
				return false;
			// True tells the caller this node name was handled here; unknown names return false so
			// another reader can take them.
			return true;
		}

		/// <summary>This method writes to a Xml writer</summary>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("Medium");
			{
				writer.WriteElementString("Caption", Caption);
				writer.WriteElementString("Comment", Comment);
				writer.WriteElementString("MediumFile", this.MediumFile);
				writer.WriteElementString("MimeType", MimeTypeExtensions.GetStringValue(MimeType));
			}
			writer.WriteEndElement();
		}

		#endregion

		/// <summary>Gets a summarizing string</summary>
		public override string ToString()
		{
			// These lengths assume non-null strings; Initialize and Read set empty or read values,
			// but the setters accept null.
			if (Caption.Length > 0)
				return Caption;
			if (Comment.Length > 0)
				return (Comment);
			if (MediumFile.Length > 0)
				return "[Link] " + MediumFile;
			return "[" + this.MimeType.ToString() + "]";
		}
	}
}
