using System;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Configuration {
	/// <summary>
	/// Stores the TopLeft, MiddleLeft, etc, application window dividers and number of visible panels.
	/// </summary>
	public class StartupProportions : IDSISerializer, IXmlReader {
		private int _topLeft;
		private int _middleLeft;
		private int _bottomLeft;
		private int _topRight;
		private int _middleRight;
		private int _bottomRight;
		/// <summary>
		/// _leftPanels, _views and _rightPanels are counts of visible panels, not divider sizes,
		/// but they share the same change tracking and file layout as the six dividers.
		/// </summary>
		private int _leftPanels;
		private int _views;
		private int _rightPanels;
		private bool _updateRequired;

		/// <summary>
		/// Occurs when the update state changes.
		/// </summary>
		public event EventHandler StateChanged;
		private void OnUpdateStateChanged(EventArgs e) {
			if (StateChanged != null)
				StateChanged(this, e);
		}

		#region Properties
		/// <summary>
		/// Gets or sets a value representing the topLeftWindow proportion.
		/// </summary>
		/// <returns>Integer that is the size of this property.</returns>
		public int TopLeft {
			get { return _topLeft; }
			set {
				// Returning early on an equal value keeps a no-op assignment from marking the
				// settings dirty or raising StateChanged. The other eight setters follow the same
				// pattern.
				if(_topLeft == value) return;

				_topLeft = value;
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Gets or sets a value representing the MiddleLeftWindow proportion.
		/// </summary>
		/// <returns>Integer that is the size of this property, in pixels.</returns>
		public int MiddleLeft {
			get { return _middleLeft; }
			set {
				if(_middleLeft == value) return;

				_middleLeft = value;
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Gets or sets a value representing the bottomLeftWindow proportion.
		/// </summary>
		/// <returns>Integer that is the size of this property, in pixels.</returns>
		public int BottomLeft {
			get { return _bottomLeft; }
			set {
				if(_bottomLeft == value) return;

				_bottomLeft = value;
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Gets or sets a value representing the topRightWindow proportion.
		/// </summary>
		/// <returns>Integer that is the size of this property, in pixels.</returns>
		public int TopRight {
			get { return _topRight; }
			set {
				if(_topRight == value) return;

				_topRight = value;
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Gets or sets a value representing the middleRightWindow proportion.
		/// </summary>
		/// <returns>Integer that is the size of this property, in pixels.</returns>
		public int MiddleRight {
			get { return _middleRight; }
			set {
				if(_middleRight == value) return;

				_middleRight = value;
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Gets or sets a value representing the bottomRightWindow proportion.
		/// </summary>
		/// <returns>Integer that is the size of this property, in pixels.</returns>
		public int BottomRight {
			get { return _bottomRight; }
			set {
				if(_bottomRight == value) return;

				_bottomRight = value;
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Gets or sets a value representing the leftPanels proportion.
		/// </summary>
		/// <returns>Integer that is the size of this property, in pixels.</returns>
		public int LeftPanels {
			get { return _leftPanels; }
			set {
				if(_leftPanels == value) return;

				_leftPanels = value;
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Gets or sets a value representing the views proportion.
		/// </summary>
		/// <returns>Integer that is the size of this property, in pixels.</returns>
		public int Views {
			get { return _views; }
			set {
				if(_views == value) return;

				_views = value;
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Gets or sets a value representing the rightPanels proportion.
		/// </summary>
		/// <returns>Integer that is the size of this property, in pixels.</returns>
		public int RightPanels {
			get { return _rightPanels; }
			set {
				if(_rightPanels == value) return;

				_rightPanels = value;
				UpdateRequired = true;
			}
		}
		/// <summary>
		/// Gets or sets a value whether an update is needed.
		/// </summary>
		public bool UpdateRequired {
			get { return _updateRequired; }
			// Any assignment raises StateChanged, even one that leaves the value unchanged. The
			// property setters avoid repeated events only through their own equality checks.
			set {
				_updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}
		#endregion

		/// <summary>
		/// Sets the update to false.
		/// </summary>
		public void ClearUpdateRequired() {
			_updateRequired = false;
		}
		/// <summary>
		/// Setting UpdateRequired raises StateChanged, so a member's change is passed on to this
		/// object's listeners.
		/// </summary>
		void Member_UpdateStateChanged(object sender, EventArgs e) {
			UpdateRequired = true;
		}

		/// <summary>
		/// Instantiates a object of startup proportions.
		/// </summary>
		public StartupProportions() {
			// With no file loaded, each divider starts at 5, with two left panels, one view and
			// two right panels, and nothing is marked for update.
			_topLeft = 5;
			_middleLeft = 5;
			_bottomLeft = 5;
			_topRight = 5;
			_middleRight = 5;
			_bottomRight = 5;
			_leftPanels = 2;
			_views = 1;
			_rightPanels = 2;
			_updateRequired = false;
		}

		public void ApplyProportions() {
			DetachStateHandlers(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Each handler in the invocation list is removed one at a time. Passing false leaves the
		/// subscribers in place.
		/// </summary>
		public void DetachStateHandlers(bool removeHandlers) {
			if(removeHandlers) {
				EventHandler u = StateChanged;
				if(u != null) {
					Delegate[] dd = u.GetInvocationList();
					for(int i = 0; i < dd.Length; i++) {
						EventHandler ed = (EventHandler)dd[i];
						StateChanged -= ed;
					}
				}
			}
		}

		#region File Save
		/// <summary>
		/// Field order must match Write exactly, since the binary stream carries no names. The
		/// version is read to advance past it, but every version is decoded with the current
		/// nine-field layout.
		/// </summary>
		public void Read(EVRALIX.Serialization.ProjectReader a) {
			short version = a.Int16();
			_topLeft = a.Int32;
			_middleLeft = a.Int32;
			_bottomLeft = a.Int32;
			_topRight = a.Int32;
			_middleRight = a.Int32;
			_bottomRight = a.Int32;
			_leftPanels = a.Int32;
			_views = a.Int32;
			_rightPanels = a.Int32;
		}
		public int Write(EVRALIX.Serialization.ProjectWriter a) {
			// The version is written first so that Read can consume it before the nine Int32
			// values.
			a.Write(FILEVER);
			a.Write(_topLeft);
			a.Write(_middleLeft);
			a.Write(_bottomLeft);
			a.Write(_topRight);
			a.Write(_middleRight);
			a.Write(_bottomRight);
			a.Write(_leftPanels);
			a.Write(_views);
			a.Write(_rightPanels);
			return 0;
		}
		private static readonly Int16 FILEVER = 5;

		/// <summary>
		/// Assigns the fields directly, so loading from XML neither sets UpdateRequired nor raises
		/// StateChanged. Returns false for an element name not handled here. Matching is exact and
		/// case-sensitive.
		/// </summary>
		public bool Import(EVRALIX.Xml.MlReader a, string d) {
			if(d == "TopLeft") {
				_topLeft = a.ReadInt(d);
				return true;
			}
			if(d == "MiddleLeft") {
				_middleLeft = a.ReadInt(d);
				return true;
			}
			if(d == "BottomLeft") {
				_bottomLeft = a.ReadInt(d);
				return true;
			}
			if(d == "TopRight") {
				_topRight = a.ReadInt(d);
				return true;
			}
			if(d == "MiddleRight") {
				_middleRight = a.ReadInt(d);
				return true;
			}
			if(d == "BottomRight") {
				_bottomRight = a.ReadInt(d);
				return true;
			}
			if(d == "LeftPanels") {
				_leftPanels = a.ReadInt(d);
				return true;
			}
			if(d == "Views") {
				_views = a.ReadInt(d);
				return true;
			}
			if(d == "RightPanels") {
				_rightPanels = a.ReadInt(d);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Element names must stay identical to those Import tests for, or saved values will not
		/// load back.
		/// </summary>
		public void WriteXml(XmlWriter a) {
			a.WriteStartElement("StartupProportions");
			a.WriteElementString("TopLeft", _topLeft.ToString());
			a.WriteElementString("MiddleLeft", _middleLeft.ToString());
			a.WriteElementString("BottomLeft", _bottomLeft.ToString());
			a.WriteElementString("TopRight", _topRight.ToString());
			a.WriteElementString("MiddleRight", _middleRight.ToString());
			a.WriteElementString("BottomRight", _bottomRight.ToString());
			a.WriteElementString("LeftPanels", _leftPanels.ToString());
			a.WriteElementString("Views", _views.ToString());
			a.WriteElementString("RightPanels", _rightPanels.ToString());
			a.WriteEndElement();
		}

		/// <summary>
		/// Input that Int32.TryParse rejects (null, empty, non-numeric, or outside the Int32 range)
		/// is ignored and leaves every value and the update flag as they were. An unlisted
		/// ProportionType value also changes nothing.
		/// </summary>
		public void SetProportion(ProportionType a, string d) {
			int s;
			if(!Int32.TryParse(d, out s)) return;
			switch(a) {
				case ProportionType.TopLeft: TopLeft = s; break;
				case ProportionType.MiddleLeft: MiddleLeft = s; break;
				case ProportionType.BottomLeft: BottomLeft = s; break;
				case ProportionType.TopRight: TopRight = s; break;
				case ProportionType.MiddleRight: MiddleRight = s; break;
				case ProportionType.BottomRight: BottomRight = s; break;
				case ProportionType.LeftPanels: LeftPanels = s; break;
				case ProportionType.Views: Views = s; break;
				case ProportionType.RightPanels: RightPanels = s; break;
			}
		}
		#endregion
	}
}
