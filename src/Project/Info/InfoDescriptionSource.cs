using System;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Info
{
	/// <summary>
	/// Descriptive information of an Info source, either Diagnostics or CBM
	/// </summary>
	public class InfoDescriptionSource : IXmlReader, IDSISerializer, IDisposable
	{
		#region Fields
		private EventHandler UpdateStateChanged;
		private EVRALIX.Events.PropertyChangedHandler PropertyChanged;
		static private readonly Int16 FILEVER = (Int16)ResourceArrays.GetInt32Element(5);

		private SourceType sourceType;
		private string name;
		private bool updateRequired;
		#endregion

		#region Properties
		/// <summary>
		/// Notification when the update state change
		/// </summary>
		public event EventHandler StateChanged
		{
			// Lock-free subscribe: if another thread swaps the delegate between the read and
			// CompareExchange, the loop retries with the new value so no handler is lost.
			add { EventHandler temp = UpdateStateChanged, oldvalue; do { oldvalue = temp; temp = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, (System.EventHandler)System.Delegate.Combine(oldvalue, value), oldvalue); } while (temp != oldvalue); }
			// Same retry loop as add; removing a handler that is not subscribed leaves the list
			// unchanged.
			remove { EventHandler temp = UpdateStateChanged, oldvalue; do { oldvalue = temp; temp = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, (System.EventHandler)System.Delegate.Remove(oldvalue, value), oldvalue); } while (temp != oldvalue); }
		}

		/// <summary>
		/// PropetyChanged events
		/// </summary>
		public event EVRALIX.Events.PropertyChangedHandler PropertyChangedHandlers
		{
			add { EVRALIX.Events.PropertyChangedHandler temp = PropertyChanged, oldvalue; do { oldvalue = temp; temp = System.Threading.Interlocked.CompareExchange(ref PropertyChanged, (EVRALIX.Events.PropertyChangedHandler)System.Delegate.Combine(oldvalue, value), oldvalue); } while (temp != oldvalue); }
			remove { EVRALIX.Events.PropertyChangedHandler temp = PropertyChanged, oldvalue; do { oldvalue = temp; temp = System.Threading.Interlocked.CompareExchange(ref PropertyChanged, (EVRALIX.Events.PropertyChangedHandler)System.Delegate.Remove(oldvalue, value), oldvalue); } while (temp != oldvalue); }
		}

		/// <summary>
		/// Sourc type
		/// </summary>
		public SourceType SourceType
		{
			get { return sourceType; }
			set 
			{
				if (sourceType != value)
				{
					// The old and new values are captured before assignment so listeners get both.
					EVRALIX.Events.PropertyChangedArgs e = new EVRALIX.Events.PropertyChangedArgs("Source Type", sourceType, value);
   				    // The flag is set before the field changes, so StateChanged handlers still see
   				    // the old source type.
   				    UpdateRequired = true;
					sourceType = value;
					OnPropertyChanged(e);
				}
			}
		}

		/// <summary>
		/// The name
		/// </summary>
		public string Name
		{
			get { return name;}
			set 
			{
				// Ordinal comparison; a change to null or from null also counts as a change.
				if (name != value)
				{
					EVRALIX.Events.PropertyChangedArgs e = new EVRALIX.Events.PropertyChangedArgs("Name", name, value);
					// The flag is set before the name changes, and the change event comes after
					// it, so a listener sees StateChanged first and PropertyChanged second.
					UpdateRequired = true;
					name = value;
					OnPropertyChanged(e);
				}
			}
		}

		/// <summary>
		/// Indicator that the source is modified and needs to be applied
		/// </summary>
		public bool UpdateRequired
		{
			get { return updateRequired;}
			set 
			{
				// StateChanged fires only when the flag really flips, not on every property edit.
				if (updateRequired != value)
				{
					updateRequired = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Clears the modification indicator
		/// </summary>
		public void ResetUpdateRequired()
		{
			// Writes the field directly, so StateChanged is not raised when the flag is cleared
			// here.
			updateRequired = false;
		}
		#endregion

		#region Construction
		/// <summary>
		/// Default constructor
		/// </summary>
		public InfoDescriptionSource()
		{
			ResetToDefaults();
		}

		/// <summary>
		/// Constructor with Source Type
		/// </summary>
		/// <param name="srctype">source type</param>
		public InfoDescriptionSource(SourceType srctype)
		{
			ResetToDefaults();
			// Assigned to the field, not the property, so construction neither sets UpdateRequired
			// nor raises events.
			sourceType = srctype;
		}

		/// <summary>
		/// Initializes the member variables
		/// </summary>
		public void ResetToDefaults()
		{
			// Resets fields directly without raising change events or touching UpdateRequired.
			sourceType = SourceType.None;
			name = string.Empty;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Dispose call the dispose override
		/// </summary>
		public void Dispose() 
		{
			ReleaseSubscriptions(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Removes all event subscriptions
		/// </summary>
		/// <param name="disposing">true if manually calling dispose</param>
		public void ReleaseSubscriptions(bool disposing)
		{
			if (disposing)
			{
				// remove all event handlers 
				if (UpdateStateChanged != null)
				{
					Delegate[] dels = UpdateStateChanged.GetInvocationList();
					// Works on a snapshot of the invocation list, so removing handlers inside the
					// loop is allowed.
					for (int i = 0; i < dels.Length; ++i)
					{
						EventHandler temp = (EventHandler)dels[i];
						// Goes through the event accessor so removal uses the same retry loop as
						// subscription.
						StateChanged -= temp;
					}
				}
				if (PropertyChanged != null)
				{
					Delegate[] dels = PropertyChanged.GetInvocationList();
					for (int i = 0; i < dels.Length; ++i)
					{
						EVRALIX.Events.PropertyChangedHandler temp = (EVRALIX.Events.PropertyChangedHandler)dels[i];
						PropertyChangedHandlers -= temp;
					}
				}
			}
		}
		#endregion

		#region IXmlReader Members
		/// <summary>
		/// Reads an control definition xml tag
		/// </summary>
		/// <param name="reader">Xml reader</param>
		/// <param name="NodeName">Tag name</param>
		/// <returns>true if the tag was handled</returns>
		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			if ("Sourcetype" == NodeName)
			{
				// Import and Read assign fields directly, so loading never marks the source as
				// modified or notifies listeners.
				sourceType = SourceTypeClass.FromStringValue(reader.readText(NodeName));
			}
			else if ("Name" == NodeName)
			{
				name = reader.readText(NodeName);
			}
			else
			{
				// Unknown tags are left for the caller to handle.
				return false;
			}
			return true;
		}
		#endregion

		#region IDSISerializer Members
		/// <summary>
		/// Writes to an xml tag
		/// </summary>
		/// <param name="writer">Output Xml Writer</param>
		public void WriteXml(XmlWriter writer)
		{
			// The element names here must match the ones Import recognises.
			writer.WriteStartElement("Source");
			// SourceType
			writer.WriteElementString("Sourcetype",
				SourceTypeExtensions.GetStringValue(sourceType));
			// Name
			writer.WriteElementString("Name",
				name);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Deserializes the instance from the project file
		/// </summary>
		/// <param name="reader">Binary stream project file reader</param>
		public void Read(ProjectReader reader)
		{
			reader.ReadStartElement();

			sourceType = (SourceType) reader.ReadByte();
			name = reader.ReadText();
		}

		/// <summary>
		/// Serializes the instance to the project file
		/// </summary>
		/// <param name="writer">Binary stream project file writer</param>
		/// <returns>number of bytes written</returns>
		public int Write(ProjectWriter writer)
		{
			Int32 count;

			// The version number is written at the head of the element.
			writer.WriteStartElement(FILEVER);
			{
				writer.Write((byte) sourceType);
				count = writer.Write(name);
			}
			// The returned size is the fixed element overhead from the resource table plus the
			// bytes written for the name.
			return ResourceArrays.GetInt32Element(18) + count;
		}

		#endregion

		#region Overrides
		/// <summary>
		/// Standard ToString() override
		/// </summary>
		/// <returns>string version of this source</returns>
		public override string ToString()
		{
			// Every source type currently shares the "type:name" format; other cases can be added
			// above default.
			switch (sourceType)
			{
				default:
					return string.Format("{0}:{1}", SourceTypeExtensions.GetStringValue(sourceType), name);
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Property changed events
		/// </summary>
		/// <param name="e">argument list for the event</param>
		void OnPropertyChanged(EVRALIX.Events.PropertyChangedArgs e)
		{
			// Raised synchronously on the thread that set the property.
			if (PropertyChanged != null) 
			{
				PropertyChanged(this, e);
			}
		}

		/// <summary>
		/// Update state change event 
		/// </summary>
		/// <param name="e">argument list for the event</param>
		void OnUpdateStateChanged(EventArgs e)
		{
			if (UpdateStateChanged != null) 
			{
				UpdateStateChanged(this, e);
			}
		}
		#endregion
	}
}
