/*
 * Abstract base for design objects that carries their identity, parent links, names, version and
 * appearance, and moves that state in three ways: a versioned binary format (Read/Write), a
 * shorter embedded binary format (ReadEmbeddedFormat/WriteEmbeddedFormat), and XML import one
 * element at a time. Each binary reader must consume fields in exactly the order its writer emits
 * them. XML import resolves parent references through the shared static ProjectLoader.loader, so
 * that loader must be set up before Import runs.
 */
using System;

using EVRALIX.Xml;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Project.IDs;

namespace EVRALIX.Project.Design
{
	public abstract class DesignObject : IDSISerializer, IXmlReader, IID, IDSIEmbeddedSerializer
	{
        #region IObject Members

        public abstract ObjectType ObjectType { get; }
  
        public int ID { get; set; }
        public int eXpressID { get; set; }
        public int Parent_Item_ID { get; set; }
        public int Parent_Object_ID { get; set; }

        public string Name { get; set; }
        public string MultiLine_Name { get; set; }

        public DiagMLVersion Version { get; set; }
        public ObjectAppearance Appearance { get; set; }

        public bool IsAssembly { get; set; }
        public bool InScope {get;set;}

#endregion
        /// <summary>
        /// Prefers the object parent over the item parent: with Parent_Object_ID 7 and
        /// Parent_Item_ID 3 it returns 7, and with Parent_Object_ID 0 it returns 3.
        /// </summary>
        public int HierID
        {
            get
            {
                // Must be a child of something
                if (Parent_Object_ID != 0)
                    return Parent_Object_ID;
                else return Parent_Item_ID;
            }
        }
        public DesignObject()
        {
            Initialize();
        }
        private void Initialize() {
            ID = ResourceArrays.GetInt32Element(1);
            Parent_Item_ID = ResourceArrays.GetInt32Element(1);
            Parent_Object_ID = ResourceArrays.GetInt32Element(1);
            eXpressID = ResourceArrays.GetInt32Element(1);
            Name = "";
            MultiLine_Name = String.Empty;
            Version = null;
            Appearance = null;
            IsAssembly = ResourceArrays.GetInt32Element(1) != 0;
            InScope = ResourceArrays.GetInt32Element(0) != 0;
        }

        public DesignObject(int id, int eXpressId, int parent_Item, 
                            int parent_Object, string name, 
                            DiagMLVersion version, ObjectAppearance appearance,
                            bool isAssembly, bool inScope)
        {
            // Initialize runs first, so any field not assigned below, such as MultiLine_Name,
            // keeps its default.
            Initialize();
            ID = id;
            Parent_Item_ID = parent_Item;
            Appearance = appearance;
            IsAssembly = isAssembly;
            InScope = inScope;
            Name = name;
            Version = version;
            Parent_Object_ID = parent_Object;
                
        }
        /// <summary>
        /// The same resource element is used in Read as the threshold for whether MultiLine_Name is
        /// present, so streams with a lower leading version skip that field.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(361);
		public virtual void Read(ProjectReader vfr) {
			// The leading version decides below whether MultiLine_Name is read.
			short ver = vfr.ReadInt16();

			ID = vfr.ReadInt32();
			eXpressID = vfr.ReadInt32();
			Parent_Item_ID = vfr.ReadInt32();
			Parent_Object_ID = vfr.ReadInt32();
			Name = vfr.ReadString();

			Version = vfr.ReadObject<DiagMLVersion>();
			Appearance = vfr.ReadObject<ObjectAppearance>();

            if(ver >= ResourceArrays.GetInt32Element(361))  {
                MultiLine_Name = vfr.ReadString();
            }

			// IsAssembly and InScope are not stored in this format, so they are reset from
			// resource values instead of read.
			IsAssembly = ResourceArrays.GetInt32Element(1) != 0;
			InScope = ResourceArrays.GetInt32Element(0) != 0;
		}

		public virtual int Write(ProjectWriter vfw) {
			vfw.Write(FILEVER);
			vfw.Write(ID);
			vfw.Write(eXpressID);
			vfw.Write(Parent_Item_ID);
			vfw.Write(Parent_Object_ID);

            // Only the variable-length parts are summed into size; the fixed-width header fields
            // are covered by the resource constant added on return.
            int size = vfw.Write(Name);
			size += vfw.Write(Version);
			size += vfw.Write(Appearance);
			size += vfw.Write(MultiLine_Name);

			return ResourceArrays.GetInt32Element(85) + size;
		}


        private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);
        public virtual void ReadEmbeddedFormat(ProjectReader r)
        {
            // The embedded version short is read and discarded, so every embedded stream is parsed
            // the same way.
            r.ReadInt16();

            ID = r.ReadInt32();
            eXpressID = r.ReadInt32();
            Parent_Item_ID = r.ReadInt32();
            Parent_Object_ID = r.ReadInt32();
            Name = r.ReadString();
            MultiLine_Name = r.ReadString();
            // WriteEmbeddedFormat emits ObjectType as a byte here; it must still be consumed to
            // keep the stream aligned, but the value is unused.
            r.ReadByte();/// objtype
            Appearance = r.ReadObject<ObjectAppearance>();
            // Version and IsAssembly are not part of the embedded format, so they keep their
            // earlier values.
            InScope = r.ReadBoolean();
        }

        public virtual int WriteEmbeddedFormat(ProjectWriter w)
        {
            w.Write(EmbeddedFILEVER);

            w.Write(ID);
            w.Write(eXpressID);
            w.Write(Parent_Item_ID);
            w.Write(Parent_Object_ID);

            int size = w.Write(Name);
            size += w.Write(MultiLine_Name);
            // The cast to byte keeps only the low byte of ObjectType.
            w.Write((byte)ObjectType);
            size += w.Write(Appearance);
            w.Write(InScope);

            return ResourceArrays.GetInt32Element(89) + size;
        }

        public override string ToString()
        {
            return Name;
        }
		#region IXmlReader

		public virtual bool Import(MlReader vml, String element)
		{
			if (element == MLStrings.EdSys) {
				// EdSys and EffSys both map to Parent_Item_ID, so whichever appears later wins.
				Parent_Item_ID = ProjectLoader.loader.FindItemIntID(vml.ReadMId(element));
			} else if (element == MLStrings.EffSys) {
				Parent_Item_ID = ProjectLoader.loader.FindItemIntID(vml.ReadMId(element));
			} else if (element == MLStrings.Parent_Object_ID) {
				Parent_Object_ID = ProjectLoader.loader.SortedObjectIDs.ObjectIDFor(vml.ReadMId(element), null);
			} else if (element == MLStrings.Name) {
				Name = vml.ReadMId(element);
			} else if (element == MLStrings.MultiLine_Name) {
				MultiLine_Name = vml.ReadMId(element);
			} else if (element == MLStrings.Version) {
				Version = vml.ReadClassData<DiagMLVersion>(element);
			} else if (element == MLStrings.Appearance) {
				Appearance = vml.ReadClassData<ObjectAppearance>(element);
			} else {
				// Unrecognized elements return this resource-derived flag, and handled elements
				// return the other one below, so callers can tell the two cases apart.
				return ResourceArrays.GetInt32Element(1) != 0;
			}
			return ResourceArrays.GetInt32Element(0) != 0;
		}

		#endregion

    }
}
