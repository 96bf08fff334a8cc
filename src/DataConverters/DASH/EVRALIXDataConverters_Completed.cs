using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using System.Linq;
using EVRALIX.Xml;
using EVRALIX.Enums;
using MoreLinq;
using EVRALIX.Projects;
using EVRALIX.Reports;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using WB = EVRALIX.Workbench;
using EVRALIX.Project.Common;
using EVRALIX.Utilities;
using System.DirectoryServices;
using Telerik.WinControls;
using EVRALIX.Common;
using EVRALIX.Workbench;
using EVRALIX.DataConverters.DASH;
using EVRALIX;
using EVRALIX.Controls;
using Telerik.WinControls.UI;

namespace EVRALIX.DataConverters.DASH
{
    #region SubscriptionShapeCollection

    /// <summary>
    /// Holds the subscription shapes read from a test's subscriptions attribute and writes them
    /// back out as XML, as indented text or as one delimited string.
    /// </summary>
    public class SubscriptionShapeCollection : IEnumerable<SubscriptionShape>
    {
        private List<SubscriptionShape> _list;

        public int Count
        {
            get { return _list.Count; }
        }

        public bool HasSubscriptions
        {
            get { return this._list.Count >= 1; }
        }

        public SubscriptionShape this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = value; }
        }

        public SubscriptionShapeCollection()
        {
            _list = new List<SubscriptionShape>();
        }

        public void RemoveAt(int index)
        {
            this._list.RemoveAt(index);
        }

        public void Add(SubscriptionShape shape)
        {
            _list.Add(shape); 
        }

        public static SubscriptionShapeCollection LoadSubscriptions(DASHConverter file, Test test)
        {
            string[] subscriptionProjectFields;
            int subscriptionProjectFieldCount;

            SubscriptionShapeCollection shapes = new SubscriptionShapeCollection();
            // A missing file or test gives an empty collection rather than null, so callers can
            // always read Count or HasSubscriptions.
            if (file == null || test == null)
                return shapes;
            string subscriptionProjectsKeyword = "";
            // With no subscriptions attribute name configured, or no such attribute on the test,
            // or an empty value, the result is an empty collection.
            if (file.SubscriptionsAttribute.NotNullOrEmpty())
            {

                Attr subscriptionsAttribute = test.Attributes.Find(file.SubscriptionsAttribute);
                if (subscriptionsAttribute == null)
                    return shapes;
                subscriptionProjectsKeyword = subscriptionsAttribute.ToString();
                if (subscriptionProjectsKeyword.IsNullOrEmpty())
                    return shapes;
            }
            else
            {
                return shapes;
            }
            // Fields are split on (char)33 while JoinFields rejoins them with
            // ProjectCommon.SubscriptionDelimiterAsString, so loading and saving round-trip only
            // while both name the same character.
            subscriptionProjectFields = subscriptionProjectsKeyword.Split(new char[] { (char)33 });
            subscriptionProjectFieldCount = 0;

            for (subscriptionProjectFieldCount = 0; subscriptionProjectFieldCount < subscriptionProjectFields.Length; subscriptionProjectFieldCount++)
            {
                // Blank or whitespace-only fields are dropped, so "A!!B" and "A! !B" each give two
                // shapes and a keyword made only of delimiters gives an empty collection.
                string field = subscriptionProjectFields[subscriptionProjectFieldCount].Trim();
                if (field.NotNullOrEmpty())
                {
                    shapes._list.Add(new SubscriptionShape(field));
                }
            }

            return shapes;
        }

        public IEnumerator<SubscriptionShape> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (SubscriptionShape shape in _list)
                shape.WriteXml(writer);

        }

        public void AppendIndented(StringBuilder sb, int indentLevel)
        {
            foreach (SubscriptionShape shape in _list)
                shape.AppendTo(sb, indentLevel);

        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Creates string containing the fields for subscription shapes
        /// </summary>
        /// <returns></returns>
        public string JoinFields()
        {
            StringBuilder sb = new StringBuilder();
            foreach (SubscriptionShape shape in _list)
            {
                // The delimiter goes only between fields, never before the first, so a single
                // shape gives just its Field and an empty collection gives an empty string.
                if (sb.Length > 0)
                    sb.Append(ProjectCommon.SubscriptionDelimiterAsString);
                sb.Append(shape.Field);
            }
            return sb.ToString();
        }
    }
    #endregion

    #region TestConditionCollection
    /// <summary>
    /// Defines a collection of test conditions
    /// </summary>
    internal partial class TestConditionCollection : EVRALIX.Xml.IXmlReader, IEnumerable<TestCondition>
    {
        private List<TestCondition> _list;

        private List<TestCondition> originalConditions;

        /// <summary>
        /// True when the count differs from the saved originals, or when any position holds a
        /// different condition under the != operator of TestCondition; the order of conditions
        /// counts.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                if (_list.Count == originalConditions.Count)
                {
                    for (int i = _list.Count - 1; i >= 0; i--)
                    {
                        if (_list[i] != originalConditions[i])
                            return true;
                    }
                }
                else
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Matches the originalConditions collection to the _list collection.
        /// </summary>
        public void SaveOriginal()
        {
            // Each condition is copied so that later edits to items in the list cannot also change
            // the saved originals and hide the change from HasChanged.
            originalConditions.Clear();
            foreach (TestCondition condition in _list)
            {
                originalConditions.Add(condition.Copy());
            }
        }

        /// <summary>
        /// Initializes a new instance of the TestConditionCollection class
        /// </summary>
        public TestConditionCollection()
        {
            _list = new List<TestCondition>();
            originalConditions = new List<TestCondition>();
        }

        /// <summary>
        /// Initializes a new instance of the TestConditionCollection class from an existing one
        /// </summary>
        /// <param name="conditions">The TestConditionCollection to assign from</param>
        public TestConditionCollection(TestConditionCollection conditions)
        {
            // This copies only the list of references, so both collections share the same
            // TestCondition objects, and the originals start empty, so HasChanged reports true
            // until SaveOriginal is called unless the list is empty.
            _list = new List<TestCondition>(conditions);
            originalConditions = new List<TestCondition>();
        }

        internal void Add(TestCondition condition)
        {
            _list.Add(condition);
        }

        /// <summary>
        /// Reads a Test Condition type from a Xml file
        /// </summary>
        /// <param name="reader">A Xml reader</param>
        /// <param name="path">The path of the Xml file</param>
        /// <returns>True or false</returns>
        public bool Import(EVRALIX.Xml.MlReader reader, string path)
        {
            // A path ending in ".condition.xml" fills the working list, while a path ending in
            // "TestConditions/" fills the originals; any other path returns false so the caller
            // knows it was not handled.
            if (path.EndsWith(".condition.xml"))
            {
                TestCondition condition = reader.ReadClassData<TestCondition>(path);

                if (condition != null)
                {
                    _list.Add(condition);
                }

                // True is returned even when the reader gives back no condition, because the path
                // was still recognised.
                return true;
            }
            else if (path.EndsWith("TestConditions/"))
            {
                TestCondition condition = reader.ReadClassData<TestCondition>(path);

                if (condition != null)
                {
                    originalConditions.Add(condition);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes a test condition type into an Xml file
        /// </summary>
        /// <param name="writer">An Xml file writer</param>
        /// <param name="path">The path that will be created in the Xml file where the type will be written</param>
        public void WriteXml(XmlWriter writer, string path)
        {
            writer.WriteStartElement(path);
            // Every condition is written twice, first under the "TestCondition" name and then
            // under the "TestConditions" name, inside the one element named by path.
            foreach (TestCondition condition in _list)
            {
                condition.WriteXml(writer, "TestCondition");
            }
            foreach (TestCondition condition in _list)
            {
                condition.WriteXml(writer, "TestConditions");
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a test condition type into a StringBuilder object
        /// </summary>
        /// <param name="sb">The StringBuilder object</param>
        /// <param name="indentLevel">The indentation level of the type when written into the StringBuilder</param>
        public void AppendIndented(StringBuilder sb, int indentLevel)
        {
            sb.AppendLine();

            // An indent level of zero or less writes no leading spaces.
            if (indentLevel > 0)
            {
                sb.AppendFormat("{0}", ' '.Dup(indentLevel));
            }

            sb.AppendFormat("<TestConditionCollection>");

            foreach (TestCondition condition in _list)
            {
                condition.AppendFilter(sb, indentLevel + 1);
            }

            sb.AppendLine();

            if (indentLevel > 0)
            {
                sb.AppendFormat("{0}", ' '.Dup(indentLevel));
            }

            sb.AppendFormat("</TestConditionCollection>");
        }

        /// <summary>
        /// Writes a test condition type into a StringBuilder object
        /// </summary>
        /// <param name="sb">The StringBuilder object</param>
        public void AppendTo(StringBuilder sb)
        {
            foreach (TestCondition condition in _list)
            {
                // The separator is added whenever the builder already holds text, including text
                // that was there before this call, not only between conditions of this collection.
                if (sb.Length > 0)
                    sb.Append(ShorthandConditionText.ConditionSeparator);
                condition.AppendOperator(sb);
            }
        }

        #region IEnumerable<TestCondition> Members

        /// <summary>
        /// Gets an enumerator that iterates through the collection
        /// </summary>
        /// <returns>An enumerator</returns>
        public IEnumerator<TestCondition> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Gets an enumerator that iterates through the collection
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }


        #endregion

        /// <summary>
        /// Reads test conditions from a shorthand string or Xml string
        /// </summary>
        /// <param name="sconditions">A shorthand string or CDATA Xml string representing one or more test conditions</param>
        /// <returns>A new TestConditionCollection containing the conditions read from sconditions</returns>
        public static TestConditionCollection Parse(string sconditions)
        {
            // Leading whitespace is trimmed before the check, so XML that starts after spaces is
            // still seen as XML; a null argument throws here.
            string conditions = sconditions.Trim();

            if (conditions.StartsWith("<"))
            {
                return ParseXmlConditions(conditions);
            }
            else
            {
                return ParseShorthandConditions(conditions);
            }
        }

        /// <summary>
        /// Reads test conditions from a shorthand string
        /// </summary>
        /// <param name="sconditions">A shorthand test condition string. Individual conditions are separated by "!".</param>
        /// <returns>A new TestConditionCollection containing the conditions read from sconditions</returns>
        private static TestConditionCollection ParseShorthandConditions(string sconditions)
        {
            // Only the '!' separator splits the string, so other characters inside a condition
            // are kept whole.
            string cond = sconditions.Replace(ShorthandConditionText.Defined_as_, ShorthandConditionText.Defined_as);
            string[] fields = cond.Split(new char[] { '!' });
            TestConditionCollection conditions = new TestConditionCollection();

            for (int i = 0; i < fields.Length; i++)
            {
                TestCondition condition;

                // Fields that TestCondition.Parse rejects with null are skipped without error, so
                // bad fields leave out only themselves.
                if ((condition = TestCondition.Parse(fields[i])) != null)
                {
                    conditions.Add(condition);
                }
            }

            return conditions;
        }

        /// <summary>
        /// Reads test conditions from a Xml string
        /// </summary>
        /// <param name="xml">A CDATA Xml string</param>
        /// <returns>A new TestConditionCollection containing the conditions read from xml</returns>
        /// <summary>The item elements in one collection element, unless the text has it already.</summary>
        private static string WrapXmlInString(string itemTag, string xml, string collectionTag) =>
            xml.TrimStart().StartsWith("<" + collectionTag) || !xml.Contains("<" + itemTag) ? xml : "<" + collectionTag + ">" + xml + "</" + collectionTag + ">";

        private static TestConditionCollection ParseXmlConditions(string xml)
        {
            // The fragment is wrapped in the collection tag before loading so that a list of bare
            // condition elements has a single root.
            xml = WrapXmlInString(ProjectCommon.TestConditionTagName, xml, ProjectCommon.TestConditionCollectionTagName);

            return MlReader.LoadDetailType<TestConditionCollection>(ProjectCommon.TestConditionTagName, xml, null);
        }
    }
    #endregion

    #region TestInstructionShape

    internal class TestInstructionShape
    {
        public string TestIntruction { get; set; }

        public TestInstructionShape(string instruction)
        {
            this.TestIntruction = instruction;
        }
    }

    #endregion

    #region TestInstructionSource

    internal static class TestInstructionSourceClass
    {
        public static bool TryParse(string testInstructionSource, out TestInstructionSource source)
        {
            // Matching ignores case and surrounding whitespace on the input; a null input throws.
            string testInstructionSource_Lower = testInstructionSource.Trim().ToLower();
            if (testInstructionSource_Lower == DASHDesignerProjectKeys.USER_CHOICE.ToLower())
            {
                source = TestInstructionSource.UserChoice;
                return true;
            }
            else if (testInstructionSource_Lower == DASHDesignerProjectKeys.TEST_CONDITIONS.ToLower())
            {
                source = TestInstructionSource.TestCondition;
                return true;
            }
            else
                source = TestInstructionSource.TestCondition;
            return false;
        }

        /// <summary>
        /// Reads the StringValueAttribute on the enum member; a member without one gives an empty
        /// string.
        /// </summary>
        public static string GetStringValue(this TestInstructionSource source)
        {
            // Get the type for the field enumuration value
            Type genericEnumType = typeof(TestInstructionSource);

            // Get the member information for the field which holds the enum value
            MemberInfo[] memberInfo = genericEnumType.GetMember(source.ToString());

            // Get the string value attributes from the attributes on the source field
            StringValueAttribute[] attributes = (StringValueAttribute[])memberInfo[0].GetCustomAttributes(typeof(StringValueAttribute), true);

            if (attributes.Length == 0)
                return "";
            else
                return attributes[0].StringValue;
        }

        /// <summary>
        /// Reads the DisplayValueAttribute on the enum member; a member without one gives an empty
        /// string.
        /// </summary>
        public static string GetDisplayValue(this TestInstructionSource source)
        {
            // Get the type for the field enumuration value
            Type genericEnumType = typeof(TestInstructionSource);

            // Get the member information for the field which holds the enum value
            MemberInfo[] memberInfo = genericEnumType.GetMember(source.ToString());

            // Get the string value attributes from the attributes on the source field
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])memberInfo[0].GetCustomAttributes(typeof(DisplayValueAttribute), true);

            if (attributes.Length == 0)
                return "";
            else
                return attributes[0].DisplayValue;
        }
    }
    #endregion

    #region TestShapeType
    internal static class TestShapeTypeClass
    {
        public static bool TryParse(string testShapeType, out TestShapeType shapeType)
        {
            // Matching is exact and case-sensitive against each member's string value; when
            // several members share a value, the first one found by the enum scan wins.
            foreach (TestShapeType value in Enum.GetValues(typeof(TestShapeType)))
            {
                // If the string value of the enum value matches, return the value
                string stringValue = value.GetShapeStringValue();
                // Members with no StringValueAttribute give an empty string, so an empty input can
                // match one of them.
                if (testShapeType == stringValue)
                {
                    shapeType = value;
                    return true;
                }
            }

            // On failure the out value defaults to NotSpecified, so the return value must be checked.
            shapeType = TestShapeType.NotSpecified;
            return false;
        }

        public static string GetShapeStringValue(this TestShapeType shape)
        {
            // Get the type for the field enumuration value
            Type genericEnumType = typeof(TestShapeType);

            // Get the member information for the field which holds the enum value
            MemberInfo[] memberInfo = genericEnumType.GetMember(shape.ToString());

            // Get the string value attributes from the attributes on the TestShapeType field
            StringValueAttribute[] attributes = (StringValueAttribute[])memberInfo[0].GetCustomAttributes(typeof(StringValueAttribute), true);

            if (attributes.Length == 0)
                return "";
            else
                return attributes[0].StringValue;
        }
    }
    #endregion

    #region UserDecisionShape
    /// <summary>
    /// Defines a behaviorial shape that represents a path to take if a statement is true or a path not to take if a statement is false.
    /// </summary>
    internal class UserDecisionShape : DASHShape
    {
        public const string XML_NODE_NAME = "UserDecision";
        public override string TypeName
        {
            get { return "UserDecision"; }
        }

        public override string HeaderText
        {
            get { return string.Format("User Decision {0}", NodeID); }
        }

        public override string DescriptionText
        {
            get { return string.Format("{0} (back visible: {1})", Statement, BackVisible.ToString().ToLower()); }
        }

        public override DASHShapeType ShapeType
        {
            get { return DASHShapeType.UserDecisionShape; }
        }

        /// <summary>
        /// The statement that needs to be true for the path to be taken.
        /// </summary>
        public string Statement { get; set; }

        /// <summary>
        /// When BackVisible is true, the path between this shape and the target shape goes backwards. Regardless, both
        /// the path out of the yes shape and the path into the target shape are visible.
        /// </summary>
        public bool BackVisible { get; set; }

        private bool OriginalBackVisible { get; set; }
        private string OriginalStringStatement { get; set; }

        /// <summary>
        /// <see cref="Statement"/> in Parsed format. Primarily for conversion for DASH moving forward.
        /// </summary>
        public Statement ParsedStatement { get; set; }

        /// <summary>
        /// Used to determine if <see cref="Statement"/> was changed
        /// </summary>
        private Statement OriginalStatement { get; set; }

        /// <summary>
        /// Initializes a new instance of the UserDecisionShape class.
        /// </summary>
        public UserDecisionShape() : base()
        {
            Statement = String.Empty;
            BackVisible = false;
        }

        /// <summary>
        /// Initializes a new instance of the UserDecisionShape class.
        /// </summary>
        /// <param name="statement">manual or statement-formatted information to determine whether to branch</param>
        /// <param name="backvisible">whether or not the path goes back up to the source shape?</param>
        /// <param name="procedureName">the name of the procedure</param>
        /// <param name="stepID">the step identifier</param>
        public UserDecisionShape(string statement, bool backvisible, string procedureName, int stepID)
            : base(procedureName, stepID)
        {
            Statement = statement;
            BackVisible = backvisible;
        }

        public override void SaveOriginalValues()
        {
            base.SaveOriginalValues();

            OriginalBackVisible = BackVisible;
            OriginalStringStatement = Statement;
            // The parsed statement is cloned so that later edits to ParsedStatement are not seen
            // in the saved original; a null statement stays null.
            OriginalStatement = ParsedStatement?.Clone();
        }

        public override void ScanAttributes(string name, string value)
        {
            bool backVisible;

            // The base class reads its own attributes first, and this method then goes on to test
            // the same name against the shape's own attribute names.
            base.ScanAttributes(name, value);

            // The name is lowered before comparing, so these attribute constants must be lower
            // case to match.
            string attributeName = name.ToLower();

            if (attributeName == ProjectCommon.Yes_Shape_Statement_Attribute)
            {
                Statement = value;
                return;
            }

            if (attributeName == ProjectCommon.Yes_Shape_Backvisible_Attribute)
            {
                // A value that does not parse as a bool leaves BackVisible unchanged.
                if (value.TryParse(out backVisible))
                    BackVisible = backVisible;
            }
        }

        /// <summary>
        /// Writes the attributes and data for this Decision Shape to the specified XmlWriter.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            // The bool is written in lower case, "true" or "false", to match the text shown in
            // DescriptionText.
            writer.WriteAttributeString(ProjectCommon.DecisionShape_BackVisible_Attribute, BackVisible.ToString().ToLower());

            writer.WriteAttributeString(ProjectCommon.DecisionShape_Statement_Attribute, Statement);
        }

        /// <summary>
        /// Writes the attributes and data for this Decision Shape to the specified StringBuilder.
        /// </summary>
        /// <param name="sb"></param>
        public override void AppendDescription(StringBuilder sb)
        {
            base.AppendDescription(sb);

            sb.AppendName(ProjectCommon.DecisionShape_Statement_Attribute, Statement);
            sb.AppendName(ProjectCommon.DecisionShape_BackVisible_Attribute, BackVisible.ToString().ToLower());
        }

        /// <summary>
        /// Creates a copy of this shape
        /// </summary>
        public override DASHShape Clone()
        {
            // The parameterless constructor is used, so the procedure name and step id reach the
            // clone only through UpdateBaseClassClone.
            UserDecisionShape cloned = new UserDecisionShape();

            this.UpdateBaseClassClone(cloned);

            // The parsed statement is shared by reference, not cloned, so editing it through the
            // clone also changes it on this shape.
            cloned.ParsedStatement = this.ParsedStatement;

            cloned.BackVisible = this.BackVisible;
            cloned.Statement = this.Statement;

            return cloned;
        }
    }
    #endregion
}
