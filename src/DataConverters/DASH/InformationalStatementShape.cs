/*
 * A DASH shape that holds one statement key, an optional text, image and audio value, and a set of
 * navigation buttons. ParseShape builds it from popup rows and can register a Statement in the
 * converter's LocalStatements. ScanAttributes and Import rebuild it from XML attributes and child
 * elements. SaveOriginalValues takes a snapshot that HasLimitedChange later compares against. Both
 * converter outputs, AppendConverterAttributes and the DASHConverter overload of CreateXMLLayout,
 * look the key up in LocalStatements and split its values by whether they contain '!'.
 */
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
    class InformationalStatementShape : DASHShape, IXmlReader, IXmlReaderScanAttributes
    {
        public const string XML_NODE_NAME = nameof(InformationalStatementShape);
        public override string TypeName => nameof(InformationalStatementShape);

        public override string HeaderText => "Statement " + NodeID;

        public override string DescriptionText
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendFormat("Statement={0}\r\n", Statement);
                sb.AppendFormat("Back Button and Navigation ={0}\r\n", Buttons.BackVisible);
                sb.AppendFormat("Go Button and Navigation ={0}\r\n", Buttons.GoVisible);

                // Button indexes are printed one-based, so a button with Index 0 and Text "Next"
                // prints as "1= Next".
                foreach (var b in Buttons)
                    sb.AppendFormat("{0}= {1}\r\n", b.Index + 1, b.Text);

                return sb.ToString();
            }
        }

        public override DASHShapeType ShapeType => DASHShapeType.InformationalStatementShape;
        
        /// <summary>
        /// The null-mismatch clause runs before the field comparisons, so the last clause only
        /// dereferences OriginalStatement when both statements are non-null. A parsed statement
        /// against a null snapshot counts as a change.
        /// </summary>
        public override bool HasLimitedChange => base.HasLimitedChange || Buttons.HasChanged || (OriginalStringStatement != Statement)
                  || ((ParsedStatement == null) != (OriginalStatement == null))
                  || (ParsedStatement != null
                      && (ParsedStatement.Key != OriginalStatement.Key
                      || ParsedStatement.Text != OriginalStatement.Text
                      || ParsedStatement.Image != OriginalStatement.Image
                      || ParsedStatement.File != OriginalStatement.File));

        public string Statement { get; set; }

        /// <summary>
        /// Filled either by SaveOriginalValues or by the "original…" attributes in ScanAttributes;
        /// it stays null until one of them runs.
        /// </summary>
        private Statement OriginalStatement { get; set; }

        public ButtonsDisplay Buttons { get; set; }

        private Statement parsedStatement;

        /// <summary>
        /// Stays null until a statement attribute or element is read, or until ParseShape or a
        /// caller assigns it; readers create it on demand.
        /// </summary>
        public Statement ParsedStatement
        {
            get => parsedStatement; set
            {
                parsedStatement = value;
            }
        }


        private string OriginalStringStatement { get; set; }

        /// <summary>
        /// Both constructors set the same defaults, so Buttons is always non-null and both
        /// statement snapshots start out null or empty.
        /// </summary>
        public InformationalStatementShape()
            : base()
        {
            Statement = string.Empty;
            OriginalStringStatement = string.Empty;
            ParsedStatement = null;
            OriginalStatement = null;
            Buttons = new ButtonsDisplay();
        }

        public InformationalStatementShape(int nodeID)
            : base(nodeID)
        {
            Statement = string.Empty;
            OriginalStringStatement = string.Empty;
            ParsedStatement = null;
            OriginalStatement = null;
            Buttons = new ButtonsDisplay();
        }

        /// <summary>
        /// Must run after loading so HasLimitedChange has a baseline; OriginalStatement becomes
        /// null when there is no parsed statement.
        /// </summary>
        public override void SaveOriginalValues()
        {
            base.SaveOriginalValues();
            OriginalStringStatement = Statement;
            OriginalStatement = ParsedStatement?.Clone();

            Buttons.SaveOriginal();
        }


        public override void ScanAttributes(string attrLabel, string attrValue)
        {
            string holdLabel = attrLabel;
            string holdValue = attrValue;

            // The base class sees every attribute first; labels are then matched
            // case-insensitively through ToLower, and labels not listed below are ignored here.
            base.ScanAttributes(holdLabel, holdValue);

            switch (attrLabel.ToLower())
            {
                case "statement":
                    // This sets the key even when ParsedStatement was already created by an
                    // earlier text, image or audio attribute, so attribute order does not affect
                    // the final key.
                    Statement = attrValue;
                    if (ParsedStatement == null)
                        ParsedStatement = new Statement();
                    ParsedStatement.Key = attrValue;

                    break;

                case "textvalue":
                    if (ParsedStatement == null)
                    {
                        ParsedStatement = new Statement();
                        ParsedStatement.Key = Statement;
                    }
                    ParsedStatement.Text = attrValue;
                    break;

                case "imagefilename":
                    if (ParsedStatement == null)
                    {
                        ParsedStatement = new Statement();
                        ParsedStatement.Key = Statement;
                    }
                    ParsedStatement.Image = attrValue;
                    break;

                case "audiofilename":
                    if (ParsedStatement == null)
                    {
                        ParsedStatement = new Statement();
                        ParsedStatement.Key = Statement;
                    }
                    ParsedStatement.File = attrValue;
                    break;

                case "originalstatement":
                    // This also assigns Statement, so whichever of "statement" and
                    // "originalstatement" is read last decides Statement.
                    Statement = attrValue;
                    if (OriginalStatement == null)
                        OriginalStatement = new Statement();
                    OriginalStatement.Key = attrValue;
                    break;


                case "originaltextvalue":
                    // Unlike the parsed case, a snapshot created here gets no key from Statement;
                    // only "originalstatement" sets it.
                    if (OriginalStatement == null)
                        OriginalStatement = new Statement();
                    OriginalStatement.Text = attrValue;
                    break;

                case "originalimagefilename":
                    if (OriginalStatement == null)
                        OriginalStatement = new Statement();
                    OriginalStatement.Image = attrValue;
                    break;

                case "originalaudiofilename":
                    if (OriginalStatement == null)
                        OriginalStatement = new Statement();
                    OriginalStatement.File = attrValue;
                    break;
            }
        }

        public override bool Import(MlReader rdr, string localName)
        {
            // Returns true for the four element names handled here. Any other name goes to the
            // base class, and false is returned only when the base class does not recognise it
            // either.
            if (string.Equals("Buttons", localName, StringComparison.OrdinalIgnoreCase))
            {
                rdr.ReadObjectData<ButtonsDisplay>(Buttons, localName);
            }
            else if (string.Equals("Text", localName, StringComparison.OrdinalIgnoreCase))
            {
                // Creates the statement on first use, keyed by the current Statement, just as
                // ScanAttributes does.
                if (ParsedStatement == null)
                {
                    ParsedStatement = new Statement();
                    ParsedStatement.Key = Statement;
                }
                ParsedStatement.Text = rdr.ReadString(localName);
            }
            else if (string.Equals("Image", localName, StringComparison.OrdinalIgnoreCase))
            {
                if (ParsedStatement == null)
                {
                    ParsedStatement = new Statement();
                    ParsedStatement.Key = Statement;
                }
                ParsedStatement.Image = rdr.ReadString(localName);
            }
            else if (string.Equals("File", localName, StringComparison.OrdinalIgnoreCase))
            {
                if (ParsedStatement == null)
                {
                    ParsedStatement = new Statement();
                    ParsedStatement.Key = Statement;
                }
                ParsedStatement.File = rdr.ReadString(localName);
            }
            else if (!base.Import(rdr, localName))
                return false;

            return true;
        }


        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            // Only the key is written as an attribute here. Text, image and audio values go out
            // through other paths or come from LocalStatements.
            writer.WriteAttributeString(nameof(Statement), Statement);
        }


        /// <summary>
        /// Writes a return line only for values without '!'. Values containing '!' are emitted by
        /// CreateXMLLayout(DASHConverter, ...) instead, so each non-empty value appears in exactly one of the two
        /// outputs.
        /// </summary>
        public override void AppendConverterAttributes(DASHConverter dc, StringBuilder sb)
        {
            // The condition line is written even when the lookup below finds nothing, and the key
            // is inserted without quotes. For example, a Text of "Hello" and an Image of "pic!"
            // give "if (Statement == K)" and then "\treturn Hello;".
            sb.AppendLine("if (Statement == " + Statement + ")");

            // Found by the shape's Statement key, so it only succeeds if ParseShape or other code
            // registered a Statement under that key.
            var lstatement = dc.LocalStatements.Find(Statement);
            {
                if (lstatement != null)
                {
                    Statement statement = lstatement;
                    if (!string.IsNullOrEmpty(statement.Text))
                    {
                        if (!statement.Text.Contains('!'))
                        {
                            sb.AppendLine("\treturn " + statement.Text + ";");
                        }
                    }

                    // Image and File are tested the same way as Text; only the nesting of the
                    // checks differs.
                    if (!string.IsNullOrEmpty(statement.Image) && !statement.Image.Contains('!'))
                        sb.AppendLine("\treturn " + statement.Image + ";");

                    if (!string.IsNullOrEmpty(statement.File))
                    {
                        if (!statement.File.Contains('!'))
                            sb.AppendLine("\treturn " + statement.File + ";");
                    }
                }
            }
        }

        public override void AppendDescription(StringBuilder sb)
        {
            base.AppendDescription(sb);

            // Only the key is described here; the buttons are not included.
            sb.AppendLine("string Statement=" + Statement);
        }

        public override void CreateXMLLayout(XmlWriter writer)
        {
            base.CreateXMLLayout(writer);

            // The buttons are written after the base layout, so they follow the base class output.
            Buttons.WriteXml(writer);
        }

        public override void CreateXMLLayout(StringBuilder sb, int level)
        {
            base.CreateXMLLayout(sb, level);

            Buttons.WriteText(sb, level);
        }

        /// <summary>
        /// Each '!' value is written after a blank line and an indent of level * 2 tabs, followed
        /// by one more tab. At level 1 that gives "\t\t\treturn x!;"; at level 0 only the single
        /// tab remains.
        /// </summary>
        public override void CreateXMLLayout(DASHConverter dc, StringBuilder sb, int level)
        {
            base.CreateXMLLayout(dc, sb, level);

            // Uses the same lookup as AppendConverterAttributes, so the two methods always split
            // the same statement's values.
            var lstatement = dc.LocalStatements.Find(Statement);
            
            {
                if (lstatement != null)
                {
                    Statement statement = lstatement;
                    if (!string.IsNullOrEmpty(statement.Text))
                    {
                        if (statement.Text.Contains('!'))
                        {
                            sb.AppendLine();
                            if (level > 0)
                                sb.Append(new string('\t', level * 2));

                            sb.AppendLine("\treturn " + statement.Text + ";");
                        }
                    }

                    if (!string.IsNullOrEmpty(statement.Image) && statement.Image.Contains('!'))
                    {
                        sb.AppendLine();
                        if (level > 0)
                            sb.Append(new string('\t', level * 2));

                        sb.AppendLine("\treturn " + statement.Image + ";");
                    }

                    if (!string.IsNullOrEmpty(statement.File))
                    {
                        if (statement.File.Contains('!'))
                        {
                            sb.AppendLine();
                            if (level > 0)
                                sb.Append(new string('\t', level * 2));

                            sb.AppendLine("\treturn " + statement.File + ";");
                        }
                    }
                }
            }
        }

        public static void ParseShape(DASHConverter dc, DASHShapeCollection shapes, List<string[]> popup, ref int level, ref PathNode lastNode)
        {
            // The current level is passed as the node ID, and AddShape may then change both level
            // and lastNode through the ref parameters.
            InformationalStatementShape shape = new InformationalStatementShape(level);

            // The first row is the statement header: parts[1] is the key, and parts[2], [3] and
            // [4] are the text, image and audio. The popup must have at least one row, or this
            // index throws.
            string[] parts = popup[0];

            string statementDefaultKey = string.Empty;
            string statementText = string.Empty;
            string statementImage = string.Empty;
            string statementAudio = string.Empty;

            if (parts.Length > 1)
            {
                statementDefaultKey = parts[1];

                if (parts.Length > 2)
                    statementText = parts[2];

                if (parts.Length > 3)
                    statementImage = parts[3];

                if (parts.Length > 4)
                    statementAudio = parts[4];

                shape.Statement = statementDefaultKey;

                // A Statement is registered only when the header has a text column. ["x","K","Hi"]
                // sets Statement to "K" and adds Statement("K","Hi","",""), while ["x","K"] sets
                // the key but registers nothing.
                if (parts.Length > 2)
                    dc.LocalStatements.Add(new Statement(statementDefaultKey, statementText, statementImage, statementAudio));
            }

            int rowCount = popup.Count;

            // Every row after the header is treated as a button row; a header-only popup loads an
            // empty list.
            List<string[]> buttons = new List<string[]>(rowCount - 1);
            for (int i = 1; i < rowCount; i++)
            {
                buttons.Add(popup[i]);
            }

            shape.Buttons.LoadRows(buttons);

            shapes.AddShape(shape, ref level, ref lastNode);
        }

        public override DASHShape Clone()
        {
            // The clone copies the key, button visibility and cloned buttons. ParsedStatement and
            // both snapshots keep their constructor defaults, so a clone starts with no parsed
            // statement and an empty baseline.
            InformationalStatementShape clone = new InformationalStatementShape();

            clone.Statement = Statement;

            clone.Buttons.GoVisible = Buttons.GoVisible;
            clone.Buttons.BackVisible = Buttons.BackVisible;

            // Called before the buttons are copied, on the new instance, so the base class can
            // copy its own fields into it.
            UpdateBaseClassClone(clone);

            foreach (var b in Buttons)
                clone.Buttons.Buttons.Add(b.Clone());

            return clone;
        }
    }

}
