/*
 * Models a script decision step that names a module path, a function and a parameter string. It
 * keeps a saved copy of each, plus a boolean flag, for change tracking. ScanAttributes fills the
 * fields one attribute pair at a time. WriteXml appends them after the base attributes and skips
 * blank strings, while DescriptionText and AppendDescription render them as text.
 * SaveOriginalValues snapshots the current values so that HasLimitedChange and TypeChanged compare
 * against them.
 */
using System;
using System.Xml;
using System.Text;

namespace EVRALIX.DataConverters.DASH
{
    internal class ScriptDecisionPath : DASHShape
    {
        public const string XML_NODE_NAME = "ScriptDecision";
        /// <summary>
        /// Set from ResourceArrays in the constructors and in SaveOriginalValues, or parsed from an
        /// attribute; read by TypeChanged and always written by WriteXml.
        /// </summary>
        private bool originalType;

        private string OriginalModulePath;

        private string OriginalFunction;
        private string OriginalParameters;

        public ScriptDecisionPath()
        {
            ModulePath = string.Empty;
            OriginalParameters = string.Empty;
            Parameters = string.Empty;
            OriginalModulePath = string.Empty;
            Function = string.Empty;
            originalType = ResourceArrays.GetInt32Element(1) != 0;
            OriginalFunction = string.Empty;
        }

        /// <summary>
        /// Current values come from the arguments while the originals start empty, so a path built
        /// with any non-empty module, function or parameters reports a limited change until
        /// SaveOriginalValues runs.
        /// </summary>
        public ScriptDecisionPath(string m, string f, string p, string tt, int pid)
           : base(tt, pid)
        {
            ModulePath = m;
            OriginalFunction = string.Empty;
            Parameters = p;
            Function = f;
            OriginalModulePath = string.Empty;
            OriginalParameters = string.Empty;
            originalType = ResourceArrays.GetInt32Element(1) != 0;
        }

        public override string TypeName => StringResolver.GetString(106264);
        public override string HeaderText => string.Format(StringResolver.GetString(106333), NodeID);

        public override string DescriptionText
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                // The text is built in the order module, function, parameters, each formatted into
                // its own resolved template.
                stringBuilder.AppendFormat(StringResolver.GetString(102463), ModulePath);
                stringBuilder.AppendFormat(StringResolver.GetString(102501), Function);
                stringBuilder.AppendFormat(StringResolver.GetString(102470), Parameters);
                return stringBuilder.ToString();
            }
        }

        public override DASHShapeType ShapeType => (DASHShapeType)ResourceArrays.GetInt32Element(84);

        /// <summary>
        /// The flag is turned into 1 or 0 and compared with ResourceArrays element 1.
        /// </summary>
        public bool TypeChanged => (originalType ? 1 : 0) == ResourceArrays.GetInt32Element(1);

        public override bool HasLimitedChange
        {
            get
            {
                // Any module, function or parameter edit reports true, as does a limited change
                // reported by the base shape; otherwise the result is false.
                if (!base.HasLimitedChange)
                {
                    // For example, a ModulePath of "a.py" against an empty OriginalModulePath
                    // returns true here.
                    if ((ModulePath != OriginalModulePath) || Function != OriginalFunction)
                    {
                        return true;
                    }

                    if (Parameters != OriginalParameters)
                    {
                        return true;
                    }
                }

                // This is reached either when no field differs or when the base already reports a
                // change, so it returns the base result.
                return base.HasLimitedChange;
            }
        }

        public string ModulePath { get; set; }
        public string Function { get; set; }
        public string Parameters { get; set; }

        /// <summary>
        /// Updates the original values
        /// </summary>
        public override void SaveOriginalValues()
        {
            base.SaveOriginalValues();
            OriginalFunction = Function;
            OriginalModulePath = ModulePath;
            // The flag is taken from ResourceArrays element 0 here, whereas both constructors use
            // element 1.
            originalType = ResourceArrays.GetInt32Element(0) != 0;
            OriginalParameters = Parameters;
        }

        public override void WriteXml(XmlWriter s)
        {
            base.WriteXml(s);
            // Blank or whitespace-only strings are not written, so reading the XML back leaves
            // those fields at the constructor's empty string.
            if (string.IsNullOrWhiteSpace(ModulePath) == false)
            {
                s.WriteAttributeString(StringResolver.GetString(102485), ModulePath);
            }

            if (string.IsNullOrWhiteSpace(Function) == false)
            {
                s.WriteAttributeString(StringResolver.GetString(102823), Function);
            }

            if (string.IsNullOrWhiteSpace(Parameters) == false)
            {
                s.WriteAttributeString(StringResolver.GetString(102830), Parameters);
            }

            // The flag is written unconditionally through bool.ToString, giving "True" or "False",
            // which bool.TryParse in ScanAttributes accepts.
            s.WriteAttributeString(StringResolver.GetString(102835), originalType.ToString());
            if (string.IsNullOrWhiteSpace(OriginalModulePath) == false)
            {
                s.WriteAttributeString(StringResolver.GetString(102832), OriginalModulePath);
            }

            if (string.IsNullOrWhiteSpace(OriginalFunction) == false)
            {
                s.WriteAttributeString(StringResolver.GetString(102843), OriginalFunction);
            }

            if (string.IsNullOrWhiteSpace(OriginalParameters) == false)
            {
                s.WriteAttributeString(StringResolver.GetString(102840), OriginalParameters);
            }
        }

        public override void AppendDescription(StringBuilder t)
        {
            // The base description comes first, then function, module and parameters; this order
            // differs from DescriptionText.
            base.AppendDescription(t);
            t.Append(string.Format(StringResolver.GetString(102796), Function));
            t.Append(string.Format(StringResolver.GetString(102884), ModulePath));
            t.Append(string.Format(StringResolver.GetString(102853), Parameters));
        }

        public override void ScanAttributes(string n, string v)
        {
            base.ScanAttributes(n, v);
            // Lowercasing the incoming name lets every comparison below except the flag's ignore
            // the attribute's case.
            string str = n.ToLower();
            if (string.Equals(str, StringResolver.GetString(102689)))
            {
                ModulePath = v;
                return;
            }

            if (string.Equals(str, StringResolver.GetString(102709)))
            {
                Function = v;
                return;
            }

            if (string.Equals(str, StringResolver.GetString(102716)))
            {
                Parameters = v;
                return;
            }

            // Unlike the other attributes, this name is compared on the raw attribute name with
            // case-insensitive string equality, not the lowercased one.
            if (string.Equals(n, StringResolver.GetString(102657), StringComparison.OrdinalIgnoreCase))
            {
                // A value that does not parse as a boolean leaves the flag as it was.
                if (bool.TryParse(v, out bool flag))
                {
                    originalType = flag;
                }

                return;
            }

            if (string.Equals(str, StringResolver.GetString(102670)))
            {
                OriginalModulePath = v;
                return;
            }

            if (string.Equals(str, StringResolver.GetString(102667)))
            {
                OriginalFunction = v;
                return;
            }

            // A name matching none of the keys has no effect beyond what base.ScanAttributes did.
            if (string.Equals(str, StringResolver.GetString(102664)))
            {
                OriginalParameters = v;
            }
        }

        public override DASHShape Clone()
        {
            // Only the base state and the three current strings are copied; the originals and the
            // flag keep constructor values, so a clone with non-empty strings reports a change
            // until SaveOriginalValues.
            ScriptDecisionPath path = new ScriptDecisionPath();
            UpdateBaseClassClone(path);
            path.ModulePath = ModulePath;
            path.Function = Function;
            path.Parameters = Parameters;
            return path;
        }
    }
}
