/*
 * Holds a set of script strings and two child detail objects, and tracks whether anything has
 * changed. A change in either child raises that child's StateChanged, which sets UpdateRequired,
 * which in turn raises this object's StateChanged. Import sends an XML element to the matching
 * child by its name. WriteXml writes both children inside one wrapping element.
 */
using System;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Project.TRD
{
    internal class TRDDefinition : IXmlReader, IXmlWrite
    {
        public event EventHandler StateChanged;

        private bool _updateRequired;

        void OnUpdateStateChanged(EventArgs e)
        {
            if(StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        public string TRDDocumentScript { get; set; }


        public string CoverSheetScript { get; set; }
        public string ApprovalSheetScript { get; set; }
        public string RevisionSummarySheetScript { get; set; }
        public string UUTDataSummarySheetScript { get; set; }
        public string MinimumDataRequirementsScript { get; set; }
        public string UUTDescriptiveInformationScript { get; set; }
        public string TheoryOfOperationScript { get; set; }
        public string OperatingInstructionsScript { get; set; }
        public string UUUDrawingCoverSheetScript { get; set; }
        public TRDDetails TRDDetails { get; private set; }
        public UUTDetails UUTDetails { get; private set; }

        public bool UpdateRequired
        {
            get
            {
                return _updateRequired;
            }
            set
            {
                _updateRequired = value;
                // Raised on every set, even when the value is unchanged or false.
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        public void ClearUpdateRequired()
        {
            // Clears the flag without raising StateChanged, unlike the property setter.
            _updateRequired = false;
        }

        
        public TRDDefinition()
        {
            TRDDetails = new TRDDetails();

            _updateRequired = false;

            
            UUTDetails = new UUTDetails();

            // Subscribed only after both children exist, so any later change in either child marks
            // this object as needing an update.
            UUTDetails.StateChanged += Child_UpdateStateChanged;
            TRDDetails.StateChanged += Child_UpdateStateChanged;
        }

        void Child_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        public void ResetState()
        {
            // Removes only subscribers of this object's own event; the handlers attached to the
            // children stay in place.
            DetachStateHandlers(true);
            GC.SuppressFinalize(this);
        }

        public void DetachStateHandlers(bool detach)
        {
            if (detach && StateChanged != null)
            {
                // Taking the invocation list first gives a fixed array to loop over while each
                // handler is removed from the event.
                Delegate[] handlers = StateChanged.GetInvocationList();
                for (int i = 0; i < handlers.Length; i++)
                {
                    StateChanged -= (EventHandler)handlers[i];
                }
            }
        }

        public bool Import(MlReader reader, string elementName)
        {
            // Returns false for element names it does not recognise and leaves both children
            // untouched, so the caller can handle that element elsewhere.
            if (elementName == StringResolver.GetString(74875))
            {
                reader.ReadObjectData<TRDDetails>(this.TRDDetails, elementName);
            }
            else if (elementName == StringResolver.GetString(74839))
            {
                reader.ReadObjectData<UUTDetails>(this.UUTDetails, elementName);
            }
            else
            {
                return (false);
            }

            return true;

        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(StringResolver.GetString(75189));

            // UUTDetails is written before TRDDetails inside the wrapping element.
            this.UUTDetails.WriteXml(writer);
            TRDDetails.WriteXml(writer);

            writer.WriteEndElement();
        }
    }
}
