/*
 * Holds color labels as a list and moves them through two formats. The binary form is an Int16
 * version, an Int32 count and then each label. The XML form is one element wrapping a child per
 * label, and it is read back one label per matching tag. GetOrCreateLabel looks up a label by id,
 * color and optionally pipe-ness, and appends a new one when none fits. Entity-type helpers test
 * enum values against fixed masks and turn flag values into comma-joined member names, which
 * FindByName matches to map a name back to a value.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace EVRALIX.Project.Types
{
    public class ColorLabelCollection : List<ColorLabel>, IDSISerializer, IXmlReader
    {
        bool clearingResults = false;

        public ColorLabelCollection()
        { }

        public void AddLabel(ColorLabel value)
        {
            this.Add(value);
        }

        public bool HasLabel(ColorLabel value)
        {
            return this.Contains(value);
        }

        public void ClearLabels()
        {
            this.Clear();
        }

        /// <summary>
        /// Reads in the same order Write uses: the Int16 version is read and discarded, then the
        /// count, then that many labels. Labels are appended after any already held, because
        /// nothing clears the list first.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            reader.ReadInt16();
            int cnt = reader.ReadInt32();
            int i = 0;

            while (i < cnt)
            {
                this.AddLabel(reader.ReadObject<ColorLabel>());
                i++;
            }
        }

        private static readonly Int16 FILEVER = 0;
        /// <summary>
        /// The returned total sums only what WriteObject reports for each label; the version and
        /// count written before them are not added in.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int cnt = 0;
            writer.Write(FILEVER);
            cnt = this.Count;
            writer.Write(cnt);
            int i = 0;
            int n = 0;

            while (i < cnt)
            {
                n += writer.WriteObject(this[i]);
                i++;
            }

            return n;
        }

        /// <summary>
        /// Keeps labels only when both parent ids match exactly, in list order, and returns an
        /// empty list when none do.
        /// </summary>
        public List<ColorLabel> FindByParent(int itm, int objectID)
        {
            List<ColorLabel> ret = new List<ColorLabel>();
            foreach (ColorLabel itr in this)
            {
                if (itr.Parent_Item_ID != itm)
                    continue;
                if (itr.Parent_Object_ID != objectID)
                    continue;
                ret.Add(itr);
            }
            return ret;
        }

        /// <summary>
        /// Returns false for any other tag and leaves the collection unchanged.
        /// </summary>
        public bool Import(MlReader reader, string tag)
        {
            if (tag == Constants.ARG_COLORLABELS)
                this.Add(reader.ReadClassData<ColorLabel>(tag));
            else return false;
            return true;
        }

        public void WriteXml(System.Xml.XmlWriter writer, string tag)
        {
            writer.WriteStartElement(tag);

            foreach (ColorLabel cl in this)
            {
                cl.WriteXml(writer, Constants.ARG_COLORLABEL);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Matches on HierID and color, and also on IsPipe when isPropagatePipes is set. Example:
        /// with a label of HierID 5, red, IsPipe true, the call (5, red, false, …, true) skips it
        /// and appends a new label; the same call with isPropagatePipes false finds it and adds
        /// nothing.
        /// </summary>
        public void GetOrCreateLabel(int navLinkID, Color tagColor, bool isPipeArray, bool isEquipment, bool isPropagatePipes)
        {
            bool found = false;
            ColorLabel cl = null;

            for (int i = 0, n = this.Count; i < n; i++)
            {
                Color labelColor;
                cl = this[i];
                if (cl.HierID != navLinkID)
                    continue;
                if (isPropagatePipes && !cl.IsPipe == isPipeArray)
                    continue;
                labelColor = cl.Color;
                if (labelColor.Equals(tagColor))
                {
                    found = true;
                    break;
                }
            }

            if ((!found))
            {
                cl = new ColorLabel();

                // Equipment labels carry the id as the object parent and other labels carry it as
                // the item parent; the unused parent id is set to 0.
                if (isEquipment)
                {
                    cl.Parent_Item_ID = 0;
                    cl.Parent_Object_ID = navLinkID;
                }
                else
                {
                    cl.Parent_Item_ID = navLinkID;
                    cl.Parent_Object_ID = 0;
                }
                cl.Color = tagColor;
                cl.IsPipe = isPipeArray;
                cl.Label = string.Empty;

                // Without propagation, LabelType keeps whatever value ColorLabel's constructor
                // sets.
                if (isPropagatePipes)
                {
                    if (isPipeArray)
                        cl.LabelType = ColorLabelType.Pipe;
                    else
                        cl.LabelType = ColorLabelType.Tag;
                }

                AddLabel(cl);
            }
        }
    }

    internal static class EntityTypeExtensions
    {
        /// <summary>
        /// Walks members in Enum.GetValues order and appends each one whose bits are all set in
        /// val, so multi-bit members also appear when val covers them.
        /// </summary>
        public static string FlagNamesToString(this EntityType val)
        {
            int i;
            var entities = (EntityType[])Enum.GetValues(typeof(EntityType));
            var ret = new System.Text.StringBuilder();

            for (i = 0; i < entities.Length; i++)
            {
                EntityType entity = entities[i];
                // A zero member always passes the mask test, so it is named only when val itself
                // is zero.
                if (entity == 0 && (ushort)val > 0)
                    continue;

                if ((val & entity) == entity)
                {
                    if (ret.Length > 0)
                        ret.Append(", ");
                    ret.Append(entity.ToString());
                }
            }
            return ret.ToString();
        }

        public static bool HasCoreFlags(this EntityType val)
        {
            return ((ushort)val & (ushort)EntityType.Design) == (ushort)EntityType.Design;
        }
        public static bool IsBaseFlag(this EntityType val)
        {
            return ((ushort)val & (ushort)EntityType.Item) == (ushort)EntityType.Item;
        }
        public static bool IsSecondaryFlag(this EntityType val)
        {
            return ((ushort)val & (ushort)EntityType.Function) == (ushort)EntityType.Function;
        }
        public static bool HasTertiaryFlag(this EntityType val)
        {
            return ((ushort)val & (ushort)EntityType.FailureMode) == (ushort)EntityType.FailureMode;
        }
        /// <summary>
        /// Unlike the other tests, this one is true when any single bit of FailureMode or Function
        /// is set.
        /// </summary>
        public static bool HasAnyLinkFlag(this EntityType val)
        {
            return (((ushort)val & (ushort)EntityType.FailureMode) | ((ushort)val & (ushort)EntityType.Function)) > 0;
        }
        public static bool HasExtendedFlags(this EntityType val)
        {
            return ((ushort)val & (ushort)EntityType.TestProcedure) == (ushort)EntityType.TestProcedure;
        }
        public static bool HasAllFlagBits(this EntityType val)
        {
            return ((ushort)val & (ushort)EntityType.Test) == (ushort)EntityType.Test;
        }
        public static bool HasLowNibbleFlags(this EntityType val)
        {
            return ((ushort)val & (ushort)EntityType.Maintenance) == (ushort)EntityType.Maintenance;
        }
        public static bool HasPartialFlags(this EntityType val)
        {
            return ((ushort)val & (ushort)EntityType.TestGroup) == (ushort)EntityType.TestGroup;
        }
    }

    internal class EntityTypeClass
    {
        public static EntityType FindByName(string val)
        {

            // Returns the first member whose flag-name string equals val exactly, case included,
            // and default (zero) when none match.
            foreach (EntityType entity in Enum.GetValues(typeof(EntityType)))
            {
                if (EntityTypeExtensions.FlagNamesToString(entity) == val)
                    return entity;
            }
            return default(EntityType);
        }
    }
}
