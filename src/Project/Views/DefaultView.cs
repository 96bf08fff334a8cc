/*
 * Describes a default view by its name, view type, screen, dock location and auto-hide flag, and
 * moves that description to and from a binary project stream and XML. Both enums carry display
 * strings in StringValue attributes: the extension methods read those strings for XML output, and
 * the parse helpers scan every member for a matching string on import, falling back to Summary or
 * Document. DefaultView's property setters flag that an update is needed and raise StateChanged
 * once per false-to-true change of that flag, while Read and Import fill the backing fields
 * directly and raise nothing.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Enums;


namespace EVRALIX.Project.Views
{
    #region Enums
    /// <summary>
    /// Specifies a type of default view.
    /// </summary>
    public enum DefaultViewType : byte
    {
        /// <summary>
        /// Summary view.
        /// </summary>
        [StringValue("Summary")]
        Summary,

        /// <summary>
        /// Pane A view.
        /// </summary>
        [StringValue("Pane A")]
        PaneA,

        /// <summary>
        /// Pane B view.
        /// </summary>
        [StringValue("Pane B")]
        PaneB,

        /// <summary>
        /// Members take implicit values from 0 in declaration order, so Diagnostic is 3. Write
        /// stores that number as a byte and Read casts it back, so inserting or reordering members
        /// changes how saved records read back.
        /// </summary>
        [StringValue("Diagnostic")]
        Diagnostic,

        [StringValue("Docked")]
        Docked,

        [StringValue("Newest")]
        Newest,
    }

    /// <summary>
    /// Finds the declared field whose name matches the value's ToString and reads its StringValue
    /// attribute. This lookup only resolves for values that are declared members.
    /// </summary>
    internal static class DefaultViewTypeExtensions
    {
        /// <summary>
        /// Returns a string used to identify a view.
        /// </summary>
        public static string GetViewTypeName(this DefaultViewType a)
        {
            // The false argument skips inherited attributes. The cast is valid because
            // GetCustomAttributes is filtered to a single attribute type.
            StringValueAttribute[] os = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            if (os.Length > 0)
            {
                return os[0].Value;
            }
            // A member without a StringValue attribute yields an empty string. Such a member can
            // then only be matched by ParseViewType when the input is also empty.
            return "";
        }
    }

    internal class DefaultViewTypeClass
    {
        /// <summary>
        /// Compares the input against each member's display text, case-sensitively and in value
        /// order, and returns the first match. For example, "Pane B" gives PaneB, while "pane b" or
        /// any unknown text falls through to Summary.
        /// </summary>
        public static DefaultViewType ParseViewType(string a)
        {
            foreach (DefaultViewType t in Enum.GetValues(typeof(DefaultViewType)))
            {
                if (DefaultViewTypeExtensions.GetViewTypeName(t) == a)
                {
                    return t;
                }
            }
            return DefaultViewType.Summary;
        }
    }

    /// <summary>
    /// Specifies a type of docking location.
    /// </summary>
    public enum DockLocation : byte
    {
        /// <summary>
        /// Document.
        /// </summary>
        [StringValue("Document")]
        Document,

        /// <summary>
        /// Top.
        /// </summary>
        [StringValue("Top")]
        Top,

        /// <summary>
        /// Top left.
        /// </summary>
        [StringValue("Top Left")]
        TopLeft,

        /// <summary>
        /// Middle left.
        /// </summary>
        [StringValue("Middle Left")]
        MiddleLeft,

        /// <summary>
        /// Bottom left.
        /// </summary>
        [StringValue("Bottom Left")]
        BottomLeft,

        /// <summary>
        /// Left.
        /// </summary>
        [StringValue("Left")]
        Left,

        /// <summary>
        /// Bottom.
        /// </summary>
        [StringValue("Bottom")]
        Bottom,

        /// <summary>
        /// Top right.
        /// </summary>
        [StringValue("Top Right")]
        TopRight,

        /// <summary>
        /// Middle right.
        /// </summary>
        [StringValue("Middle Right")]
        MiddleRight,

        /// <summary>
        /// Bottom right.
        /// </summary>
        [StringValue("Bottom Right")]
        BottomRight,

        /// <summary>
        /// Right.
        /// </summary>
        [StringValue("Right")]
        Right,

        /// <summary>
        /// Floating window.
        /// </summary>
        [StringValue("Floating Window")]
        Float,
        /// <summary>
        /// These aliases share the numeric value of an earlier member and carry the same display
        /// text. GetDockLocationName therefore returns the same string whichever field name
        /// ToString picks, and parsing "Bottom" yields value 6 either way.
        /// </summary>
        [StringValue("Bottom")] DockBottom = Bottom,
        [StringValue("Bottom")] AutoHideBottom = Bottom,
        [StringValue("Left")] AutoHideLeft = Left,
        [StringValue("Top Left")] LeftTop = TopLeft,
        [StringValue("Document")] TabbedDocument = Document,
    }

    internal static class DockLocationExtensions
    {
        /// <summary>
        /// Works like GetViewTypeName: it reflects on the field named by ToString and returns its
        /// StringValue text, or an empty string when that field has no such attribute.
        /// </summary>
        public static string GetDockLocationName(this DockLocation a)
        {
            StringValueAttribute[] os = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            if (os.Length > 0)
            {
                return os[0].Value;
            }
            return "";
        }

        /// <summary>
        /// Only the four corner positions pick a side. MiddleLeft, Left, Right, Top, Bottom,
        /// Document and Float all give Center.
        /// </summary>
        public static DockAlignment GetDockAlignment(this DockLocation a)
        {
            switch (a)
            {
                case DockLocation.TopLeft:
                case DockLocation.BottomLeft:
                    return DockAlignment.Left;
                case DockLocation.TopRight:
                case DockLocation.BottomRight:
                    return DockAlignment.Right;
                default:
                    return DockAlignment.Center;
            }
        }

        /// <summary>
        /// Maps a location to a docking state. Document and Float ignore isDockable. Every other
        /// location gives a docked side when isDockable is true, and otherwise an auto-hidden
        /// floating state chosen by side. For example, MiddleRight with false gives
        /// FloatingAutoHiddenBottomRight.
        /// </summary>
        public static DockState GetDockState(this DockLocation a, bool isDockable)
        {
            switch (a)
            {
                case DockLocation.Document:
                    return DockState.Document;
                case DockLocation.Top:
                    if (isDockable)
                    {
                        return DockState.DockedTop;
                    }
                    return DockState.FloatingAutoHiddenTopLeft;
                case DockLocation.Left:
                case DockLocation.TopLeft:
                case DockLocation.MiddleLeft:
                case DockLocation.BottomLeft:
                    if (isDockable)
                    {
                        return DockState.DockedLeft;
                    }
                    return DockState.FloatingAutoHiddenTopLeft;
                case DockLocation.Bottom:
                    if (isDockable)
                    {
                        return DockState.DockedBottom;
                    }
                    return DockState.FloatingAutoHiddenBottomLeft;
                case DockLocation.Right:
                case DockLocation.TopRight:
                case DockLocation.MiddleRight:
                case DockLocation.BottomRight:
                    if (isDockable)
                    {
                        return DockState.DockedRight;
                    }
                    return DockState.FloatingAutoHiddenBottomRight;
                case DockLocation.Float:
                    return DockState.Float;
                // All twelve declared values are matched above, and the aliases share their
                // values. So this branch is reached only by an undeclared number, such as an
                // unknown byte cast in Read.
                default:
                    return DockState.FloatingTopLeft;
            }
        }
    }

    internal class DockLocationClass
    {
        /// <summary>
        /// Returns the first member whose display text equals the input exactly, and Document when
        /// none does.
        /// </summary>
        public static DockLocation ParseDockLocation(string a)
        {
            foreach (DockLocation t in Enum.GetValues(typeof(DockLocation)))
            {
                if (DockLocationExtensions.GetDockLocationName(t) == a)
                {
                    return t;
                }
            }
            return DockLocation.Document;
        }
    }
    #endregion //Enums

    /// <summary>
    /// Represents a default view in Design Viewer.
    /// </summary>
    internal sealed class DefaultView : IDSISerializer, IXmlReader
    {
        #region Protected/Private
        /// <summary>
        /// Written as the leading Int16 of every binary record. Read consumes that slot without
        /// checking it.
        /// </summary>
        private static readonly Int16 FILEVER = (Int16)ResourceArrays.GetInt32Element(5);

        /// <summary>
        /// Occurs when the value of the UpdateRequired property changes.
        /// </summary>
        private EventHandler UpdateStateChanged;

        /// <summary>
        /// Stores the value of the Name property.
        /// </summary>
        private string name;

        /// <summary>
        /// Stores the value of the ViewType property.
        /// </summary>
        private DefaultViewType viewType;

        /// <summary>
        /// Stores the value of the Screen property.
        /// </summary>
        private int screen;

        /// <summary>
        /// Stores the value of the Location property.
        /// </summary>
        private DockLocation location;

        /// <summary>
        /// Stores the value of the AutoHide property.
        /// </summary>
        private bool autoHide;

        /// <summary>
        /// Stores the value of the UpdateRequired property.
        /// </summary>
        private bool updateRequired;

        /// <summary>
        /// Raises the StateChanged event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }
        #endregion //Protected/Private

        #region Public
        /// <summary>
        /// Custom accessors update the delegate without a lock. Each pass combines or removes the
        /// handler on a snapshot and swaps it in only if the field still holds that snapshot. If
        /// another thread changed the field in between, the loop retries with the newer value.
        /// </summary>
        public event EventHandler StateChanged
        {
            add
            {
                EventHandler oldEvent;
                EventHandler newEvent = null;
                EventHandler existingEvent = UpdateStateChanged;
                do
                {
                    oldEvent = existingEvent;
                    newEvent = (EventHandler)Delegate.Combine(oldEvent, value);
                    existingEvent = System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, newEvent, oldEvent);
                } while (oldEvent != existingEvent);
            }
            remove
            {
                EventHandler oldEvent;
                EventHandler newEvent = null;
                EventHandler existingEvent = UpdateStateChanged;
                do
                {
                    oldEvent = existingEvent;
                    // Delegate.Remove drops the last matching occurrence. Removing a handler that
                    // is not subscribed leaves the list unchanged, so the swap still succeeds.
                    newEvent = (EventHandler)Delegate.Remove(oldEvent, value);
                    existingEvent = System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, newEvent, oldEvent);
                } while (oldEvent != existingEvent);
            }
        }

        /// <summary>
        /// Gets or sets the name of the default view.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // The equality guard means that assigning the current value neither flags an
                // update nor raises the event.
                if ((name == value))
                {
                    return;
                }
                name = value;
                // Goes through the UpdateRequired setter, so StateChanged fires only if the flag
                // was false. For example, changing Name and then Screen raises the event once, not
                // twice.
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the type of the default view.
        /// </summary>
        public DefaultViewType ViewType
        {
            get
            {
                return viewType;
            }
            set
            {
                if ((viewType == value))
                {
                    return;
                }
                viewType = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the screen that the view is assigned to.
        /// </summary>
        public int Screen
        {
            get
            {
                return screen;
            }
            set
            {
                if ((screen == value))
                {
                    return;
                }
                screen = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the default dock location.
        /// </summary>
        public DockLocation Location
        {
            get
            {
                return location;
            }
            set
            {
                if ((location == value))
                {
                    return;
                }
                location = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets whether the window is auto hiden.
        /// </summary>
        public bool AutoHide
        {
            get
            {
                return autoHide;
            }
            set
            {
                if ((autoHide == value))
                {
                    return;
                }
                autoHide = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets whether an update on the anchor location is required.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            // This is the only path that raises StateChanged. It fires on both transitions, true
            // to false as well as false to true, when the value is assigned through this property.
            set
            {
                if ((updateRequired == value))
                {
                    return;
                }
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Resets the UpdateRequired property.
        /// </summary>
        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }
        #endregion //Public

        #region Constructor
        /// <summary>
        /// A new instance starts with a null name and a screen of 0. The resets below therefore
        /// change values and flag an update, which ResetToDefaults then clears, leaving
        /// updateRequired false.
        /// </summary>
        public DefaultView()
        {
            ResetToDefaults();
        }
        #endregion //Constructor

        #region IDSISerialize
        /// <summary>
        /// Fields are read in the same order Write emits them: version, name, view-type byte,
        /// screen, location byte, auto-hide. Because the backing fields are set directly, loading
        /// does not flag an update.
        /// </summary>
        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            // The version value is read only to advance past it and is discarded.
            reader.ReadInt16();
            name = reader.ReadString();
            viewType = (DefaultViewType)reader.ReadByte();
            screen = reader.ReadInt32();
            location = (DockLocation)reader.ReadByte();
            autoHide = reader.ReadBoolean();
        }

        /// <summary>
        /// The returned size adds the count reported for the name to a fixed amount taken from
        /// ResourceArrays. The return values of the other writes are not summed.
        /// </summary>
        public int Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            int byteCount = 0;
            writer.Write(FILEVER);
            byteCount += writer.Write(name);
            writer.Write((Byte)viewType);
            writer.Write(screen);
            writer.Write((Byte)location);
            writer.Write(autoHide);
            return ResourceArrays.GetInt32Element(28) + byteCount;
        }
        #endregion //IDSISerialize

        #region IXmlReader
        /// <summary>
        /// Handles one child element per call and returns true when NodeName is one of the five
        /// known names, or false so the caller can deal with any other element. Fields are assigned
        /// directly, so importing raises no StateChanged.
        /// </summary>
        bool EVRALIX.Xml.IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
        {
            if ((NodeName.Equals(StringResolver.GetString(91391))))
            {
                name = reader.ReadElementContentAsString(NodeName);
            }
            else
            {
                if ((NodeName.Equals(StringResolver.GetString(91171))))
                {
                    // Unrecognised view-type text imports as Summary rather than failing.
                    viewType = DefaultViewTypeClass.ParseViewType(reader.ReadElementContentAsString(NodeName));
                }
                else
                {
                    if ((NodeName.Equals(StringResolver.GetString(90339))))
                    {
                        screen = reader.ReadElementContentAsInt(NodeName, null);
                    }
                    else
                    {
                        if ((NodeName.Equals(StringResolver.GetString(90348))))
                        {
                            // Unrecognised location text imports as Document rather than failing.
                            location = DockLocationClass.ParseDockLocation(reader.ReadElementContentAsString(NodeName));
                        }
                        else
                        {
                            if ((NodeName.Equals(StringResolver.GetString(90208))))
                            {
                                autoHide = reader.ReadElementContentAsBoolean(NodeName);
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one wrapper element holding five child elements. The enums are written as their
        /// display text rather than as numbers, matching what ParseViewType and ParseDockLocation
        /// look up on import.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(StringResolver.GetString(96277));
            writer.WriteElementString(StringResolver.GetString(95850), name);
            writer.WriteElementString(StringResolver.GetString(95403), viewType.GetViewTypeName());
            writer.WriteElementString(StringResolver.GetString(95871), screen.ToString());
            writer.WriteElementString(StringResolver.GetString(95822), location.GetDockLocationName());
            // bool.ToString produces "True" or "False".
            writer.WriteElementString(StringResolver.GetString(97108), autoHide.ToString());
            writer.WriteEndElement();
        }
        #endregion //IXmlReader

        #region Methods
        /// <summary>
        /// Resets the default view.
        /// </summary>
        public void ResetToDefaults()
        {
            // Assigning through the setters may raise StateChanged if the flag was false. AutoHide
            // is not touched here and keeps its current value.
            Name = string.Empty;
            ViewType = DefaultViewType.Summary;
            Screen = 1;
            Location = DockLocation.Document;
            // Cleared through the field after the setters ran, so the reset ends with no pending
            // update and raises no second event.
            updateRequired = false;
        }

        /// <summary>
        /// Closes the default view.
        /// </summary>
        public void CloseView()
        {
            // Passing true always removes every StateChanged subscriber.
            DetachAllHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Removes the handlers of the StateChanged event.
        /// </summary>
        /// <param name="disablePropertyChanged">true to remove all handlers of the StateChanged event; otherwise, false.</param>
        public void DetachAllHandlers(bool disablePropertyChanged)
        {
            // Nothing is removed when the caller passes false or when there are no subscribers.
            if (!disablePropertyChanged || UpdateStateChanged == null)
            {
                return;
            }
            // Iterates a snapshot of the invocation list, so removing handlers through the
            // accessor does not disturb the loop.
            Delegate[] af = UpdateStateChanged.GetInvocationList();
            for (int i = 0; i < af.Length; i++)
            {
                EventHandler eventHandler = (EventHandler)af[i];
                StateChanged -= eventHandler;
            }
        }

        public override string ToString()
        {
            // A freshly constructed view returns an empty string here, because the constructor
            // sets Name to string.Empty.
            return Name;
        }
        #endregion //Methods
    }
}
