/*
 * Represents one conditional branch in a path graph: it compares a field path, optionally with a
 * mask, against a value using a DecisionOperator, and points to a next node. A snapshot of the
 * four values is kept beside the live ones, so HasChanged can report edits made after
 * SaveOriginalValues. WriteXml stores live values and snapshot values as attributes and the next
 * node id as element text, and ScanAttributes reads those attributes back by lowercase name. Parse
 * builds a node from one space-separated text line by calling the GetNextField tokenizer once per
 * token. AppendTo, AppendTreeText and ToString render the node as text.
 */
using System;
using System.Text;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    public class PathDecision : PathNode
    {
        /// <summary>
        /// Live values that HasChanged compares against the Original* snapshot. The default
        /// constructor sets them empty; the other constructors store whatever is passed in, null
        /// included.
        /// </summary>
        private string _fieldPath;
        private DecisionOperator _operator;
        private string _mask;
        private string _value;
        public override PathType PathType
        {
            get
            {
                return PathType.PathIsDecision;
            }
        }
        public string FieldPath
        {
            get
            {
                return _fieldPath;
            }
            set
            {
                _fieldPath = value;
            }
        }
        public string Mask
        {
            get
            {
                return _mask;
            }
            set
            {
                _mask = value;
            }
        }
        public DecisionOperator Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                _operator = value;
            }
        }
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        /// <summary>
        /// Snapshot of the live values, set by SaveOriginalValues or read back from the Original*
        /// XML attributes. Until one of those happens, the strings are empty and the operator is
        /// DEFAULT.
        /// </summary>
        private string OriginalFieldPath;
        private string OriginalMask;
        private string OriginalValue;
        private DecisionOperator OriginalOperator;
        public override bool HasChanged
        {
            get
            {
                // Checks the next node id first, then field path, operator, mask and value, and
                // stops at the first difference. String comparison is by content, so a null live
                // value differs from an empty snapshot.
                bool nextNodeChanged = _nextNodeID != OriginalNextNodeID;
                bool result;
                if (!nextNodeChanged)
                {
                    bool fieldPathChanged = _fieldPath != OriginalFieldPath;
                    if (!fieldPathChanged)
                    {
                        bool operatorChanged = _operator != OriginalOperator;
                        if (!operatorChanged)
                        {
                            bool maskChanged = _mask != OriginalMask;
                            if (!maskChanged)
                            {
                                result = (_value != OriginalValue);
                                return result;
                            }
                        }
                    }
                }
                result = true;
                return result;
            }
        }
        public PathDecision()
        {
            _pathType = PathType.PathIsDecision;
            _operator = DecisionOperator.DEFAULT;
            _fieldPath = string.Empty;
            _mask = string.Empty;
            _value = string.Empty;
            // This chained assignment sets all three snapshot strings to the empty string.
            OriginalFieldPath = (this.OriginalMask = (this.OriginalValue = string.Empty));
            OriginalOperator = DecisionOperator.DEFAULT;
        }
        /// <summary>
        /// The snapshot is left empty and DEFAULT here. A node built with any non-empty value
        /// therefore reports HasChanged as true until SaveOriginalValues is called.
        /// </summary>
        public PathDecision(string fieldPath, string mask, DecisionOperator oper, string val) : base(PathType.PathIsDecision)
        {
            _fieldPath = fieldPath;
            _mask = mask;
            _operator = oper;
            _value = val;
            OriginalFieldPath = (this.OriginalMask = (this.OriginalValue = string.Empty));
            OriginalOperator = DecisionOperator.DEFAULT;
        }
        public PathDecision(string fieldPath, string mask, DecisionOperator oper, string val, Guid thisNodeID) : base(PathType.PathIsDecision, thisNodeID)
        {
            _fieldPath = fieldPath;
            _mask = mask;
            _operator = oper;
            _value = val;
            OriginalFieldPath = (this.OriginalMask = (this.OriginalValue = string.Empty));
            OriginalOperator = DecisionOperator.DEFAULT;
        }
        /// <summary>
        /// Call this after loading or saving, so that later edits are measured against the current
        /// state. The base call runs first, and then the four decision values are copied.
        /// </summary>
        public override void SaveOriginalValues()
        {
            base.SaveOriginalValues();
            this.OriginalFieldPath = this._fieldPath;
            this.OriginalMask = this._mask;
            this.OriginalOperator = this._operator;
            this.OriginalValue = this._value;
        }
        public override void WriteXml(XmlWriter studioWriter)
        {
            studioWriter.WriteStartElement("PathDecision");
            studioWriter.WriteAttributeString("Operator", DecisionOperatorClass.GetStringValue(_operator));
            studioWriter.WriteAttributeString("FieldPath", _fieldPath);
            // A blank mask writes no attribute at all. When the element is read back,
            // ScanAttributes then leaves _mask at whatever value it already holds.
            bool hasMask = !string.IsNullOrWhiteSpace(_mask);
            if (hasMask)
            {
                studioWriter.WriteAttributeString("Mask", _mask);
            }
            studioWriter.WriteAttributeString("Value", _value);
            // An empty OriginalNextNodeID is left out, so the reader keeps its own default for it.
            bool hasOriginalNextNode = OriginalNextNodeID != Guid.Empty;
            if (hasOriginalNextNode)
            {
                studioWriter.WriteAttributeString("OriginalNextNodeID", OriginalNextNodeID.ToString());
            }
            studioWriter.WriteAttributeString("OriginalOperator", DecisionOperatorClass.GetStringValue(OriginalOperator));
            studioWriter.WriteAttributeString("OriginalFieldPath", OriginalFieldPath);
            studioWriter.WriteAttributeString("OriginalMask", OriginalMask);
            studioWriter.WriteAttributeString("OriginalValue", OriginalValue);
            // The live next node id becomes the element's text content rather than an attribute.
            studioWriter.WriteString(_nextNodeID.ToString());
            studioWriter.WriteEndElement();
        }
        public override void AppendTreeText(StringBuilder buffer, int tabs)
        {
            buffer.Append("Decision");
            bool indented = tabs > 0;
            if (indented)
            {
                // The indent comes after the word "Decision", at two spaces per tab; for example,
                // tabs = 3 gives six spaces.
                buffer.Append(new string(' ', tabs * 2));
            }
            buffer.AppendFormat("Operator = {0}, FieldPath = {1}", DecisionOperatorClass.GetStringValue(_operator), _fieldPath);
            bool hasMask = !string.IsNullOrWhiteSpace(_mask);
            if (hasMask)
            {
                buffer.AppendFormat(", Mask = {0}", _mask);
            }
            buffer.AppendFormat("Value = {0}", _value);
            buffer.AppendFormat("Next = " + NextNodeID.ToString());
        }
        public override void InitializeReader(MlReader studioReader)
        {
            // _pathType is set before control passes to the base reader.
            _pathType = PathType.PathIsDecision;
            base.InitializeReader(studioReader);
        }
        public override void ScanAttributes(string name, string value)
        {
            DecisionOperator oper = DecisionOperator.DEFAULT;
            // Lowercasing the name makes attribute matching case-insensitive. Names that are not
            // listed are ignored.
            string text = name.ToLower();
            switch (text)
            {
                case "mask":
                    _mask = value;
                    break;
                case "operator":
                    // oper is passed by ref, so it is reset before each parse. If the text does
                    // not parse, _operator keeps its previous value.
                    oper = DecisionOperator.DEFAULT;
                    bool operatorParsed = DecisionOperatorClass.TryParseDecisionOperator(value, ref oper);
                    if (operatorParsed)
                    {
                        _operator = oper;
                    }
                    break;
                case "fieldpath":
                    _fieldPath = value;
                    break;
                case "value":
                    _value = value;
                    break;
                // The "nextnodeid" and "originalnextnodeid" attributes fill the snapshot's next node id, not the live one.
                case "originalnextnodeid":
                case "nextnodeid":
                    Guid nextNodeID;
                    // Text that is not a valid Guid is ignored and leaves OriginalNextNodeID
                    // unchanged.
                    bool nextNodeParsed = Guid.TryParse(value, out nextNodeID);
                    if (nextNodeParsed)
                    {
                        OriginalNextNodeID = nextNodeID;
                    }
                    break;
                case "originaloperator":
                    oper = DecisionOperator.DEFAULT;
                    bool originalOperatorParsed = DecisionOperatorClass.TryParseDecisionOperator(value, ref oper);
                    if (originalOperatorParsed)
                    {
                        OriginalOperator = oper;
                    }
                    break;
                case "originalfieldpath":
                    OriginalFieldPath = value;
                    break;
                case "originalmask":
                    OriginalMask = value;
                    break;
                case "originalvalue":
                    OriginalValue = value;
                    break;
            }
        }
        public void AppendTo(StringBuilder xmlStream)
        {
            // Writes each non-blank string as field="..." and writes the operator as a bare
            // keyword followed by '='. For example, FieldPath "a", no mask, EQ and Value "5" on an
            // empty builder give field="a"eq= field="5".
            bool hasFieldPath = !string.IsNullOrWhiteSpace(FieldPath);
            if (hasFieldPath)
            {
                xmlStream.AppendFormat("field=\"{0}\"", FieldPath);
            }
            bool hasMask = !string.IsNullOrWhiteSpace(Mask);
            if (hasMask)
            {
                // The separator test looks at the whole builder, so text that was already in
                // xmlStream before the call also adds a space.
                bool needsSeparator = xmlStream.Length > 0;
                if (needsSeparator)
                {
                    xmlStream.Append(" ");
                }
                xmlStream.AppendFormat("field=\"{0}\"", Mask);
            }
            // DEFAULT has no case, so nothing is written for it. EXISTS returns straight away, so
            // its Value is never written.
            switch (Operator)
            {
                case DecisionOperator.EQ:
                    xmlStream.Append("eq=");
                    break;
                case DecisionOperator.LT:
                    xmlStream.Append("lt=");
                    break;
                case DecisionOperator.GT:
                    xmlStream.Append("gt=");
                    break;
                case DecisionOperator.LE:
                    xmlStream.Append("le=");
                    break;
                case DecisionOperator.GE:
                    xmlStream.Append("ge=");
                    break;
                case DecisionOperator.NE:
                    xmlStream.Append("ne=");
                    break;
                case DecisionOperator.EXISTS:
                    xmlStream.Append("exists=");
                    return;
                case DecisionOperator.EXPRESSION:
                    xmlStream.Append("exp=");
                    break;
            }
            bool hasValue = !string.IsNullOrWhiteSpace(Value);
            if (hasValue)
            {
                bool needsSeparator = xmlStream.Length > 0;
                if (needsSeparator)
                {
                    xmlStream.Append(" ");
                }
                xmlStream.AppendFormat("field=\"{0}\"", Value);
            }
        }
        public static PathDecision Parse(char unitTerminator, string inLine, string inLineNextElement)
        {
            // Returns null for a blank line. Otherwise tokens are read left to right with start as
            // the shared cursor: field path, then operator word, then value.
            bool isBlank = string.IsNullOrWhiteSpace(inLine);
            if (isBlank)
            {
                return null;
            }
            StringBuilder stringBuilder = new StringBuilder(inLine.Length);
            string fieldPath = string.Empty;
            int start = 0;
            int length = inLine.Length;
            GetNextField(stringBuilder, inLine, ref start, length);
            string mask = string.Empty;
            DecisionOperator oper = DecisionOperator.DEFAULT;
            string value = string.Empty;
            // GetNextField moves start only when it stops inside the range. Running to the end
            // leaves start unchanged, so this test fires only when the token was followed by
            // spaces up to the end. For example, "a " leaves start at 2, which equals the length,
            // and the method returns null.
            bool endAfterField = start >= length;
            if (endAfterField)
            {
                return null;
            }
            string field = stringBuilder.ToString();
            string fieldLower = field.ToLower();
            // "default" in any case produces an unconditional decision with an empty field path,
            // taking its value from inLineNextElement instead of from this line.
            bool isDefault = fieldLower == "default";
            if (isDefault)
            {
                oper = DecisionOperator.DEFAULT;
                value = inLineNextElement;
                return new PathDecision(fieldPath, mask, oper, value);
            }
            fieldPath = field;
            // The second token is the operator word.
            GetNextField(stringBuilder, inLine, ref start, length);
            bool endAfterOperator = start >= length;
            if (endAfterOperator)
            {
                return null;
            }
            field = stringBuilder.ToString();
            fieldLower = field.ToLower();
            bool isExists = field == "exists";
            if (isExists)
            {
                start = length;
                GetNextField(stringBuilder, inLine, ref start, length);
                length = inLine.Length - 1;
                bool endAfterExists = start >= length;
                if (endAfterExists)
                {
                    return null;
                }
                mask = stringBuilder.ToString();
                GetNextField(stringBuilder, inLine, ref start, length);
                bool endAfterMask = start >= length;
                if (endAfterMask)
                {
                    return null;
                }
                field = mask;
                fieldLower = field.ToLower();
            }
            // Matching uses the lowercased token, so "EQ" and "eq" both give EQ. Any token not
            // listed, such as a symbol like "=", leaves oper at DEFAULT. Trace for "a eq 5": the
            // tokens are "a" with start 2, then "eq" with start 5, giving EQ.
            switch (fieldLower)
            {
                // EXISTS takes no value, so value stays empty and nothing more is read.
                case "exists":
                    oper = DecisionOperator.EXISTS;
                    return new PathDecision(fieldPath, mask, oper, value);
                case "eq":
                    oper = DecisionOperator.EQ;
                    break;
                case "lt":
                    oper = DecisionOperator.LT;
                    break;
                case "gt":
                    oper = DecisionOperator.GT;
                    break;
                case "le":
                    oper = DecisionOperator.LE;
                    break;
                case "ge":
                    oper = DecisionOperator.GE;
                    break;
                case "ne":
                    oper = DecisionOperator.NE;
                    break;
            }
            // The third token becomes the value; in the "a eq 5" trace this is "5".
            GetNextField(stringBuilder, inLine, ref start, length);
            value = stringBuilder.ToString();
            return new PathDecision(fieldPath, mask, oper, value);
        }
        /// <summary>
        /// Reads one field of name, from start up to but not including end, into buffer (cleared
        /// first) and moves start past what was consumed. Spaces separate fields; a run of '=',
        /// '&lt;' and '&gt;' is a field of its own, and the first other character ends it.
        /// </summary>
        private static void GetNextField(StringBuilder buffer, string name, ref int start, int end)
        {
            buffer.Clear();
            // inField means a character of the field has begun. separatorSeen marks a field made
            // of '=', '<' and '>'. c records the field's delimiter: ' ' for a plain word, or '['
            // or '\\' for a delimited field.
            bool inField = false;
            bool separatorSeen = false;
            char c = ' ';
            for (int i = start; i < end; i++)
            {
                // After an operator run has begun, the first other character ends the field, and
                // start is left on that character; for "=5" the field is "=" and start is 1.
                bool fieldEnded = separatorSeen && name[i] != '>' && name[i] != '=' && name[i] != '<';
                if (fieldEnded)
                {
                    start = i;
                    return;
                }
                bool isOperatorChar = name[i] == '>' || name[i] == '=' || name[i] == '<';
                if (isOperatorChar)
                {
                    // An operator character directly after a word ends the word. So "a=5" splits
                    // into "a", then "=", then "5".
                    if (inField)
                    {
                        start = i;
                        return;
                    }
                    inField = true;
                    separatorSeen = true;
                }
                else if (name[i] == '\'')
                {
                    // A run of quotes at the start of the field becomes a field of its own. A
                    // quote that appears after the field has started ends the field, and start is
                    // left on that quote.
                    if (!inField)
                    {
                        while (i < name.Length && name[i] == '\'')
                        {
                            buffer.Append('\'');
                            i++;
                        }
                    }
                    start = i;
                    return;
                }
                else if (name[i] == ' ')
                {
                    // Leading spaces are skipped. In a plain word, spaces end the field and are
                    // all consumed. In a '[' or '\\' field, the space falls through and is kept.
                    if (!inField)
                    {
                        continue;
                    }
                    if (c == ' ')
                    {
                        while (i < name.Length && name[i] == ' ')
                        {
                            i++;
                        }
                        start = i;
                        return;
                    }
                }
                else if (name[i] == '[')
                {
                    // A leading '[' opens a field without being stored, and a second '[' closes
                    // it, moving start past it. A '[' inside a plain word ends the word, with
                    // start on the '['.
                    if (inField)
                    {
                        if (c == '[')
                        {
                            start = i + 1;
                            return;
                        }
                        if (c == ' ')
                        {
                            start = i;
                            return;
                        }
                    }
                    else
                    {
                        c = '[';
                        inField = true;
                        continue;
                    }
                }
                else if (name[i] == '\\')
                {
                    // Backslash delimiters are kept in the field. For "\a b\" the field is "\a b\"
                    // and start ends just past the second backslash.
                    if (inField)
                    {
                        if (c == '\\')
                        {
                            buffer.Append(name[i]);
                            start = i + 1;
                            return;
                        }
                        if (c == ' ')
                        {
                            start = i;
                            return;
                        }
                    }
                    else
                    {
                        buffer.Append(name[i]);
                        c = '\\';
                        inField = true;
                        continue;
                    }
                }
                // Ordinary characters, plus any delimiter that none of the branches above
                // consumed, are added to the field.
                buffer.Append(name[i]);
                bool notInField = !inField;
                if (notInField)
                {
                    inField = true;
                }
            }
            // On reaching the end, start is left untouched. A backslash field gets a closing '\\'
            // if its last character is not one already, and a bracket field gets a '[' the same
            // way.
            bool inBackslash = c == '\\';
            if (inBackslash)
            {
                bool missingCloser = buffer[buffer.Length - 1] != c;
                if (missingCloser)
                {
                    buffer.Append(c);
                    return;
                }
            }
            bool inBracket = c == '[';
            if (inBracket)
            {
                bool missingCloser = buffer[buffer.Length - 1] != c;
                if (missingCloser)
                {
                    buffer.Append(c);
                }
            }
        }
        public override PathNode Clone()
        {
            // Current values are copied, and NextNodeID is passed as the constructor's thisNodeID
            // argument. The snapshot is not copied, so it starts empty and DEFAULT in the clone.
            return new PathDecision(FieldPath, Mask, Operator, Value, NextNodeID);
        }
        public override string ToString()
        {
            // Gives a readable form of the condition. For example, FieldPath "x", NE and Value "3"
            // give "x <> '3'". EXISTS gives "x exists", and EXPRESSION gives the raw Value.
            bool isDefault = Operator == DecisionOperator.DEFAULT;
            if (isDefault)
            {
                return "Unconditional";
            }
            string text = string.Empty;
            switch (Operator)
            {
                case DecisionOperator.EQ:
                    text = "=";
                    break;
                case DecisionOperator.LT:
                    text = "<";
                    break;
                case DecisionOperator.GT:
                    text = ">";
                    break;
                case DecisionOperator.LE:
                    text = "<=";
                    break;
                case DecisionOperator.GE:
                    text = ">=";
                    break;
                case DecisionOperator.NE:
                    text = "<>";
                    break;
                case DecisionOperator.EXISTS:
                    return FieldPath + " exists";
                case DecisionOperator.EXPRESSION:
                    return Value;
                default:
                    // Any operator value not listed above is also shown as "Unconditional".
                    text = "Unconditional";
                    break;
            }
            // When a mask is set, it goes between the field path and the operator symbol, as in "x
            // m = '3'".
            bool noMask = string.IsNullOrWhiteSpace(Mask);
            if (noMask)
            {
                return string.Format("{0} {1} '{2}'", FieldPath, text, Value);
            }
            return string.Format("{0} {1} {2} '{3}'", new object[]
            {
                FieldPath,
                Mask,
                text,
                Value
            });
        }
    }
}
