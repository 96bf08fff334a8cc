/*
 * Holds the display options of a fault-group information design (six flags and two attribute-name
 * strings) and moves them between memory, a versioned binary project stream and XML. The property
 * setters raise UpdateRequired only when a value actually changes. Read and Import assign the
 * fields directly, so loading never raises that flag. Read must consume values in exactly the
 * order Write emits them, after the base class data, and the version number written first decides
 * whether the final flag is present. Import handles one named attribute per call and lets the base
 * class try the name first.
 */
using System;
using System.Xml;
using System.Linq;

using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Info
{
    class FaultGroupInfoDesign : InfoDesign
    {
        /// <summary>
        /// Version written ahead of this class's binary block. Read treats anything below 3 as
        /// lacking the trailing displayItemDescription flag, so raising this number needs a
        /// matching branch in Read.
        /// </summary>
        private static readonly short FILEVER = 3;
        #region -- Type Identification

        public override InfoType InfoType
        {
            get
            {
                return InfoType.FaultGroupInfoDesign;
            }
        }
        #endregion

        #region -- Fields

        private bool displayContext;
        private bool displayItemDescription;
        private bool displayRootFailures;
        private bool displayRepairDetails;
        private bool displayItemDetails;
        private bool displayRootFailureDetails;
        /// <summary>
        /// Both strings stay null until set, read or imported, because neither the constructors nor
        /// InitializeDefaults assign them.
        /// </summary>
        private string itemAttribute;
        private string failureAttribute;
        #endregion

        /// <summary>
        /// Determines whether the Application Context information is included in the information display.
        /// </summary>
        public bool DisplayContext
        {
            get
            {
                return this.displayContext;
            }
            set
            {
                // Reassigning the current value (for example true over true) leaves UpdateRequired
                // untouched, so only real edits mark the design for update.
                if (this.displayContext != value)
                {
                    this.displayContext = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Determines whether the item attribute values are included in the information display.
        /// </summary>
        public bool DisplayItemDescription
        {
            get
            {
                return this.displayItemDescription;
            }
            set
            {
                if (this.displayItemDescription != value)
                {
                    this.displayItemDescription = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Determines whether the Root Failure information is included in the information display.
        /// </summary>
        public bool DisplayRootFailures
        {
            get
            {
                return this.displayRootFailures;
            }
            set
            {
                if (this.displayRootFailures != value)
                {
                    this.displayRootFailures = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Determines whether the Repair information is included in the information display.
        /// </summary>
        public bool DisplayRepairDetails
        {
            get
            {
                return this.displayRepairDetails;
            }
            set
            {
                if (this.displayRepairDetails != value)
                {
                    this.displayRepairDetails = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public bool DisplayItemDetails
        {
            get
            {
                return this.displayItemDetails;
            }
            set
            {
                if (this.displayItemDetails != value)
                {
                    this.displayItemDetails = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public bool DisplayRootFailureDetails
        {
            get
            {
                return this.displayRootFailureDetails;
            }
            set
            {
                if (this.displayRootFailureDetails != value)
                {
                    this.displayRootFailureDetails = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public string ItemAttribute
        {
            get
            {
                return this.itemAttribute;
            }
            set
            {
                // String != compares contents, so an equal new string marks no update, but null
                // and string.Empty count as different values.
                if (this.itemAttribute != value)
                {
                    this.itemAttribute = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public string FailureAttribute
        {
            get
            {
                return this.failureAttribute;
            }
            set
            {
                if (this.failureAttribute != value)
                {
                    this.failureAttribute = value;
                    this.UpdateRequired = true;
                }
            }
        }
        #region -- Ctor

        /// <summary>
        /// Leaves every field at its language default of false or null; callers wanting the display
        /// defaults also need InitializeDefaults.
        /// </summary>
        public FaultGroupInfoDesign()
        {
        }

        /// <param name="loading">
        /// true if the object is created during a project load, otherwise false.
        /// </param>
        public FaultGroupInfoDesign(bool loading) : base(loading)
        {
        }
        #endregion

        #region -- Type Specific Methods

        /// <summary>
        /// Sets the default property values of this instance.
        /// </summary>
        public override void InitializeDefaults()
        {
            // Base defaults are applied first. Afterwards only four flags are set here, so
            // displayItemDetails, displayRootFailureDetails and both attribute strings keep
            // whatever values they had.
            base.InitializeDefaults();
            this.displayContext = true;
            this.displayItemDescription = false;
            this.displayRootFailures = true;
            this.displayRepairDetails = true;
        }

        /// <summary>
        /// Populates the property values of this instance from the binary file.
        /// </summary>
        /// <param name="reader">
        /// The binary file reader.
        /// </param>
        public override void Read(ProjectReader reader)
        {
            // The base class data comes first in the stream, so it must be read first to position
            // the reader at this class's version number.
            base.Read(reader);
            // A version 3 block carries nine values after this number and an older block carries
            // eight. The check below relies on this.
            short version = reader.ReadInt16();
            this.displayContext = reader.ReadBool();
            this.displayRootFailures = reader.ReadBool();
            this.displayRepairDetails = reader.ReadBool();
            this.displayItemDetails = reader.ReadBool();
            this.displayRootFailureDetails = reader.ReadBool();
            this.itemAttribute = reader.ReadString();
            this.failureAttribute = reader.ReadString();
            // For a version 2 block the data ends after failureAttribute. Returning here leaves
            // displayItemDescription at whatever value the instance already held.
            if (version < 3) //Older Version
                return;            
            this.displayItemDescription = reader.ReadBool();
        }

        /// <summary>
        /// Writes the property values of this instance to the binary file.
        /// </summary>
        /// <param name="writer">
        /// The binary file stream writer.
        /// </param>
        /// <returns>
        /// The byte length of the data written to the stream.
        /// </returns>
        public override int Write(ProjectWriter writer)
        {
            // The returned size starts from the base class byte count and adds the byte count
            // reported by each writer call below.
            int size = base.Write(writer);
            size += writer.Write(FILEVER);
            size += writer.Write(this.displayContext);
            size += writer.Write(this.displayRootFailures);
            size += writer.Write(this.displayRepairDetails);
            size += writer.Write(this.displayItemDetails);
            size += writer.Write(this.displayRootFailureDetails);
            size += writer.Write(this.itemAttribute);
            size += writer.Write(this.failureAttribute);
            // Written last to match Read, which reads this flag only when the stored version is at
            // least 3. Moving it would misalign every value that follows it.
            size += writer.Write(displayItemDescription);
            return size;
        }

        /// <summary>
        /// Populates the property values of this instance from the xml file.
        /// </summary>
        /// <param name="reader">
        /// The xml file reader.
        /// </param>
        public override bool Import(MlReader reader, string name)
        {
            // A true result means the base class consumed this attribute, so it is not matched
            // again here.
            if (base.Import(reader, name))
                return true;
            // Each branch reads a single attribute by name. The third argument passed to
            // XmlMl.ReadAttribute is false for the flags and string.Empty for the attribute names.
            if (name == Strings.DisplayContextElementName)
                this.displayContext = XmlMl.ReadAttribute(reader, name, false);
            else if (name == Strings.DisplayItemDescriptionElementName)
                this.displayItemDescription = XmlMl.ReadAttribute(reader, name, false);
            else if (name == Strings.DisplayRootFailuresElementName)
                this.displayRootFailures = XmlMl.ReadAttribute(reader, name, false);
            else if (name == Strings.DisplayRepaireDetailsElementName)
                this.displayRepairDetails = XmlMl.ReadAttribute(reader, name, false);
            else if (name == Strings.DisplayItemDetailsElementName)
                this.displayItemDetails = XmlMl.ReadAttribute(reader, name, false);
            else if (name == Strings.DisplayRootFailureDetailsElementName)
                this.displayRootFailureDetails = XmlMl.ReadAttribute(reader, name, false);
            else if (name == Strings.ItemAttributeElementName)
                this.itemAttribute = XmlMl.ReadAttribute(reader, name, string.Empty);
            else if (name == Strings.FailureAttributeElementName)
                this.failureAttribute = XmlMl.ReadAttribute(reader, name, string.Empty);
            else
                return false;
            // Returning true tells the caller the name was recognized; a name matching no branch
            // falls to the else and yields false.
            return true;
        }

        /// <summary>
        /// Writes the property values of this instance to the xml file.
        /// </summary> 
        /// <param name="writer">
        /// The xml file writer.
        /// </param>
        public override void WriteXml(XmlWriter writer)
        {
            // The element is opened before the base call, so any attributes the base writes land
            // on this same element, ahead of the ones below.
            writer.WriteStartElement(Strings.EvralixDesignElementName);
            base.WriteXml(writer);
            // bool.ToString yields the text True or False.
            writer.WriteAttributeString(Strings.DisplayContextElementName, this.displayContext.ToString());
            writer.WriteAttributeString(Strings.DisplayItemDescriptionElementName, this.displayItemDescription.ToString());
            writer.WriteAttributeString(Strings.DisplayRootFailuresElementName, this.displayRootFailures.ToString());
            writer.WriteAttributeString(Strings.DisplayRepairDetailsElementName, this.displayRepairDetails.ToString());
            writer.WriteAttributeString(Strings.DisplayItemDetailsElementName, this.displayItemDetails.ToString());
            writer.WriteAttributeString(Strings.DisplayRootFailureDetailsElementName, this.displayRootFailureDetails.ToString());
            writer.WriteAttributeString(Strings.ItemAttributeElementName, this.itemAttribute);
            writer.WriteAttributeString(Strings.FailureAttributeElementName, this.failureAttribute);
            // Closes the element opened above, so each design produces one element holding all of
            // its attributes.
            writer.WriteEndElement();
        }
      #endregion
    }
}
