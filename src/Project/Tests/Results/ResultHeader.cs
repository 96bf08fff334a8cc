using System;
using System.Text;
using System.Threading;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Tests.Results
{
	/// <summary>
	/// Data structure holding values presented under Header tag of results.xml.
	/// </summary>
	public class ResultHeader : IXmlReader, IXmlReaderPreProcess, IDSISerializer, IDSIEmbeddedSerializer, IDisposable
	{
		private readonly static short FILEVER = (short)ResourceArrays.GetInt32Element(5);

		private readonly static short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

		private string _name;

		private string _value;

		private bool _updateRequired;

		private EventHandler UpdateStateChanged;

		/// <summary>
		/// 	<para> The Name of the table.</para>
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				bool changed;
				// Only a real change marks the entry as needing update, so repeated equal
				// assignments raise no event.
				changed = ((_name == value) ? false : true);
				if (changed)
				{
					_name = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// 	<para> The Value of the table.</para>
		/// </summary>
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				bool changed;
				changed = ((_value == value) ? false : true);
				if (changed)
				{
					_value = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// 	<para> The UpdateRequired of the table.</para>
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				return _updateRequired;
			}
			// Raises StateChanged on every assignment, even when the value does not change.
			set
			{
				_updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		private void OnUpdateStateChanged(EventArgs e)
		{
			int noHandlers;
			if (UpdateStateChanged == null)
			{
				noHandlers = 1;
			}
			else
			{
				noHandlers = 0;
			}
			if (noHandlers == 0)
			{
				UpdateStateChanged(this, e);
			}
		}

		public event EventHandler StateChanged
		{
			add
			{
				EventHandler previousHandler;
				EventHandler currentHandler = UpdateStateChanged;
				// Lock-free add: retries until no other thread replaced the delegate between read
				// and swap.
				do
				{
					previousHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(previousHandler, value);
					currentHandler = Interlocked.CompareExchange(ref UpdateStateChanged, newHandler, previousHandler);
				}
				while (currentHandler != (object)previousHandler);
			}
			remove
			{
				EventHandler previousHandler;
				EventHandler currentHandler = UpdateStateChanged;
				do
				{
					previousHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(previousHandler, value);
					currentHandler = Interlocked.CompareExchange(ref UpdateStateChanged, newHandler, previousHandler);
				}
				while (currentHandler != (object)previousHandler);
			}
		}

		/// <summary>
		/// Clears the flag without raising StateChanged, unlike setting UpdateRequired.
		/// </summary>
		public void MarkUpdateRequired()
		{
			_updateRequired = false;
		}

		/// <summary>
		/// Initializes a new instance of the ResultHeader class with default values.
		/// </summary>
		public ResultHeader()
		{
			_name = string.Empty;
			_value = string.Empty;
			_updateRequired = false;
		}

		/// <summary>
		/// Initializes a new instance of the ResultHeader class with predefined values.
		/// </summary>
		public ResultHeader(string name, string value)
		{
			_name = name;
			_value = value;
			_updateRequired = false;
		}

		/// <summary>
		/// Disposes the class instance and frees all related resources.
		/// </summary>
		public void Dispose()
		{
			ClearStateChangedHandlers(disposing: true);
			GC.SuppressFinalize(this);
		}

		public void ClearStateChangedHandlers(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			EventHandler updateStateChanged = UpdateStateChanged;
			if (updateStateChanged == null)
			{
				return;
			}
			// Handlers are removed one at a time through the event accessor so each removal uses
			// the same compare-exchange path.
			Delegate[] handlers = UpdateStateChanged.GetInvocationList();
			for (int i = 0; i < handlers.Length; i++)
			{
				EventHandler handler = (EventHandler)handlers[i];
				StateChanged -= handler;
			}
		}

		/// <summary>
		/// IXmlReader method.
		/// </summary>
		public void InitializeReader(MlReader reader)
		{
			// Sets the field directly, so loading does not mark the entry as changed or raise
			// StateChanged.
			_name = reader.GetAttribute("Name");
		}

		/// <summary>
		/// IXmlReaderPreProcess method.
		/// </summary>
		public bool Import(MlReader reader, string token)
		{
			int otherToken;
			// Only the exact lowercase token "value" is taken; returning false leaves other tokens
			// to the caller.
			if (StringComparer.Ordinal.Compare(token, "value") != 0)
			{
				otherToken = 1;
			}
			else
			{
				otherToken = 0;
			}
			if (otherToken == 0)
			{
				_value = reader.LookAheadValue(token);
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the instance information in the xml format to the specified output stream.
		/// </summary>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("Header");
			writer.WriteAttributeString("Name", _name);
			// Attribute name is lowercase "value" to match what Import reads back.
			writer.WriteAttributeString("value", _value);
			writer.WriteEndElement();
		}

		/// <summary>
		/// IDSISerializer method.
		/// </summary>
		public void Read(ProjectReader reader)
		{
			// The version is read and discarded, so both read paths assume the same layout of Name
			// then Value.
			reader.ReadFileVersion();
			_name = reader.ReadString();
			_value = reader.ReadString();
		}

		/// <summary>
		/// IDSISerializer method.
		/// </summary>
		public int Write(ProjectWriter writer)
		{
			int size;
			writer.WriteFileVersion(FILEVER);
			size = writer.WriteString(_name);
			size += writer.WriteString(_value);
			// The 2 counts the file-version short written first; the total must stay in step with
			// what WriteFileVersion writes.
			return 2 + size;
		}

		/// <summary>
		/// IDSIEmbeddedSerializer method.
		/// </summary>
		public void ReadEmbeddedFormat(ProjectReader reader)
		{
			reader.ReadFileVersion();
			_name = reader.ReadString();
			_value = reader.ReadString();
		}

		/// <summary>
		/// IDSIEmbeddedSerializer method.
		/// </summary>
		public int WriteEmbeddedFormat(ProjectWriter writer)
		{
			int size;
			writer.WriteFileVersion(FILEVER);
			size = writer.WriteString(_name);
			size += writer.WriteString(_value);
			return 2 + size;
		}

		/// <summary>
		/// Reads UTF-16 chars two bytes at a time from offset until a '\0' char, then returns a new
		/// header with this Name and the collected text; the terminator's two bytes are consumed.
		/// Example: bytes 41 00 42 00 00 00 at offset 0 give value "AB" and leave offset at 6.
		/// </summary>
		public ResultHeader ParseHeader(byte[] data, ref int offset)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Needs two bytes left, so a trailing odd byte is never read.
			while (offset + 1 < data.Length)
			{
				char c = BitConverter.ToChar(data, offset);
				offset += 2;
				if (c == '\0')
				{
					return new ResultHeader(_name, stringBuilder.ToString());
				}
				stringBuilder.Append(c);
			}
			// Reached when no terminator fits in the buffer; offset stays past the last whole char
			// read and the current Value is kept.
			return new ResultHeader(_name, _value);
		}
	}
}
