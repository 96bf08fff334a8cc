/*
 * Holds project-wide defaults for tests (layout style, pass and fail texts, parameter and
 * remote-command settings, remote host and port, and an ordered list of description sources) and
 * moves them to and from XML. Property setters flag unsaved changes through UpdateRequired, which
 * raises StateChanged. Loading runs in order: InitializeReader empties the source list, Import
 * handles each child node, and ReaderPostProcessing restores a default source and renumbers.
 * WriteSettings renumbers the sources and then writes one testDefaults element. Dispose
 * unsubscribes every StateChanged listener.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using EVRALIX.Project.Text;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Defaults
{
    /// <summary>
    /// The three reader interfaces are the hooks an MlReader calls during load; IDisposable only
    /// clears event subscribers.
    /// </summary>
    public class TestDefaults : IXmlReaderPreProcess, IXmlReader, IXmlReaderPostProcessing, IDisposable
    {
        public event EventHandler StateChanged;

        private GuidedTroubleshootingLayoutStyle _layoutStyle = GuidedTroubleshootingLayoutStyle.SimpleVertical;
        private string _defaultPassText;
        private string _defaultFailText;

        private ParameterBehaviorSource _parameterBehaviorSource;
        /// <summary>
        /// An empty string means "not set": WriteSettings omits these elements instead of writing
        /// empty ones.
        /// </summary>
        private string _parameterAttribute = string.Empty;

        private string _testCodeAttribute = string.Empty;

        private string _remoteCommandAttribute = string.Empty;
        private string _remoteParameterAttribute = string.Empty;
        /// <summary>
        /// Used until a defaultRemoteTestHost node is loaded or the property is set; unlike the
        /// attribute strings, host and port are always written out.
        /// </summary>
        private string _defaultRemoteTestHost = "127.0.0.1";
        private int _defaultRemoteTestTCPPort = 32768;

        public GuidedTroubleshootingLayoutStyle LayoutStyle
        {
            get { return _layoutStyle; }
            set
            {
                // Skipping unchanged values keeps repeated assignments from marking the object
                // dirty or raising StateChanged; every setter below follows this pattern.
                if (_layoutStyle == value) return;
                _layoutStyle = value;
                UpdateRequired = true;

            }
        }

        public string DefaultPassText
        {
            get { return _defaultPassText; }
            set
            {
                if (_defaultPassText == value) return;
                _defaultPassText = value;
                UpdateRequired = true;
            }
        }

        public string DefaultFailText
        {
            get { return _defaultFailText; }
            set
            {
                if (_defaultFailText == value) return;
                _defaultFailText = value;
                UpdateRequired = true;
            }
        }

        public ParameterBehaviorSource ParameterBehaviorSource
        {
            get { return _parameterBehaviorSource; }
            set
            {
                if (_parameterBehaviorSource == value) return;
                _parameterBehaviorSource = value;
                UpdateRequired = true;
            }
        }

        public string ParameterAttribute
        {
            get { return _parameterAttribute; }
            set
            {
                if (_parameterAttribute == value) return;
                _parameterAttribute = value;
                UpdateRequired = true;
            }
        }

        public string TestCodeAttribute
        {
            get { return _testCodeAttribute; }
            set
            {
                if (_testCodeAttribute == value) return;
                _testCodeAttribute = value;
                UpdateRequired = true;
            }
        }

        public string RemoteCommandAttribute
        {
            get { return _remoteCommandAttribute; }
            set
            {
                if (_remoteCommandAttribute == value) return;
                _remoteCommandAttribute = value;
                UpdateRequired = true;
            }
        }

        public string RemoteParameterAttribute
        {
            get { return _remoteParameterAttribute; }
            set
            {
                if (_remoteParameterAttribute == value) return;
                _remoteParameterAttribute = value;
                UpdateRequired = true;
            }
        }

        public string DefaultRemoteTestHost
        {
            get { return _defaultRemoteTestHost; }
            set
            {
                if (_defaultRemoteTestHost == value) return;
                _defaultRemoteTestHost = value;
                UpdateRequired = true;
            }
        }

        public int DefaultRemoteTestTCPPort
        {
            get { return _defaultRemoteTestTCPPort; }
            set
            {
                if (_defaultRemoteTestTCPPort == value) return;
                _defaultRemoteTestTCPPort = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Only the constructor assigns the list, but callers can change its contents, and such
        /// changes do not set UpdateRequired.
        /// </summary>
        public List<DescriptionSourceDefinition> DescriptionSources
        {
            get;
            private set;
        }

        private bool _updateRequired;
        /// <summary>
        /// The setter raises StateChanged on every assignment, including assigning false or the
        /// current value.
        /// </summary>
        public bool UpdateRequired
        {
            get { return _updateRequired; }
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the flag without raising StateChanged, unlike assigning UpdateRequired = false.
        /// </summary>
        public void ResetUpdateRequired()
        {
            _updateRequired = false;
        }

        /// <summary>
        /// Returns one more than the highest ID, or 0 when there are none or all IDs are negative.
        /// For IDs {0, 3, 1}: 0 gives 1, 3 gives 4, and 1 is below 4 so it is skipped, giving 4.
        /// </summary>
        public int NextSourceID
        {
            get
            {
                var result = 0;
                foreach (var current in DescriptionSources)
                {
                    if (current.ID < result) continue;
                    result = current.ID + 1;
                }

                return result;
            }
        }

        public TestDefaults()
        {
            _defaultPassText = WinFormStrings.PassText1;
            _defaultFailText = WinFormStrings.FailText1;
            DescriptionSources = new List<DescriptionSourceDefinition>();
            // A new instance therefore always starts with one source.
            DescriptionSources.Add(DescriptionSourceDefinition.DefaultTestDefinition);
        }

        public void Dispose()
        {
            DetachStateHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false this does nothing. The invocation list is copied first so each
        /// handler can be removed while looping over the copy.
        /// </summary>
        public void DetachStateHandlers(bool disposing)
        {
            if (!disposing) return;
            if (StateChanged == null) return;

            var handlers = StateChanged.GetInvocationList();
            for (var i = 0; i < handlers.Length; i++)
            {
                StateChanged -= (EventHandler)handlers[i];
            }
        }

        #region - XML Import (IXmlReader) -

        /// <summary>
        /// Clearing here makes the loaded list replace the constructor's default source rather than
        /// add to it.
        /// </summary>
        public void InitializeReader(MlReader reader)
        {
            DescriptionSources.Clear();
        }

        /// <summary>
        /// Returns true when the node name is known and handled. It returns false for unknown names
        /// and for an unparsable parameterBehaviorSource. Most values go straight into fields, so
        /// loading them neither sets UpdateRequired nor raises StateChanged.
        /// </summary>
        public bool Import(MlReader reader, string nodeName)
        {
            if (nodeName == "layoutStyle")
            {
                _layoutStyle = GuidedTroubleshootingLayoutStyleClass.ParseLayoutStyle(reader.ReadTextAsString(nodeName));
            }

            else if (nodeName == "defaultPassText")
            {
                _defaultPassText = reader.ReadTextAsString(nodeName);
            }

            else if (nodeName == "defaultFailText")
            {
                _defaultFailText = reader.ReadTextAsString(nodeName);
            }

            else if (nodeName == ("descriptionSources"))
            {
                // ReadNodeArray passes each descriptionSource child to ReadDescriptionSource.
                reader.ReadNodeArray("descriptionSource", ReadDescriptionSource);
            }

            else if (nodeName == "parameterBehaviorSource")
            {
                ParameterBehaviorSource result;
                // On parse failure the current value is kept. On success the assignment goes
                // through the property, so it can set UpdateRequired.
                if (!ParameterBehaviorSourceClass.TryParseValue(reader.ReadTextAsString(nodeName), out result)) return false;
                ParameterBehaviorSource = result;
            }

            else if (nodeName == "parameterAttribute")
            {
                _parameterAttribute = reader.ReadTextAsString(nodeName);
            }

            else if (nodeName == "testCodeAttribute")
            {
                _testCodeAttribute = reader.ReadTextAsString(nodeName);
            }

            else if (nodeName == "remoteCommandAttribute")
            {
                _remoteCommandAttribute = reader.ReadTextAsString(nodeName);
            }

            else if (nodeName == "remoteParameterAttribute")
            {
                _remoteParameterAttribute = reader.ReadTextAsString(nodeName);
            }

            else if (nodeName == "defaultRemoteTestHost")
            {
                _defaultRemoteTestHost = reader.ReadTextAsString(nodeName);
            }

            else if (nodeName == "remoteTestTCPPort")
            {
                // The element name differs from the property name but matches the one
                // WriteSettings writes.
                _defaultRemoteTestTCPPort = reader.ReadTextInt(nodeName);
            }

            else
            {
                return false;
            }

            return true;
        }

        public bool ReadDescriptionSource(MlReader reader, string nodeName)
        {
            if (nodeName != "descriptionSource") return false;

            var source = reader.ReadClassData<DescriptionSourceDefinition>(nodeName);
            // A source that reads as null still counts as handled; it is simply not added.
            if (source == null) return true;

            DescriptionSources.Add(source);

            return true;
        }

        public void ReaderPostProcessing(MlReader reader)
        {
            // Covers a file with no sources or an empty descriptionSources element, so the list is
            // never left empty after loading.
            if (DescriptionSources.Count == 0)
            {
                DescriptionSources.Add(DescriptionSourceDefinition.DefaultTestDefinition);
            }

            for (var i = 0; i < DescriptionSources.Count; i++)
            {
                // Sort order comes from file position: three sources read in order get 0, 1 and 2.
                // The sort that follows then keeps that order.
                DescriptionSources[i].SortOrder = i;
            }

            SortDescriptionSources();
        }

        #endregion

        #region - XML Export -

        /// <summary>
        /// Sorting by the existing SortOrder before renumbering keeps the current order while
        /// closing gaps. For SortOrder values {5, 2, 9}, the list is sorted to 2, 5, 9 and
        /// renumbered 0, 1, 2.
        /// </summary>
        public void WriteSettings(XmlWriter writer)
        {
            SortDescriptionSources();

            for (var i = 0; i < DescriptionSources.Count; i++)
            {
                var current = DescriptionSources[i];
                var tempSortOrder = i;
                current.SortOrder = tempSortOrder;
            }

            SortDescriptionSources();

            writer.WriteStartElement("testDefaults");
            writer.WriteElementString("layoutStyle", GuidedTroubleshootingLayoutStyleExtensions.GetLayoutStringValue(_layoutStyle));
            writer.WriteElementString("defaultPassText", _defaultPassText);
            writer.WriteElementString("defaultFailText", _defaultFailText);
            writer.WriteElementString("parameterBehaviorSource", ParameterBehaviorSourceClass.GetStringValue(_parameterBehaviorSource));

            // Empty or null attributes are left out. A later load then leaves those fields at
            // whatever they already hold.
            if (!string.IsNullOrEmpty(_parameterAttribute))
            {
                writer.WriteElementString("parameterAttribute", _parameterAttribute);
            }

            if (!string.IsNullOrEmpty(_testCodeAttribute)) writer.WriteElementString("testCodeAttribute", _testCodeAttribute);
            if (!string.IsNullOrEmpty(_remoteCommandAttribute)) writer.WriteElementString("remoteCommandAttribute", _remoteCommandAttribute);
            if (!string.IsNullOrEmpty(_remoteParameterAttribute)) writer.WriteElementString("remoteParameterAttribute", _remoteParameterAttribute);

            writer.WriteElementString("defaultRemoteTestHost", _defaultRemoteTestHost);
            // The port is written as plain integer text, which ReadTextInt reads back.
            writer.WriteElementString("remoteTestTCPPort", _defaultRemoteTestTCPPort.ToString());

            WriteDescriptionSources(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each source writes its own element, in current list order, so callers should sort first,
        /// as WriteSettings does.
        /// </summary>
        public void WriteDescriptionSources(XmlWriter writer)
        {
            writer.WriteStartElement("descriptionSources");
            foreach (var source in DescriptionSources)
            {
                source.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Called only from the UpdateRequired setter; the sender is this instance.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }
        
        /// <summary>
        /// List.Sort is not stable, so sources with equal SortOrder may change places; renumbering
        /// beforehand gives every source a distinct value.
        /// </summary>
        public void SortDescriptionSources()
        {
            DescriptionSources.Sort(DescriptionSourceDefinition.CompareBySortOrder);
        }
    }
}
