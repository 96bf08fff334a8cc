#region Using declarations

using System;
using System.Xml;

using EVRALIX.Xml;

#endregion

namespace EVRALIX.Redlining {
	/// <summary>
	/// RedlineSource class.
	/// </summary>
	internal class RedlineSource {

		/// <summary>
		/// Event triggered when a property is changed that shows that
		/// there are changes to be saved.
		/// </summary>
		public event System.EventHandler StateChanged;

		/// <summary>
		/// Notifies listeners of a change to the update state.
		/// </summary>
		/// <param name="e">
		/// Event arguments.
		/// </param>
		private void OnUpdateStateChanged(System.EventArgs e) {
			// The event is null when no one has subscribed.
			if (StateChanged != null) {
				StateChanged(this, e);
			}
		}

		/// <summary>
		/// Gets or sets the id of the object.
		/// </summary>
		/// <value>
		/// The id of the object.
		/// </value>
		public int ID {
			get {
				return _ID;
			}
			set {
				// Only a real change marks the object dirty. Setting the current value again
				// neither sets UpdateRequired nor raises StateChanged.
				if (_ID != value) {
					_ID = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the redline source.
		/// </summary>
		/// <value>
		/// The name of the redline source.
		/// </value>
		public string Name {
			get {
				return _name;
			}
			set {
				// String != compares the text by value, so an equal but separate string does not
				// mark the object dirty.
				if (_name != value) {
					_name = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the description of the redline source.
		/// </summary>
		/// <value>
		/// The description of the redline source.
		/// </value>
		public string Description {
			get {
				return _description;
			}
			set {
				if (_description != value) {
					_description = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the object needs to be updated.
		/// </summary>
		/// <value>
		/// A value indicating whether the object needs to be updated.
		/// </value>
		public bool UpdateRequired {
			get {
				return _updateRequired;
			}
			set {
				// Raises StateChanged on every assignment, even when the value is the same or is
				// set to false, so listeners may get repeated notifications.
				_updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clears the update required flag.
		/// </summary>
		public void ResetUpdateRequired() {
			// Writes the field directly, so the flag is cleared without raising StateChanged.
			// Listeners are not told that the object became clean.
			_updateRequired = false;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public RedlineSource() {
			_ID = 0;
			_name = string.Empty;
			_description = string.Empty;
			_updateRequired = false;
		}

		/// <summary>
		/// Detaches all listeners and suppresses finalization.
		/// </summary>
		public void Commit() {
			DetachStateListeners(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Removes all listeners of the state changed event.
		/// </summary>
		/// <param name="detach">
		/// A value indicating whether the listeners are to be removed.
		/// </param>
		public void DetachStateListeners(bool detach) {
			if (true == detach) {
				if (StateChanged != null) {
					// Takes a snapshot of the handlers first. Each -= then removes one of them,
					// and a handler added twice is removed once per entry.
					Delegate[] handlers = StateChanged.GetInvocationList();
					for (int i = 0; i < handlers.Length; i++) {
						StateChanged -= (System.EventHandler)handlers[i];
					}
				}
			}
		}

		/// <summary>
		/// Reads an XML document and retrieves data from it.
		/// </summary>
		/// <param name="in_doc">
		/// XML document to be read from.
		/// </param>
		/// <param name="node_list_name">
		/// XML Node name.
		/// </param>
		/// <returns>
		/// True if the node was read.
		/// </returns>
		public bool ReadXml(MlReader in_doc, string node_list_name) {
			if (node_list_name == ("ID")) {
				// Assigns the fields directly instead of going through the properties, so loading
				// from XML neither sets UpdateRequired nor raises StateChanged.
				_ID = EasyDataSerializer.ReadID(in_doc, node_list_name);
			} else if (node_list_name == ("Name")) {
				_name = EasyDataSerializer.ReadString(in_doc, node_list_name);
			} else if (node_list_name == ("Description")) {
				_description = EasyDataSerializer.ReadString(in_doc, node_list_name);
			} else {
				// The node name is not handled here. Matching is exact and case-sensitive, so
				// "name" also ends up here.
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the members of the class into the specified output
		/// stream.
		/// </summary>
		/// <param name="writer">
		/// The output stream.
		/// </param>
		public void WriteXml(XmlWriter writer) {
			// Writes Name, Description, then ID. ReadXml picks fields by node name, so this order
			// does not matter to it.
			writer.WriteStartElement("RedlineSource");
			EasyDataSerializer.WriteDataElement(writer, "Name", _name);
			EasyDataSerializer.WriteDataElement(writer, "Description", _description);
			EasyDataSerializer.WriteDataElement(writer, "ID", _ID.ToString());
			writer.WriteEndElement();
		}

		private int _ID;
		private string _name;
		private string _description;
		private bool _updateRequired;
	}
}
