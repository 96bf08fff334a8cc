/*
 * Models a shape that records a modify action, such as Add or Delete, on a fault category and
 * detail, together with private snapshot copies of those three values. SaveOriginalValues copies
 * the current Action, Category and Detail into the Original fields, and HasLimitedChange compares
 * the live values against that snapshot, so a caller takes the snapshot first and later asks
 * whether anything moved. WriteXml emits current and original values as attributes and
 * ScanAttributes reads the same attribute names back, one name and value per call.
 * DescriptionText, AppendDescription and HeaderText render the values as text.
 */
using EVRALIX.Xml;
using System;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
    /// <summary>
    /// Summary description for ModifyFaultDetailsShape.
    /// </summary>
    internal class ModifyFaultDetailsShape : DASHShape
    {
        public const string XML_NODE_NAME = "ModifyFaultDetails";
        #region Instance Variables
        /// <summary>
        /// Snapshot of Action taken by SaveOriginalValues; it stays NotSpecified until then, and
        /// while NotSpecified it is left out of the XML written by WriteXml.
        /// </summary>
        private ModifyAction OriginalAction;
        /// <summary>
        /// Snapshots of Category and Detail, empty until SaveOriginalValues or ScanAttributes sets
        /// them; while empty they are not written as attributes.
        /// </summary>
        private string OriginalCategory;
        private string OriginalDetail;
        #endregion Instance Variables
        #region Constructors
        /// <summary>
        /// Default Constructor 
        /// </summary>
        public ModifyFaultDetailsShape()
        {
            // Strings start empty rather than null, so a fresh shape compares equal to its unset
            // snapshots in HasLimitedChange.
            this.Action = ModifyAction.NotSpecified;
            this.OriginalDetail = String.Empty;
            this.OriginalCategory = String.Empty;
            this.Category = String.Empty;
            this.OriginalAction = ModifyAction.NotSpecified;
            this.Detail = String.Empty;

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action"></param>
        /// <param name="category"></param>
        /// <param name="detail"></param>
        /// <param name="id"></param>
        public ModifyFaultDetailsShape(ModifyAction action, string category, string detail, int id) : base(id)
        {
            // Originals stay empty and NotSpecified here, so a shape built with a non-empty
            // category or detail, or any action other than NotSpecified, reports HasLimitedChange
            // as true until SaveOriginalValues is called.
            this.Action = action;
            this.OriginalDetail = String.Empty;
            this.Detail = detail;
            this.OriginalAction = ModifyAction.NotSpecified;
            this.Category = category;
            this.OriginalCategory = String.Empty;


        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Returns the actual Type Text of the Shape
        /// </summary>
        /// <returns></returns>
        public override string TypeName
        {
            get
            {
                return "ModifyFaultDetails";
            }
        }

        /// <summary>
        /// Returns the Header Text for the Shape HistoryPad.
        /// </summary>
        /// <returns></returns>
        public override string HeaderText
        {
            get
            {
                // With NodeID 7 this yields the action's string value followed by " #7: Fault
                // Details".
                return String.Format("{0} #{1}: Fault Details", ModifyActionClass.GetStringValue(Action),  NodeID);
            }
        }

        /// <summary>
        /// Returns the String representing the shape's description (currently also the shape's Properties)
        /// </summary> 
        /// <returns></returns>
        public override string DescriptionText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}: {1}\n", "Action", ModifyActionClass.GetStringValue(Action));
                // A Delete action omits the Category line and an Add action omits the Detail line;
                // any other action, including NotSpecified, shows both.
                if (Action != ModifyAction.Delete)
                {
                    sb.AppendFormat("{0}: {1}\n", "Category", Category);
                }
                if (Action != ModifyAction.Add)
                {
                    sb.AppendFormat("{0}: {1}\n", "Detail", Detail);
                }

                return sb.ToString();
            }
        }

        public ModifyAction Action
        {
            get;
            set;
        }

        public string Category
        {
            get;
            set;
        }

        public string Detail
        {
            get;
            set;
        }

        /// <summary>
        /// The ShapeType is used for filtering.
        /// </summary>
        public override DASHShapeType ShapeType
        {
            get { return DASHShapeType.ModifyFaultDetailsShape; }
        }

        /// <summary>
        /// Whether one serverside iteration to the shape did not change anything.
        /// </summary>
        public override bool HasLimitedChange
        {
            get
            {
                // True if the base reports a change or any of the three values differs from its
                // snapshot; string != compares by value, so null and empty count as different.
                return base.HasLimitedChange
                    || Action != this.OriginalAction
                    || Category != this.OriginalCategory
                    || Detail != this.OriginalDetail;
            }
        }


        #endregion Properties

        #region Methods

        public override void SaveOriginalValues()
        {
            // The base snapshot is taken first, then the three local values; after this call the
            // local comparisons in HasLimitedChange are false until one of the three values
            // changes again.
            base.SaveOriginalValues();
            this.OriginalDetail = this.Detail;
            this.OriginalCategory = this.Category;
            this.OriginalAction = this.Action;
        }

        /// <summary>
        /// Serialization to XML.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            // Action is always written, even when NotSpecified, while null or empty strings and a
            // NotSpecified OriginalAction are left out; when read back, those members keep
            // whatever the reading instance already holds.
            writer.WriteAttributeString("Action", ModifyActionClass.GetStringValue(Action));
            if (!String.IsNullOrEmpty(Category))
                writer.WriteAttributeString("Category", Category);
            if (!String.IsNullOrEmpty(Detail))
                writer.WriteAttributeString("Detail", Detail);
            if (OriginalAction != ModifyAction.NotSpecified)
                writer.WriteAttributeString("OriginalAction", ModifyActionClass.GetStringValue(OriginalAction));
            if (!String.IsNullOrEmpty(OriginalCategory))
                writer.WriteAttributeString("OriginalCategory", OriginalCategory);
            if (!String.IsNullOrEmpty(OriginalDetail))
                writer.WriteAttributeString("OriginalDetail", OriginalDetail);
        }

        /// <summary>
        /// Serialization of DescriptionText to StringBuilder.
        /// </summary>
        /// <param name="builder"></param>
        public override void AppendDescription(StringBuilder builder)
        {
            base.AppendDescription(builder);

            // Unlike DescriptionText, all three lines are written regardless of Action, in the
            // order Category, Action, Detail.
            builder.AppendLine("Category=" + Category);
            builder.AppendLine("Action=" + ModifyActionClass.GetStringValue(Action));
            builder.AppendLine("Detail=" + Detail);
        }

        /// <summary>
        /// Creates a clone and Returns it copied
        /// </summary>
        /// <returns></returns>
        public override DASHShape Clone()
        {
            // The copy receives the current Action, Category and Detail; its Original fields keep
            // the defaults from the parameterless constructor.
            ModifyFaultDetailsShape fr = new ModifyFaultDetailsShape();
            fr.Detail = this.Detail;
            fr.Category = this.Category;
            fr.Action = this.Action;

            this.UpdateBaseClassClone(fr);

            return fr;

        }

        public override void ScanAttributes(String element, String value)
        {
            base.ScanAttributes(element, value);
            // Attribute names not listed here have no effect beyond the base call.
            switch (element)
            {
                case "Action":
                    // An action string that TryParseAction rejects leaves Action unchanged; the
                    // local only reaches the property when parsing succeeds.
                    ModifyAction mact = ModifyAction.NotSpecified;
                    if (ModifyActionClass.TryParseAction(value, ref mact))
                    {
                        this.Action = mact;
                    }
                    break;
                case "Category":
                    this.Category = value;
                    break;
                case "Detail":
                    this.Detail = value;
                    break;
                case "OriginalAction":
                    // Same rule for the snapshot: a value that fails to parse leaves
                    // OriginalAction as it was.
                    ModifyAction mactOriginal = ModifyAction.NotSpecified;
                    if (ModifyActionClass.TryParseAction(value, ref mactOriginal))
                    {
                        this.OriginalAction = mactOriginal;
                    }
                    break; case "OriginalCategory":
                    this.OriginalCategory = value;
                    break;
                case "OriginalDetail":
                    this.OriginalDetail = value;
                    break;
            }
        }


        #endregion Methods

    }
}
