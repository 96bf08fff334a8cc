using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Project.Banners
{
    /// <summary>The user agreements of a workbench diagnostic, read and written as its UserAgreements element.</summary>
    public sealed class UserAgreementCollection : IXmlReader, IDisposable
    {
        private readonly List<UserAgreement> agreements = new List<UserAgreement>();

        public event EventHandler StateChanged;

        private void Agreement_StateChanged(object sender, EventArgs e) => StateChanged?.Invoke(this, e);

        public bool Import(MlReader reader, string nodeName)
        {
            if (nodeName != "UserAgreement") return false;
            UserAgreement agreement = reader.ReadObjectData(new UserAgreement(), nodeName);
            agreement.StateChanged += Agreement_StateChanged;
            agreements.Add(agreement);
            return true;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("UserAgreements");
            foreach (UserAgreement agreement in agreements) agreement.WriteXml(writer);
            writer.WriteEndElement();
        }

        public void Dispose()
        {
            foreach (UserAgreement agreement in agreements) agreement.Release();
            agreements.Clear();
            StateChanged = null;
        }
    }
}
