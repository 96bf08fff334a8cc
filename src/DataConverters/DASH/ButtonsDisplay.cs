/*
 * Groups a display's button entries with two visibility flags for the Go and Back buttons. It
 * tracks edits against a snapshot taken by SaveOriginal, which also snapshots each button. Data
 * arrives from XML, where ScanAttributes sets the flags and Import adds a ButtonDisplay for each
 * nested element, or from parsed rows through LoadRows, whose first row holds the flags and the
 * rest the buttons. WriteXml emits the flags, their saved copies and every button; WriteText emits
 * a shorter form without the saved values.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using EVRALIX.Xml;

#endregion

namespace EVRALIX.DataConverters.DASH
{
	internal class ButtonsDisplay : IXmlReader, IXmlReaderScanAttributes, IEnumerable<ButtonDisplay>
	{
		int OriginalCount;
		bool OriginalGoVisible;
		bool OriginalBackVisible;

		public bool GoVisible { get; set; }
		public bool BackVisible { get; set; }
		public List<ButtonDisplay> Buttons { get; private set; }

		public bool HasButtons => Buttons.Count > 0;

		/// <summary>
		/// True when the button count or either flag differs from the snapshot, or when any single
		/// button reports a change; the cheap checks run first.
		/// </summary>
		public bool HasChanged
		{
			get
			{
				var count = Buttons.Count;

				if (count != OriginalCount || GoVisible != OriginalGoVisible || BackVisible != OriginalBackVisible)
					return true;

				foreach (var button in Buttons)
				{
					if (button.HasChanged)
						return true;
				}

				return false;
			}
		}

		public ButtonsDisplay()
		{
			GoVisible = false;
			BackVisible = false;
			Buttons = new List<ButtonDisplay>();
		}

		public void SaveOriginal()
		{
			OriginalCount = Buttons.Count;
			OriginalGoVisible = GoVisible;
			OriginalBackVisible = BackVisible;

			foreach (var button in Buttons)
				button.SaveOriginal();
		}

		#region IReader

		/// <summary>
		/// Flag values are parsed with bool.TryParse, which accepts the lowercase forms WriteXml
		/// emits; values that fail to parse are ignored.
		/// </summary>
		public void ScanAttributes(string name, string value)
		{
			switch (name.ToLowerInvariant())
			{
				case "govisible":
					if (bool.TryParse(value, out var b))
						GoVisible = b;
					break;

				case "backvisible":
					if (bool.TryParse(value, out b))
						BackVisible = b;
					break;

				case "originalgovisible":
					if (bool.TryParse(value, out b))
						OriginalGoVisible = b;
					break;

				case "originalbackvisible":
					if (bool.TryParse(value, out b))
						OriginalBackVisible = b;
					break;
			}
		}

		/// <summary>
		/// A ButtonDisplay tag counts as handled even when reading it yields null, so it is not
		/// passed on elsewhere; any other tag returns false.
		/// </summary>
		public bool Import(MlReader reader, string tag)
		{
			if (tag.EqualsIgnoreCase("ButtonDisplay"))
			{
				var button = reader.ReadClassData<ButtonDisplay>(tag);

				if (button != null)
					Buttons.Add(button);

				return true;
			}

			return false;
		}

		#endregion

		#region IWriter

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Buttons");

			writer.WriteAttributeString("BackVisible", BackVisible.ToString().ToLowerInvariant());
			writer.WriteAttributeString("GoVisible", GoVisible.ToString().ToLowerInvariant());
			writer.WriteAttributeString("OriginalBackVisible", OriginalBackVisible.ToString().ToLowerInvariant());
			writer.WriteAttributeString("OriginalGoVisible", OriginalGoVisible.ToString().ToLowerInvariant());

			foreach (var button in Buttons)
				button.WriteXml(writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Nothing at all is written when there are no buttons, flags included.
		/// </summary>
		public void WriteText(StringBuilder sb, int indent)
		{
			if (!HasButtons)
				return;

			sb.Append("\r\n");
			sb.Append(' ', indent * 2);
			sb.AppendFormat("<Buttons GoVisible=\"{0}\" BackVisible=\"{1}\"", GoVisible.ToString().ToLowerInvariant(), BackVisible.ToString().ToLowerInvariant());

			if (Buttons.Count <= 0)
			{
				sb.Append(" />");
				return;
			}

			sb.Append(">");

			foreach (var button in Buttons)
				button.WriteText(sb, indent + 1);

			sb.Append("\r\n");
			sb.Append(' ', indent * 2);
			sb.Append("</Buttons>");
		}

		/// <summary>
		/// Rows are appended to the existing list, which is not cleared first. For example,
		/// [["true","false"], ["1","Start"], ["2",""]] sets GoVisible true and BackVisible false
		/// and adds one button (1, "Start").
		/// </summary>
		public void LoadRows(List<string[]> config)
		{
			if (config.Count == 0)
				return;

			var pieces = config[0];

			// The first row is read as flags only when it has exactly two columns; each flag is
			// parsed on its own, so a bad value keeps that flag unchanged.
			if (pieces.Length == 2)
			{
				if (bool.TryParse(pieces[0], out var visible))
					GoVisible = visible;

				if (bool.TryParse(pieces[1], out visible))
					BackVisible = visible;
			}

			var max = config.Count;

			// Row 0 is skipped here because it holds the flags.
			for (var i = 1; i < max; i++)
				ButtonDisplay.AddFromRow(Buttons, config[i]);
		}

		#endregion

		#region IEnumerable

		/// <summary>
		/// Enumerates the live list, so adding or removing buttons during a loop makes the
		/// enumerator throw.
		/// </summary>
		public IEnumerator<ButtonDisplay> GetEnumerator()
		{
			return Buttons.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Buttons.GetEnumerator();
		}

		#endregion
	}
}
