using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using EVRALIX.Project.Design;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Types;
using EVRALIX.Project.Overlays.VectorElements;
using EVRALIX.Workbench;

using EVRALIX.Draw;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays
{
	/// <summary>
	/// Repesents a schematic overlay 
	/// </summary>
	public sealed class Overlay : IXmlReader, IXmlReaderPostProcessing, IXmlReaderPreProcess
	{
		/// <summary>
		/// Event: Update State Changed
		/// </summary>
		private EventHandler UpdateStateChanged;
		/// <summary>
		/// Event: Update State Changed
		/// </summary>
		[XmlReaderIgnore]
		public event EventHandler StateChanged
		{
			add { UpdateStateChanged += value; }
			remove { UpdateStateChanged -= value; }
		}
		/// <summary>
		/// Raises the UpdateStateChanged event
		/// </summary>
		/// <param name="e"></param>
		private void OnUpdateStateChanged(EventArgs e)
		{
			if (UpdateStateChanged != null)
				UpdateStateChanged(this, e);
		}

		/// <summary>
		/// The DiagML version of this schematic overlay
		/// </summary>
		private DiagMLVersion version;
		/// <summary>
		/// DiagML Version - Read/Write
		/// Marks all associations in the overlay as needing update, when the version is changed
		/// </summary>
		[Category("Version: Schematic Overlay")]
		public DiagMLVersion Version
		{
			get { return version; }
			set
			{
				if (version != value)
				{
					version = value;
					// Setting UpdateRequired raises StateChanged even though only the version
					// object changed.
					UpdateRequired= true;
				}
			}
		}
		/// <summary>
		/// The scale of this overlay in relation the View. This may relate to a larger or smaller scale the the view itself
		/// </summary>
		private Scale overlayScale;
		/// <summary>
		/// The scale of this overlay in relation the View. This may relate to a larger or smaller scale than the view itself - Read/Write
		/// Marks all associations in the overlay as needing update, when the scale is changed.
		/// </summary>
		[Category("Scale: Schematic Overlay")]
		public Scale OverlayScale
		{
			get { return overlayScale; }
			set
			{
				// did the scale change
				if (overlayScale != value)
				{
					// update overlay
					overlayScale = value;
					// The comparison is by reference unless Scale overloads !=, so assigning an
					// equal but distinct Scale still marks the overlay as changed.
					UpdateRequired = true;
				}
			}
		}

        /// <summary>
        /// Gets and sets the schematic overlay's page number
        /// </summary>
        [Category("Look: Association Group"),
        Description("The page where the schematics overlay is")]
        public int Page { get; set; }

        /// <summary>
        /// Associations of schematic (non-clickable) elements to referenced functional objects
        /// </summary>
        [Category("Schematic Overlay"),
		Description("Associated schematic elements to functional data"),
		EditorAttribute(typeof(EVRALIX.Project.Overlays.Design.AssociationCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public AssociationCollection Associations { get; private set; }
        /// <summary>
        /// Schematic Overlay Annotations
        /// </summary>
        [Category("Look: Schematic Overlay"),
        Description("Schematic Overlay Annotations")]
        public List<Annotation> Annotations { get; private set; }
        /// <summary>
        /// Groups tag associations into larger defined groups, to aid in representing what is needed.
        /// For example, a gate is a collection of input/s and a single output, which would be
        /// A4350, A4351, A4352
        /// A4350 and A4351 are associated with an INPUT group which is associated with the input shape on the overlay.
        /// </summary>
        [Category("Data/Groups: Association"), 
		Description("Associates tag association group elements to logical groups")]
        public AssociationGroupCollection AssociationGroups { get; private set; }
		
		/// <summary>
		/// Extra Popup Messages
		/// </summary>
        [Category("Data: Association"), 
		Description("Extra Popup Messages obtained from Logical Groups")]
        public OverlayMessageReferenceCollection PopupMessages { get; private set; }

		/// <summary>
		/// Filename of the overlay file
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		public string Filename { get; private set; }
		/// <summary>
		/// Flags that one or more association elements has been changed since the last 
		/// check
		/// </summary>
		private bool updateRequired;
		/// <summary>
		/// Flags that one or more association elements has been changed since the last 
		/// check
		/// </summary>
		[Browsable(false)]
		public bool UpdateRequired
		{
			get { return updateRequired; }
			set
			{
				updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}
		/// <summary>
		/// Clears the update flag without notification and marks the version
		/// as requiring an update
		/// </summary>
		public void ClearVersionState()
		{
			// The backing field is written directly so that no StateChanged notification goes out;
			// a successful save would otherwise tell listeners that the overlay has unsaved
			// changes just as it becomes clean.
			updateRequired = false;
			// check version
			if (version != null)
				version.MarkRequiresUpdate();
		}
		/// <summary>
		/// Flags whether a scale was found during the previous read overlay operation
		/// </summary>
		private bool foundScale = false;
		/// <summary>
		/// Flags whether a scale was found during the previous read overlay operation
		/// </summary>
		public bool FoundScale
		{
			get { return foundScale; }
		}
		/// <summary>
		/// Overlay Reference
		/// </summary>
		public OverlayReference Reference { get; set; }
		/// <summary>
		/// Diagnostic passed to the reader while the overlay is being read
		/// </summary>
		private WorkbenchDiagnostic _diagnostic;
		/// <summary>
		/// Creates an instance of a schematic overlay (for reading)
		/// </summary>
		public Overlay()
		{
			InitializeState();
		}
		/// <summary>
		/// Constructor of an overlay associated with a page
		/// </summary>
		/// <param name="page">The overlay page number</param>
		public Overlay(int page)
		{
			InitializeState();
			Page = page;
		}
		/// <summary>
		/// Creates the overlay contents and subscribes to their update notifications
		/// </summary>
		public void InitializeState()
		{
			version = new DiagMLVersion();
			version.StateChanged += Object_UpdateStateChanged;
			// The property is used here, so construction raises StateChanged with UpdateRequired
			// true. No handler can be attached yet, but updateRequired starts as true.
			OverlayScale = new Scale(1.0f, 1.0f);
			Associations = new AssociationCollection();
			Associations.UpdateStateChangedEvent += Object_UpdateStateChanged;
			Annotations = new List<Annotation>();
			AssociationGroups = new AssociationGroupCollection();
			AssociationGroups.StateUpdated += Object_UpdateStateChanged;
			PopupMessages = new OverlayMessageReferenceCollection();
			PopupMessages.StateChanged += Object_UpdateStateChanged;
			Reference = null;
			foundScale = false;
			// Page defaults to 1 here; the Overlay(int) constructor then overwrites it.
			Page = 1;
		}
		/// <summary>
		/// Notification that an object in the group has changed
		/// </summary>
		/// <param name="sender">Object that sent the update</param>
		/// <param name="e">Event args</param>
		private void Object_UpdateStateChanged(Object sender, EventArgs e)
		{
			// set flag
			UpdateRequired = true;
		}
		/// <summary>
		/// Releases this overlay
		/// </summary>
		public void Unload()
		{
			// ReleaseSubscriptions(true) disposes the version and clears the groups and popup
			// messages, so the overlay should not be drawn or saved afterwards.
			ReleaseSubscriptions(true);
			// tell garbage collector to not clean up an object that has been disposed
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Releases the overlay's contents and event subscriptions
		/// </summary>
		/// <param name="deep">true to release the overlay contents; false does nothing</param>
		public void ReleaseSubscriptions(bool deep)
		{
			if (!deep)
				return;
			// remove event
			if (version != null)
			{
				version.StateChanged -= Object_UpdateStateChanged;
				version.Dispose();
			}
			if (Associations != null)
			{
				Associations.UpdateStateChangedEvent -= Object_UpdateStateChanged;
				foreach (Association association in Associations)
					association.ReleaseHandlers();
			}
			if (AssociationGroups != null)
			{
				AssociationGroups.StateUpdated -= Object_UpdateStateChanged;
				AssociationGroups.Clear();
			}
			if (Annotations != null)
			{
				foreach (Annotation annotation in Annotations)
					annotation.Refresh();
			}
			if (PopupMessages != null)
			{
				PopupMessages.StateChanged -= Object_UpdateStateChanged;
				PopupMessages.Clear();
			}
            // Each handler is removed one by one through the public StateChanged accessor, so once
            // this finishes the overlay keeps no reference to any subscriber and a released
            // overlay cannot call back into its former listeners.
            if (UpdateStateChanged != null)
            {
                // get events
                Delegate[] dels = UpdateStateChanged.GetInvocationList();
                // remove all events
                for (int i = 0; i < dels.Length; ++i)
                    StateChanged -= (EventHandler)dels[i];
            }
		}
		/// <summary>
		/// Draws the overlay vectors and groups to the appropriate graphic context
		/// adapters
		/// </summary>
		/// <param name="imageView">The diagram image viewer on which the overlay
		/// is rendered upon</param>
		/// <param name="title">Optional header title to be included on each vector
		/// that defines tooltip behaviour</param>
		/// <param name="vectorOffsetX">Horizontal offset of drawing</param>
		/// <param name="vectorOffsetY">Vertical offset of drawing</param>
		public void DrawOverlay(ImageViewLayout imageView, string title, float vectorOffsetX, float vectorOffsetY)
		{
			// check parameter
			if (imageView != null)
			{
				// set the vector drawing scale
				OverlayVector.scale = imageView.Scale;
				// draw the associations
				int iAssociation = Associations.Count;
				// Associations are processed from last to first. Annotations and popup messages
				// follow, so messages are painted after, and therefore over, the association
				// views.
				while (--iAssociation >= 0)
					// enhance the association needs the whole iamge viewer 
					// for child element bounds updates, and coordinate conversions
					Associations[iAssociation].ApplyLayoutToViews(imageView);
				
				// draw the annotations
				int annotationCount = Annotations.Count;
				while (--annotationCount >= 0)
				{
					Annotations[annotationCount].DrawShape(imageView);
				}

				// get the image position
				Point p = imageView.ViewPosition;
				// go through the popup messages
				using (IEnumerator<OverlayMessageReference> messages = PopupMessages.GetItemEnumerator())
				{
					while (messages.MoveNext())
						// draw the message
						messages.Current.Paint(imageView, p, title, vectorOffsetX, vectorOffsetY);
				}
			}
		}


		#region Read/Write
		/// <summary>
		/// Sets the filename of the overlay file
		/// </summary>
		public void SetFilename(string filename)
		{
			Filename = filename;
		}


		/// <summary>
		/// Saves the overlay to a different filename, this allows conversion to a different
		/// output format or directory
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="overwriteSafe"></param>
		public void SetFilenameAndSave(string filename, bool overwriteSafe, bool copyCorrectFileToTemp)
		{
			Filename = filename;
			Save(overwriteSafe, copyCorrectFileToTemp);
		}

		/// <summary>
		/// Saves the overlay to a different URI, this allows conversion to a different
		/// output format or directory
		/// </summary>
		/// <param name="URI"></param>
		/// <param name="overwriteSafe"></param>
		/// <param name="copyCorrectFileToTemp"></param>
		public void SaveFromUri(Uri URI, bool overwriteSafe, bool copyCorrectFileToTemp)
		{
			Filename = URI.LocalPath;
			Save(overwriteSafe, copyCorrectFileToTemp);
		}

		/// <summary>
		/// Writes out the overlay set 
		/// </summary>
		/// <param name="overwriteSafe">Keeps an existing overlay file unless it lies in the application data folder</param>
		/// <param name="tempWorkaround">Moves the existing overlay file to a temporary copy first</param>
		public void Save(bool overwriteSafe, bool tempWorkaround)
		{
			// update version
			version.Date = DateTime.Now;
			
			try
			{
				// an overlay file already exists
				if (File.Exists(Filename))
				{
					// safe to overwrite original?
					if (overwriteSafe)
					{
						// With overwriteSafe set, an existing file is replaced only when it sits
						// directly in the application data RAM disk folder. Anywhere else the
						// method returns before writing anything, so the existing file stays and
						// the update flag stays set.
						if (String.Equals(PathConstants.AppDataFolder_RAMDisk, Path.GetDirectoryName(Filename)))
						{
							// The original is moved to Filename plus the temp overlay extension
							// before the new file is written. File.Move throws if the target
							// exists, which is why any earlier temp copy is deleted first.
							if (File.Exists(Filename) && tempWorkaround)
							{
								// With tempWorkaround set, the original is kept beside the new
								// file under this name and is not deleted after a successful save.
								string tempOverlay = Filename + Resources.TempOverlayExtension;

								if (File.Exists(tempOverlay))
								{
									// delete temp overlay
									File.Delete(tempOverlay);
								}
								// move original aside
								File.Move(Filename, tempOverlay);
							}
						}
						else
							return;
					}
					else
						// first clear the original overlay 
						File.Delete(Filename);
				}
				// attempt to save the overlay, using the overlay xml settings
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Encoding = Encoding.UTF8;
				// XmlWriter.Create truncates an existing file. Without tempWorkaround, a RAM disk
				// file is therefore overwritten in place rather than moved aside.
				XmlWriter ow = XmlWriter.Create(Filename, settings);
                try
                {
                    ow.WriteStartDocument();
                    WriteXml2(ow);
                    ow.WriteEndDocument();
                    ow.Flush();
                }
                finally
                {
                    // Close runs even when WriteXml2 throws, so the file handle is released. The
                    // file may then hold partial XML, and ClearVersionState is skipped, so the
                    // overlay still reports unsaved changes.
                    ow.Close();
                }
				// now reset updates
				ClearVersionState();
			}
			catch (Exception error)
			{
				// show error
				MessageBox.Show(error.Message, Resources.Title_Error__SCHEMATIC_OVERLAY_SAVE,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

        /// <summary>
        /// Reads schematic overlay
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="filename"></param>
        /// <param name="diagnostic"></param>
        /// <returns></returns>
        public static Overlay Load(OverlayReference reference, string filename, WorkbenchDiagnostic diagnostic)
        {
            return LoadFromFile(reference, filename, diagnostic, false);
        }

        /// <summary>
        /// Reads schematic overlay
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="filename"></param>
        /// <param name="diagnostic"></param>
        /// <param name="bindData"></param>
        /// <returns></returns>
        public static Overlay LoadFromFile(OverlayReference reference, string filename, 
			WorkbenchDiagnostic diagnostic, bool bindData)
        {
            Overlay overlay = null;

            try
            {
                // extract overlay
                if (File.Exists(filename))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // Fragment conformance and CheckCharacters=false let the reader accept
                    // documents that are not single-rooted or contain characters outside the XML
                    // spec. IsOverlayNode then only checks that the first element is the overlay
                    // node in its namespace.
                    settings.ConformanceLevel = ConformanceLevel.Fragment;
                    settings.IgnoreWhitespace = true;
                    settings.CheckCharacters = false;

                    MlReader reader = new MlReader(XmlReader.Create(filename, settings));

                    // When the first element is not an overlay node, overlay stays null and the
                    // method returns null without showing any message.
                    if (IsOverlayNode(reader))
                    {
                        // pass in reference to project data
                        // this is used to determine what item is selected
                        reader.Parameters = new object[] { diagnostic };

                        overlay = reader.ReadClassData<Overlay>(PAServices.XML.Constants.OverlayNode);
                        reader.Parameters = null;
                        // if the reference is the right basis, associate with the overlay
                        if (reference != null)
                        {
                            // set overlay reference
                            overlay.Reference = reference;
                            // make sure the schematic and overlay belong to the same page
                            overlay.Page = reference.Page;
                        }
                    }

                    reader.Close();
                }
                else
                    if (!bindData) // still report for schematic overlay list
                        MessageBox.Show(Resources.Error__INVALID_SCHEMATIC_OVERLAY_NOT_UPLOADED + filename, 
							Resources.Title_Error__SCHEMATIC_OVERLAY_UPLOAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception error)
            {
                // catch all errors encountered whilst opening the overlay file
                if (!bindData)
                {
                    // Errors are only logged when bindData is false. During data binding, a failed
                    // load silently yields null, or a partly read overlay if the failure happened
                    // after ReadClassData returned.
                    EVRALIXException.LogException(error, typeof(WorkbenchDiagnostic));
                }
            }
            // update overlay filename
            if (overlay != null)
                overlay.Filename = filename;
            return overlay;
        }

        /// <summary>
        /// Checks whether the reader is positioned on a schematic overlay node
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>true for an overlay node</returns>
        public static bool IsOverlayNode(MlReader reader)
        {
            return reader.IsStartElement(PAServices.XML.Constants.OverlayNode, PAServices.XML.Constants.OverlayNamespace);
        }

		#endregion

		#region ToString
		/// <summary>
		/// ToString override - allows debugging of an overlay in debug environment
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{
			return Resources.OverlayTypeName + Associations.Count;
		}
		#endregion

		#region IXmlReader members

		public void InitializeReader(MlReader reader)
		{
			// This assumes Parameters is an object array, as LoadFromFile sets it. A null
			// Parameters would throw here. An empty array, or a first entry that is not a
			// WorkbenchDiagnostic, leaves _diagnostic null.
			object[] parameters = reader.Parameters;
			// ensure the parameters contains a ProjectData reference
			if (parameters.Length > 0)
			{
				_diagnostic = parameters[0] as WorkbenchDiagnostic;
			}
			else
				_diagnostic = null;
			// release reference
			reader.Parameters = null;
		}
		/// <summary>
		/// Imports a schematic overlay
		/// </summary>
		/// <param name="NodeName"></param>
		/// <returns>true when the node has been imported</returns>
		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			// extract version details
			if (NodeName == PAServices.XML.Constants.DiagMLNode)
				version = reader.ReadClassData<DiagMLVersion>(NodeName);
			else if (NodeName == PAServices.XML.Constants.OverlayScaleNode)
			{
				// foundScale is the only way callers can tell a scale read from the file apart
				// from the 1.0 × 1.0 default that InitializeState sets.
				foundScale = true;
				// The fields are assigned directly rather than through the properties, so reading
				// a file does not raise UpdateRequired or StateChanged.
				overlayScale = XmlReaderWriterExtensions.ReadScale(reader, NodeName);
			}
			else if (NodeName == PAServices.XML.Constants.AssociationNode)
				// parse association
				Associations.AddAssociation(reader.ReadClassData<Association>(NodeName), false);
			else if (NodeName == PAServices.XML.Constants.AnnotationNode)
				// parse annotation
				Annotations.Add(reader.ReadClassData<Annotation>(NodeName));
			else if (NodeName == PAServices.XML.Constants.AssociationGroupsNode)
				// parse association group tag list
				reader.ReadObjectData(AssociationGroups, NodeName);
			else if (NodeName == PAServices.XML.Constants.PopupMessagesNode)
			{
				// pass in reference to project data
				// this is used to determine what item is selected
				reader.Parameters = new object[] { _diagnostic };
				// parse popup messages
				reader.ReadObjectData(PopupMessages, NodeName);
				// Parameters is cleared after the popup messages are read, so no later nested
				// element inherits the diagnostic.
				reader.Parameters = null;
			}
			else
				return false;
			// Returning false lets the reader treat the node as unrecognised. Returning true
			// claims it as consumed.
			return true;
		}
		/// <summary>
		/// Post processing for schematic overlay to bind associations to their groups
		/// </summary>
		/// <param name="reader"></param>
		public void ReaderPostProcessing(MlReader reader)
		{
			// go through associations
			foreach (Association association in Associations)
			{
				// get the association group - there must only be 
				// one of them in the collection for the id that was loaded
				AssociationGroup group = AssociationGroups.FindByID(association.GroupID);
				// bind the association to the group
				if (group != null)
					group.Associations.Add(association);
			}

			// release project/generator reference
			_diagnostic = null;
			// go through popup messages

			int count = PopupMessages.Count;
			// Iterating backwards keeps the indices still to visit valid while entries are
			// removed. This drops popup messages whose Message did not resolve during the read.
			while (--count >= 0)
				if (PopupMessages[count].Message == null)
					PopupMessages.RemoveAt(count);
		}

		/// <summary>
		/// Writes the overlay element
		/// </summary>
		/// <param name="writer"></param>
		public void WriteXml2(XmlWriter writer)
		{
			// Annotations are never written here, so they are lost across a save and reload.
			// Import still accepts an annotation node if one is present.
			writer.WriteStartElement(PAServices.XML.Constants.OverlayNode);
			// write DiagML version first, as this controls how the rest of the overlay is read
			if (version != null)
				version.WriteXml(writer, PAServices.XML.Constants.DiagMLNode,
								updateRequired);
			// update the overlay's scale
			DrawMlWriter.WriteScale(writer, overlayScale, PAServices.XML.Constants.OverlayScaleNode);
			// number of associations
			int count = Associations.Count;
			// write all the associations
			for (int index = 0; index < count; ++index)
				Associations[index].WriteXml(writer);
			// write association groups
			AssociationGroups.WriteXml(writer);
			// write PopupMessages
			PopupMessages.WriteXml(writer);

			writer.WriteEndElement();
		}
		#endregion

		#region Association/Graphical Element Access
		/// <summary>
		/// Obtains the association for corresponding association view
		/// </summary>
		/// <param name="view">AssociationView instance</param>
		/// <returns>Association that owns the association view, or null if
		/// not found</returns>
		public Association FindAssociation(AssociationView view)
		{
			// go through associations
			int iAssociation = Associations.Count;
			// Scanning from the end means that if the same view were in several associations, the
			// one with the highest index is returned. Views are compared by reference.
			while (--iAssociation >= 0)
			{
				// obtain association
				Association association = Associations[iAssociation];
				// go through association views
				int iAssociationView = association.Views.Count;
				while (--iAssociationView >= 0)
				{
					// compare views
					AssociationView associationView = association.Views[iAssociationView];
					if (associationView == view)
						return association;
				}
			}
			return null;
		}

		/// <summary>
		/// Obtains an association view that the specified vector
		/// belongs to
		/// </summary>
		/// <param name="vector"></param>
		/// <returns>An associations view or null if not found</returns>
		public AssociationView FindAssociationView(OverlayVector vector)
		{
			// go through associations
			int iAssociation = Associations.Count;
			// The first view found, scanning backwards, whose ContainsVector accepts the vector is
			// returned.
			while (--iAssociation >= 0)
			{
				// obtain association
				Association association = Associations[iAssociation];
				// go through association views
				int iAssociationView = association.Views.Count;
				while (--iAssociationView >= 0)
				{
					AssociationView associationView = association.Views[iAssociationView];
					// check if association view contains the vector
					if (associationView.ContainsVector(vector))
						return associationView;
				}
			}
			return null;
		}

		/// <summary>
		/// Obtains the overlay vector that belongs (parents) the specified
		/// vector element
		/// </summary>
		/// <param name="element">Vector element</param>
		/// <returns>Overlay vector (can be null)</returns>
		public OverlayVector FindVector(AbstractVectorElement element)
		{
			// go through associations
			int iAssociation = Associations.Count;
			while (--iAssociation >= 0)
			{
				// obtain association
				Association association = Associations[iAssociation];
				// go through association views
				int iAssociationView = association.Views.Count;
				AssociationView associationView;
				while (--iAssociationView >= 0)
				{
					associationView = association.Views[iAssociationView];
					// go through all vectors on association view
					int iVector = associationView.Vectors.Count;
					// An element is matched to the highest-index vector that contains it.
					// FindViewWithVector scans forwards, so with shared elements the two lookups
					// may disagree.
					while (--iVector >= 0)
						// test vector for vector element ownership
						if (associationView.Vectors[iVector].Contains(element))
							// return the corresponding vector
							return associationView.Vectors[iVector];
				}
			}
			return null;
		}

		/// <summary>
		/// Obtains an association view element that is the owner of
		/// an association view graphical element
		/// </summary>
		/// <param name="element">vector element </param>
		/// <returns>AssociationView (can be null)</returns>
		public AssociationView FindViewWithVector(AbstractVectorElement element)
		{
			// go through associations
			foreach (Association association in Associations)
			{
				// go through association views
				foreach (AssociationView view in association.Views)
				{

					// go through all vectors on association view
					foreach (OverlayVector vector in view.Vectors)
					{
						// test vector for vector element ownership
						if (vector.Contains(element))
						{
							// This stops at the first view in forward order. A null element is
							// passed straight to vector.Contains.
							return view;
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Finds an overlay vector which contains the specified vector element
		/// and updates its path
		/// </summary>
		/// <param name="element">vector element</param>
		public void RemoveVectorElement(AbstractVectorElement element)
		{
			// new element
			if (element == null)
				return;
			// find the overlay vector
			OverlayVector vector = FindVector(element);
			// if it can be found
			if (vector != null)
				vector.UpdatePath();
		}
		/// <summary>
		/// Scales all of the overlay elements by a factor
		/// </summary>
		/// <param name="scaleX">Horizontal scale</param>
		/// <param name="scaleY">Vertical value</param>
		public void ScaleAssociations(float scaleX, float scaleY)
		{
			// go through all the associations
			int iAssociation = Associations.Count;
			while (--iAssociation >= 0)
				Associations[iAssociation].Scale(scaleX, scaleY);
		}
		#endregion

		#region Reference Object Access
		/// <summary>
		/// References reference object
		/// </summary>
		/// <param name="reference">Reference object the is to be found</param>
		/// <returns>true if found in overlay</returns>
		public bool ContainsReference(IReferenceObject reference)
		{
			foreach (Association association in Associations)
				if (association.AddReference(reference))
					return true;
			return false;
		}
		/// <summary>
		/// Checks the popup message against the overlay
		/// </summary>
		/// <param name="message">Popup message</param>
		/// <returns>true if found</returns>
		public bool RemovePopupMessage(EVRALIX.Workbench.PopupMessages.Message message)
		{
			// This only tests for membership through ContainsMessage; nothing is removed from
			// PopupMessages.
			return PopupMessages.ContainsMessage(message);
		}
		/// <summary>
		/// Gets a collection of reference objects that this overlay contains text
		/// and context menu items for
		/// </summary>
		public List<IReferenceObject> ReferenceObjects
		{
			get
			{
				// create results list;
				List<IReferenceObject> results = new List<IReferenceObject>();
				// go through all the associations
				foreach (Association association in Associations)
					// go through all tags in the association
					foreach (ItemReference reference in association.References)
						// add to the results
						results.Add(reference.ReferenceObject);
								
				return results;
			}
		}
		#endregion

        #region Miscellanous Overlay Maintainance operations
        /// <summary>
        /// Commits the views of all the associations
        /// </summary>
        public void ResetAssociations()
        {
            foreach (Association association in Associations)
                association.CommitViews();
        }
        /// <summary>
        /// Updates and reevaluates the bindings and state of every Association, and its reference to
        /// other items on the schematic
        /// </summary>
        public void InitializeAssociations(WorkbenchDiagnostic diagnostic)
        {
            // resolve all bindings
            foreach (Association association in Associations)
                association.AddReferences(diagnostic.Design, diagnostic.ItemAspects, -1);
        }
        #endregion

        public Overlay Clone()
        {
            // The new overlay keeps the default version, scale, page 1, a null Reference and a
            // null Filename. None of these are copied.
            Overlay overlay = new Overlay();

            // copy annotations
            List<Annotation> annotations = overlay.Annotations;
            annotations.Capacity = Annotations.Count;
            // Annotations and association groups are shared by reference with the source overlay.
            // Only associations are cloned, so editing a group or annotation affects both
            // overlays.
            foreach (Annotation annotation in Annotations)
                overlay.Annotations.Add(annotation);

            // copy association groups
            overlay.AssociationGroups.Capacity = AssociationGroups.Count;
            using (IEnumerator<AssociationGroup> groups = AssociationGroups.GetGroupEnumerator())
            {
                while (groups.MoveNext())
                    overlay.AssociationGroups.Add(groups.Current);
            }

            // copy associations
            overlay.Associations.Capacity = Associations.Count;
            foreach (Association association in Associations)
            {
                // The cloned associations are not bound into the copied groups' Associations
                // lists, unlike after a load in ReaderPostProcessing.
                overlay.Associations.AddAssociation(association.Clone(), false);
            }
            return overlay;
        }
    }
}
