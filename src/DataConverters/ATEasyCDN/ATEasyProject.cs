/*
 * Holds a project's name and description, tracks whether they have unsaved changes, and moves them
 * to and from XML. Setting Name or Description to a new value sets UpdateRequired, which raises
 * StateChanged only when the flag actually flips; a new Name also raises NameChanged. WriteXml
 * emits a Cdn_Project element with Name and Description children, and the Import hook reads those
 * same child names back. Import assigns the fields directly, so loading raises no events and
 * leaves the update flag as it was.
 */
using System;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.ATEasyCDN
{
	/// <summary>
	/// Class ATEasyProject.
	/// </summary>
	public class ATEasyProject : IXmlReader
	{
		public static string ClassName => "Cdn_Project";

		#region Constructor
		public ATEasyProject()
		{
			ResetText();
		}

		public void ResetText()
		{
			// Fields are assigned directly, so resetting raises no events and does not touch
			// UpdateRequired.
			name = string.Empty;
			description = string.Empty;		
		}

		public void ResetProject()
		{
			// Only StateChanged handlers are removed here; NameChanged subscribers stay attached.
			DetachStateChangedHandlers(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Fields

		public event EventHandler NameChanged;

		private void OnProjectNameChanged(EventArgs e)
		{
			if (NameChanged != null)
				NameChanged(this, e);
		}

		private string name;
		public string Name
		{
			get { return name; }
			set
			{
				if (name != value)
				{
					name = value;

					// The flag is set before NameChanged fires, so NameChanged handlers already
					// see UpdateRequired as true.
					UpdateRequired = true;

					OnProjectNameChanged(EventArgs.Empty);
				}
			}
		}

		private string description;
		public string Description
		{
			get { return description; }
			set
			{
				if (description != value)
				{
					description = value;

					UpdateRequired = true;
				}
			}
		}

		#endregion

		#region Update

        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        bool updateRequired;
        /// <summary>
        /// USE PROPERTY!
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set {
                // StateChanged fires only on a real flip, so setting true twice in a row raises it
                // once.
                if (updateRequired != value)
                {
                    updateRequired = value;

                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }


		/// <summary>
		/// Clears the update flag without raising the state change event.
		/// </summary>
		public void MarkUpdateRequired()
		{
			updateRequired = false;
		}

		/// <summary>
		/// Removes every handler attached to the state change event.
		/// </summary>
		/// <param name="detach"></param>
		public void DetachStateChangedHandlers(bool detach)
		{
			if (!detach)
				return;

			if (StateChanged == null)
				return;

			// Removes the handlers one by one from a snapshot of the invocation list, leaving the
			// event null.
			Delegate[] handlers = StateChanged.GetInvocationList();
			for (int i = 0; i < handlers.Length; i++)
				StateChanged -= (EventHandler)handlers[i];
		}

        #endregion

		#region ToString

		/// <summary>
		/// Returns a <see cref="string"/> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="string"/> that represents this instance.</returns>
		public override string ToString()
		{
			// For a name of "Alpha" this yields "Project [Alpha]".
			return $"{"Project [" + name}]";
		}
		#endregion

		#region Save/Load

		/// <summary>
		/// Writes the project to XML
		/// </summary>
		/// <param name="writer"></param>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Cdn_Project");

			writer.WriteElementString("Name", name);

			writer.WriteElementString("Description", description);

			writer.WriteEndElement();
		}

		bool IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
		{
			// Returning false tells the reader this node name was not handled here.
			if (NodeName == "Name")
				name = reader.GetXmlValue(NodeName);
			else if (NodeName == "Description")
				description = reader.GetXmlValue(NodeName);
			else
				return false;

			return true;
		}

		#region Copy

		/// <param name="src"></param>
		public void CopyFrom(ATEasyProject src)
		{
			if (src == null)
				return;

            // Goes through the setters, so differing values set UpdateRequired and a new name
            // raises NameChanged; equal values leave the flag untouched.
            Description = src.Description;
			Name = src.Name;
        }
		#endregion
		
		#endregion
	}
}
