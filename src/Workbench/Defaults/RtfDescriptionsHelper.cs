/*
 * Builds RTF content from plain strings. CreateDocument makes a WIN_1252 document with two
 * resolver-named fonts. The tab, text and hyperlink appends add to the document's last paragraph,
 * creating a justified one when the last content is not a formatted paragraph. AppendFormattedText
 * splits marked-up text into paragraphs. AppendLines joins strings with commas in one new
 * paragraph, and AppendIndentedLines gives each string its own left-aligned paragraph.
 */
using System.Collections.Generic;
using System.Text;
using EVRALIX.Rtf;

namespace EVRALIX.Workbench.Defaults
{
    internal static class RtfDescriptionsHelper
    {
		/// <summary>
		/// AddTextWithTabs turns this three-character marker into a tab element, and
		/// AppendFormattedText writes it in place of its two break strings.
		/// </summary>
		private const string TabMarker = "#!!";

		public static RtfDocument CreateDocument()
		{
			RtfDocument rtfDocument = new RtfDocument(RtfCodePage.WIN_1252);
			// The order of these two additions sets each font's position in the font table.
			rtfDocument.FontTable.Add(new RtfFont(StringResolver.GetString(1560)));
			rtfDocument.FontTable.Add(new RtfFont(StringResolver.GetString(1627)));
			return rtfDocument;
		}

		public static void AppendTab(this RtfDocument document)
		{
			RtfParagraphFormatting fmt = new RtfParagraphFormatting(14, RtfTextAlign.Justify);
			RtfFormattedParagraph rtfFormattedParagraph = null;
			// The last paragraph is reused so that consecutive appends share one paragraph; an
			// empty document or a non-paragraph last item gets a fresh one.
			if (document.Contents.Count > 0)
			{
				rtfFormattedParagraph = document.Contents[document.Contents.Count - 1] as RtfFormattedParagraph;
			}
			if (rtfFormattedParagraph == null)
			{
				rtfFormattedParagraph = new RtfFormattedParagraph(fmt);
				document.Contents.Add(rtfFormattedParagraph);
			}
			RtfTabCharacter rtfTabCharacter = new RtfTabCharacter();
			rtfFormattedParagraph.Elements.Add(rtfTabCharacter);
		}

		public static void AppendText(this RtfDocument document, string text)
		{
			RtfParagraphFormatting fmt = new RtfParagraphFormatting(14, RtfTextAlign.Justify);
			RtfFormattedParagraph rtfFormattedParagraph = null;
			if (document.Contents.Count > 0)
			{
				rtfFormattedParagraph = document.Contents[document.Contents.Count - 1] as RtfFormattedParagraph;
			}
			if (rtfFormattedParagraph == null)
			{
				rtfFormattedParagraph = new RtfFormattedParagraph(fmt);
				document.Contents.Add(rtfFormattedParagraph);
			}
			// Text is added without character formatting, in the same reused-paragraph way as a
			// tab.
			RtfFormattedText content = new RtfFormattedText(text, RtfCharacterFormatting.None, 0, 14);
			rtfFormattedParagraph.Elements.Add(content);
		}

		public static void AppendHyperlink(this RtfDocument document, RtfHyperlink hyperlink)
		{
			RtfParagraphFormatting fmt = new RtfParagraphFormatting(14, RtfTextAlign.Justify);
			RtfFormattedParagraph rtfFormattedParagraph = null;
			if (document.Contents.Count > 0)
			{
				rtfFormattedParagraph = document.Contents[document.Contents.Count - 1] as RtfFormattedParagraph;
			}
			if (rtfFormattedParagraph == null)
			{
				rtfFormattedParagraph = new RtfFormattedParagraph(fmt);
				document.Contents.Add(rtfFormattedParagraph);
			}
			// The given hyperlink object itself is added, so it should not already belong to
			// another paragraph.
			rtfFormattedParagraph.Elements.Add(hyperlink);
		}

		public static void AppendFormattedText(this RtfDocument document, string text)
		{
			// Null or empty text adds nothing, not even an empty paragraph.
			if (text == null)
			{
				return;
			}
			if (text.Length == 0)
			{
				return;
			}
			RtfParagraphFormatting fmt = new RtfParagraphFormatting(14, RtfTextAlign.Justify);
			string a = text.Replace("<br>", "#!!").Replace(StringResolver.GetString(5315), "#!!");
			int start = 0;
			// The text is split at every '!' character. Each chunk before one goes through
			// AddTextWithTabs and is followed by a new empty paragraph, which later appends then
			// fill because it is now the last content.
			int splitIndex = a.IndexOf('!', start);
			while (splitIndex >= 0)
			{
				AddTextWithTabs(document, a.Substring(start, splitIndex - start));
				RtfFormattedParagraph content = new RtfFormattedParagraph(fmt);
				document.Contents.Add(content);
				start = splitIndex + 1;
				// When the last '!' is the final character, the loop stops with splitIndex still
				// non-negative, so no trailing chunk is appended.
				if (start >= a.Length)
				{
					break;
				}
				splitIndex = a.IndexOf('!', start);
			}
			if (splitIndex < 0)
			{
				AddTextWithTabs(document, a.Substring(start, a.Length - start));
			}
		}

		private static void AddTextWithTabs(this RtfDocument document, string rtfText)
		{
			int start = 0;
			int markerIndex = rtfText.IndexOf(TabMarker, start);
			while (markerIndex >= 0)
			{
				// Text before each marker is appended, then a tab, and the scan resumes past the
				// marker; "x#!!y" becomes "x", tab, "y".
				string text = rtfText.Substring(start, markerIndex - start);
				AppendText(document, text);
				AppendTab(document);
				start = markerIndex + TabMarker.Length;
				if (start >= rtfText.Length)
				{
					break;
				}
				markerIndex = rtfText.IndexOf(TabMarker, start);
			}
			// Text that is empty or ends with the marker leaves nothing more to append.
			if (start < rtfText.Length)
			{
				document.AppendText(rtfText.Substring(start));
			}
		}

		public static void AppendLines(this RtfDocument document, List<string> lines)
		{
			// Pre-sizes the builder: each length plus two per separator once something precedes
			// it; ["ab","c"] gives 5, the length of "ab, c".
			int length = 0;
			foreach (string item in lines)
			{
				if (length > 0)
				{
					length += 2;
				}
				length += item.Length;
			}
			StringBuilder result = new StringBuilder(length);
			foreach (string line in lines)
			{
				// A separator is written only after non-empty output, so leading empty strings add
				// no ", ".
				if (result.Length > 0)
				{
					result.Append(", ");
				}
				result.Append(line);
			}
			// A new paragraph is always added, even for an empty list, where it holds empty text.
			RtfFormattedParagraph paragraph = new RtfFormattedParagraph(new RtfParagraphFormatting(14, RtfTextAlign.Justify));
			RtfFormattedText content = new RtfFormattedText(result.ToString(), RtfCharacterFormatting.None, 0, 14);
			paragraph.Elements.Add(content);
			document.Contents.Add(paragraph);
		}

		public static void AppendIndentedLines(this RtfDocument document, List<string> lines, int indentation)
		{
			RtfParagraphFormatting fmt = new RtfParagraphFormatting(14, RtfTextAlign.Left);
			// A negative indentation makes this string constructor throw.
			string bulletStr = new string('\v', indentation);
			foreach (string line in lines)
			{
				// Each line gets a space and then indentation vertical-tab characters; indentation
				// 2 with "x" gives " \v\vx".
				string text = string.Concat(" ", bulletStr, line);
				RtfFormattedParagraph rtfFormattedParagraph = new RtfFormattedParagraph(fmt);
				rtfFormattedParagraph.Elements.Add(new RtfFormattedText(text, RtfCharacterFormatting.None, 0, 14));
				document.Contents.Add(rtfFormattedParagraph);
			}
		}
	}
}
