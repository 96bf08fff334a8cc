/*
 * Holds one button's index and label, plus a saved copy of both, so it can report whether it was
 * edited since SaveOriginal. It is filled from XML attributes through ScanAttributes or from a
 * two-column row through AddFromRow. It is written back either as a full XML element that keeps
 * the saved values or as a short text tag with only the current ones.
 */
#region

using System.Collections.Generic;
using System.Text;
using System.Xml;
using EVRALIX.Xml;

#endregion

namespace EVRALIX.DataConverters.DASH
{
	internal class ButtonDisplay : IXmlReader, IXmlReaderScanAttributes
	{
		int OriginalIndex;
		string OriginalText;

		public int Index { get; set; }
		public string Text { get; set; }

		public bool HasChanged => Index != OriginalIndex ? true : Text != OriginalText;

		public ButtonDisplay()
		{
			Index = OriginalIndex = 0;
			Text = OriginalText = string.Empty;
		}

		/// <summary>
		/// The saved values start at 0 and empty here, so a new button reports HasChanged until
		/// SaveOriginal runs, unless it was built with index 0 and empty text.
		/// </summary>
		public ButtonDisplay(int index, string text)
		{
			Index = index;
			OriginalIndex = 0;
			OriginalText = string.Empty;
			Text = text;
		}

		public void SaveOriginal()
		{
			OriginalIndex = Index;
			OriginalText = Text;
		}

		#region IReader

		/// <summary>
		/// Names match without regard to case and unknown names are ignored; an index that fails to
		/// parse leaves the current value as it was.
		/// </summary>
		public void ScanAttributes(string name, string value)
		{
			switch (name.ToLowerInvariant())
			{
				case "index":
					if (int.TryParse(value, out var i))
						Index = i;
					break;

				case "text":
					Text = value;
					break;

				case "originalindex":
					if (int.TryParse(value, out i))
						OriginalIndex = i;
					break;

				case "originaltext":
					OriginalText = value;
					break;
			}
		}

		/// <summary>
		/// Always returns false, so this element claims no nested tag.
		/// </summary>
		public bool Import(MlReader reader, string tag)
		{
			return false;
		}

		#endregion

		#region IWriter

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("ButtonDisplay");
			writer.WriteAttributeString("Index", Index.ToString());
			writer.WriteAttributeString("Text", Text);
			// The saved values are written too, so reading the element back through ScanAttributes
			// restores change tracking.
			writer.WriteAttributeString("OriginalIndex", OriginalIndex.ToString());
			writer.WriteAttributeString("OriginalText", OriginalText);
			writer.WriteEndElement();
		}

		public void WriteText(StringBuilder sb, int indent)
		{
			sb.Append("\r\n");
			sb.Append(' ', indent * 2);
			sb.AppendFormat("<ButtonDisplay Index=\"{0}\" Text=\"{1}\" />", Index, Text);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Both columns are trimmed; for example ["3 ", " Stop "] adds Index 3 with Text "Stop",
		/// while ["x", "Go"] or a blank label adds nothing.
		/// </summary>
		public static void AddFromRow(List<ButtonDisplay> buttons, string[] pieces)
		{
			if (pieces.Length != 2)
				return;

			if (int.TryParse(pieces[0].Trim(), out var i))
			{
				var text = pieces[1].Trim();

				if (!string.IsNullOrWhiteSpace(text))
					buttons.Add(new ButtonDisplay(i, text));
			}
		}

		/// <summary>
		/// The copy goes through the two-argument constructor, so its saved values are reset and it
		/// reports as changed.
		/// </summary>
		public ButtonDisplay Clone()
		{
			return new ButtonDisplay(Index, Text);
		}

		#endregion
	}
}
