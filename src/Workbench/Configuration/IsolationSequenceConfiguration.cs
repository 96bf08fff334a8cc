/*
 * Holds display settings for an isolation sequence view: three show/hide flags and three column
 * labels, plus a dirty flag that raises a change event when assigned. Each property setter sets
 * UpdateRequired only when its value actually changes, and the UpdateRequired setter then notifies
 * StateChanged subscribers. The settings persist as a binary project record (version, flags,
 * labels), as one XML element, or through keyed import. Read and Import assign the fields
 * directly, so loading never marks the object dirty or raises the event.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Controls.GridView;

namespace EVRALIX.Workbench.Configuration
{
	public class IsolationSequenceConfiguration : IDSISerializer, IXmlReader
	{
		// File format version
		private static readonly short FILEVER = 1;

		public IsolationSequenceConfiguration()
		{
		}

		/// <summary>
		/// Represents the method that handles the UpdateStateChanged event.
		/// </summary>
		private EventHandler UpdateStateChanged;

		public event EventHandler StateChanged
		{
			// The accessors forward to a private delegate field so that InitializeUpdateStates can
			// enumerate and detach every subscriber.
			add { this.UpdateStateChanged += value; }
			remove { this.UpdateStateChanged -= value; }
		}

		/// <summary>
		/// Raises the UpdateStateChanged event.
		/// </summary>
		/// <param name="e">The EventArgs instance containing the event data.</param>
		private void OnUpdateStateChanged(EventArgs e)
		{
			// The field is null when nobody is subscribed.
			if (this.UpdateStateChanged != null)
				this.UpdateStateChanged(this, e);
		}

		// Properties				
		private bool _showCost = false;
		public bool ShowCost
		{
			get { return _showCost; }
			set
			{
				// For example, changing ShowCost from false to true marks the object dirty and
				// raises StateChanged, while assigning true again does nothing.
				if (_showCost != value)
				{
					_showCost = value;
					this.UpdateRequired = true;
				}
			}
		}

		private bool _showTime = false;
		public bool ShowTime
		{
			get { return _showTime; }
			set
			{
				if (_showTime != value)
				{
					_showTime = value;
					this.UpdateRequired = true;
				}
			}
		}

		private bool _showResultValue = false;
		public bool ShowResultValue
		{
			get { return _showResultValue; }
			set
			{
				if (_showResultValue != value)
				{
					_showResultValue = value;
					this.UpdateRequired = true;
				}
			}
		}

		private string _costLabel = "Cost";
		public string CostLabel
		{
			get { return _costLabel; }
			set
			{
				// String != compares contents, so assigning an equal string does not mark the
				// object dirty.
				if (_costLabel != value)
				{
					_costLabel = value;
					this.UpdateRequired = true;
				}
			}
		}

		private string _timeLabel = "Time (hr)";
		public string TimeLabel
		{
			get { return _timeLabel; }
			set
			{
				if (_timeLabel != value)
				{
					_timeLabel = value;
					this.UpdateRequired = true;
				}
			}
		}

		private string _resultValueLabel = "Result Value (%)";
		public string ResultValueLabel
		{
			get { return _resultValueLabel; }
			set
			{
				if (_resultValueLabel != value)
				{
					_resultValueLabel = value;
					this.UpdateRequired = true;
				}
			}
		}

		private bool _updateRequired = false;
		public bool UpdateRequired
		{
			get { return _updateRequired; }
			set 
			{
				_updateRequired = value;
				// The event is raised on every assignment, including assigning false or the same
				// value again.
				this.OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		public void ProperMemberUpdateRequired()
		{
			// Clears the flag through the field, so no StateChanged event is raised.
			this._updateRequired = false;
		}
			
		private void Member_UpdateStateChanged(object sender, EventArgs e)
		{
			this.UpdateRequired = true;
		}

		public void Release() => InitializeUpdateStates();
		public void InitializeUpdateStates()
		{
			// Subscribers are detached before the flag is cleared.
			this.InitializeUpdateStates(true);
            this.ProperMemberUpdateRequired();
        }

		public void InitializeUpdateStates(bool state)
		{
			if (!state)
				return;

			if (this.UpdateStateChanged != null)
			{
				// GetInvocationList returns a separate array, so removing handlers inside the loop
				// does not disturb the iteration, and the field ends up null.
				Delegate[] delegates = this.UpdateStateChanged.GetInvocationList();
				for (int i = 0; i < delegates.Length; ++i)
				{
					EventHandler eh = (EventHandler)delegates[i];
					this.UpdateStateChanged -= eh;
				}    
			}
		}
		public void Read(ProjectReader reader)
		{
			// The version short is read and discarded; the reads must stay in the same order as
			// the binary Write.
			reader.ReadInt16();

			_showCost = reader.ReadBoolean();
			_showTime = reader.ReadBoolean();
			_showResultValue = reader.ReadBoolean();
			_costLabel = reader.ReadString();
			_timeLabel = reader.ReadString();
			_resultValueLabel = reader.ReadString();
		}
		public int Write(ProjectWriter writer)
		{
			int nbytes = 0;

			writer.Write(FILEVER);

			writer.Write(_showCost);
			writer.Write(_showTime);
			writer.Write(_showResultValue);
			nbytes += writer.Write(_costLabel);
			nbytes += writer.Write(_timeLabel);
			nbytes += writer.Write(_resultValueLabel);

			return nbytes + 22;
		}
		public void WriteXml(XmlWriter writer) => Write(writer);
		public void Write(XmlWriter writer)
		{
			// Flags come before labels inside a single IsolationSequenceConfiguration element,
			// matching the binary field order.
			writer.WriteStartElement("IsolationSequenceConfiguration");
			XmlUtility.Write(writer, "ShowCost", ref this._showCost);
			XmlUtility.Write(writer, "ShowTime", ref this._showTime);
			XmlUtility.Write(writer, "ShowResultValue", ref this._showResultValue);
			writer.WriteElementString("CostLabel", this._costLabel);
			writer.WriteElementString("TimeLabel", this._timeLabel);
			writer.WriteElementString("ResultValueLabel", this._resultValueLabel);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns true only when var exactly matches one of the six case-sensitive setting names,
		/// leaving other names for the caller to handle.
		/// </summary>
		public bool Import(MlReader reader, string var)
		{
			if (var == "ShowCost")
			{
				_showCost = CSVParser.Read_Bool(reader, var);
			}
			else if (var == "ShowTime")
			{
				_showTime = CSVParser.Read_Bool(reader, var);
			}
			else if (var == "ShowResultValue")
			{
				_showResultValue = CSVParser.Read_Bool(reader, var);
			}
			else if (var == "CostLabel")
			{
				_costLabel = CSVParser.Read_String(reader, var);
			}
			else if (var == "TimeLabel")
			{
				_timeLabel = CSVParser.Read_String(reader, var);
			}
			else if (var == "ResultValueLabel")
			{
				_resultValueLabel = CSVParser.Read_String(reader, var);
			}
			else
				return false;

			return true;
		}


	}
}
