/*
 * Holds a design-hierarchy function's parent function IDs, failure mode IDs and port dependencies,
 * and moves them between memory, a binary project stream, a smaller embedded stream and a markup
 * import. Write and Read handle the same fields in the same order, and Read can also load older
 * streams. Import turns each text ID into an integer ID through the loader's sorted ID tables.
 * InitializeDefaults must run before Read or Import, because both add to lists that it creates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EVRALIX.Attributes;
using EVRALIX.Collections;
using EVRALIX.DataConverters;
using EVRALIX.Reports;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using Telerik.WinControls.UI;

namespace EVRALIX.Project.Design
{
    public sealed class Function : FailureItem, IXmlReaderPostProcessing
    {
        /// <summary>
        /// Version written by Write; Read expects the port dependency list only when the stored
        /// version is at least this value.
        /// </summary>
        static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(363);
        static short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);
        internal static readonly String Error_PortDependencies = StringResolver.GetString(116278);

        /// <summary>
        /// List of IDs of Functions that are directly above this Function in the Design Logic Hierarchy
        /// </summary>
        public SortedIntList Parent_IDs { get; set; }

        public SortedIntList FailureMode_IDs { get;set;}

        /// <summary>
        /// IDs of Dependent Port IDs of this function's Port placements
        /// </summary>
        public List<DepPortID> DepPortIDs { get; set; }

        public Function()
        {}

        public override void InitializeDefaults()
        {
            base.InitializeDefaults();

            Parent_IDs = new SortedIntList();
            DepPortIDs = new List<DepPortID>();
            FailureMode_IDs = new SortedIntList();
        }
        
        /// <summary>
        /// Parent and failure mode lists are replaced, but DepPortIDs is appended to, so it must
        /// already exist.
        /// </summary>
        public override void Read(ProjectReader reader)
        {
            base.Read(reader);
            short version = reader.ReadShort();
            //List of parent Function IDs
            Parent_IDs = reader.ReadListInt();
            FailureMode_IDs = reader.ReadListInt();

            // Streams with exactly this version hold port dependencies as bare integer IDs, so
            // each is wrapped with no dependent name and no ID table.
            if (version == ResourceArrays.GetInt32Element(361))
            {
                foreach (int portID in reader.ReadListInt())
                    DepPortIDs.Add(new DepPortID(portID, null, null));
            }

            if (version >= FILEVER)
                reader.ReadList(this.DepPortIDs);
        }

        public override int Write(ProjectWriter writer)
        {
            int total = base.Write(writer);
            // The version comes right after the base data, where Read looks for it.
            writer.Write(FILEVER);
            total += writer.WriteIDList(Parent_IDs);
            total += writer.WriteIDList(FailureMode_IDs);
            total += writer.WriteList(DepPortIDs);
            // The short written above is not counted in total; a resource-supplied amount is added
            // to the sum instead.
            return ResourceArrays.GetInt32Element(2) + total;
        }

        public override void ReadEmbeddedFormat(ProjectReader reader)
        {
            base.ReadEmbeddedFormat(reader);
            //FILEVER Version
            reader.ReadShort();
            // The version is read and discarded, and only failure mode IDs are loaded, into the
            // existing list; this format has no parents or port dependencies.
            reader.ReadIDListNew(FailureMode_IDs,null);
        }

        public override int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int total = base.WriteEmbeddedFormat(writer);
            writer.Write(EmbeddedFILEVER);
            total += writer.WriteIDList(FailureMode_IDs);
            return ResourceArrays.GetInt32Element(2) + total;
        }

        private const string TagParentID = "ParentID", TagFailureModeID = "FailureModeID", TagAttr = "Attribute";

        public override bool Import(MlReader reader, String tag)
        {
            // Tags the base class accepts are handled there first; the empty branch then falls
            // through to return true.
            if (base.Import(reader, tag)) {}
            else if (tag == "ID")
                ID = ProjectLoader.loader.SortedFunctionIDs.GetIntID(reader.ReadString(tag), null);
            else if (tag == "ExtID") ExtID = reader.ReadString(tag);
            else if (tag == TagParentID)
                Parent_IDs.Add(ProjectLoader.loader.SortedFunctionIDs.GetIntID(reader.ReadString(tag), null));
            else if (tag == TagFailureModeID)
                FailureMode_IDs.Add(ProjectLoader.loader.SortedFailureModeIDs.GetIntID(reader.ReadString(tag), null));
            else if (tag == TagAttr) Attributes.Add(reader.ReadClassData<Attr>(tag));
            else if (tag == "DepPortIDs") reader.ReadMany(ImportPortDependency, tag, Error_PortDependencies);
            else 
                return false;
            return true;
        }

        /// <summary>
        /// Called by ReadMany for each child element; it returns false only for tags other than
        /// PortDependency.
        /// </summary>
        public bool ImportPortDependency(MlReader reader, String tag)
        {
            try
            {
                if (!(tag == "PortDependency"))
                    return false;

                String portDependent = reader.ReadAttributeString("PortDependent");
                // The element text names the port that is depended on, and its attribute names the
                // dependent port.
                int portDependedOn = ProjectLoader.loader.SortedPortIDs.GetIntID(reader.ReadString(tag), null);
                DepPortIDs.Add(new DepPortID(portDependedOn, portDependent, ProjectLoader.loader.SortedPortIDs));
                return true;
            }
            catch (Exception e)
            {
                ExceptionHandling.HandleException(e);
                // Returning true after reporting the error still counts the element as handled.
                return true;
            }
        }

        void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
        {
            // The lists stop growing once import ends, so their spare capacity is released.
            Parent_IDs.TrimExcess();
            FailureMode_IDs.TrimExcess();
        }
    }
}
