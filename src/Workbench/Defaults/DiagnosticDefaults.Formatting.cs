/*
 * Holds the workbench's diagnostic defaults: layout name, fault-code attribute name, a
 * suspect-probability display flag, a default results ID and three child default collections. It
 * also tracks whether they have unsaved changes. Every property change sets UpdateRequired, which
 * raises StateChanged, and a change in any child is forwarded the same way. Import consumes one
 * XML element per call and WriteXml emits one wrapping element. The formatting helpers expand
 * brace-delimited placeholders from supplied parameters or attributes, into plain text or into a
 * mixed list of strings and RtfHyperlink objects built from HTML anchors.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EVRALIX.Project.Types;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.DataConverters;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Rtf;

namespace EVRALIX.Workbench.Defaults
{
	public partial class DiagnosticDefaults : IXmlReader, IDisposable
	{
		public event EventHandler StateChanged;

		/// <summary>
		/// Fires only when at least one handler is attached; it is called on every assignment to
		/// UpdateRequired, including assignments of false.
		/// </summary>
		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null) StateChanged(this, e);
		}

		private string _defaultLayout;
		public string DefaultLayout
		{
			get { return _defaultLayout; }
			set
			{
				// Assigning an equal value leaves the dirty flag untouched, so redundant writes
				// raise no StateChanged event; the other scalar properties follow the same rule.
				if (_defaultLayout != value)
				{
					_defaultLayout = value;
					UpdateRequired = true;
				}
			}
		}

		private string _faultCodeAttribute;
		public string FaultCodeAttribute
		{
			get { return _faultCodeAttribute; }
			set
			{
				if (_faultCodeAttribute != value)
				{
					_faultCodeAttribute = value;
					UpdateRequired = true;
				}
			}
		}

		private bool _displaySuspectProbabilities;
		public bool DisplaySuspectProbabilities
		{
			get { return _displaySuspectProbabilities; }
			set
			{
				if (_displaySuspectProbabilities != value)
				{
					_displaySuspectProbabilities = value;
					UpdateRequired = true;
				}
			}
		}

		private int _defaultResultsID;
		public int DefaultResultsID
		{
			get { return _defaultResultsID; }
			set
			{
				if (_defaultResultsID != value)
				{
					_defaultResultsID = value;
					UpdateRequired = true;
				}
			}
		}

		public DefaultStepNames DefaultStepNames { get; private set; }
		public DefaultTestDescriptions TestDefaults { get; private set; }
		public DefaultFaultGroupDescriptions FaultGroupDefaults { get; private set; }

		private bool _updateRequired;
		/// <summary>
		/// Each assignment raises StateChanged, even when the value is unchanged or false.
		/// </summary>
		public bool UpdateRequired
		{
			get { return _updateRequired; }
			set
			{
				_updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clears the flag without raising StateChanged, so listeners are not notified of the
		/// reset.
		/// </summary>
		public void ClearUpdateRequired()
		{
			_updateRequired = false;
		}

		public DiagnosticDefaults()
		{
			Initialize();
		}

		/// <summary>
		/// Backing fields are written directly so construction does not set UpdateRequired.
		/// Children receive this instance as owner, and their StateChanged is forwarded so any
		/// child change marks the whole set dirty.
		/// </summary>
		private void Initialize()
		{
			_defaultLayout = string.Empty;
			_faultCodeAttribute = string.Empty;
			TestDefaults = new DefaultTestDescriptions(this);
			DefaultStepNames = new DefaultStepNames(this);
			FaultGroupDefaults = new DefaultFaultGroupDescriptions(this);
			TestDefaults.StateChanged += Child_UpdateStateChanged;
			DefaultStepNames.StateChanged += Child_UpdateStateChanged;
			FaultGroupDefaults.StateChanged += Child_UpdateStateChanged;
			_displaySuspectProbabilities = false;
		}

		private void Child_UpdateStateChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}

		public void Dispose()
		{
			Dispose11(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Detaches every external StateChanged handler, then unhooks, disposes and nulls each
		/// child. Because the children become null, Import and WriteXml must not be called
		/// afterwards. A second call finds nothing left to release.
		/// </summary>
		public void Dispose11(bool disposing)
		{
			if (disposing)
			{
				if (StateChanged != null)
				{
					Delegate[] delegates = StateChanged.GetInvocationList();
					for (int i = 0; i < delegates.Length; i++)
					{
						StateChanged -= (EventHandler)delegates[i];
					}
				}
				if (DefaultStepNames != null)
				{
					DefaultStepNames.StateChanged -= Child_UpdateStateChanged;
					DefaultStepNames.Dispose();
					DefaultStepNames = null;
				}
				if (TestDefaults != null)
				{
					TestDefaults.StateChanged -= Child_UpdateStateChanged;
					TestDefaults.Dispose();
					TestDefaults = null;
				}
				if (FaultGroupDefaults != null)
				{
					FaultGroupDefaults.StateChanged -= Child_UpdateStateChanged;
					FaultGroupDefaults.Dispose();
					FaultGroupDefaults = null;
				}
				_defaultLayout = null;
				_faultCodeAttribute = null;
			}
		}

		/// <summary>
		/// Handles one element named localName and returns true, or returns false so the caller can
		/// offer the element to another reader. Fields are written directly, so loading does not
		/// set UpdateRequired. Dispatch is by name, so element order in the file does not matter.
		/// Step names can arrive as individual top-level elements written straight into
		/// DefaultStepNames, or as a nested STEPNAMES block.
		/// </summary>
		public bool Import(MlReader reader, string localName)
		{
			if (localName == ELEMENT_DefaultLayout)
			{
				_defaultLayout = reader.ReadElementContentAsString(localName);
			}
			else if (localName == ELEMENT_FaultCodeAttribute)
			{
				_faultCodeAttribute = reader.ReadElementContentAsString(localName);
			}
			else if (localName == ATTRIBUTE_DisplaySuspectProbabilities)
			{
				_displaySuspectProbabilities = reader.ReadElementContentAsBoolean(localName);
			}
			else if (localName == ELEMENT_TestStepName)
			{
				DefaultStepNames._testStepName = reader.ReadElementContentAsString(localName);
			}
			else if (localName == ELEMENT_FaultGroupStepName)
			{
				DefaultStepNames._faultGroupStepName = reader.ReadElementContentAsString(localName);
			}
			else if (localName == ELEMENT_SingleOutcomeTestTitle)
			{
				DefaultStepNames._singleOutcomeTestTitle = reader.ReadElementContentAsString(localName);
			}
			else if (localName == ELEMENT_MultipleOutcomeTestTitle)
			{
				DefaultStepNames._multipleOutcomeTestTitle = reader.ReadElementContentAsString(localName);
			}
			else if (localName == ELEMENT_DiagnosticProcedureTitle)
			{
				DefaultStepNames._diagnosticProcedureTitle = reader.ReadElementContentAsString(localName);
			}
			else if (localName == ELEMENT_FaultGroupTitle)
			{
				DefaultStepNames._faultGroupTitle = reader.ReadElementContentAsString(localName);
			}
			else if (localName == ELEMENT_NoFaultsFoundTitle)
			{
				DefaultStepNames._noFaultsFoundTitle = reader.ReadElementContentAsString(localName);
			}
			else if (localName == STEPNAMES)
			{
				reader.ReadObjectData(DefaultStepNames, localName);
			}
			else if (localName == TESTDESCRIPTIONS)
			{
				reader.ReadObjectData(TestDefaults, localName);
			}
			else if (localName == FAULTGROUPDESCRIPTIONS)
			{
				reader.ReadObjectData(FaultGroupDefaults, localName);
			}
			else if (localName == ELEMENT_DefaultResultsID)
			{
				_defaultResultsID = reader.ReadElementContentAsInt(localName);
			}
			else return false;

			return true;
		}

		/// <summary>
		/// The boolean is written with bool.ToString, giving "True" or "False". FaultGroupDefaults
		/// serialises through WriteToXml, while the other two children use WriteXml.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement(NAME);
			{
				writer.WriteElementString(ELEMENT_DefaultLayout, _defaultLayout);
				FaultGroupDefaults.WriteToXml(writer);
				writer.WriteElementString(ELEMENT_FaultCodeAttribute, _faultCodeAttribute);
				writer.WriteElementString(ELEMENT_DefaultResultsID, _defaultResultsID.ToString());

				DefaultStepNames.WriteXml(writer);
				TestDefaults.WriteXml(writer);

				writer.WriteElementString(ATTRIBUTE_DisplaySuspectProbabilities, _displaySuspectProbabilities.ToString());
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns the string form of the procedure attribute whose name is stored in
		/// FaultCodeAttribute, or an empty string when the procedure is null or has no such
		/// attribute.
		/// </summary>
		public string GetFaultCode(MaintenanceProcedure layout)
		{
			if (layout == null)
			{
				return string.Empty;
			}
			Attr attrContext = layout.Attributes.FindByName(_faultCodeAttribute);
			if (attrContext != null)
			{
				return attrContext.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// A placeholder name paired with its substitution value.
		/// </summary>
		internal struct paramvalues
		{
			public string Name;
			public object Value;
			public paramvalues(string _name, object _val)
			{
				Name = _name;
				Value = _val;
			}
		}

		/// <summary>
		/// Scans the template for {name} placeholders. For example, "Check {Part} now" with
		/// Part="fuse" yields ["Check fuse now"]. A List&lt;object&gt; value, or a matching
		/// attribute, first flushes the pending text as a string, which may be empty, and then
		/// appends its items. Text after the last placeholder is added only if non-empty.
		/// </summary>
		internal List<object> GetFormattedValues(string formatString, paramvalues[] pvalues, AttributeCollection attrs)
		{
			List<object> inlines = new List<object>();

			int nTestValuesLength = formatString.Length;
			StringBuilder sb = new StringBuilder();
			int i = 0;

			while (i < nTestValuesLength)
			{
				int openBrace = formatString.IndexOf('{', i);
				if (openBrace < 0)
				{
					sb.Append(formatString.Substring(i));
					break;
				}
				// Without a closing brace, the rest of the template from i, including the "{", is
				// kept as literal text.
				int closeBrace = formatString.IndexOf('}', openBrace);
				if (closeBrace < 0)
				{
					sb.Append(formatString.Substring(i));
					break;
				}
				if (openBrace > i)
				{
					sb.Append(formatString.Substring(i, openBrace - i));
					i = openBrace;
				}
				// Empty braces "{}" produce no output and are simply skipped.
				if ((closeBrace - openBrace) > 1)
				{
					int p = openBrace + 1;
					string paramName = formatString.Substring(p, closeBrace - p);
					bool fnd = false;
					foreach (paramvalues pv in pvalues)
					{
						if (paramName == pv.Name)
						{
							// A value that is neither a string nor a List<object> still counts as
							// found but contributes nothing.
							if (pv.Value is string)
							{
								sb.Append((string)pv.Value);
							}
							else if (pv.Value is List<object>)
							{
								inlines.Add(sb.ToString());
								sb.Clear();
								foreach (object obj in (List<object>)pv.Value)
								{
									inlines.Add(obj);
								}
							}
							fnd = true;
							break;
						}
					}
					// Parameters take precedence over attributes. A name found in neither is
					// dropped together with its braces.
					if (!fnd)
					{
						if (attrs != null)
						{
							Attr attr = attrs.FindByName(paramName);
							if (attr != null)
							{
								inlines.Add(sb.ToString());
								sb.Clear();
								foreach (object obj in GetObjectListForAttribute(attr))
								{
									inlines.Add(obj);
								}
							}
						}
					}
				}
				// Resumes scanning just past the closing brace.
				i = closeBrace;
				i++;
			}
			if (sb.Length > 0)
			{
				inlines.Add(sb.ToString());
			}
			return inlines;
		}

		/// <summary>
		/// Works in two passes. Each resolved placeholder is first replaced by a token
		/// "&lt;[n]&gt;", and the value is stored at index n. The tokens are then substituted with
		/// Convert.ToString of each value. For example, "{A}-{B}" with A=1 and B="x" becomes
		/// "&lt;[0]&gt;-&lt;[1]&gt;" and then "1-x". Attribute placeholders use the raw AttrValue.
		/// </summary>
		internal string GetFormatedValue(string formatString, paramvalues[] pvalues, AttributeCollection attrs)
		{
			int nTestValuesLength = formatString.Length;
			StringBuilder sb = new StringBuilder();
			List<object> inlines = new List<object>();
			int i = 0;

			while (i < nTestValuesLength)
			{
				int openBrace = formatString.IndexOf('{', i);
				if (openBrace < 0)
				{
					sb.Append(formatString.Substring(i));
					break;
				}
				int closeBrace = formatString.IndexOf('}', openBrace);
				if (closeBrace < 0)
				{
					sb.Append(formatString.Substring(i));
					break;
				}
				if (openBrace > i)
				{
					sb.Append(formatString.Substring(i, openBrace - i));
					i = openBrace;
				}
				if ((closeBrace - openBrace) > 1)
				{
					int p = openBrace + 1;
					string paramName = formatString.Substring(p, closeBrace - p);
					bool fnd = false;
					foreach (paramvalues pv in pvalues)
					{
						if (paramName == pv.Name)
						{
							sb.Append("<[" + inlines.Count + "]>");
							inlines.Add(pv.Value);
							fnd = true;
							break;
						}
					}
					if (!fnd)
					{
						if (attrs != null)
						{
							Attr attr = attrs.FindByName(paramName);
							if (attr != null)
							{
								sb.Append("<[" + inlines.Count + "]>");
								inlines.Add(attr.Value.AttrValue);
							}
						}
					}
				}
				i = closeBrace;
				i++;
			}
			string result = sb.ToString();
			// Substitutes tokens from the highest index down to zero.
			for (int k = inlines.Count - 1; k >= 0; k--)
			{
				result = result.Replace("<[" + k + "]>", Convert.ToString(inlines[k]));
			}
			return result;
		}

		/// <summary>
		/// Order matters. "&lt;r&gt;" first becomes "\r", and every "\r" then becomes "\r\n", so
		/// "&lt;r&gt;" yields "\r\n", and a "\r\n" already in the text becomes "\r\n\n".
		/// "&lt;n&gt;" and "&lt;br&gt;" yield a bare "\n".
		/// </summary>
		internal string FormatForWindowsControls(string text)
		{
			return text.Replace("<r>", "\r").Replace("<n>", "\n").Replace("<br>", "\n").Replace("\r", "\r\n").Replace("<tab/>", "\t");
		}

		/// <summary>
		/// Removes only lowercase bold tags; other markup is left in place.
		/// </summary>
		internal string ProcessHtmlString(string value)
		{
			return value.Replace("<b>", "").Replace("</b>", "");
		}

		/// <summary>
		/// Splits an attribute's text around anchors. For example, 'Go &lt;a
		/// href="x"&gt;here&lt;/a&gt; now' becomes ["Go ", RtfHyperlink to x with italic "here", "
		/// now"]. Anchors are found in a lowercased copy, and those positions are used to cut the
		/// original text so its case is kept.
		/// </summary>
		internal List<object> GetObjectListForAttribute(Attr attr)
		{
			List<object> values = new List<object>();
			if (attr == null)
			{
				return values;
			}
			string _value = attr.ToString();
			int nIndex = 0;
			string workingText = _value.ToLower();

			while (nIndex < _value.Length)
			{
				// With no anchor left, the loop ends and the remaining text is appended unchanged
				// after it.
				int hrefStart = workingText.IndexOf("<a href", nIndex);
				if (hrefStart < 0)
				{
					break;
				}
				int hrefEnd = workingText.IndexOf("</a>", hrefStart);
				if (hrefEnd < 0)
				{
					string rest = ProcessHtmlString(_value.Substring(nIndex));
					if (rest.Length > 0)
					{
						values.Add(rest);
					}
					break;
				}
				string segment = ProcessHtmlString(_value.Substring(nIndex, hrefStart - nIndex));
				if (segment.Length > 0)
				{
					values.Add(segment);
				}
				HtmlHyperlinkToRtfHyperlink(values, _value.Substring(hrefStart, hrefEnd - hrefStart + 4));
				// Adding 4 skips the length of "</a>".
				nIndex = hrefEnd + 4;
			}
			if (nIndex < _value.Length)
			{
				values.Add(_value.Substring(nIndex));
			}
			return values;
		}

		/// <summary>
		/// Takes the link target from between the first pair of double quotes after "&lt;a href",
		/// and the link text from between the tag's "&gt;" and "&lt;/a&gt;", rendered in italics.
		/// For example, '&lt;a href="doc"&gt;Manual&lt;/a&gt;' gives target "doc" and text
		/// "Manual". When a quote or the tag end is missing, the raw string is added as plain text.
		/// </summary>
		internal void HtmlHyperlinkToRtfHyperlink(List<object> values, string value)
		{
			string lcValue = value.ToLower();
			int anchorStart = lcValue.IndexOf("<a href");
			if (anchorStart < 0)
			{
				values.Add(value); return;
			}
			int openQuote = lcValue.IndexOf("\"", anchorStart);
			if (openQuote < 0)
			{
				values.Add(value); return;
			}
			int closeQuote = lcValue.IndexOf("\"", openQuote + 1);
			if (closeQuote < 0)
			{
				values.Add(value); return;
			}
			string target = value.Substring(openQuote + 1, closeQuote - openQuote - 1);
			int tagEnd = lcValue.IndexOf(">", closeQuote);
			if (tagEnd >= 0 && tagEnd + 1 < value.Length)
			{
				int closeTagStart = lcValue.IndexOf("</a>");
				if (closeTagStart < value.Length)
				{
					RtfFormattedText runs = new RtfFormattedText(value.Substring((tagEnd + 1), (closeTagStart - tagEnd - 1)), RtfCharacterFormatting.Italic);
					RtfHyperlink rl = new RtfHyperlink(target, runs);
					values.Add(rl);
				}
				else
				{
					values.Add(value); return;
				}
			}
			else
			{
				values.Add(value); return;
			}
		}
	}
}
