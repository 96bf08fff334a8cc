namespace EVRALIX.Project.Tests
{
    using System;
    using System.Collections.Generic;
    using EVRALIX.Project.IDs;
    using EVRALIX.Project.Info;
    using EVRALIX.Project.Scripting;
    using EVRALIX.Project.Types;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;

    /// <summary>
    /// A test of the design: which procedure it runs, what it covers, where it is shown.
    /// </summary>
    public class Test : IDSISerializer, IDSIEmbeddedSerializer, IXmlReader, IID, IInfoObject, EVRALIX.Project.Scripting.IScriptedObject
    {
        private static readonly short FILEVER = 1;

        public virtual int ID { get; set; }
        public int Ext_ID { get; set; }
        public string String_Ext_ID { get; set; }
        public virtual int TestProcedure_ID { get; set; }
        public int TestGroup_ID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public string Prompt { get; set; }
        public virtual ProjectData ParentDesign { get; set; }
        public TestProcedure Procedure { get; set; }
        public TestDetails TestDetails { get; set; }
        public AttributeCollection Attributes { get; set; }
        public List<Coverage> Coverages { get; set; }
        public TestAppearance Appearance { get; set; }
        public ScriptedObjectObjectScriptCollection Scripts { get; private set; }
        public List<Test> SameNameTests { get; } = new List<Test>();
        public bool InSequence { get; set; }
        public bool IsUsed { get; set; }
        public bool IsDetectionTest { get; set; }
        public double TestProbability { get; set; }

        public List<Location> Locations => Appearance.Locations;
        public Coverage PassCoverage => Coverages.Find(c => c.CoverageType == CoverageType.Pass);
        public Coverage FailCoverage => Coverages.Find(c => c.CoverageType == CoverageType.Fail);
        public bool IsMultiOutcomeTest => Procedure != null && Procedure.IsMultiOutcomeTest;

        public Test()
        {
            Name = "";
            Description = "";
            Prompt = "";
            String_Ext_ID = "";
            Attributes = new AttributeCollection();
            Coverages = new List<Coverage>();
            Appearance = new TestAppearance();
            Scripts = new ScriptedObjectObjectScriptCollection();
        }

        /// <summary>The flag is not read; a new test gets a fresh external ID.</summary>
        public Test(bool setDefaults) : this()
        {
            String_Ext_ID = Guid.NewGuid().ToString();
        }

        public static int CompareByName(Test t1, Test t2) => string.Compare(t1.Name, t2.Name, StringComparison.Ordinal);

        /// <summary>Inserts the test into a list kept sorted by ID, once.</summary>
        public static void InsertSorted(List<Test> list, Test test)
        {
            int index = list.BinarySearch(test, Comparer<Test>.Create((a, b) => a.ID.CompareTo(b.ID)));
            if (index < 0) list.Insert(~index, test);
        }

        /// <summary>The test's name and description as an RTF document.</summary>
        public string BuildRtfReport(ProjectData design)
        {
            if (Description != null && Description.StartsWith(@"{\rtf", StringComparison.Ordinal)) return Description;
            return @"{\rtf1\ansi{\b " + Escape(Name) + @"}\par " + Escape(Description) + "}";
        }

        private static string Escape(string text) => (text ?? "").Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}").Replace("\n", @"\par ");

        public void Read(ProjectReader reader)
        {
            reader.ReadInt16();
            ID = reader.ReadInt32();
            Ext_ID = reader.ReadInt32();
            String_Ext_ID = reader.ReadString();
            TestProcedure_ID = reader.ReadInt32();
            TestGroup_ID = reader.ReadInt32();
            Name = reader.ReadString();
            Description = reader.ReadString();
            Prompt = reader.ReadString();
            Attributes = reader.ReadObject<AttributeCollection>();
            Coverages = reader.ReadList<Coverage>();
            Appearance = reader.ReadObject<TestAppearance>();
            Scripts = reader.ReadObject<ScriptedObjectObjectScriptCollection>();
        }

        public int Write(ProjectWriter writer)
        {
            int bytes = writer.Write(FILEVER) + writer.Write(ID) + writer.Write(Ext_ID) + writer.Write(String_Ext_ID);
            bytes += writer.Write(TestProcedure_ID) + writer.Write(TestGroup_ID);
            bytes += writer.Write(Name) + writer.Write(Description) + writer.Write(Prompt);
            bytes += writer.WriteObject(Attributes);
            bytes += writer.WriteList(Coverages);
            bytes += writer.WriteObject(Appearance);
            return bytes + writer.WriteObject(Scripts);
        }

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.ReadInt16();
            ID = reader.ReadInt32();
            TestProcedure_ID = reader.ReadInt32();
            TestGroup_ID = reader.ReadInt32();
            Name = reader.ReadString();
            Description = reader.ReadString();
            Prompt = reader.ReadString();
            Attributes = reader.ReadEmbeddedObject<AttributeCollection>();
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int bytes = writer.Write(FILEVER) + writer.Write(ID) + writer.Write(TestProcedure_ID) + writer.Write(TestGroup_ID);
            bytes += writer.Write(Name) + writer.Write(Description) + writer.Write(Prompt);
            return bytes + writer.WriteEmbeddedObject(Attributes);
        }

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "ID")
                ID = ProjectLoader.loader.SortedTestIDs.Add(reader.ReadStringData(NodeName), this);
            else if (NodeName == "ExtID")
            {
                int id;
                String_Ext_ID = reader.ReadStringData(NodeName);
                if (int.TryParse(String_Ext_ID, out id)) Ext_ID = id;
            }
            else if (NodeName == "Name") Name = reader.ReadStringData(NodeName);
            else if (NodeName == "Description") Description = reader.ReadRichTextData(NodeName);
            else if (NodeName == "Prompt") Prompt = reader.ReadRichTextData(NodeName);
            else if (NodeName == "TestProcedureID")
                TestProcedure_ID = ProjectLoader.loader.SortedTestProcedureIDs.Add(reader.ReadStringData(NodeName), null);
            else if (NodeName == "TestGroupID") TestGroup_ID = reader.ReadIntData(NodeName);
            else if (NodeName == "Attribute") Attributes.Add(reader.ReadClassData<Attr>(NodeName));
            else if (NodeName == "Coverage") Coverages.Add(reader.ReadClassData<Coverage>(NodeName));
            else if (NodeName == "Appearance") reader.ReadObjectData(Appearance, NodeName);
            else return false;
            return true;
        }

        public override string ToString() => Name;
    }
}
