/*
 * Represents a wait step in a DASH shape graph: its function, a statement (key, text, image,
 * file), a wait time and a progress-bar flag. It keeps a second set of "original" values so
 * HasLimitedChange can compare current values against them. Values arrive in one of two ways:
 * ScanAttributes reads them one attribute at a time, or ParseShape builds the shape from a
 * delimited field array. WriteXml writes them back as attributes, and Clone copies the current
 * values.
 */
using System;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
    internal class WaitShape : DASHShape
    {
        public const string XML_NODE_NAME = "Wait";
        /// <summary>
        /// Baseline values that HasLimitedChange compares against. They are set only by the
        /// constructors (to empty or false) and by the "original" attribute keys in ScanAttributes.
        /// </summary>
        private string OriginalFunction;
        private Statement OriginalStatement;
        private string OriginalTime;
        private bool OriginalProgressBar;

        public override string TypeName => StringResolver.GetString(108000);
        public override string HeaderText => string.Format(StringResolver.GetString(107227), NodeID);
        /// <summary>
        /// A short clause list of the statement key, time and progress flag. Unlike
        /// AppendDescription, it leaves out Function.
        /// </summary>
        public override string DescriptionText
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                ClauseWriter.AppendClause(stringBuilder, StringResolver.GetString(107499), Statement.Key);
                ClauseWriter.AppendClause(stringBuilder, StringResolver.GetString(107459), Time);
                bool progressBar = ProgressBar;
                ClauseWriter.AppendClause(stringBuilder, StringResolver.GetString(107486), progressBar.ToString());
                return stringBuilder.ToString();
            }
        }

        public override DASHShapeType ShapeType => DASHShapeType.WaitShape;

        public string Function { get; set; }

        public Statement Statement { get; set; }

        public string Time { get; set; }

        public bool ProgressBar { get; set; }

        /// <summary>
        /// Statement is compared with Equals rather than by reference, so a rebuilt but
        /// equal statement does not count as a change. A null on exactly one side counts as a
        /// change, and null on both sides does not.
        /// </summary>
        public override bool HasLimitedChange => base.HasLimitedChange
            || !string.Equals(Function, OriginalFunction)
            || !string.Equals(Time, OriginalTime)
            || (Statement == null ? OriginalStatement != null : (OriginalStatement == null || !Equals(Statement, OriginalStatement)))
            || ProgressBar != OriginalProgressBar;

        /// <summary>
        /// Every field is set to empty or false, and both statements are non-null, so WriteXml,
        /// DescriptionText and AppendDescription can read Statement.Key and OriginalStatement.Key
        /// without a null check.
        /// </summary>
        public WaitShape()
        {
            Function = string.Empty;
            Statement = new Statement();
            Time = string.Empty;
            ProgressBar = false;
            OriginalFunction = string.Empty;
            OriginalStatement = new Statement();
            OriginalTime = string.Empty;
            OriginalProgressBar = false;
        }

        /// <summary>
        /// Same empty defaults as the parameterless constructor, with the node id passed to the
        /// base shape.
        /// </summary>
        public WaitShape(int id)
            : base(id)
        {
            Function = string.Empty;
            Statement = new Statement();
            Time = string.Empty;
            ProgressBar = false;
            OriginalFunction = string.Empty;
            OriginalStatement = new Statement();
            OriginalTime = string.Empty;
            OriginalProgressBar = false;
        }

        /// <summary>
        /// The originals stay empty or false, so any non-empty function or time passed here makes
        /// HasLimitedChange true at once. The statement is stored as given, and callers must pass a
        /// non-null one because several members dereference it.
        /// </summary>
        public WaitShape(string function, Statement statement, string time, bool progressBar, int id)
            : base(id)
        {
            Function = function;
            ProgressBar = progressBar;
            OriginalStatement = new Statement();
            Statement = statement;
            Time = time;
            OriginalFunction = string.Empty;
            OriginalProgressBar = false;
            OriginalTime = string.Empty;
        }

        /// <summary>
        /// Base attributes are written first. Function and Statement.Key are always written. Every
        /// other value is written only when it is non-blank, or true for the flags, so an omitted
        /// attribute reads back as the constructor default. For example, ProgressBar false writes
        /// nothing, and a reloaded shape keeps false.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            writer.WriteAttributeString(StringResolver.GetString(114673), Function);
            writer.WriteAttributeString(StringResolver.GetString(107286), Statement.Key);
            if (!string.IsNullOrWhiteSpace(Statement.Text))
            {
                writer.WriteAttributeString(StringResolver.GetString(114680), Statement.Text);
            }
            if (!string.IsNullOrWhiteSpace(Statement.Image))
            {
                writer.WriteAttributeString(StringResolver.GetString(114643), Statement.Image);
            }
            if (!string.IsNullOrWhiteSpace(Statement.File))
            {
                writer.WriteAttributeString(StringResolver.GetString(114492), Statement.File);
            }
            if (!string.IsNullOrWhiteSpace(Time))
            {
                writer.WriteAttributeString(StringResolver.GetString(114538), Time);
            }
            // Only a true flag is written; false is left implicit.
            if (ProgressBar)
            {
                bool progressBar = ProgressBar;
                writer.WriteAttributeString(StringResolver.GetString(114547), progressBar.ToString());
            }
            // The original values are written under their own attribute names, so a save and
            // reload keeps the baseline that change detection compares against.
            if (!string.IsNullOrWhiteSpace(OriginalFunction))
            {
                writer.WriteAttributeString(StringResolver.GetString(114554), OriginalFunction);
            }
            if (!string.IsNullOrWhiteSpace(OriginalStatement.Key))
            {
                writer.WriteAttributeString(StringResolver.GetString(114496), OriginalStatement.Key);
            }
            if (!string.IsNullOrWhiteSpace(OriginalStatement.Text))
            {
                writer.WriteAttributeString(StringResolver.GetString(114509), OriginalStatement.Text);
            }
            if (!string.IsNullOrWhiteSpace(OriginalStatement.Image))
            {
                writer.WriteAttributeString(StringResolver.GetString(112820), OriginalStatement.Image);
            }
            if (!string.IsNullOrWhiteSpace(OriginalStatement.File))
            {
                writer.WriteAttributeString(StringResolver.GetString(112817), OriginalStatement.File);
            }
            if (!string.IsNullOrWhiteSpace(OriginalTime))
            {
                writer.WriteAttributeString(StringResolver.GetString(112785), OriginalTime);
            }
            if (OriginalProgressBar)
            {
                writer.WriteAttributeString(StringResolver.GetString(112865), OriginalProgressBar.ToString());
            }
        }

        /// <summary>
        /// Appends one formatted line each for the function, statement key, time and progress flag,
        /// after the base description lines.
        /// </summary>
        public override void AppendDescription(StringBuilder text)
        {
            base.AppendDescription(text);
            text.AppendLine(string.Format(StringResolver.GetString(113046), Function));
            text.AppendLine(string.Format(StringResolver.GetString(113128), Statement.Key));
            text.AppendLine(string.Format(StringResolver.GetString(112735), Time));
            bool progressBar = ProgressBar;
            text.AppendLine(string.Format(StringResolver.GetString(113065), progressBar.ToString()));
        }

        /// <summary>
        /// Handles a single attribute. The base class sees every key first, then the normalized key
        /// is matched exactly against a chain of names. Most current values accept two alias names,
        /// while each original value accepts one. Keys that match nothing are ignored.
        /// </summary>
        public override void ScanAttributes(string key, string val)
        {
            base.ScanAttributes(key, val);
            string value = TextNormalizer.Normalize(key);
            // A key that normalizes to null is left to the base class alone.
            if (value == null)
            {
                return;
            }
            bool boolean;
            // Each branch writes into the existing Statement and OriginalStatement objects, which
            // the constructors guarantee are non-null.
            if (string.Equals(value, StringResolver.GetString(100800)) || string.Equals(value, StringResolver.GetString(112186)))
            {
                Statement.Key = val;
            }
            else if (string.Equals(value, StringResolver.GetString(112956)))
            {
                Function = val;
            }
            else if (string.Equals(value, StringResolver.GetString(98312)) || string.Equals(value, StringResolver.GetString(100910)))
            {
                Statement.Text = val;
            }
            else if (string.Equals(value, StringResolver.GetString(98697)) || string.Equals(value, StringResolver.GetString(98730)))
            {
                Statement.Image = val;
            }
            else if (string.Equals(value, StringResolver.GetString(98724)) || string.Equals(value, StringResolver.GetString(100033)))
            {
                Statement.File = val;
            }
            else if (string.Equals(value, StringResolver.GetString(105764)) || string.Equals(value, StringResolver.GetString(98735)))
            {
                Time = val;
            }
            else if (string.Equals(value, StringResolver.GetString(104465)) || string.Equals(value, StringResolver.GetString(112899)))
            {
                // If the text does not parse as a boolean, ProgressBar keeps its previous value
                // and is not reset to false.
                boolean = false;
                if (BoolParser.TryParse(val, ref boolean))
                {
                    ProgressBar = boolean;
                }
            }
            else if (string.Equals(value, StringResolver.GetString(112906)))
            {
                OriginalFunction = val;
            }
            else if (string.Equals(value, StringResolver.GetString(100646)))
            {
                OriginalStatement.Key = val;
            }
            else if (string.Equals(value, StringResolver.GetString(101007)))
            {
                OriginalStatement.Text = val;
            }
            else if (string.Equals(value, StringResolver.GetString(101057)))
            {
                OriginalStatement.Image = val;
            }
            else if (string.Equals(value, StringResolver.GetString(113225)))
            {
                OriginalStatement.File = val;
            }
            else if (string.Equals(value, StringResolver.GetString(100845)))
            {
                OriginalTime = val;
            }
            else if (string.Equals(value, StringResolver.GetString(101075)))
            {
                // As with the current flag, a parse failure leaves OriginalProgressBar unchanged.
                boolean = false;
                if (BoolParser.TryParse(val, ref boolean))
                {
                    OriginalProgressBar = boolean;
                }
            }
        }

        /// <summary>
        /// Builds a wait shape from one split record. A record whose field count differs from the
        /// expected count is skipped without error. Each field is trimmed, and null fields stay
        /// null.
        /// </summary>
        public static void ParseShape(DASHShapeCollection shapes, string[] shapeData, ref int id, ref PathNode curNode)
        {
            if (shapeData.Length != ResourceArrays.GetInt32Element(48))
            {
                return;
            }
            string function = shapeData[ResourceArrays.GetInt32Element(0)]?.Trim();
            string time = shapeData[ResourceArrays.GetInt32Element(2)]?.Trim();
            string boolString = shapeData[ResourceArrays.GetInt32Element(18)]?.Trim();
            bool progressBar = false;
            // The parse result is ignored. A missing or unparsable flag leaves progressBar false.
            BoolParser.TryParse(boolString, ref progressBar);
            string file = shapeData[ResourceArrays.GetInt32Element(20)]?.Trim();
            string statementText = shapeData[ResourceArrays.GetInt32Element(22)]?.Trim();
            string statementImage = shapeData[ResourceArrays.GetInt32Element(49)]?.Trim();
            string statementFile = shapeData[ResourceArrays.GetInt32Element(48)]?.Trim();
            // The trimmed field held in file is passed as the statement's first argument, and the
            // same value is one of the three required fields checked below.
            Statement statement = new Statement(file, statementText, statementImage, statementFile);
            // The shape is added only when function, file and time are all non-blank. Otherwise
            // the record is dropped and id and curNode are left as they were.
            if (!string.IsNullOrWhiteSpace(function) && !string.IsNullOrWhiteSpace(file) && !string.IsNullOrWhiteSpace(time))
            {
                WaitShape waitShape = new WaitShape(function, statement, time, progressBar, id);
                // id and curNode go by reference, so AddShape can advance them for the next
                // record.
                shapes.AddShape(waitShape, ref id, ref curNode);
            }
        }

        /// <summary>
        /// Starts from the parameterless constructor, so the clone's original values are the empty
        /// defaults and none of them are copied. The statement is cloned rather than shared, so
        /// editing the copy's statement leaves this shape unchanged.
        /// </summary>
        public override DASHShape Clone()
        {
            WaitShape result = new WaitShape();
            // Copies the base-class state before the wait-specific values are set.
            UpdateBaseClassClone(result);
            result.Function = Function;
            result.Statement = Statement.Clone();
            result.Time = Time;
            result.ProgressBar = ProgressBar;
            return result;
        }

    }
}
