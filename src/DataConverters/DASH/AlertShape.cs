using System;
using System.Linq;
using System.Text;
using EVRALIX.Xml;
using EVRALIX.Reports;
using EVRALIX.Project.Views;
using EVRALIX.Common;

namespace EVRALIX.DataConverters.DASH
{
    /// <summary>
    /// Represents an AlertShape in the design project
    /// </summary>
    internal class AlertShape : DASHShape, IXmlReader
    {
        public const string XML_NODE_NAME = "Alert";
        /// <summary>
        /// Gets the name of the Shape type
        /// </summary>
        public override string TypeName { get { return "Alert"; } }

        /// <summary>
        /// Gets the header text for the properties grid
        /// </summary>
        public override string HeaderText { get { return "Alert " + NodeID; } }

        /// <summary>
        /// Gets the description text for the properties grid
        /// </summary>
        public override string DescriptionText
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                // The two booleans are lowered so that they read the same as in WriteXml.
                sb.AppendAttrib("Statement", _statement);
                sb.AppendAttrib("Alert Type", AlertTypeClass.GetStringValue(_alertType));
                sb.AppendAttrib("Go Visible", _goVisible.ToString().ToLower());
                sb.AppendAttrib("Back Visible", _backVisible.ToString().ToLower());
                return sb.ToString();
            }
        }

        /// <summary>
        /// Gets a DASHShapeType value for this shape
        /// </summary>
        public override DASHShapeType ShapeType { get { return DASHShapeType.AlertShape; } }

        private string _statement;
        /// <summary>
        /// Gets or sets the boolean expression
        /// </summary>
        public string Statement
        {
            get { return _statement; }
            set
            {
                // UpdateRequired is raised only on an actual change; assigning the same value
                // leaves it as it was. Text, Image and File do not raise it.
                if (_statement != value)
                {
                    _statement = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to show
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the image
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// Gets or sets the file
        /// </summary>
        public string File { get; set; }

        private AlertType _alertType;
        /// <summary>
        /// Gets or sets the alert type
        /// </summary>
        public AlertType AlertType
        {
            get { return _alertType; }
            set
            {
                if (_alertType != value)
                {
                    _alertType = value;
                    UpdateRequired = true;
                }
            }
        }

        private bool _goVisible;
        /// <summary>
        /// Gets or sets the value indicating whether the Go button is visible
        /// </summary>
        public bool GoVisible
        {
            get { return _goVisible; }
            set
            {
                if (_goVisible != value)
                {
                    _goVisible = value;
                    UpdateRequired = true;
                }
            }
        }

        private bool _backVisible;
        /// <summary>
        /// Gets or sets the value indictaing whether the back button is visible
        /// </summary>
        public bool BackVisible
        {
            get { return _backVisible; }
            set
            {
                if (_backVisible != value)
                {
                    _backVisible = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a parsed Statement
        /// </summary>
        public Statement ParsedStatement { get; set; }

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public AlertShape()
        {
            // Because _statement starts null, assigning the empty string always sets
            // UpdateRequired on a new instance.
            Statement = string.Empty;
            AlertType = AlertType.PlainText;
            GoVisible = false;
            BackVisible = false;
            ParsedStatement = null;
        }

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="nodeID">The nodeID of the shape within the current design project</param>
        public AlertShape(int nodeID) : base(nodeID)
        {
            Statement = string.Empty;
            AlertType = AlertType.PlainText;
            GoVisible = false;
            BackVisible = false;
            ParsedStatement = null;
        }

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public AlertShape(string statement, AlertType alertType, bool goVisible, bool backVisible, int nodeID)
            : base(nodeID)
        {
            Statement = statement;
            AlertType = alertType;
            GoVisible = goVisible;
            BackVisible = backVisible;
            ParsedStatement = null;
        }

        private string _orgStatement;
        private AlertType _orgAlertType;
        private bool _orgGoVisible;
        private bool _orgBackVisible;

        /// <summary>
        /// Initializes the original values
        /// </summary>
        protected override void InitializeOriginalValues()
        {
            base.InitializeOriginalValues();

            // These must match the defaults the constructors assign, so that an untouched shape
            // compares equal to its originals.
            _orgStatement = string.Empty;
            _orgAlertType = AlertType.PlainText;
            _orgGoVisible = false;
            _orgBackVisible = false;
        }

        /// <summary>
        /// Copies all modified values to the original values
        /// </summary>
        public override void SaveOriginalValues()
        {
            base.SaveOriginalValues();

            // Only the four change-tracked values are kept. Text, Image, File and ParsedStatement
            // have no original copy.
            _orgStatement = _statement;
            _orgGoVisible = _goVisible;
            _orgAlertType = _alertType;
            _orgBackVisible = _backVisible;
        }

        /// <summary>
        /// Scans and sets values based on the name and value supplied if the reader uses custom scanning
        /// </summary>
        /// <param name="name">The attribute name</param>
        /// <param name="value">The attribute value</param>
        public override void ScanAttributes(string name, string value)
        {
            base.ScanAttributes(name, value);

            // Matching is case-insensitive, so "goVisible" as written by WriteXml reaches the
            // "govisible" case. Names with no case here are left to the base class only.
            string nameLower = name.ToLower();
            if (nameLower == null)
                return;

            switch (nameLower)
            {
                case "statement":
                    Statement = value;
                    break;

                case "alerttype":
                    AlertType alertType = AlertType.PlainText;
                    AlertTypeClass.TryParse(value, out alertType);
                    AlertType = alertType;
                    break;

                case "govisible":
                    // bool.TryParse yields false for anything other than a true/false literal, so
                    // a malformed value hides the button.
                    bool goVisible;
                    bool.TryParse(value, out goVisible);
                    GoVisible = goVisible;
                    break;

                case "backvisible":
                    bool backVisible;
                    bool.TryParse(value, out backVisible);
                    BackVisible = backVisible;
                    break;

                case "text":
                    Text = value;
                    break;

                case "image":
                    Image = value;
                    break;

                case "file":
                    File = value;
                    break;
            }
        }

        /// <summary>
        /// Writes the supplied XmlWriter with the current object attribute values
        /// </summary>
        /// <param name="writer">An open XmlWriter</param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            base.WriteXml(writer);

            // Only these four values are written. Text, Image and File are read in ScanAttributes
            // but not written here. Booleans are lowered to "true"/"false", which bool.TryParse
            // reads back.
            writer.WriteAttributeString("goVisible", GoVisible.ToString().ToLower());
            writer.WriteAttributeString("statement", Statement);
            writer.WriteAttributeString("backVisible", BackVisible.ToString().ToLower());
            writer.WriteAttributeString("alertType", AlertTypeClass.GetStringValue(AlertType));
        }

        /// <summary>
        /// Appends the current object attribute values to the supplied StringBuilder
        /// </summary>
        /// <param name="writer">A StringBuilder that will receive the values</param>
        public override void AppendDescription(StringBuilder writer)
        {
            base.AppendDescription(writer);

            writer.AppendAttributeString("backVisible", BackVisible.ToString().ToLower());
            writer.AppendAttributeString("goVisible", GoVisible.ToString().ToLower());
            writer.AppendAttributeString("statement", Statement);
            writer.AppendAttributeString("alertType", AlertTypeClass.GetStringValue(AlertType));
        }

        /// <summary>
        /// Converts the abstract object to an html string representation
        /// </summary>
        /// <param name="builder">The ProjectBuilder used to build the converted project</param>
        /// <param name="a">A StringBuilder that will be used to store the results</param>
        public override void AppendConverterAttributes(DASHConverter builder, StringBuilder a)
        {
            // The statement is HTML-encoded, so markup characters in the expression show as
            // literal text.
            a.AppendFormat("<p>Statement: {0}</p>", System.Net.WebUtility.HtmlEncode(Statement));
            a.AppendAttrib("backVisible", BackVisible.ToString().ToLower());
            a.AppendAttrib("goVisible", GoVisible.ToString().ToLower());
            a.AppendAttrib("alertType", AlertTypeClass.GetStringValue(AlertType));

            // A null result means no local statement, and only the attributes above are emitted.
            var parsedStatement = builder.LocalStatements[Statement];

            if (parsedStatement != null)
            {
                // A value containing GeneratorOptions.Delimiter is left out entirely, not split.
                if (!string.IsNullOrEmpty(parsedStatement.Text))
                    if (!parsedStatement.Text.Contains(GeneratorOptions.Delimiter))
                        a.AppendFormat("<text>{0}</text>", parsedStatement.Text);

                if (!string.IsNullOrEmpty(parsedStatement.Image) &&
                    !parsedStatement.Image.Contains(GeneratorOptions.Delimiter))
                    a.AppendFormat("<image>{0}</image>", parsedStatement.Image);
            }

            // The null-conditional keeps a missing statement from throwing here; File is emitted
            // only when a statement was found.
            if (!string.IsNullOrEmpty(parsedStatement?.File) && !parsedStatement.File.Contains(GeneratorOptions.Delimiter))
                a.AppendFormat("<file>{0}</file>", parsedStatement.File);
        }

        /// <summary>
        /// Converts the abstract object to an html string representation
        /// </summary>
        /// <param name="builder">The ProjectBuilder used to build the converted project</param>
        /// <param name="a">A StringBuilder that will be used to store the results</param>
        /// <param name="level">The indentation level</param>
        public override void CreateXMLLayout(DASHConverter builder, StringBuilder a, int level)
        {
            base.CreateXMLLayout(builder, a, level);

            var parsedStatement = builder.LocalStatements[Statement];

            if (parsedStatement != null)
            {
                if (!string.IsNullOrEmpty(parsedStatement.Text))
                    if (!parsedStatement.Text.Contains(GeneratorOptions.Delimiter))
                    {
                        a.Append(Environment.NewLine);
                        // Indentation is two tabs per level, so level 3 gives six tabs. The guard
                        // also keeps a zero or negative level from reaching the string
                        // constructor, which rejects negative counts.
                        if (level > 0) a.Append(new string('\t', level * 2));

                        a.AppendFormat("<text>{0}</text>", parsedStatement.Text);
                    }

                if (!string.IsNullOrEmpty(parsedStatement.Image) &&
                    !parsedStatement.Image.Contains(GeneratorOptions.Delimiter))
                {
                    a.Append(Environment.NewLine);
                    if (level > 0) a.Append(new string('\t', level * 2));

                    a.AppendFormat("<image>{0}</image>", parsedStatement.Image);
                }
            }

            if (!string.IsNullOrEmpty(parsedStatement?.File) && !parsedStatement.File.Contains(GeneratorOptions.Delimiter))
            {
                a.Append(Environment.NewLine);
                if (level > 0) a.Append(new string('\t', level * 2));

                a.AppendFormat("<file>{0}</file>", parsedStatement.File);
            }
        }

        /// <summary>
        /// Reads an AlertShape from an array of attributes and adds it to the supplied collection
        /// </summary>
        /// <param name="model">The DASHConverter used to import this object</param>
        /// <param name="denormal">The collection that receives the shape</param>
        /// <param name="attributes">An array of attributes</param>
        /// <param name="colIndex">The node ID of the new shape</param>
        /// <param name="reportRowIndex">The current path node</param>
        public static void ReadShape(DASHConverter model, DASHShapeCollection denormal, string[] attributes, ref int colIndex, ref PathNode reportRowIndex)
        {
            // Rows with fewer than five fields are dropped: no shape is added and colIndex is left
            // unchanged. Field 0 is not read here; fields 1 to 4 are the alert type, go flag, back
            // flag and statement.
            if (attributes.Length < 5) return;

            AlertType alertType = AlertType.PlainText;
            bool goVisible = false;
            bool backVisible = false;
            string statement = null;
            string backColor = null;
            string foreColor = null;
            string fillColor = null;

            AlertTypeClass.TryParse(attributes[1].Strip(), out alertType);
            bool.TryParse(attributes[2].Strip(), out goVisible);
            bool.TryParse(attributes[3].Strip(), out backVisible);
            statement = attributes[4].Strip();

            var shape = new AlertShape(statement, alertType, goVisible, backVisible, colIndex);

            // The three colour fields are registered only when the row has exactly ten fields.
            // With 5 to 9 or 11 or more fields the shape is still added, but no Statement is
            // registered for it.
            if (attributes.Length == 10)
            {
                backColor = attributes[5].Strip();
                foreColor = attributes[6].Strip();
                fillColor = attributes[7].Strip();

                // Without a model the colours are discarded, but the shape is still added below.
                if (model != null)
                    model.LocalStatements.Add(new Statement(statement, backColor, foreColor, fillColor));
            }

            // The shape was built with the colIndex value from before this call, and AddShape
            // receives colIndex by reference.
            denormal.AddShape(shape, ref colIndex, ref reportRowIndex);
        }

        /// <summary>
        /// Creates a copy of this shape
        /// </summary>
        public override DASHShape Clone()
        {
            // Only the four tracked values are copied over the base values. Text, Image, File and
            // ParsedStatement keep the defaults of the parameterless constructor.
            var shape = new AlertShape();

            UpdateBaseClassClone(shape);

            shape.AlertType = AlertType;
            shape.Statement = this.Statement;
            shape.GoVisible = GoVisible;
            shape.BackVisible = BackVisible;

            return shape;
        }
    }
}
