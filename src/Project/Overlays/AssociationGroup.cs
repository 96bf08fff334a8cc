/*
 * Holds a numbered, named group of associations, tracks whether its ID, name or file name has
 * changed, and writes those three values to XML. Setting any of them sets UpdateRequired, whose
 * setter raises StateChanged; a rename also raises NameEdited. Layout, drag-scale and bounds
 * requests are passed on to every view of every association in the list. AddAssociation builds a
 * new association with one view, registers it in both the layout's overlay and this group, and
 * stamps it with the group's ID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using EVRALIX.Project.Layout;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays;
public class AssociationGroup : IXmlReader
{
	public event EventHandler StateChanged;
	public event EventHandler NameEdited;
	public int ID
	{
		get
		{
			return _id;
		}
		set
		{
			// The setters ignore a value equal to the current one, so nothing is flagged and no
			// event fires when nothing changes.
			if (_id == value)
			{
				return;
			}
			_id = value;

			UpdateRequired = true;
		}
	}

	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			if (_name == value)
			{
				return;
			}
			_name = value;

			UpdateRequired = true;
			OnNameChanged(EventArgs.Empty);
		}
	}

	public string Filename
	{
		get
		{
			return _filename;
		}
		set
		{
			if (_filename == value)
			{
				return;
			}
			_filename = value;

			UpdateRequired = true;
		}
	}

	public bool UpdateRequired
	{
		get
		{
			return updateRequired;
		}
		set
		{
			// Raises StateChanged on every assignment, even when assigning false or repeating the
			// current value.
			updateRequired = value;
			OnUpdateStateChanged(EventArgs.Empty);

		}
	}

	/// <summary>
	/// Resets the backing field directly, so unlike the setter it raises no StateChanged.
	/// </summary>
	public void ClearUpdateRequired()
	{
		updateRequired = false;
	}

	protected void OnNameChanged(EventArgs e)
	{
		if (NameEdited != null)
		{
			NameEdited(this, e);
		}
	}


	public List<Association> Associations
	{
		get;
		private set;
	}

	private void OnUpdateStateChanged(EventArgs e)
	{
		if (StateChanged != null)
		{
			StateChanged(this, e);
		}
	}

	private int _id;
	private string _name;
	private string _filename;
	private bool updateRequired;

	/// <summary>
	/// Creates a default instance
	/// </summary>
	public AssociationGroup()
	{
		Associations = new List<Association>();
		_name = string.Empty;
		_id = 0;
		_filename = string.Empty;
	}

	public AssociationGroup(int id, string name)
	{
		Associations = new List<Association>();
		_filename = string.Empty;
		_id = id;
		_name = name;
	}

	public AssociationGroup(int id, string name, string fileName)
	{
		Associations = new List<Association>();
		_filename = fileName;
		_id = id;
		_name = name;
	}

	public void ApplyViewLayout(float offset_x, float offset_y, ImageViewLayout vLayout)
	{
		foreach (Association association in Associations)
		{
			foreach (AssociationView view in association.Views)
			{
				view.ApplyZoom(offset_x, offset_y, vLayout);
			}
		}
	}

	public void GroupDragScaleViews(PointF anchor, float deltaX, float deltaY, float newWidth, float newHeight)
	{
		foreach (Association association in Associations)
		{
			foreach (AssociationView view in association.Views)
			{
				view.GroupDragScale(anchor, deltaX, deltaY, newWidth, newHeight);
			}
		}
	}

	/// <summary>
	/// Same traversal as GroupDragScaleViews, but it calls each view's TempGroupDragScale with the
	/// same arguments.
	/// </summary>
	public void TempGroupDragScaleViews(PointF anchor, float deltaX, float deltaY, float newWidth, float newHeight)
	{
		foreach (Association association in Associations)
		{
			foreach (AssociationView view in association.Views)
			{
				view.TempGroupDragScale(anchor, deltaX, deltaY, newWidth, newHeight);
			}
		}
	}

	#region public methods

	public void ResetState()
	{
		// Only StateChanged subscribers are removed here, and NameEdited handlers stay attached.
		DetachStateHandlers(true);
		GC.SuppressFinalize(this);
	}

	public void DetachStateHandlers(bool detach)
	{
		if (detach)
		{
			if (StateChanged != null)
			{
				// The loop walks a copy of the invocation list, so removing handlers one by one
				// does not disturb the iteration.
				Delegate[] delegates = StateChanged.GetInvocationList();

				for (int i = 0; i < delegates.Length; i++)
				{
					StateChanged -= (EventHandler)delegates[i];
				}
			}
		}
	}
	#endregion


	#region IXmlReader Members

	bool IXmlReader.Import(MlReader reader, string NodeName)
	{
		// Returns true when the node name matches one of the three fields and has been read, and
		// false so the caller can handle other nodes. Values go straight into the fields, so no
		// events fire and UpdateRequired is left unchanged.
		if (NodeName == StringResolver.GetString(89510)) { _id = reader.ReadInt32(NodeName); } else if (NodeName == StringResolver.GetString(89981)) { _name = reader.ReadString(NodeName); } else if (NodeName == StringResolver.GetString(88104)) { _filename = reader.ReadString(NodeName); } else { return false; } return true;
	}

	public void WriteXml(XmlWriter Xmlwriter)
	{
		Xmlwriter.WriteStartElement(StringResolver.GetString(88490));
		Xmlwriter.WriteElementString(StringResolver.GetString(88464), _id.ToString());
		// Name and file name elements are left out when null or empty, while the ID is always
		// written.
		if (!string.IsNullOrEmpty(Name)) { Xmlwriter.WriteElementString(StringResolver.GetString(88923), _name); }
		if (!string.IsNullOrEmpty(Filename)) { Xmlwriter.WriteElementString(StringResolver.GetString(86918), _filename); }
		Xmlwriter.WriteEndElement();
	}
	#endregion


	public RectangleF GetBounds()
	{
		RectangleF result;

		// Starting at the float extremes lets the first association's bounds replace them.
		float minX = float.MaxValue;
		float maxX = float.MinValue;
		float minY = float.MaxValue;
		float maxY = float.MinValue;
		foreach (Association association in Associations)
		{
			RectangleF bounds = association.GetBounds();
			if (bounds.X < minX)
			{
				minX = bounds.X;
			}

			if (bounds.X + bounds.Width > maxX)
			{
				maxX = bounds.X + bounds.Width;
			}

			if (bounds.Y < minY)
			{
				minY = bounds.Y;
			}

			if (bounds.Y + bounds.Height > maxY)
			{
				maxY = bounds.Y + bounds.Height;
			}
		}


		// An extreme still at its starting value means the list was empty, which gives an empty
		// rectangle. For example, bounds (0,0,10,10) and (5,5,10,10) yield (0,0,15,15).
		if (minX == float.MaxValue || maxX == float.MinValue)
		{
			result = new RectangleF();
		} else if (minY == float.MaxValue) {
			result = new RectangleF();
		} else {
			if (maxY == float.MinValue)
			{
				result = new RectangleF();
			} else {
				result = new RectangleF(minX, minY, maxX - minX, maxY - minY);
			}
		}
		return result;
	}

	/// <summary>
	/// Creates a new association in this group and adds it to the
	/// overlay of the given layout
	/// </summary>
	/// <param name="vl">Viewlayout whose overlay receives the association</param>
	public Association AddAssociation(ViewLayout vl)
	{
		// The layout's selection is cleared before the new association is added to its overlay.
		vl.Selected = null;

		Association association = new Association();
		AssociationView associationView = new AssociationView();
		association.FillColor = Color.FromArgb(255, 200, 200, 200);
		association.Views.Add(associationView);
		vl.View.Overlay.Associations.AddAssociation(association, true);
		Associations.Add(association);
		associationView.Usages.Add(new Usage(UsageType.Global, 0));
		vl.Selectable = null;
		associationView.Vectors.Add(new OverlayVector());
		// GroupID copies the current ID. Later changes to ID are not passed on to associations
		// already in the list.
		association.GroupID = ID;

		return association;
	}
}
