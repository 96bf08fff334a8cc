/*
 * Represents one test outcome that carries a pass flag and a lazily parsed expression built from
 * its name and description. An instance can be copied from a procedure outcome. It can be written
 * through the base outcome serializer followed by a version short, or stored in a compact embedded
 * form that keeps only the flag, name and description. On an embedded read, a string value is
 * rebuilt from the name. Evaluate runs the parsed expression against a list of failed values.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types
{
    [Serializable]
    public class TestOutcome : Outcome, IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        #region Accessors
        public bool IsPass { get; set; }

        private ExpressionValue _expression;
        /// <summary>
        /// The expression is parsed on first read and cached. ReadEmbeddedFormat and the copy
        /// constructor clear the cache, so a new name or description is parsed afresh. If parsing
        /// yields null, each later read parses again.
        /// </summary>
        public ExpressionValue Expression
        {
            get
            {
                if (_expression == null)
                    _expression = ExpressionValue.ParseExpression(Name, Description);
                return _expression;
            }
        }
        #endregion

        #region Constructors
        public TestOutcome()
        {
        }

        public TestOutcome(ProcedureOutcome outcome)
        {
            Description = outcome.Description;
            ID = outcome.ID;
            Interpretation_ID = outcome.Interpretation_ID;
            Name = outcome.Name;

            Value = outcome.Value;
            _expression = null;
        }
        #endregion

        public override void ResetFields()
        {
            base.ResetFields();
        }

        #region IDSISerializer Members
        public override int Write(ProjectWriter writer)
        {
            // The base fields come first and the version short follows them, so the returned count
            // adds two bytes to what the base wrote.
            int size = base.Write(writer);
            writer.Write(FILEVER);
            return size + sizeof(short);
        }
        #endregion

        #region IDSIEmbeddedSerializer Members
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            // The leading version short is read and discarded; no field depends on it.
            reader.ReadInt16();

            // Any byte other than 1 reads as a failing outcome.
            IsPass = reader.ReadByte() == 1;

            Name = reader.ReadString();
            Description = reader.ReadString();
            _expression = null;

            PrimitiveValue pv = new PrimitiveValue(PrimType.String);
            // The pass flag, name and description are read back and the name becomes the value.
            pv.values[0] = Name;
            Value = pv;
        }
        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.Write(EmbeddedFILEVER);

            bool ispass = IsPass;
            if (ispass)
                writer.Write((byte)1);
            else
                writer.Write((byte)0);

            // Writes name then description after the flag, in the order the reader takes them.
            int size = writer.Write(Name);
            size += writer.Write(Description);

            return size + sizeof(byte);
        }
        #endregion

        #region Methods
        public override string ToString()
        {
            return Value == null ? "" : Value.ToString();
        }

        public override bool Import(MlReader reader, string filename)
        {
            return base.Import(reader, filename);
        }

        public bool Evaluate(List<string> failedValues, out bool warnOnly)
        {
            // With no expression there is nothing to check, so the outcome counts as passed and
            // not as a warning.
            if (Expression == null)
            {
                warnOnly = false;
                return true;
            }
            else
                return Expression.TryEvaluate(failedValues, out warnOnly);
        }
        #endregion

        #region Member Variables
        private static readonly short FILEVER = 5;
        private static readonly short EmbeddedFILEVER = 5;
        #endregion
    }
}
