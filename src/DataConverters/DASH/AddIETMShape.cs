using System;
using System.Text;
using System.Xml;

using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    internal class AddIETMShape : DASHShape, IXmlReader
    {
        public const string XML_NODE_NAME = Xmlstrings.TYPE_NAMEADDIETM;
        /// <summary>
        /// Gets or sets the Original Fault Code.
        /// </summary>
        private string OriginalFaultCode = null;

        /// <summary>
        /// Gets or sets the Original Task.
        /// </summary>
        private string OriginalTask = null;

        #region Properties
        /// <summary>
        /// Gets the name of the type XML tag.
        /// </summary>
        public override string TypeName
        {
            get { return Xmlstrings.TYPE_NAMEADDIETM; }
        }

        /// <summary>
        /// Gets the header text.
        /// </summary>
        public override string HeaderText
        {
           get
           {
                // The alert format receives the node id and the shape label as its two arguments.
                return string.Format(Localization.AlertDash, this.NodeID, Localization.AddIETMShapeLabel);
           }
        }

      /// <summary>
      /// Gets the description text.
      /// </summary>
      public override string DescriptionText
        {
            get { return string.Format(Localization.AddIETM, this.FaultCode, this.Task); }
        }

      /// <summary>
      /// Gets the DASH shape type.
      /// </summary>
      public override DASHShapeType ShapeType
        {
            get { return DASHShapeType.AddIETMShape; }
        }

        /// <summary>
        /// Gets or sets the fault code
        /// </summary>
        public string FaultCode
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the task
        /// </summary>
        public string Task
        {
            get; set;
        }

        /// <summary>
        /// Gets a flag indicating whether the shape has changed at least once
        /// with no intermediate undo.
        /// </summary>
        public override bool HasLimitedChange
        {
            get
            {
                if (base.HasLimitedChange)
                {
                    return true;
                }

                // FaultCode is dereferenced here, so a null FaultCode throws; the default
                // constructor sets it to empty, but the two-argument constructor stores whatever
                // it is given. A null original compares as changed, so a shape whose originals
                // were never saved reports a change.
                if (!FaultCode.Equals(this.OriginalFaultCode))
                {
                    return true;
                }

                return !Task.Equals(this.OriginalTask);
            }
        }
        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AddIETMShape()
        {
            this.FaultCode = string.Empty;
            this.Task = string.Empty;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="code">fault code</param>
        /// <param name="task">task</param>
        public AddIETMShape(string code, string task)
        {
            this.FaultCode = code;
            this.Task = task;
        }

        #region Methods
        /// <summary>
        /// This is called to notify the DASH shape that it should save it's original values.
        /// </summary>
        public override void SaveOriginalValues()
        {
            // Originals are captured after the base class saves its own, matching the order used
            // when they are written back out.
            base.SaveOriginalValues();
            this.OriginalFaultCode = this.FaultCode;
            this.OriginalTask = this.Task;
        }

        /// <summary>
        /// Write the dash shape data for XML
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            // write out the base class information first
            base.WriteXml(writer);

            writer.WriteAttributeString(Xmlstrings.ATTRIB_FAULTCODE, this.FaultCode);
            writer.WriteAttributeString(Xmlstrings.ATTRIB_TASK, this.Task);
        }

        /// <summary>
        /// Write the dash shape data for XML
        /// </summary>
        /// <param name="builder"></param>
        public override void AppendDescription(StringBuilder builder)
        {
            // write out the base class information first
            base.AppendDescription(builder);

            // The task is appended before the fault code here, the reverse of the order used in
            // WriteXml.
            builder.Append(ScenarioReader.GetTagForAttribute(Xmlstrings.ATTRIB_TASK, this.Task));
            builder.Append(ScenarioReader.GetTagForAttribute(Xmlstrings.ATTRIB_FAULTCODE, this.FaultCode));
        }

        /// <summary>
        /// This is called to notify the DASH shape that it should write out the saved original values.
        /// </summary>
        /// <param name="writer">The xml writer.</param>
        protected override void WriteOriginalValues(XmlWriter writer)
        {
            base.WriteOriginalValues(writer);

            // If SaveOriginalValues was never called, these originals are still null.
            // Written as elements: the base has already written element content here.
            writer.WriteElementString(Xmlstrings.ATTRIB_ORIGFAULTCODE, this.OriginalFaultCode);
            writer.WriteElementString(Xmlstrings.ATTRIB_ORIGTASK, this.OriginalTask);
        }

        /// <summary>
        /// Scan the shape specific custom attributes. 
        /// Returns false for other base class attributes so that XmlReaders can be used in other DASH shapes.
        /// </summary>
        /// <param name="reader">The MlReader</param>
        /// <param name="attribute">The custom attribute</param>
        /// <returns>True if attribute is found.</returns>
        public override bool NextNodesHandler(MlReader reader, string attribute)
        {
            // Call to base NextNodesHandler methods. If they succeed, we can stop.
            if (base.NextNodesHandler(reader, attribute))
            {
                return true;
            }

            // Only the saved original values are read here; the current fault code and task arrive
            // through ScanAttributes instead.
            if (string.Equals(attribute, Xmlstrings.ATTRIB_ORIGFAULTCODE))
            {
                this.OriginalFaultCode = reader.ReadString(attribute);
            }
            else if (string.Equals(attribute, Xmlstrings.ATTRIB_ORIGTASK))
            {
                this.OriginalTask = reader.ReadString(attribute);
            }
            else
            {
                // Returning false lets the caller offer the attribute to other readers rather than
                // treating it as consumed.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the DASH shape information from RawShape data.
        /// </summary>
        /// <param name="attrib"></param>
        /// <param name="value"></param>
        public override void ScanAttributes(string attrib, string value)
        {
            base.ScanAttributes(attrib, value);

            // The name is trimmed before matching, but the value is stored as given, including any
            // surrounding spaces.
            string attribute = attrib.Trim();

            // The base class sees every attribute first, so a name it also handles is applied to
            // both.
            if (Xmlstrings.ATTRIB_FAULTCODE.Equals(attribute))
            {
                this.FaultCode = value;
                return;
            }

            if (Xmlstrings.ATTRIB_TASK.Equals(attribute))
            {
                this.Task = value;
            }
        }

        /// <summary>
        /// Scanning AddIETM information.
        /// </summary>
        /// <param name="shapes"></param>
        /// <param name="tokens"></param>
        /// <param name="lastIndex"></param>
        /// <param name="lastLinked"></param>
        public static void ParseShape(DASHShapeCollection shapes, string[] tokens, ref int lastIndex,
         ref PathNode lastLinked)
        {
            // Only a row of exactly 18 tokens is accepted; any other length is dropped silently
            // and no shape is added.
            if (tokens.Length != 18)
            {
                // verify the correct number of values
                return;
            }

            // Index 8 holds the fault code and index 10 the task; the tokens between them are not
            // read by this shape.
            string code = ScenarioReader.ConvertLongSlashes(tokens[8]);
            string proc = ScenarioReader.ConvertLongSlashes(tokens[10]);

            // Both values must be present; if either is null or empty after slash conversion, no
            // shape is created.
            if (!string.IsNullOrEmpty(code) && !string.IsNullOrEmpty(proc))
            {
                // no fault code or Task - nothing to be configured
                AddIETMShape shape = new AddIETMShape(code, proc);
                // AddShape takes lastIndex and lastLinked by reference, so the caller's position
                // and link state move on only when a shape is actually added.
                shapes.AddShape(shape, ref lastIndex, ref lastLinked);
            }
        }

        /// <summary>
        /// Clone the shape object.
        /// </summary>
        /// <returns>
        /// A new instance of the DASHShape object.
        /// </returns>
        public override DASHShape Clone()
        {
            // The default constructor starts both values as empty strings before they are
            // overwritten.
            AddIETMShape clone = new AddIETMShape();

            // Copy your shape specific data here.
            clone.FaultCode = this.FaultCode;
            // The original values are not copied, so the clone keeps null originals until
            // SaveOriginalValues is called on it.
            clone.Task = this.Task;
  
            // Base class data is copied by a helper method.
            this.UpdateBaseClassClone(clone);

            // Return your clone
            return clone;
        }
        #endregion
    }
}
