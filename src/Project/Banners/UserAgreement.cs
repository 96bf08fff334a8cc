/*
 * Holds the settings of one user agreement: its text or RTF file, button captions, passphrase
 * prompt and dialog proportions, plus change tracking and two persistence formats. Each property
 * setter ignores a value equal to the current one; otherwise it sets UpdateRequired, which raises
 * StateChanged, and raises PropertyChange with the old and new values. For XML, WriteXml pairs
 * with InitializeReader, which reads the attributes, and IXmlReader.Import, which reads the child
 * elements. For the binary project stream, Write and Read must walk the same field order. Both
 * formats pass only the passphrase through EncAndDec, using the static key and IV.
 */
using EVRALIX.Xml;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVRALIX.Project.Banners
{
    using EVRALIX.Events;
    using EVRALIX.Serialization;
    using EVRALIX.Utilities;
    using System.Drawing.Text;

    /// <summary>
    /// Serializable to both the project stream and XML; the public constructor starts every
    /// instance from InitializeDefaults.
    /// </summary>
    public sealed class UserAgreement : IDSISerializer, IXmlReader, IXmlReaderPreProcess
    {
        /// <summary>
        /// Written first by Write as a version marker; Read consumes the same Int16 but ignores its
        /// value.
        /// </summary>
        private static readonly short FILEVER = 5211;
        /// <summary>
        /// Key and IV are shared by all instances and used only for the passphrase, in both
        /// WriteXml/Import and Write/Read, so changing either breaks loading of passphrases saved
        /// with the old pair.
        /// </summary>
        static byte[] encryptionIV = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
        static byte[] encryptionKey = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

        #region Events

        /// <summary>
        /// Raised on every assignment to UpdateRequired, even when the flag already had that value;
        /// ClearUpdateRequired and InitializeDefaults change the field without raising it.
        /// </summary>
        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        /// <summary>
        /// Raised by every setter except ID after an actual change, carrying the property name and
        /// its old and new values.
        /// </summary>
        public event PropertyChangedHandler PropertyChange;

        private void OnPropertyChanged(PropertyChangedArgs e)
        {
            // Tests and invokes the same captured delegate, so a handler removed between the check
            // and the call cannot leave a null to invoke.
            PropertyChangedHandler changeEvent = PropertyChange;
            if (changeEvent == null)
                return;

            changeEvent(this, e);
        }

        /// <summary>
        /// Does nothing unless removeHandlers is true; only StateChanged subscribers are removed,
        /// while PropertyChange keeps its handlers.
        /// </summary>
        public void ClearStateChangedHandlers(bool removeHandlers)
        {
            if (!removeHandlers)
                return;

            if (StateChanged == null)
                return;

            // The invocation list is a snapshot array, so unsubscribing inside the loop does not
            // alter what is being iterated.
            Delegate[] handlers = StateChanged.GetInvocationList();
            for (int i = 0; i < handlers.Length; i++)
                StateChanged -= (EventHandler)handlers[i];
        }

        /// <summary>
        /// Detaches StateChanged subscribers so they stop being notified by this instance.
        /// </summary>
        public void Release()
        {
            ClearStateChangedHandlers(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Clone
        /// <summary>
        /// Fields are assigned directly, so no events fire. The copy has no subscribers, and its
        /// update flag is false from the constructor whatever the source's flag is.
        /// </summary>
        public UserAgreement Clone()
        {
            return new UserAgreement()
            {
                _id = this._id, 
                _index = this._index, 
                _name = this._name, 
                _description = this._description, 
                _agreementIsLogin = this._agreementIsLogin, 
                _requiresPassphrase = this._requiresPassphrase, 
                _passphraseTitle = this._passphraseTitle,
                _passphrase = this._passphrase,
                _rtf = this._rtf,
                _rtfFilename = this._rtfFilename,
                _acknowledgementButtonText = this._acknowledgementButtonText,
                _cancelButtonText = this._cancelButtonText,
                _hideCancelButton = this._hideCancelButton,
                _dialogProportions = this._dialogProportions
            };
        }
        #endregion

        #region Construction
        /// <summary>
        /// Sets ID and Index to -1, the strings to empty and proportions to 1 by 1. It writes
        /// fields directly, so it raises no PropertyChange or StateChanged and leaves the update
        /// flag false.
        /// </summary>
        public void InitializeDefaults()
        {
            _id = -1;
            _index = -1;
            _name = string.Empty;
            _description = string.Empty;
            _agreementIsLogin = false;
            _requiresPassphrase = false;
            _passphraseTitle = string.Empty;
            _passphrase = string.Empty;
            _rtf = String.Empty;
            _rtfFilename = string.Empty;
            _acknowledgementButtonText = string.Empty;
            _cancelButtonText = string.Empty;
            _hideCancelButton = false;
            _dialogProportions = new SizeF(1f, 1f);
            _updateRequired = false;
        }

        public UserAgreement()
        {
            InitializeDefaults();
            return;
        }

        /// <summary>
        /// Applies the defaults first, then overrides the identity and text fields without raising
        /// events or marking an update.
        /// </summary>
        internal UserAgreement(int id, int index, string name, string description)
        {
            InitializeDefaults();
            
            this._id = id;
            this._index = index;
            this._name = name;
            this._description = description;

            return;
        }
        #endregion

        #region Accessors

        public int ID
        {
            get
            {
                return _id;
            }
            // Unlike the other setters, a new ID only marks the object for update and raises no
            // PropertyChange.
            set
            {
                if (_id == value)
                    return;

                _id = value;
                UpdateRequired = true;
            }
        }


        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (_index == value)
                    return;

                // The args are built before assignment to capture the old value. The field is
                // stored before UpdateRequired, so StateChanged handlers already see the new
                // index.
                PropertyChangedArgs eventArgs = new PropertyChangedArgs("Index", _index, value);

                _index = value;
                UpdateRequired = true;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Ordinal comparison treats null as equal to null but not to an empty string, so
                // changing "" to null counts as a change. Setting "A" to "A" returns here; "A" to
                // "B" yields args ("Name", "A", "B").
                if (string.CompareOrdinal(_name, value) == 0)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("Name", _name, value);

                // Here UpdateRequired is set before the field, so StateChanged handlers still read
                // the old name; the other string setters and DialogProportions use this same
                // order.
                UpdateRequired = true;
                _name = value;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (string.CompareOrdinal(_description, value) == 0)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("Description", _description, value);

                UpdateRequired = true;
                _description = value;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public bool AgreementIsLogin
        {
            get
            {
                return _agreementIsLogin;
            }
            set
            {
                if (_agreementIsLogin == value)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("AgreementIsLogin", _agreementIsLogin, value);

                _agreementIsLogin = value;
                UpdateRequired = true;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public bool RequiresPassphrase
        {
            get
            {
                return _requiresPassphrase;
            }
            set
            {
                if (_requiresPassphrase == value)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("RequiresPassphrase", _requiresPassphrase, value);

                _requiresPassphrase = value;
                UpdateRequired = true;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public string PassphraseTitle
        {
            get
            {
                return _passphraseTitle;
            }
            set
            {
                if (string.CompareOrdinal(_passphraseTitle, value) == 0)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("PassphraseTitle", _passphraseTitle, value);

                UpdateRequired = true;
                _passphraseTitle = value;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public string Passphrase
        {
            get
            {
                return _passphrase;
            }
            set
            {
                if (string.CompareOrdinal(_passphrase, value) == 0)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("Passphrase", _passphrase, value);

                UpdateRequired = true;
                _passphrase = value;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public string CancelButtonText
        {
            get
            {
                return _cancelButtonText;
            }
            set
            {
                if (string.CompareOrdinal(_cancelButtonText, value) == 0)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("CancelButtonText", _cancelButtonText, value);

                UpdateRequired = true;
                _cancelButtonText = value;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public string RTF
        {
            get
            {
                return _rtf;
            }
            set
            {
                if (string.CompareOrdinal(_rtf, value) == 0)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("RTF", _rtf, value);

                UpdateRequired = true;
                _rtf = value;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public string RtfFilename
        {
            get
            {
                return _rtfFilename;
            }
            set
            {
                if (string.CompareOrdinal(_rtfFilename, value) == 0)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("RtfFilename", _rtfFilename, value);

                UpdateRequired = true;
                _rtfFilename = value;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public string AcknowledgementButtonText
        {
            get
            {
                return _acknowledgementButtonText;
            }
            set
            {
                if (string.CompareOrdinal(_acknowledgementButtonText, value) == 0)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("AcknowledgementButtonText", _acknowledgementButtonText, value);

                UpdateRequired = true;
                _acknowledgementButtonText = value;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public bool HideCancelButton
        {
            get
            {
                return _hideCancelButton;
            }
            set
            {
                if (_hideCancelButton == value)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("HideCancelButton", _hideCancelButton, value);

                _hideCancelButton = value;
                UpdateRequired = true;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        public SizeF DialogProportions
        {
            get
            {
                return _dialogProportions;
            }
            set
            {
                // SizeF equality compares width and height exactly, so any float difference counts
                // as a change.
                if (_dialogProportions == value)
                    return;

                PropertyChangedArgs eventArgs = new PropertyChangedArgs("DialogProportions", _dialogProportions, value);

                UpdateRequired = true;
                _dialogProportions = value;

                OnPropertyChanged(eventArgs);

                return;
            }
        }

        /// <summary>
        /// The flag is left to callers to clear through ClearUpdateRequired once they have acted on
        /// it.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return _updateRequired;
            }
            set
            {
                // No equality check here, so setters that already found a change always notify
                // StateChanged.
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);

                return;
            }
        }

        /// <summary>
        /// Resets the flag silently, so StateChanged subscribers are not told that the pending
        /// update was handled.
        /// </summary>
        public void ClearUpdateRequired()
        {
            _updateRequired = false;
            return;
        }
        #endregion

        #region XML Encoding and Decoding
        /// <summary>
        /// Reads only the ID and Index attributes of the element; the remaining values arrive one
        /// child node at a time through Import.
        /// </summary>
        public void InitializeReader(MlReader reader)
        {
            this._id = reader.GetAttributeAsInt("ID");
            this._index = reader.GetAttributeAsInt("Index");
            return;
        }

        /// <summary>
        /// Returns false for an unknown node name so the caller can handle it, and true once the
        /// value is stored. Every value except DialogProportions goes straight into its field
        /// without events. DialogProportions uses the property setter, so a value other than the
        /// current one sets UpdateRequired and raises both events.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (string.CompareOrdinal(NodeName, "Name") == 0)
                _name = reader.DecryptSimple(NodeName);
            else if (string.CompareOrdinal(NodeName, "Description") == 0)
                _description = reader.DecryptSimple(NodeName);
            else if (string.CompareOrdinal(NodeName, "IsLogin") == 0)
                _agreementIsLogin = reader.ConvertToBoolean(NodeName);
            else if (string.CompareOrdinal(NodeName, "RequiresPassphrase") == 0)
                _requiresPassphrase = reader.ConvertToBoolean(NodeName);
            else if (string.CompareOrdinal(NodeName, "PassphraseTitle") == 0)
                _passphraseTitle = reader.DecryptSimple(NodeName);
            else if (string.CompareOrdinal(NodeName, "Passphrase") == 0)
            {
                string sPassphrase = reader.DecryptSimple(NodeName);
                // The passphrase is decoded in two steps: the reader's DecryptSimple, then
                // EncAndDec with the class key and IV, mirroring the Encrypt call in WriteXml.
                _passphrase = EncAndDec.Decrypt(sPassphrase, encryptionKey, encryptionIV);
            }
            else if (string.CompareOrdinal(NodeName, "RTF") == 0)
                _rtf = reader.DecryptSimple(NodeName);
            else if (string.CompareOrdinal(NodeName, "RtfFilename") == 0)
                _rtfFilename = reader.DecryptSimple(NodeName);
            else if (string.CompareOrdinal(NodeName, "AcknowledgementButtonText") == 0)
                _acknowledgementButtonText = reader.DecryptSimple(NodeName);
            else if (string.CompareOrdinal(NodeName, "CancelButtonText") == 0)
                _cancelButtonText = reader.DecryptSimple(NodeName);
            else if (string.CompareOrdinal(NodeName, "HideCancelButton") == 0)
                _hideCancelButton = reader.ConvertToBoolean(NodeName);
            else if (string.CompareOrdinal(NodeName, "DialogProportions") == 0)
                DialogProportions = reader.GetSizeF(NodeName);
            else
                return false;
               
            // Signals that this node belonged to the agreement and was consumed.
            return true;
        }

        /// <summary>
        /// ID and Index become attributes, and Name and DialogProportions are always written. Other
        /// elements are skipped when empty or false, so on reading they keep the value the object
        /// already holds, the defaults for a new instance.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter XMLOut)
        {
            XMLOut.WriteStartElement("UserAgreement");
            {
                XMLOut.WriteAttributeString("ID", System.Xml.XmlConvert.ToString(_id));
                XMLOut.WriteAttributeString("Index", System.Xml.XmlConvert.ToString(_index));
                XMLOut.WriteElementString("Name", _name);
                if (string.IsNullOrEmpty(_description) == false)
                    XMLOut.WriteElementString("Description", _description);
                if (_agreementIsLogin == true)
                    XMLOut.WriteElementString("IsLogin", System.Xml.XmlConvert.ToString(_agreementIsLogin));
                if (_requiresPassphrase == true)
                    XMLOut.WriteElementString("RequiresPassphrase", System.Xml.XmlConvert.ToString(_requiresPassphrase));
                if (string.IsNullOrEmpty(_passphraseTitle) == false)
                    XMLOut.WriteElementString("PassphraseTitle", _passphraseTitle);
                if (string.IsNullOrEmpty(_passphrase) == false)
                {
                    // Only the passphrase is encrypted before writing; the other strings go out as
                    // they are.
                    string tempPassphrase = EncAndDec.Encrypt(this._passphrase, encryptionKey, encryptionIV);

                    XMLOut.WriteElementString("Passphrase", tempPassphrase);
                }
                if (string.IsNullOrEmpty(_rtf) == false)
                    XMLOut.WriteElementString("RTF", _rtf);
                if (string.IsNullOrEmpty(_rtfFilename) == false)
                    XMLOut.WriteElementString("RtfFilename", _rtfFilename);
                if (string.IsNullOrEmpty(_acknowledgementButtonText) == false)
                    XMLOut.WriteElementString("AcknowledgementButtonText", _acknowledgementButtonText);
                if (string.IsNullOrEmpty(_cancelButtonText) == false)
                    XMLOut.WriteElementString("CancelButtonText", _cancelButtonText);
                if (_hideCancelButton == true)
                    XMLOut.WriteElementString("HideCancelButton", System.Xml.XmlConvert.ToString(_hideCancelButton));
                // Written even at the default 1 by 1, so every saved element carries proportions.
                XmlUtils.WriteElementSizeF(XMLOut, "DialogProportions", DialogProportions);
            }
            XMLOut.WriteEndElement();

            return;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Writes a version marker, then the fields in a fixed order that Read must follow exactly:
        /// flags, encrypted passphrase, proportions, five text fields, RTF, ID, passphrase flag,
        /// name, index.
        /// </summary>
        public int Write(ProjectWriter Output)
        {
            // Accumulates only the values returned by the string writes; the booleans, integers
            // and SizeF add nothing to the result.
            int writer = 0;

            Output.Write(FILEVER);

            Output.Write(this._agreementIsLogin);
            Output.Write(this._hideCancelButton);
            
            // The passphrase is encrypted on every write, even when empty, so Read always finds a
            // string to decrypt at this position.
            string encPassphrase = EncAndDec.Encrypt(_passphrase, encryptionKey, encryptionIV);
            writer += Output.Write(encPassphrase);

            Output.Write(this._dialogProportions);
            writer += Output.Write(this._passphraseTitle);
            writer += Output.Write(this._cancelButtonText);
            writer += Output.Write(this._rtfFilename);
            writer += Output.Write(this._description);
            writer += Output.Write(this._acknowledgementButtonText);
            writer += Output.Write(this._rtf);
            Output.Write(_id);
            Output.Write(this._requiresPassphrase);
            writer += Output.Write(this._name);
            Output.Write(this._index);
            // Adds 2 for the Int16 version marker. For example, if the eight string writes return
            // 40 in total, the method returns 42.
            return writer += sizeof(short);
        }

        /// <summary>
        /// Assigns fields directly, so loading raises no events and leaves the update flag as it
        /// was.
        /// </summary>
        public void Read(ProjectReader Input)
        {
            // Consumes the version marker to keep the stream aligned, but the value does not
            // select a different layout.
            Input.ReadInt16();

            _agreementIsLogin = Input.ReadBoolean();
            _hideCancelButton = Input.ReadBoolean();
            string encryptedPassphrase = Input.ReadString();
            // Reverses the encryption in Write with the same static key and IV.
            _passphrase = EncAndDec.Decrypt(encryptedPassphrase, encryptionKey, encryptionIV);
            _dialogProportions = Input.ReadSizeF();
            _passphraseTitle = Input.ReadString();
            _cancelButtonText = Input.ReadString();
            _rtfFilename = Input.ReadString();
            _description = Input.ReadString();
            _acknowledgementButtonText = Input.ReadString();
            _rtf = Input.ReadString();
            _id = Input.ReadInt32();
            _requiresPassphrase = Input.ReadBoolean();
            _name = Input.ReadString();
            _index = Input.ReadInt32();

            return;
        }
        #endregion

        #region Members
        private int _id;
        private int _index;
        private string _name;
        private string _description;
        private bool _agreementIsLogin;
        private bool _requiresPassphrase;
        private string _passphraseTitle;
        private string _passphrase;
        private string _rtf;
        private string _rtfFilename;
        private string _acknowledgementButtonText;
        private string _cancelButtonText;
        private bool _hideCancelButton;
        private SizeF _dialogProportions;
        private bool _updateRequired;
        #endregion
    }
}
