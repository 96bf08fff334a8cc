/*
 * Holds one comparison condition (a field path, an operator, an optional mask and a value) and
 * moves it between three forms: text read by Parse, XML attributes written by WriteXml and read
 * back through ScanAttributes, and display text from AppendFilter, AppendOperator and ToString.
 * Parse splits the text with GetNextField, which advances one shared position through the string,
 * so fields are read strictly in order: path, an optional "[" followed by a mask, operator, value.
 * Matches returns true only for the "@" path with no mask, comparing numbers. Equals and
 * GetHashCode take all four parts into account.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
	class TestCondition : IXmlReader, IXmlReaderScanAttributes
	{
		public ConditionOperator Operator { get; set; }
		public string FieldPath { get; set; }
		public string Value { get; set; }
		public string Mask { get; set; }

		/// <summary>
		/// Starts with an unspecified operator and empty strings, so formatting and hashing work
		/// before any attribute is scanned.
		/// </summary>
		public TestCondition()
		{
			Operator = ConditionOperator.NotSpecified;
			FieldPath = string.Empty;
			Value = string.Empty;
			Mask = string.Empty;
		}

		public TestCondition(ConditionOperator op, string fieldPath, string value, string mask)
		{
			Operator = op;
			FieldPath = fieldPath;
			Value = value;
			Mask = mask;
		}

		/// <summary>
		/// Any non-empty mask makes the result false. For FieldPath "@", both path and Value must
		/// parse as doubles: Value "10" with GT and path "12.5" gives true, and a non-numeric path
		/// gives false.
		/// </summary>
		public bool Matches(string path)
		{
			double currValue = 0, testValue = 0;
			if (!string.IsNullOrEmpty(Mask))
			{
				return false;
			}

			if (FieldPath == "@")
			{
				if (!double.TryParse(path, out currValue))
					return false;
				if (!double.TryParse(Value, out testValue))
					return false;
				switch (Operator)
				{
					case ConditionOperator.EQ:
						return (currValue == testValue);
					case ConditionOperator.LT:
						return (currValue < testValue);
					case ConditionOperator.GT:
						return (currValue > testValue);
					case ConditionOperator.LE:
						return (currValue <= testValue);
					case ConditionOperator.GE:
						return (currValue >= testValue);
					case ConditionOperator.NE:
						return (currValue != testValue);
					default:
						break;
				}
				// EXISTS, EXPRESSION and NotSpecified reach here and do not match.
				return false;
			}

			if (FieldPath == "@")
			{
				switch (Operator)
				{
					case ConditionOperator.EQ:
						return string.Equals(FieldPath, path);
					case ConditionOperator.NE:
						return !string.Equals(FieldPath, path);
					case ConditionOperator.EXISTS:
						return !string.IsNullOrEmpty(path);
					default:
						break;
				}
				return false;
			}
			return false;
		}

		#region IXmlWrite Members

		public void WriteXml(XmlWriter xmlW, string element)
		{
			xmlW.WriteStartElement(element);
			// Path and operator are always written and the value last. The mask attribute appears
			// only when it is non-empty, so a mask read back by ScanAttributes is either set or
			// left at its default.
			xmlW.WriteAttributeString(DASHDoc.FIELD_PATH_NAME, FieldPath);
			xmlW.WriteAttributeString(DASHDoc.OPERATOR_ATTRIBUTE_NAME, ConditionOperatorClass.GetStringValue(Operator));
			if (!string.IsNullOrEmpty(Mask))
			{
				xmlW.WriteAttributeString(DASHDoc.CONDITION_MASK, Mask);
			}
			xmlW.WriteAttributeString(DASHDoc.CONDITION_VALUE_NAME, Value);
			xmlW.WriteEndElement();
		}

		public void AppendFilter(StringBuilder b, int ident)
		{
			b.Append("\nCONDITION: ");
			if (ident > 0)
			{
				// The indent goes after the "CONDITION: " label, two spaces per level, so nested
				// conditions line up within each line.
				b.Append(' ', (ident * 2));
			}
			// Placeholder {1} is the path and {0} the operator, so the path prints first even
			// though the operator is the first argument.
			b.AppendFormat("path: {1} opr:{0}", ConditionOperatorClass.GetStringValue(Operator), FieldPath);

			if (!string.IsNullOrEmpty(Mask))
			{
				b.AppendFormat("mask:'{0}'", Mask);
			}
			b.AppendFormat(", value:'{0}'", Value);
		}

		/// <summary>
		/// Builds a token form such as "path" "mask" GT "value". Operators carry their own leading
		/// space, while quoted tokens get a separating space only when the builder already holds
		/// text.
		/// </summary>
		public void AppendOperator(StringBuilder b)
		{
			if (!string.IsNullOrEmpty(FieldPath))
			{
				b.AppendFormat("\"{0}\"", FieldPath);
			}
			if (!string.IsNullOrEmpty(Mask))
			{
				if (b.Length > 0)
				{
					b.Append(" ");
				}
				b.AppendFormat("\"{0}\"", Mask);
			}

			switch (Operator)
			{
				case ConditionOperator.EQ:
					b.Append(" EQ");
					break;

				case ConditionOperator.LT:
					b.Append(" LT");
					break;

				case ConditionOperator.GT:
					b.Append(" GT");
					break;

				case ConditionOperator.LE:
					b.Append(" LE");
					break;

				case ConditionOperator.GE:
					b.Append(" GE");
					break;

				case ConditionOperator.NE:
					b.Append(" NE");
					break;

				case ConditionOperator.EXISTS:
					b.Append(" XE");
					// EXISTS has no operand, so the value is never appended for it.
					return;

				case ConditionOperator.EXPRESSION:
					b.Append(" EX");
					break;

				case ConditionOperator.NotSpecified:
				default:
					break;
			}
			if (!string.IsNullOrEmpty(Value))
			{
				if (b.Length > 0)
				{
					b.Append(" ");
				}
				b.AppendFormat("\"{0}\"", Value);
			}
		}

		/// <summary>
		/// Returns null for null or empty text and for several incomplete layouts. Otherwise it
		/// returns a condition whose operator stays NotSpecified when the operator text matches no
		/// known form.
		/// </summary>
		public static TestCondition Parse(string sPath)
		{
			if (string.IsNullOrEmpty(sPath))
			{
				return null;
			}

			string sFieldPath = string.Empty;
			string sValue = string.Empty;
			string sMaskPath = string.Empty;
			ConditionOperator eOp = ConditionOperator.NotSpecified;
			const char CONDITION_QUOTE = '\"',
					   CONDITION_VARIABLE = '$';
			const string CONDITION_EXPRESSION = "[EX]";

			// An expression condition keeps everything after its marker as the value
			if (sPath.StartsWith(CONDITION_EXPRESSION) && sPath.Length > CONDITION_EXPRESSION.Length)
			{
				// Everything after "[EX]" becomes the value, with '$' and '"' trimmed from both
				// ends. A bare "[EX]" is too short for this branch and goes through normal field
				// parsing.
				return new TestCondition(ConditionOperator.EXPRESSION, string.Empty, sPath.Substring(CONDITION_EXPRESSION.Length).Trim(CONDITION_VARIABLE, CONDITION_QUOTE), string.Empty);
			}

			// Fields now contain the path, an optional mask, the operator and the value.
			int length = sPath.Length;
			// One buffer is reused for every field. GetNextField clears it on entry, so each
			// ToString must be taken before the next call.
			StringBuilder field = new StringBuilder(sPath.Length);
			int position = 0;

			// the first field is the field Path
			GetNextField(field, sPath, ref position, length);
			// A field that runs to the end of the string leaves position where it was. Position
			// reaches length only when trailing spaces or a closing quote or '$' end the string,
			// and such input is rejected here.
			if (position >= length)
			{
				// bad test condition. we should have at least two fields
				return null;
			}
			sFieldPath = field.ToString();

			// the second field is the comparison operator or the start of a mask.
			GetNextField(field, sPath, ref position, length);
			if (position >= length)
			{
				// bad test condition. we should have at least two fields
				return null;
			}

			// The raw text is kept so that a "[" written in quotes or '$' still counts as the
			// start of a mask after trimming.
			string sPathText = field.ToString();
			string Operator = sPathText.Trim(CONDITION_VARIABLE, CONDITION_QUOTE);
			// With a mask the layout is path, "[", mask, operator, value. The mask is taken first
			// and the following field is read as the operator.
			if ((Operator == "[") || (sPathText == "["))
			{
				GetNextField(field, sPath, ref position, length);
				sMaskPath = field.ToString();
				if (position >= length)
				{
					return null;
				}

				GetNextField(field, sPath, ref position, length);
				if (position >= length)
				{
					return null;
				}
				sPathText = field.ToString();
				Operator = sPathText.Trim(CONDITION_VARIABLE, CONDITION_QUOTE);
			}

			if (Operator != null)
			{
				switch (Operator)
				{
					case "=":
					case "==":
					case "EQ":
						eOp = ConditionOperator.EQ;
						break;
					case "<":
					case "LT":
						eOp = ConditionOperator.LT;
						break;
					case ">":
					case "GT":
						eOp = ConditionOperator.GT;
						break;
					case "<=":
					case "LE":
						eOp = ConditionOperator.LE;
						break;
					case ">=":
					case "GE":
						eOp = ConditionOperator.GE;
						break;
					case "!=":
					case "NE":
						eOp = ConditionOperator.NE;
						break;
					case "EXISTS":
						eOp = ConditionOperator.EXISTS;
						// EXISTS takes no value field, so the condition is built at once with an
						// empty value.
						return new TestCondition(eOp, sFieldPath, sValue, sMaskPath);
					default:
						break;
				}
			}
			// Trace of "a>5": the fields are "a", ">" and "5", giving GT with path "a" and value
			// "5".
			GetNextField(field, sPath, ref position, length);
			sValue = field.ToString();
			return new TestCondition(eOp, sFieldPath, sValue, sMaskPath);
		}

		/// <summary>
		/// Reads one field of name starting at start into buffer and moves start to where the next
		/// field begins. An operator character ('=', '&lt;', '&gt;') ends a field that has already
		/// started, and an operator field ends at its first non-operator character. Quotes are
		/// dropped and may enclose spaces. '$' stays on both ends of a variable field. A run of '#'
		/// at the start forms its own field, and a '#' after that ends the field.
		/// </summary>
		private static void GetNextField(StringBuilder buffer, string name, ref int start, int end)
		{
			const char CONDITION_WHITESPACE = ' ',
					   CONDITION_QUOTE = '\"',
					   CONDITION_VARIABLE = '$',
					   CONDITION_ESCAPE = '#',
					   CONDITION_EQUAL = '=',
					   CONDITION_LESS = '<',
					   CONDITION_GREATER = '>';

			buffer.Clear();

			int offset = start;
			bool started = false;
			char quote = CONDITION_WHITESPACE;
			bool inOperator = false;

			// When the loop ends normally, start is not updated, so the caller's position stays at
			// the start of this last field.
			for (; offset < end; offset++)
			{
				char current = name[offset];
				bool isOperator = current == CONDITION_EQUAL || current == CONDITION_LESS || current == CONDITION_GREATER;

				// An operator field ends at the first character that is not an operator
				if (inOperator && !isOperator)
				{
					start = offset;
					return;
				}

				if (isOperator)
				{
					if (started)
					{
						start = offset;
						return;
					}
					// The operator character is appended by the shared append at the bottom of the
					// loop.
					started = true;
					inOperator = true;
				}
				else if (current == CONDITION_ESCAPE)
				{
					if (!started)
					{
						// A run of escape characters is a field of its own
						while (offset < name.Length && name[offset] == CONDITION_ESCAPE)
						{
							buffer.Append(CONDITION_ESCAPE);
							++offset;
						}
					}
					start = offset;
					return;
				}
				else if (current == CONDITION_WHITESPACE)
				{
					// Skip leading whitespace
					if (!started)
					{
						continue;
					}
					// Stop name for whitespace
					if (quote == CONDITION_WHITESPACE)
					{
						// Consume multiple whitespace
						while (offset < name.Length && name[offset] == CONDITION_WHITESPACE)
						{
							++offset;
						}
						start = offset;
						return;
					}
				}
				else if (current == CONDITION_QUOTE)
				{
					// Start of a quote
					if (!started)
					{
						quote = CONDITION_QUOTE;
						started = true;
						continue;
					}
					if (quote == CONDITION_QUOTE)
					{
						// The closing quote is consumed but not stored, so the next field starts
						// right after it.
						start = offset + 1;
						return;
					}
					if (quote == CONDITION_WHITESPACE)
					{
						start = offset;
						return;
					}
				}
				else if (current == CONDITION_VARIABLE)
				{
					if (!started)
					{
						buffer.Append(current);
						quote = CONDITION_VARIABLE;
						started = true;
						continue;
					}
					if (quote == CONDITION_VARIABLE)
					{
						buffer.Append(current);
						start = offset + 1;
						return;
					}
					if (quote == CONDITION_WHITESPACE)
					{
						start = offset;
						return;
					}
				}
				// not quoted or escaped, just add it
				buffer.Append(current);
				if (!started)
				{
					started = true;
				}
			}
			// When input ends inside a '$' or quoted field, the delimiter is appended unless the
			// whole string's last character is already that delimiter.
			if (quote == CONDITION_VARIABLE)
			{
				if (name[name.Length - 1] != quote)
				{
					buffer.Append(quote);
				}
			}
			else if (quote == CONDITION_QUOTE)
			{
				if (name[name.Length - 1] != quote)
				{
					buffer.Append(quote);
				}
			}
		}

		#endregion IXmlWrite Members

		#region IXmlRead Members

		public bool Import(MlReader subreader, string tag)
		{
			return false;
		}

		#endregion

		#region IXmlReaderScanAttributes Members

		public void ScanAttributes(string name, string value)
		{
			// With string ==, matching is by value. An unrecognised attribute name is ignored.
			string element = string.Intern(name);

			if (element == DASHDoc.FIELD_PATH_NAME)
			{
				FieldPath =value;
			}
			else if (element == DASHDoc.OPERATOR_ATTRIBUTE_NAME)
			{
				ConditionOperator oper = ConditionOperator.NotSpecified;
				// The operator changes only when the text parses, so an unknown operator keeps the
				// previous value.
				if (ConditionOperatorClass.ParseStringValue(value, ref oper))
				{
					Operator = oper;
				}
			}
			else if (element == DASHDoc.CONDITION_MASK)
			{
				Mask = value;
			}
			else if (element == DASHDoc.CONDITION_VALUE_NAME)
			{
				Value = value;
			}
		}

		/// <summary>
		/// Builds a new condition from the four properties. Strings are immutable, so the copy is
		/// independent.
		/// </summary>
		public TestCondition Copy()
		{
			return new TestCondition(Operator, FieldPath, Value, Mask);
		}


		#endregion IXmlReaderScanAttributes Members

		/// <summary>
		/// EXISTS shows only the path and "[XE]", and EXPRESSION shows only its value. Other
		/// operators print path, operator and value, with the mask after a comma when one is set.
		/// </summary>
		public override string ToString()
		{
			string sOperator = string.Empty;
			switch (Operator)
			{
				case ConditionOperator.EQ:
					sOperator = "[EQ]";
					break;
				case ConditionOperator.LT:
					sOperator = "[<]";
					break;
				case ConditionOperator.GT:
					sOperator = "[>]";
					break;
				case ConditionOperator.LE:
					sOperator = "[<=]";
					break;
				case ConditionOperator.GE:
					sOperator = "[>=]";
					break;
				case ConditionOperator.NE:
					sOperator = "[NE]";
					break;
				case ConditionOperator.EXISTS:
					return FieldPath + " [XE]";
				case ConditionOperator.EXPRESSION:
					return Value;
				case ConditionOperator.NotSpecified:
				default:
					sOperator = " NA ";
					break;
			}
			if (string.IsNullOrEmpty(Mask))
			{
				return string.Format("{0} {1} {2}", FieldPath, sOperator, Value);
			}
			return string.Format("{0}, {1} {2} {3}", FieldPath, Mask, sOperator, Value);
		}
		/// <summary>
		/// Compares all four parts with string.Equals, so a null string and an empty string count
		/// as different.
		/// </summary>
		public override bool Equals(object obj)
		{
			TestCondition other = obj as TestCondition;
			if (other != null)
			{
				if (string.Equals(this.FieldPath, other.FieldPath))
				{
					if (this.Operator == other.Operator)
					{
						if (string.Equals(this.Mask, other.Mask))
						{
							if (string.Equals(this.Value, other.Value))
							{
								return true;
							}
						}
					}

				}
			}
			return false;
		}
		/// <summary>
		/// Sums the hashes of the non-empty parts with the operator's hash. Equal conditions
		/// therefore get equal hashes, and null and empty parts add nothing.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 0;
			if (!string.IsNullOrEmpty(FieldPath))
			{
				hash = hash + FieldPath.GetHashCode();
			}
			hash = hash + Operator.GetHashCode();
			if (!string.IsNullOrEmpty(Mask))
			{
				hash = hash + Mask.GetHashCode();
			}
			if (!string.IsNullOrEmpty(Value))
			{
				hash = hash + Value.GetHashCode();
			}
			return (hash);
		}
	}
}
