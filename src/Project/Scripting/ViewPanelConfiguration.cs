using System;
using System.Xml;
using System.Security;
using System.Xml.Serialization;

using EVRALIX;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Scripting
{
    internal class PanelLayoutTypeClass
    {
        public static PanelLayoutType
            FindByName(string type)
        {
            // This is a linear search over all enum values; when nothing matches, the result is
            // the enum's zero value, so an unknown name cannot be told apart from that member.
            foreach (PanelLayoutType e in Enum.GetValues(typeof(PanelLayoutType)))
                if (PanelLayoutTypeExtensions.GetStringValue(e) == type)
                    return e;
            return default(PanelLayoutType);
        }
        
        public static PanelLayoutType
            FindByTitle(string type)
        {
            // Same search as FindByName, but it compares display text; unmatched titles also fall
            // back to the zero value.
            foreach (PanelLayoutType e in Enum.GetValues(typeof(PanelLayoutType)))
                if (PanelLayoutTypeExtensions.GetDisplayValue(e) == type)
                    return e;
            return default(PanelLayoutType);
        }
    }

    /// <summary>
    /// This defines the view selection by the user.
    /// </summary>
    public class ViewPanelConfiguration
        : IDSISerializer, IXmlReader, IDisposable
    {
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(361);

        #region Notification events

        public event EventHandler StateChanged;

        private void OnUpdateStateChanged( EventArgs e )
        {
            // The check and the call read the event field twice, so a handler removed on another
            // thread in between can cause a null call.
            if (StateChanged != null)
                StateChanged( this, e );
        }

        #endregion

        #region Members

        ///<summary>The unique identifier for the panel.</summary>
        public int panel;
         ///<summary>The category of report that must be satisfied for this to be chosen/default.</summary>
        public int viewCategoryID;
        ///<summary>The method by which the view who's details are show was chosen.</summary>
        public ViewSelectionType selectionType;
        ///<summary>The ID of the view source.</summary>
        public int viewDetailsID;
        ///<summary>The ID of the HTML view hierarchy node.</summary>
        public int viewDetailsHierID;
        ///<summary>The result scope of the chosen view.</summary>
        public ViewScope scope;
        ///<summary>The start page for the view.</summary>
        public int page;
        /// <summary>The sort order of the view.</summary>
        public int sortOrder;
        /// <summary>Whether the view is the default for the view scope.</summary>
        public bool isDefault;

        #endregion

        #region Component coding template "InstancePropertyGetFieldRead"

        /// <remarks>
        /// The design panel.
        /// </remarks>
        public int Panel
        {
            get { return panel; }
            set
            {
                // Setters skip equal values so an unchanged assignment neither marks the
                // configuration dirty nor raises StateChanged; the same pattern applies to every
                // property below.
                if (panel == value)
                    return; // Field set not required.
                panel = value;
                UpdateRequired = true;
            }
        }

        /// <remarks>
        /// The category of report that must be satisfied for this to be chosen/default.
        /// </remarks>
        public int ViewCategoryID
        {
            get { return viewCategoryID; }
            set
            {
                if (viewCategoryID == value)
                    return; // Field set not required.
                viewCategoryID = value;
                UpdateRequired = true;
            }
        }

        /// <remarks>
        /// The method by which the view was chosen.
        /// </remarks>
        public ViewSelectionType SelectionType
        {
            get { return selectionType; }
            set
            {
                if (selectionType == value)
                    return; // Field set not required.
                selectionType = value;
                UpdateRequired = true;
            }
        }

        /// <remarks>
        /// The ID of the view that should be shown for the panel.
        /// </remarks>
        public int ViewDetailsID
        {
            get { return viewDetailsID; }
            set
            {
                if (viewDetailsID == value)
                    return; // Field set not required.
                viewDetailsID = value;
                UpdateRequired = true;
            }
        }

        /// <remarks>
        /// The ID of the HTML view hierarchy node that should be shown for the panel
        /// if the view is an HTML view.
        /// </remarks>
        public int ViewDetailsHierID
        {
            get { return viewDetailsHierID; }
            set
            {
                if (viewDetailsHierID == value)
                    return; // Field set not required.
                viewDetailsHierID = value;
                UpdateRequired = true;
            }
        }

        /// <remarks>
        /// The clipping that has been applied to the report data to generate the view.
        /// </remarks>
        public ViewScope Scope
        {
            get { return scope; }
            set
            {
                if (scope == value)
                    return; // Field set not required.
                scope = value;
                UpdateRequired = true;
            }
        }

        /// <remarks>
        /// The start page for the view.
        /// </remarks>
        public int Page
        {
            get { return page; }
            set
            {
                if (page == value)
                    return; // Field set not required.
                page = value;
                UpdateRequired = true;
            }
        }

        /// <remarks>
        /// Whether the view is the default for the view scope.
        /// </remarks>
        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                if (isDefault == value)
                    return; // Field set not required.
                isDefault = value;
                UpdateRequired = true;
            }
        }

        #endregion

        /// <summary>
        /// Specifies whether the state of the information for the panel has changed from what it was
        /// when the illustration was loaded or when this property was last set,
        /// which ever was latest/last.
        /// </summary>

        protected bool updateRequired;

        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // Every assignment raises StateChanged, even when the value is unchanged, so
                // setting false after a save still notifies listeners.
                updateRequired = value;
                
                // Update control state.

                OnUpdateStateChanged( EventArgs.Empty );
            }
        }
        
        /// <summary>
        /// Clear update required flag.
        /// </summary>
        public void
            MarkUpdateRequired()
        {
            // Unlike the UpdateRequired setter, this clears the flag without raising StateChanged,
            // so listeners keep showing the old state.
            updateRequired =false;
        }

        public int SortOrder
        {
            get { return sortOrder; }
            set
            {
                if (sortOrder == value)
                    return; // Field set not required.
                sortOrder = value;
                UpdateRequired = true;
            }
        }


        /// <summary>
        /// New configurations start on page 1 with scope value 1; the other IDs stay zero until
        /// set.
        /// </summary>
        public ViewPanelConfiguration() 
        {
            panel =1;
            page = 1;
            scope = (ViewScope)1;
        }

        public ViewPanelConfiguration(int panel)
        {
            this.panel = panel;
            page = 1;
            scope = (ViewScope)1;
        }

        public ViewPanelConfiguration(
            int panel,
            int viewCategoryID,
            int viewDetailsID,
            int viewDetailsHierID,
            int page
        )
        {
            this.panel = panel;
            this.viewCategoryID = viewCategoryID;
            this.viewDetailsID = viewDetailsID;
            this.viewDetailsHierID = viewDetailsHierID;
            // Scope is fixed to 1 here as well, and SelectionType and IsDefault keep their zero
            // defaults.
            this.scope = (ViewScope)1;
            this.page = page;
    }


        /// <summary>
        /// Construct a copy.
        /// </summary>
        /// 
        private ViewPanelConfiguration(ViewPanelConfiguration configuration)
        {
            panel = configuration.panel;
            this.scope = configuration.scope;
            this.viewCategoryID = configuration.viewCategoryID;
            this.selectionType = configuration.selectionType;
            // This goes through the property, so the copy starts with UpdateRequired set whenever
            // the source has a nonzero hierarchy ID, and a handler attached later sees that flag.
            this.ViewDetailsHierID = configuration.ViewDetailsHierID;
            this.page = configuration.Page;
            isDefault = configuration.isDefault;
            // SortOrder is not copied; every clone starts at zero.
            sortOrder = 0;
            viewDetailsID = configuration.viewDetailsID;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Detaching all handlers lets subscribers be collected even if this object is still
            // referenced; events raised afterwards reach nobody.
            ClearStateChangedHandlers( true );
            GC.SuppressFinalize( this );
        }

        public void ClearStateChangedHandlers( bool clear )
        {
            // Passing false leaves every subscriber attached.
            if (!clear)
                return;
            if (StateChanged == null)
                return;
            // Handlers are taken from a snapshot of the invocation list, so removing them one by
            // one does not disturb the loop.
            Delegate[] handlers = StateChanged.GetInvocationList();
            for (int i = 0; i < handlers.Length; i++)
                StateChanged -= (EventHandler)handlers[i];
        }

        #endregion

        #region IDSIXmlReader Members

        /// <summary>
        /// Copy an XML element to this object.
        /// </summary>
        public virtual bool
            Import(
                EVRALIX.Xml.MlReader reader
            ,   string name
            )
        {
            // Names are matched case-sensitively against the element names written by WriteXml. An
            // unknown name returns false and leaves every field unchanged, so the caller can
            // handle or skip it. SortOrder has no element and is never imported.
            if (name == "Panel")
                panel = reader.ReadInt32( name );
            else if (name == "ViewCategoryID")
                viewCategoryID = reader.ReadInt32( name );
            else if (name == "SelectionType")
                selectionType = ViewSelectionTypeClass.FindByStringValue( reader.ReadString( name ) );
            else if (name == "ViewDetailsID")
                viewDetailsID = reader.ReadInt32( name );
            else if (name == "ViewDetailsHierID")
                viewDetailsHierID = reader.ReadInt32( name );
            else if (name == "Scope")
                scope = ViewScopeClass.FindByStringValue( reader.ReadString( name ) );
            else if (name == "Page")
                page = reader.ReadInt32( name );
            else if (name == "IsDefault")
                isDefault = reader.ReadBoolean( name );
            else
                return false;
            // Import assigns fields directly, so loading from XML never sets UpdateRequired or
            // raises StateChanged.
            return true;
        }

        #endregion

      

        #region IDSIXmlWriter Members        
        
        /// <summary>
        /// Write the object node to an XML hierarchy.
        /// </summary>
        public void
            WriteXml(
                XmlWriter writer
            )
        {
            // SortOrder is not written, so it does not survive an XML round trip.
            writer.WriteStartElement( "Design" );
            {
                writer.WriteElementString( "Panel", panel.ToString() );
                writer.WriteElementString( "ViewCategoryID", viewCategoryID.ToString() );
                writer.WriteElementString( "SelectionType", ViewSelectionTypeExtensions.GetStringValue( selectionType ) );
                writer.WriteElementString( "ViewDetailsID", viewDetailsID.ToString() );
                writer.WriteElementString( "ViewDetailsHierID", viewDetailsHierID.ToString() );
                writer.WriteElementString( "Scope", ViewScopeExtensions.GetStringValue( scope ) );
                writer.WriteElementString( "Page", page.ToString() );
                // Boolean.ToString writes True or False, which ReadBoolean must accept on import.
                writer.WriteElementString( "IsDefault", isDefault.ToString() );
            }
            writer.WriteEndElement();
        }

        #endregion

        #region IDSISerializable Members

        /// <remarks>
        /// Deserialize the object from a serialization reader.
        /// </remarks>
        public virtual void
            Read(
                EVRALIX.Serialization.ProjectReader reader
            )
        {
            // The version read here decides whether the last two fields follow; files written at
            // or below the threshold version end after Page, so ViewDetailsHierID and IsDefault
            // keep their current values.
            short filever = reader.ReadInt16();
            panel = reader.ReadInt32();
            viewCategoryID = reader.ReadInt32();
            selectionType = (ViewSelectionType)reader.ReadByte();
            viewDetailsID = reader.ReadInt32();
            scope = (ViewScope)reader.ReadByte();
            page = reader.ReadInt32();
            if (ResourceArrays.GetInt32Element(5) < filever)
            {
                // This goes through the property, so reading a newer file sets UpdateRequired and
                // raises StateChanged, unlike the other fields, which are assigned directly.
                ViewDetailsHierID = reader.ReadInt32();
                isDefault = reader.ReadBoolean();
            }
            }
            
        /// <remarks>
        /// Serialize the object to a serialization writer.
        /// </remarks>
        public virtual int
            Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            // Field order and widths must match Read exactly: a short version, then Int32, Int32,
            // byte, Int32, byte, Int32, Int32, bool. Changing the order or a width corrupts every
            // field after it.
            writer.Write(FILEVER);
            writer.Write(panel);
            writer.Write(viewCategoryID);
            // The enum is narrowed to a byte, so only values 0 to 255 round-trip through Read.
            writer.Write((byte)selectionType);
            writer.Write(viewDetailsID);
            writer.Write((byte)scope);
            writer.Write(page);
            // These two fields are always written, but Read only takes them when the stored
            // version is above the threshold, so FILEVER must stay above it for them to be read
            // back.
            writer.Write(viewDetailsHierID);
            writer.Write(isDefault);
            // The returned value comes from the resource table and does not depend on how much was
            // written.
            return ResourceArrays.GetInt32Element(89);
        }
        
        #endregion 
        
        /// <remarks>
        /// Return a deep copy.
        /// </remarks>

        public ViewPanelConfiguration
            Clone()
        {
            return new ViewPanelConfiguration( this );
        }
    }
}
