using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Project.Banners
{
    /// <summary>
    /// The user agreements of a workbench diagnostic. Each UserAgreement element is kept as read and
    /// written back unchanged, so opening and saving a diagnostic keeps its agreements.
    /// </summary>
    public sealed class UserAgreementCollection : IXmlReader, IDisposable
    {
        private readonly List<string> agreements = new List<string>();

        public event EventHandler StateChanged;

        public int Count => agreements.Count;

        public bool Import(MlReader reader, string nodeName)
        {
            if (nodeName != "UserAgreement") return false;
            agreements.Add(reader.Reader.ReadOuterXml());
            return true;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("UserAgreements");
            foreach (string agreement in agreements) writer.WriteRaw(agreement);
            writer.WriteEndElement();
        }

        public void Dispose() { StateChanged = null; agreements.Clear(); }
    }
}
