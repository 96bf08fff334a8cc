/*
 * Records changes to design entities (design comments, modules, their attributes and ports) as
 * redline items and writes them out as indented text. Each RedlineItem constructor fills in the
 * entity identity, the value type and the old value read from the live object, and stamps the
 * current local time. Item-based constructors share InitializeItem, which calls Initialize, to set
 * the module identity. RedlineItemCollection holds the items in order and writes each one's
 * details inside a single "Redlining" block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

using EVRALIX.Project.Types;
using EVRALIX.Project.Types.Appearance;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.ports;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Controls;
using EVRALIX.Reports;


namespace EVRALIX.Redlining
{
    #region RedlineItem

    /// <summary>
    /// One redline entry that pairs an entity (and optionally a child such as an attribute or port)
    /// with the value type that changed, its old and new text, a source and a timestamp.
    /// </summary>
    internal class RedlineItem
    {
        #region Private Fields

        /// <summary>
        /// Standard .NET "G" pattern (short date plus long time) used by WriteDetails, formatted
        /// with the current culture.
        /// </summary>
        private static string dateformat = @"G";

        #endregion

        #region Constructors

        /// <summary>
        /// Design-comment entries are keyed and named by the comment's title, so EntityID and
        /// EntityName are identical.
        /// </summary>
        public RedlineItem( DesignComments dc, RedlineValueType rlValue, RedlineSource rlSource )
        {
            this.EntityType = RedlineEntityType.DesignComments;

            this.EntityID = dc.Title;
            this.EntityName = dc.Title;

            this.ChildID = string.Empty;
            this.ChildName = string.Empty;

            this.ValueType = rlValue;

            // Only the five design-comment value types pick an old value; any other value type
            // leaves OldValue null.
            if ( rlValue == RedlineValueType.DesignComments ) this.OldValue = dc.Title;
            else if ( rlValue == RedlineValueType.DesignComments_Revision ) this.OldValue = dc.Revision;
            else if ( rlValue == RedlineValueType.DesignComments_Status ) this.OldValue = dc.Status;
            else if ( rlValue == RedlineValueType.DesignComments_Contact ) this.OldValue = dc.Contact;
            else if ( rlValue == RedlineValueType.DesignComments_Description ) this.OldValue = dc.Description;

            // Unlike the Item constructor, the new value starts empty rather than as a copy of the
            // old one.
            this.NewValue = string.Empty;

            this.TechID = 0;

            this.Source = rlSource;
            this.TimeStamp = DateTime.Now;
            this.Comment = String.Empty;
        }
        /// <summary>
        /// Module-level entry; InitializeItem sets the identity first, then the old value is read
        /// from the item according to rlValue.
        /// </summary>
        public RedlineItem( Item item, RedlineValueType rlValue, RedlineSource rlSource, string oldVal = null )
        {
            this.InitializeItem( item, rlValue, rlSource );

            this.ChildID = String.Empty;
            this.ChildName = String.Empty;

            // Item_ID deliberately records an empty old value rather than reading any property of
            // the item.
            if ( rlValue == RedlineValueType.Item ) this.OldValue = item.Name;
            else if ( rlValue == RedlineValueType.Item_ID ) this.OldValue = string.Empty;
            else if ( rlValue == RedlineValueType.Item_Description ) this.OldValue = item.Description;
            else if ( rlValue == RedlineValueType.Item_FailureRate )
            {
                this.OldValue = item.FailureRate.ToString();
            }
            else if ( rlValue == RedlineValueType.Item_Appearance_Width
                      || rlValue == RedlineValueType.Item_Appearance_Height
                      || rlValue == RedlineValueType.Item_Appearance_Placement
                      || rlValue == RedlineValueType.Item_Appearance_Symbol
                      || rlValue == RedlineValueType.Item_Appearance_Color
                      || rlValue == RedlineValueType.Item_Appearance_Rotation
                      || rlValue == RedlineValueType.Item_Appearance_Size
                      || rlValue == RedlineValueType.Item_Appearance_TextFormat_Justification
                      || rlValue == RedlineValueType.Item_Appearance_TextFormat_VAlignment
                      || rlValue == RedlineValueType.Item_Appearance_TextFormat_TextRotation
                      || rlValue == RedlineValueType.Item_Appearance_HTMLColor
                    )
            {
                // Width and Color are read only when the item has an appearance; Height,
                // Placement, Rotation and Size pass the outer test but set no old value here, so
                // it stays null.
                if ( item.Appearance != null )
                {
                    if ( rlValue == RedlineValueType.Item_Appearance_Width )
                    {
                        // The Width entry records both dimensions through the localized
                        // width/height format, not the width alone.
                        this.OldValue = String.Format( LocString.Width0Height1, item.Appearance.Symbol.Width, item.Appearance.Symbol.Height );
                    }
                    else if ( rlValue == RedlineValueType.Item_Appearance_Color )
                    {
                        Color color = item.Appearance.Symbol.Color;
                        // The colour is stored as its signed 32-bit ARGB integer, e.g. opaque red
                        // (0xFFFF0000) becomes "-65536".
                        Int32 value = color.ToArgb();
                        this.OldValue = value.ToString();
                    }
                }

                if ( rlValue == RedlineValueType.Item_Appearance_Symbol )
                {
                    if ( item.Appearance != null )
                    {
                        this.OldValue = item.Appearance.Symbol.Symbol.Name;
                    }
                }

                if ( rlValue == RedlineValueType.Item_Appearance_HTMLColor )
                {
                    if ( item.Appearance != null )
                    {
                        // The HTML colour entry records the symbol's DefaultViewName as its old
                        // value.
                        this.OldValue = item.Appearance.Symbol.DefaultViewName;
                    }
                }

                if ( rlValue == RedlineValueType.Item_Appearance_TextFormat_Justification )
                {
                    if ( item.Appearance != null )
                    {
                        Justification just = item.Appearance.TextFormat.Justification;

                        this.OldValue = just.ToString();
                    }
                }

                if ( rlValue == RedlineValueType.Item_Appearance_TextFormat_VAlignment )
                {
                    if ( item.Appearance != null )
                    {
                        VAlignment vAlign = item.Appearance.TextFormat.VAlignment;

                        this.OldValue = vAlign.ToString();
                    }
                }

                if ( rlValue == RedlineValueType.Item_Appearance_TextFormat_TextRotation )
                {
                    if ( item.Appearance != null )
                    {
                        Int32 value = item.Appearance.TextFormat.TextRotate;

                        this.OldValue = value.ToString();
                    }
                }
            }
            // Copying the computed old value means a fresh entry starts with no difference between
            // old and new; Initialize ran before OldValue was set, so its copy is overwritten
            // here.
            this.NewValue = this.OldValue;

            this.Comment = String.Empty;

            this.Source = rlSource;
            this.TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Relies on the declared order of RedlineValueType: values from Item_Appearance_Placement
        /// up to (not including) Item_OPERequired are appearance values, subdivided into a
        /// placement band below Item_Appearance_Symbol, a symbol band below
        /// Item_Appearance_TextFormat_Justification, and the rest.
        /// </summary>
        private void InitializeObjectAppearance( ObjectAppearance appearance, RedlineValueType valueType )
        {
            if ( valueType < RedlineValueType.Item_Appearance_Placement || valueType >= RedlineValueType.Item_OPERequired )
            {
                // Out-of-range value types and a missing appearance both record the int.MinValue
                // marker instead of a real value.
                this.OldValue = int.MinValue.xToString();
            }
            else if ( ( appearance == null ) )
            {
                this.OldValue = int.MinValue.xToString();
            }
            else if ( valueType < RedlineValueType.Item_Appearance_Symbol )
            {
                ObjectPlacement placement = appearance.Placement;

                // Inside the placement band only the Placement type itself writes coordinates;
                // other types there leave OldValue unchanged unless the placement is null.
                if ( ( placement == null ) )
                {
                    this.OldValue = Int32.MinValue.xToString();
                }
                else if ( valueType == RedlineValueType.Item_Appearance_Placement )
                {
                    // Coordinates go through the localized X/Y format, so the text depends on the
                    // current language resources.
                    this.OldValue = String.Format( LocString.XYCoordinates, placement.X, placement.Y );
                }
            }
            else if ( valueType < RedlineValueType.Item_Appearance_TextFormat_Justification )
            {
                ObjectSymbol symbol = appearance.Symbol;

                if ( ( symbol == null ) )
                {
                    this.OldValue = Int32.MinValue.xToString();
                }
                else if ( valueType == RedlineValueType.Item_Appearance_Symbol )
                {
                    // A symbol wrapper with no underlying Symbol gets the same int.MinValue marker
                    // as a missing wrapper.
                    Symbol s = symbol.Symbol;

                    if ( ( s != null ) )
                    {
                        this.OldValue = s.Name;
                    }
                    else
                    {
                        this.OldValue = Int32.MinValue.xToString();
                    }
                }
                else if ( valueType == RedlineValueType.Item_Appearance_HTMLColor )
                {
                    this.OldValue = symbol.DefaultViewName;
                }
            }
        }

        private void InitializeTextFormat( ObjectAppearance appearance, RedlineValueType valueType )
        {
            if ( appearance != null )
            {
                ObjectText textFormat = appearance.TextFormat;
            }
        }

        /// <summary>
        /// Attribute entries use the attribute template's name as both child ID and child name; no
        /// old value is set, so OldValue and NewValue remain null.
        /// </summary>
        public RedlineItem( Item item, Attr attr, RedlineSource rlSource )
        {
            this.InitializeItem( item, RedlineValueType.Attr, rlSource );

            this.ChildID = this.ChildName = attr.Template.Name;
        }

        /// <summary>
        /// Port entries identify the child by the port's numeric ID rendered as decimal text, e.g.
        /// ID 7 gives ChildID "7".
        /// </summary>
        public RedlineItem( Item item, Port port, RedlineValueType valueType, RedlineSource rlSource )
        {
            this.InitializeItem( item, valueType, rlSource );

            Int32 val;

            val = port.ID;
            this.ChildID = val.ToString();

            this.ChildName = port.Name;

            if ( valueType == RedlineValueType.Port_Name )
            {
                this.OldValue = port.Name;
            }
            else if ( valueType == RedlineValueType.Port_PortTypeANSITag )
            {
                PortType portType = port.PortType;

                // The port-type old value is whatever PortType.ToString returns.
                this.OldValue = portType.ToString();
            }
        }

        /// <summary>
        /// Common setup for every module-based entry: value type, source and timestamp come from
        /// Initialize, then the entity is fixed as a Module keyed by its Hier_Ext_ID.
        /// </summary>
        private void InitializeItem( Item item, RedlineValueType valueType, RedlineSource source )
        {
            this.Initialize( valueType, source );

            this.EntityType = RedlineEntityType.Module;

            this.EntityID = item.Hier_Ext_ID;

            String P1 = item.GetContextPath();
            Boolean hasP1 = !String.IsNullOrEmpty( P1 );
            // When the item has a context path, the display name is path, then the localized
            // separator, then the item name; with an empty or null path it is just the item name.
            if ( hasP1 )
            {
                this.EntityName = String.Concat( P1, LocString.MotherFormat01, item.Name );
            }
            else
            {
                this.EntityName = item.Name;
            }
        }

        /// <summary>
        /// Copies OldValue into NewValue as it stands at call time, which is still unset when
        /// called from InitializeItem.
        /// </summary>
        private void Initialize( RedlineValueType valueType, RedlineSource source )
        {
            this.NewValue = this.OldValue;

            this.ValueType = valueType;

            this.Comment = String.Empty;

            this.Source = source;
            this.TimeStamp = DateTime.Now;
        }

        #region IIndexGrid Deserialize
        /// <summary>
        /// Rebuilds an entry from stored fields; Source is not a parameter, so it keeps the enum's
        /// default value.
        /// </summary>
        public RedlineItem( RedlineEntityType entityType, RedlineValueType valueType, String entityID, String entityName, String childID, String childName, String oldValue, String newValue, Int32 techID, DateTime timeStamp, String comment )
        {
            this.EntityType = entityType;
            this.ValueType = valueType;
            this.EntityID = entityID;
            this.EntityName = entityName;
            this.ChildID = childID;
            this.ChildName = childName;
            this.OldValue = oldValue;
            this.NewValue = newValue;
            this.TechID = techID;
            this.TimeStamp = timeStamp;
            this.Comment = comment;
        }
        #endregion

        #endregion

        #region Public Properties

        /// <summary>
        /// Entity identity and value type can only be set by constructors; the remaining properties
        /// stay writable for editing.
        /// </summary>
        public RedlineEntityType EntityType { get; private set; }

        public RedlineValueType ValueType { get; private set; }

        public String EntityID { get; private set; }

        public String EntityName { get; private set; }

        public String ChildID { get; set; }

        public String ChildName { get; set; }

        public String OldValue { get; set; }

        public String NewValue { get; set; }

        public Int32 TechID { get; set; }

        public RedlineSource Source { get; set; }

        public DateTime TimeStamp { get; set; }

        public String Comment { get; set; }

        #endregion

        #region IIndexGrid

        /// <summary>
        /// Emits tab-indented key=value lines between two "&lt;RedlineItem&gt;" marker lines;
        /// EntityName, ChildName, OldValue and Source are not written.
        /// </summary>
        public void WriteDetails( StringBuilder returnValue, Int32 tabIndex )
        {
            returnValue.Append( '\t', tabIndex ).Append( "<RedlineItem>\n" );

            returnValue.Append( '\t', tabIndex ).AppendFormat( "EntityType={0}\n", this.EntityType.ToString() );
            returnValue.Append( '\t', tabIndex ).AppendFormat( "EntityID={0}\n", this.EntityID );
            returnValue.Append( '\t', tabIndex ).AppendFormat( "ValueType={0}\n", this.ValueType.ToString() );

            // ChildID and Comment lines are skipped entirely when null or empty, so readers of
            // this text must treat those keys as optional.
            if ( !String.IsNullOrEmpty( this.ChildID ) )
            {
                returnValue.Append( '\t', tabIndex ).AppendFormat( "ChildID={0}\n", this.ChildID );
            }

            returnValue.Append( '\t', tabIndex ).AppendFormat( "NewValue={0}\n", this.NewValue );
            // The timestamp uses the "G" pattern in the current culture, so the text differs
            // between machines with different regional settings.
            returnValue.Append( '\t', tabIndex ).AppendFormat( "TimeStamp={0}\n", this.TimeStamp.ToString( dateformat ) );
            returnValue.Append( '\t', tabIndex ).AppendFormat( "TechID={0}\n", this.TechID );

            if ( !String.IsNullOrEmpty( this.Comment ) )
            {
                returnValue.Append( '\t', tabIndex ).AppendFormat( "Comment={0}\n", this.Comment );
            }

            returnValue.Append( '\t', tabIndex ).Append( "<RedlineItem>\n" );
        }

        #endregion
    }

    #endregion

    #region RedlineItemCollection

    /// <summary>
    /// Ordered list of redline entries; the order of the list is the order WriteItems emits them.
    /// </summary>
    internal class RedlineItemCollection
    {
        #region Private Fields

        private List<RedlineItem> _list;

        #endregion

        #region Constructors

        public RedlineItemCollection()
        {
            this._list = new List<RedlineItem>();
        }

        #endregion

        #region Public Properties

        public Int32 Count { get { return _list.Count; } }

        /// <summary>
        /// Out-of-range indexes, negative ones included, return null instead of throwing, so
        /// callers must check the result.
        /// </summary>
        public RedlineItem this[Int32 index]
        {
            get
            {
                if ( ( index >= 0 ) && ( index < _list.Count ) )
                {
                    return _list[index];
                }

                return null;
            }
        }

        #endregion

        #region IIndexGrid

        /// <summary>
        /// Wraps all entries in a "Redlining" header and braces and indents each entry one tab
        /// deeper; with tabIndex 1 the braces sit at one tab and item lines at two.
        /// </summary>
        public void WriteItems( StringBuilder returnValue, Int32 tabIndex )
        {
            returnValue.Append( '\t', tabIndex ).Append( "Redlining\n{\n" );
            foreach ( RedlineItem redlineItem in _list )
            {
                redlineItem.WriteDetails( returnValue, tabIndex + 1 );
            }
            returnValue.Append( '\t', tabIndex ).Append( "}\n" );
        }

        #endregion
    }

    #endregion
}
