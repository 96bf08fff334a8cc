/*
 * Holds one docking layout (side, split proportion, float position and size, and an optional
 * nested dock) that can be saved as XML or through the binary project reader and writer. Each
 * property setter ignores unchanged values and otherwise sets UpdateRequired, whose StateChanged
 * event passes from an inner dock up to its owner, so a change anywhere in the chain marks the
 * outermost reference. ClearUpdateRequired walks back down the chain and resets the flag without
 * raising events. The extension and parse helpers map DockType and PanelAction values to and from
 * the strings in their attributes, and fall back to a fixed value when nothing matches.
 */
using System;
using System.Xml;
using System.Drawing;
using Telerik.WinControls.UI.Docking;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
	class DockLayoutReference
	{

		public DockLayoutReference()
		{
		}
	}
	class DockReference : IDSISerializer, IXmlReader, IDisposable
	{

		/// <summary>
		/// Version number written ahead of the binary fields in Write.
		/// </summary>
		static readonly short FILEVER = 5;
		DockReference _innerDock;
		double _dockProportion;
		DockType _dockType;
		Point _floatLocation;
		Size _preferedFloatSize;
		protected bool updateRequired;

		/// <summary>
		/// Fires whenever UpdateRequired is set.
		/// </summary>
		public event EventHandler StateChanged;

		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
				StateChanged(this, e);
		}


		public DockReference InnerDock
		{
			get { return _innerDock; }
			set
			{
				// Compared by reference, so assigning the same dock again raises nothing.
				if (_innerDock == value) return;
				// Detaching from the old dock first keeps a replaced inner dock from marking this
				// one later.
				if (_innerDock != null)
					_innerDock.StateChanged -= new EventHandler(_innerDock_UpdateStateChanged);
				_innerDock = value;
				if (_innerDock != null)
					_innerDock.StateChanged += new EventHandler(_innerDock_UpdateStateChanged);
				this.UpdateRequired = true;
			}
		}

		void _innerDock_UpdateStateChanged(object sender, EventArgs e)
		{
			this.UpdateRequired = true;
		}


		public double DockProportion
		{
			get { return _dockProportion; }
			set
			{
				if (_dockProportion == value) return;
				_dockProportion = value;
				this.UpdateRequired = true;
			}
		}

		public DockType DockType
		{
			get { return _dockType; }
			set
			{
				if (_dockType == value) return;
				_dockType = value;
				this.UpdateRequired = true;
			}
		}

		public Point FloatLocation
		{
			get { return _floatLocation; }
			set
			{
				if (_floatLocation == value) return;
				_floatLocation = value;
				this.UpdateRequired = true;
			}
		}

		public Size PreferedFloatSize
		{
			get { return _preferedFloatSize; }
			set
			{
				if (_preferedFloatSize == value) return;
				_preferedFloatSize = value;
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Raises StateChanged on every assignment, including false or an unchanged value; owners
		/// rely on this to learn that a nested dock changed.
		/// </summary>
		public bool UpdateRequired
		{
			get { return updateRequired; }
			set
			{
				updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		public void ClearUpdateRequired()
		{
			this.updateRequired = false;
			if (_innerDock != null)
				_innerDock.ClearUpdateRequired();
		}

		/// <summary>
		/// Defaults: left side, even split, floating at (5, 5) with size 300 by 200.
		/// </summary>
		public DockReference()
		{
			_innerDock = null;
			_dockType = DockType.Left;
			_dockProportion = 0.5;
			_floatLocation = new Point(5, 5);
			_preferedFloatSize = new Size(300, 200);
		}

		public void Dispose()
		{
			Dispose4(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Removes every subscriber one by one from the invocation list, then unhooks and disposes
		/// the inner dock, so disposing the outer reference disposes the whole chain.
		/// </summary>
		public void Dispose4(bool disposing)
		{
			if (disposing)
			{
				if (StateChanged != null)
				{
					Delegate[] delegates = this.StateChanged.GetInvocationList();
					for (int i = 0; i < delegates.Length; i++)
						this.StateChanged -= (EventHandler)delegates[i];
				}
				if (_innerDock != null)
				{
					_innerDock.StateChanged -= new EventHandler(_innerDock_UpdateStateChanged);
					_innerDock.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns true only for a recognised element name, so the caller can handle other
		/// elements. Fields are set directly and raise no StateChanged.
		/// </summary>
		public virtual bool Import(MlReader reader, string elementName)
		{
			if (elementName.Equals("InnerDock"))
				_innerDock = reader.ReadClassData<DockReference>(elementName);
			else if (elementName.Equals("Proportion"))
				_dockProportion = reader.ReadDouble(elementName);
			else if (elementName.Equals("Type"))
				_dockType = DockTypeClass.ParseDockType(reader.ReadString(elementName));
			else if (elementName.Equals("FloatLocation"))
				_floatLocation = MLReaderWriter.ReadPointValue(reader, elementName);
			else if (elementName.Equals("PreferedFloatSize"))
				_preferedFloatSize = MLReaderWriter.ReadSizeValue(reader, elementName);
			else
				return false;

			return true;
		}

		public void SaveXml(XmlWriter writer)
		{
			// This dock's own values are written inside an InnerDock element, after any nested
			// dock's output, and the element is written even when there is no nested dock.
			writer.WriteStartElement("InnerDock");
			if (_innerDock != null)
                _innerDock.SaveXml(writer);
			// XmlConvert uses an invariant format, so the decimal separator does not depend on the
			// machine that writes the file.
			writer.WriteElementString("Proportion", XmlConvert.ToString(_dockProportion));
			MLReaderWriter.WritePointValue(writer, "FloatLocation", _floatLocation);
            writer.WriteElementString("Type", _dockType.GetStringValue());
			MLReaderWriter.WriteSizeValue(writer, "PreferedFloatSize", _preferedFloatSize);
			writer.WriteEndElement();
		}

		#region IDSISerializer Members

		/// <summary>
		/// Fields must be read in the order Write emits them: type byte, point, double, nested
		/// object, size.
		/// </summary>
		public virtual void Read(ProjectReader reader)
		{
			reader.ReadVersion();
			_dockType = (DockType)reader.ReadByte();
			_floatLocation = reader.ReadPoint();
			_dockProportion = reader.ReadDouble();
			_innerDock = reader.ReadObject<DockReference>();
			_preferedFloatSize = reader.ReadSize();
		}

		/// <summary>
		/// Returns the byte count: 1 for the type, 8 for the point, 8 for the proportion, 8 for the
		/// size and 2 for the version, so 27 plus whatever the nested dock's write reports.
		/// </summary>
		public virtual int Write(ProjectWriter writer)
		{
			writer.WriteVersion(FILEVER);
			int size = 0;
			size += sizeof(byte);
			writer.Write((byte)_dockType);
			writer.Write(_floatLocation);
			size += sizeof(int) * 2;
			writer.Write(_dockProportion);
			size += sizeof(double);
			size += writer.Write(_innerDock);
			writer.Write(_preferedFloatSize);
			size += sizeof(int) * 2;
			return size + sizeof(short);
		}

		#endregion
	}
	static class DockTypeExtensions
	{
		public static String GetStringValue(this DockType value)
		{
			// Looks up the enum field by its name and returns its StringValue text, or an empty
			// string when the field has no such attribute.
			StringValueAttribute[] attribs = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);

			return attribs.Length > 0 ? attribs[0].Value : "";

		}
	}

	class DockTypeClass
	{
		public static DockType ParseDockType(String name)
		{
			foreach (DockType type in Enum.GetValues(typeof(DockType)))
				if (type.GetStringValue().Equals(name))
					return type;
			// Reached when no value's string equals the name, including a null name, since
			// Equals(null) is false.
			return DockType.Tabbed;
		}
	}
	static class PanelActionExtensions
	{
		public static String GetStringValue(this PanelAction value)
		{
			StringValueAttribute[] attribs = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);

			return attribs.Length > 0 ? attribs[0].Value : "";
		}
		public static String GetDisplayValue(this PanelAction value)
		{
			DisplayValueAttribute[] attribs = (DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), true);

			return attribs.Length > 0 ? attribs[0].DisplayValue : "";
		}
	}


	class PanelActionClass
	{
		public static PanelAction ParsePanelAction(String name)
		{
			foreach (PanelAction action in Enum.GetValues(typeof(PanelAction)))
				if (action.GetStringValue().Equals(name))
					return action;
			// Fallback when no action's string value matches.
			return PanelAction.CloseWindow;
		}

		public static PanelAction ParsePanelActionByDisplay(String name)
		{
			foreach (PanelAction action in Enum.GetValues(typeof(PanelAction)))
				if (action.GetDisplayValue().Equals(name))
					return action;
			// Same lookup as ParsePanelAction, but matches on display text instead.
			return PanelAction.CloseWindow;
		}
	}
}
