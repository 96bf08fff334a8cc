/*
 * Keeps five color-label legends: object, IO and net labels built from a hierarchy's appearances,
 * plus fixed diagnostic and test-coverage sets. ResetLabels creates all five, and the constructor
 * calls it. Binary Read/Write and XML Import/WriteLabelsXml persist only the object, IO and net
 * collections. The diagnostic and test-coverage sets come back from ResetLabels alone. LoadLabels
 * adds labels from a HierData and then subscribes every label so that a visibility change raises
 * StatusChanged.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Project.Design.nets;
using EVRALIX.Serialization;
using EVRALIX.Project.Types;
using EVRALIX.Project.Types.Appearance;
using EVRALIX.Xml;

namespace EVRALIX.Project.Design
{
    public class ColorLabels : IDSISerializer, IXmlReader
    {
        /// <summary>
        /// Version number written as the leading Int16 by Write; Read consumes that value without
        /// comparing it to anything.
        /// </summary>
        private static readonly short FILEVER = 5;
        #region Property zero

        public ColorLabelCollection Object_Labels { get; private set; }
        public ColorLabelCollection IO_Labels { get; private set; }
        public ColorLabelCollection Net_Labels { get; private set; }
        public ColorLabelCollection Diagnostic_Labels { get; private set; }
        public ColorLabelCollection TestCoverage_Labels { get; private set; }

        public ColorLabels() { ResetLabels(); }
        /// <summary>
        /// Swaps in brand-new collection instances rather than clearing the old ones, so the new
        /// labels have no VisibilityChanged subscriptions until LoadLabels runs again.
        /// </summary>
        public void ResetLabels()
        {
            Object_Labels = new ColorLabelCollection();

            Diagnostic_Labels = new ColorLabelCollection
            { new ColorLabel(DefaultColors.Isolated, MyRes.Get(MyRes.id.id_object_is_isolated), ColorLabelType.Auto),
              new ColorLabel(DefaultColors.IsolatedWithin, MyRes.Get(MyRes.id.id_object_is_isolated_within), ColorLabelType.Auto),
              new ColorLabel(DefaultColors.PrimarySuspect, MyRes.Get(MyRes.id.id_object_is_primary_suspect), ColorLabelType.Auto),
              new ColorLabel(DefaultColors.SecondarySuspect, MyRes.Get(MyRes.id.id_object_is_secondary_suspect), ColorLabelType.Auto),
              new ColorLabel(DefaultColors.Good, MyRes.Get(MyRes.id.id_object_is_good), ColorLabelType.Auto),
              new ColorLabel(DefaultColors.PartiallyGood, MyRes.Get(MyRes.id.id_object_is_partially_good), ColorLabelType.Auto),
              new ColorLabel(DefaultColors.Session, MyRes.Get(MyRes.id.id_session), ColorLabelType.Auto),
              new ColorLabel(DefaultColors.Location, MyRes.Get(MyRes.id.id_location), ColorLabelType.Auto),
              new ColorLabel(DefaultColors.Stimuli, MyRes.Get(MyRes.id.id_stimulus), ColorLabelType.Auto)
            };
            TestCoverage_Labels = new ColorLabelCollection
        { new ColorLabel(DefaultColors.Good, MyRes.Get(MyRes.id.id_connected), ColorLabelType.Auto),
          new ColorLabel(DefaultColors.Interference, MyRes.Get(MyRes.id.id_interferenced), ColorLabelType.Auto),
          new ColorLabel(DefaultColors.Location, MyRes.Get(MyRes.id.id_location), ColorLabelType.Auto),
          new ColorLabel(DefaultColors.Stimuli, MyRes.Get(MyRes.id.id_stimulus), ColorLabelType.Auto),
          new ColorLabel(DefaultColors.RelatedNet, MyRes.Get(MyRes.id.id_microcircuit_related_net), ColorLabelType.Auto)
            };
            IO_Labels = new ColorLabelCollection();

            Net_Labels = new ColorLabelCollection();
        }

        #endregion

        #region IDSISerializer Members

        /// <summary>
        /// Fills the existing collection instances in place, so the order object, IO, net must
        /// match Write exactly or data lands in the wrong collection.
        /// </summary>
        public void Read(ProjectReader r)
        {
            r.ReadInt16();
            r.ReadClassData<ColorLabelCollection>(Object_Labels);

            r.ReadClassData<ColorLabelCollection>(IO_Labels);

            r.ReadClassData<ColorLabelCollection>(Net_Labels);
        }


        /// <summary>
        /// Returns a byte count: 2 for the Int16 version plus whatever each collection write
        /// reports; collection writes returning 10, 4 and 6 give 22.
        /// </summary>
        public int Write(ProjectWriter w)
        {
            int i = 0;
            w.Write(FILEVER);

            i += w.Write(Object_Labels);

            i += w.Write(IO_Labels);

            i += w.Write(Net_Labels);
            return 2 + i;
        }
        #endregion

        #region IXmlReader Members

        /// <summary>
        /// Returns false for unrecognised node names so the caller can handle them elsewhere;
        /// matched nodes are read into the current instances rather than replacing them.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            switch (NodeName)
            {
                case "Object_Labels":
                    reader.ReadObjectData<ColorLabelCollection>(Object_Labels, NodeName);
                    break;
                case "IO_Labels":
                    reader.ReadObjectData<ColorLabelCollection>(IO_Labels, NodeName);
                    break;

                case "Net_Labels":
                    reader.ReadObjectData<ColorLabelCollection>(Net_Labels, NodeName);
                    break;


                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The child element names must be the same strings Import switches on, or written XML
        /// would not be read back.
        /// </summary>
        public void WriteLabelsXml(XmlWriter w, string name)
        {
            w.WriteStartElement(name);

            Object_Labels.WriteXml(w, "Object_Labels");

            IO_Labels.WriteXml(w, "IO_Labels");

            Net_Labels.WriteXml(w, "Net_Labels");

            w.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Only the persisted collections count; the diagnostic and test-coverage sets always have
        /// entries after ResetLabels, so including them would make this always true.
        /// </summary>
        public bool HasData
        {
            get
            {
                if (Object_Labels.Count > 0) return true;
                if (IO_Labels.Count > 0) return true;
                return Net_Labels.Count > 0;
            }
        }

        #region Live Update

        // create colors and labels for appearances
        // create colors and labels for net appearances
        public void CreateColorLabelData(ProjectData PData, HierData hd, FunctionalObject Obj) => LoadLabels(PData, hd, Obj);

        /// <summary>
        /// ManSet is true only when Obj is an ItemObject and is passed unchanged to every label
        /// created here. Each label is keyed by hd.ParentID and its color. An appearance without a
        /// symbol contributes no label.
        /// </summary>
        public void LoadLabels(ProjectData PData, HierData hd, FunctionalObject Obj)
        {
            bool ManSet = Obj is ItemObject;
            List<ObjectAppearance> apps = hd.Appearances;
            int appcount = apps.Count;
            for (int counter = 0; counter < appcount; counter++)
            {
                ObjectAppearance oa = apps[counter];
                ObjectSymbol loc = oa.Symbol;
                if (loc != null)
                {
                    Color method = loc.Color;
                    // Routing depends on the appearance's parent object type, not on Obj: IoObject
                    // parents go to the IO legend, everything else to the object legend.
                    if (oa.ParentObject is IoObject)
                    {
                        IO_Labels.GetOrCreateLabel(hd.ParentID, method, false, ManSet, false);
                    }
                    else
                    {
                        Object_Labels.GetOrCreateLabel(hd.ParentID, method, false, ManSet, false);
                    }
                }

            }
            List<NetAppearance> netapps = hd.NetAppearances;
            int netcount = netapps.Count;
            for (int Counter = 0; Counter < netcount; Counter++)
            {
                NetAppearance na = netapps[Counter];
                // The third argument is true when the net is drawn with a positive segment width.
                // The last argument is true here and false in the appearance loop above.
                Net_Labels.GetOrCreateLabel(hd.ParentID, na.Color, na.SegmentWidth > 0, ManSet, true);
            }

            // Every label in all five collections, including ones created before this call, is
            // hooked to the same handler, so a visibility change in any legend raises
            // StatusChanged.
            foreach (ColorLabel ls in Diagnostic_Labels)
            {
                ls.VisibilityChanged += Label_StatusVisibilityChanged;
            }
            foreach (ColorLabel ls in TestCoverage_Labels)
            {
                ls.VisibilityChanged += Label_StatusVisibilityChanged;
            }
            foreach (ColorLabel ls in IO_Labels)
            {
                ls.VisibilityChanged += Label_StatusVisibilityChanged;
            }
            foreach (ColorLabel ls in Object_Labels)
            {
                ls.VisibilityChanged += Label_StatusVisibilityChanged;
            }
            foreach (ColorLabel ls in Net_Labels)
            {
                ls.VisibilityChanged += Label_StatusVisibilityChanged;
            }
        }

        private void Label_StatusVisibilityChanged(object sender, System.EventArgs e)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            System.EventHandler eh = StatusChanged;
            if (eh == null) { return; }
            // Subscribers receive this ColorLabels as sender, not the label whose visibility
            // changed, though the label's event args are passed through.
            eh(this, e);
        }
        #endregion
        /// <summary>
        /// Raised once for each label VisibilityChanged subscription made by LoadLabels.
        /// </summary>
        public event System.EventHandler StatusChanged;
    }
}
