/*
 * Holds one Test's pass or fail result, with a failure text and an Added flag, and presents the
 * test's ID and Name as its own through IID. The serializer interfaces are implemented, but all
 * four of their methods throw NotSupportedException.
 */
using EVRALIX.Project.IDs;
using EVRALIX.Serialization;
using System;

namespace EVRALIX.Project.Tests
{
    public class ProjectTestOutcome : IID, IDSISerializer, IDSIEmbeddedSerializer
    {
        private bool isPassing = false;
        public bool IsPassing
        {
            get { return isPassing; }
            set { isPassing = value; }
        }
        public Test Test
        { get; set; }
        public string FailureOutcome
        { get; set; }
        public bool Added
        { get; set; }
        public ProjectTestOutcome()
        {
            IsPassing = false;
            Test = null;
            Added = false;
        }
        /// <summary>
        /// FailureOutcome starts as an empty string here, while the parameterless constructor
        /// leaves it null; Added keeps its default of false.
        /// </summary>
        public ProjectTestOutcome(Test test)
        {
            IsPassing = false;
            Test = test;
            FailureOutcome = String.Empty;
        }
        /// <summary>
        /// ID and Name read and write straight through to Test, so they need a non-null Test; the
        /// parameterless constructor leaves Test null.
        /// </summary>
        public int ID
        {
            get { return Test.ID; }
            set { Test.ID = value; }
        }
        public string Name
        {
            get { return Test.Name; }
            set { Test.Name = value; }
        }
        public void Read(ProjectReader reader)
        {
            throw new NotSupportedException();
        }
        public int Write(ProjectWriter writer)
        {
            throw new NotSupportedException();
        }
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            throw new NotSupportedException();
        }
        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            throw new NotSupportedException();
        }
    }
}
