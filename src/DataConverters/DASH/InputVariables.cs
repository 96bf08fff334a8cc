/*
 * A DASH shape that holds an ordered list of input variable names. Alongside that list it keeps a
 * snapshot taken by SaveOriginalValues, which HasLimitedChange compares against. WriteXml stores
 * the names as one comma-joined element and Import splits that element back into names.
 * WriteOriginalValues writes the snapshot as repeated OriginalValues elements, and
 * NextNodesHandler appends them back one at a time. In each override the base class is called
 * first.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.Enums;
using EVRALIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    class InputVariables : DASHShape, IXmlReader
    {

        #region ConstantValues

        public override string TypeName
        {
            get { return "Input Variables:"; }
        }

        public override string HeaderText
        {
            get { return "Input Variables"; }
        }

        public override string DescriptionText
        {
            get
            {
                StringBuilder Description = new StringBuilder();
                Description.Append("Inputs: ");
                Description.Append(CommaDelimetedVariables);
                return Description.ToString();
            }
        }

        /// <summary>
        /// Quotes each name and joins them with a comma and a space. For example, ["a","b"] gives
        /// "a", "b", and an empty list gives an empty string.
        /// </summary>
        public string CommaDelimetedVariables
        {
            get
            {

                StringBuilder joinVars = new StringBuilder();
                foreach (string curVar in this.Variables)
                {

                    if (joinVars.Length > 0)
                    {
                        joinVars.Append(", ");
                    }
                    joinVars.AppendFormat("\"{0}\"", curVar);
                }

                return joinVars.ToString();
            }
        }

        public override DASHShapeType ShapeType
        {
            get { return DASHShapeType.InputVariables; }
        }
        

        #endregion

        #region CloneableVariables

        public List<string> Variables { get; set; }

        /// <summary>
        /// Holds the snapshot of Variables that change detection uses. SaveOriginalValues refills
        /// it, and it is also read back from the OriginalValues elements.
        /// </summary>
        private List<string> OriginalVariables { get; set; }
            
         public override bool HasLimitedChange
        {
            get
            {
                // A change reported by the base state short-circuits the comparison of the lists.
                bool HasChanged = base.HasLimitedChange;

                if (HasChanged)
                    return true;
                           
                // Checking the counts first keeps the index loop within both lists. Order counts
                // as well: ["a","b"] against ["b","a"] reports a change.
                if (Variables.Count != OriginalVariables.Count)
                    return true;

                for (int i = Variables.Count - 1; i >= 0; i--)
                {
                    if (Variables[i] != OriginalVariables[i])
                        return true;
                }

                return false;

            }        }

        #endregion



        #region Constructors

        public InputVariables()
            : base()
        {
            this.Variables = new List<string>();
            this.OriginalVariables = new List<string>();
        }

        public InputVariables(int ID)
            : base(ID)
        {
            this.Variables = new List<string>();
            this.OriginalVariables = new List<string>();
        }

        /// <summary>
        /// Creates a instance of the <see cref="InputVariables"/> class.
        /// </summary>
        /// <param name="cloneFrom">The variable names to copy.</param>
        /// <param name="ID">The ID for the <see cref="DASHShape"/>.</param>
        public InputVariables(List<string> cloneFrom, int ID)
            : base(ID)
        {
            this.Variables = new List<string>();
            this.OriginalVariables = new List<string>();
            // The names are copied into a fresh list, but the snapshot stays empty. A non-empty
            // cloneFrom therefore reads as changed until SaveOriginalValues is called.
            this.Variables.AddRange(cloneFrom);
        }

        /// <summary>
        /// Saves the current values as the original values.
        /// </summary>
        public override void SaveOriginalValues()
        {
            base.SaveOriginalValues();

            // The list is cleared before copying so that the snapshot replaces the old one instead
            // of adding to it.
            OriginalVariables.Clear();
            OriginalVariables.AddRange(Variables);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a variable to the current list of variables.
        /// </summary>
        /// <param name="name">The name of a variable.</param>
        public void AddVariable(string name)
        {
            Variables.Add(name);
        }

        /// <summary>
        /// Creates an input variables shape holding the variables.
        /// </summary>
        public override DASHShape Clone()
        {
            // Produces an InputVariables shape with the variable names carried over.
            InputVariables Clone = new InputVariables();
            // Only the current names are copied, so the clone's OriginalVariables starts empty.
            Clone.Variables.AddRange(Variables);
            // Copies the base shape state after the variables are set.
            UpdateBaseClassClone(Clone);
            return Clone;
        }

        #endregion

        #region Xml

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            // This local shadows the Variables property, which is why the loop below has to use
            // this.Variables.
            StringBuilder Variables = new StringBuilder();

            foreach (string curVariable in this.Variables)
            {
                if (Variables.Length > 0)
                {
                    // Names are joined with a bare comma and no quotes, so ["a","b"] is written as
                    // a,b. Because Import splits on commas and drops empty entries, a name that
                    // contains a comma comes back as two names, and an empty name is lost.
                    Variables.Append(",");
                }
                Variables.AppendFormat("{0}", curVariable);
            }

            writer.WriteElementString("variables", Variables.ToString());
        }

        public override void CreateXMLLayout(StringBuilder builder, int depth) { }

        /// <summary>
        /// Returns false only when the name is not "variables" and the base class also does not
        /// handle it.
        /// </summary>
        public override bool Import(MlReader reader, string name)
        {
            if (name == "variables")
            {
                // The parsed names are appended to the existing Variables, not substituted for
                // them.
                string[] splitVariables = reader.DecodeEventString(name).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                int j = 0;
                while (j < splitVariables.Length)
                {
                    string curVar = splitVariables[j];
                    Variables.Add(curVar);
                    j += 1;
                }
            }
           
            else if (!base.Import(reader, name))
                return false;
            return true;
        }

        public override bool NextNodesHandler(MlReader reader, string name)
        {
            // The base class gets the first chance at each node, and only nodes it rejects are
            // checked here.
            bool Result = base.NextNodesHandler(reader, name);

            if (Result)
                return true;

            if (name == "OriginalValues")
            {
                // Each element appends one name, so the snapshot keeps the order in which the
                // elements were written.
                OriginalVariables.Add(reader.DecodeEventString(name));
            }
            else
                return false;
            
            return true;
        }

        protected override void WriteOriginalValues(XmlWriter writer)
        {
            base.WriteOriginalValues(writer);

            // One element per name, matching how NextNodesHandler reads them back one at a time.
            foreach (string var in OriginalVariables)
            {
                writer.WriteElementString("OriginalValues", var);

            }
        }



        #endregion


    }
}
