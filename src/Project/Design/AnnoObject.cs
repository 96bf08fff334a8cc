/*
 * Holds one extra string, AnnoOjbect_Ext_ID, on top of the DesignObject data and carries it
 * through XML, a binary project format and an embedded binary format. Every read and write calls
 * the base class first, so this field always follows the base data.
 */
using System;
using EVRALIX.Project.IDs;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Serialization;


namespace EVRALIX.Project.Design {
	public sealed class AnnoObject : DesignObject, IID, IDSISerializer, IXmlReader, IDSIEmbeddedSerializer {


		public string AnnoOjbect_Ext_ID { get; set; }


		public override ObjectType ObjectType {
			get { return ObjectType.AnnoObject; }
		}



		public AnnoObject() : base(){
			Initialize();
		}


		private void Initialize() {
			AnnoOjbect_Ext_ID = string.Empty;
		}


		/// <summary>
		/// Base node names are tried first, and only names the base rejects reach the checks below.
		/// </summary>
		bool IXmlReader.Import(MlReader reader, string NodeName) {
			bool isLoaded = base.Import(reader, NodeName);

			if (isLoaded == false) {
				if (NodeName == "ID") {
					// ID is set to what SortedAnnoObjectIDs.Add returns for the attribute, not to
					// the raw attribute value.
					ID = ProjectLoader.loader.SortedAnnoObjectIDs.Add(reader.GetIntAttribute(NodeName));
				} else if (NodeName == "AnnoOjbect_Ext_ID") {
					AnnoOjbect_Ext_ID = reader.GetStringAttribute(NodeName);
				} else {
					// Returning false marks a node name that neither the base nor this class
					// recognised; true means it was handled.
					return(false);
				}
			}

			return(true);
		}


		public void WriteXml(XmlWriter wr, string name) {
			XmlHelper.StartNode(wr, name);


				XmlHelper.WriteAttr(wr, "Name", Name);

				// Version and Appearance are written only when set, so readers must accept them
				// being absent.
				if (Version != null) {
					Version.XWrite(wr, "Version", true);
				}

				XmlHelper.WriteAttr(wr, "ID", ID);
				XmlHelper.WriteAttr(wr, "Parent_Object_ID", Parent_Object_ID);
				XmlHelper.WriteAttr(wr, "AnnoOjbect_Ext_ID", AnnoOjbect_Ext_ID);
				XmlHelper.WriteAttr(wr, "Parent_Item_ID", Parent_Item_ID);
				XmlHelper.WriteAttr(wr, "MultiLine_Name", MultiLine_Name);

				if (Appearance != null) {
					Appearance.XWrite(wr, "Appearance");
				}


			XmlHelper.EndNode(wr);
		}

		public override void Read(ProjectReader a) {
			base.Read(a);
			// Data at version 1 or below ends after the base fields, and AnnoOjbect_Ext_ID stays
			// empty from Initialize.
			if (a.Version <= 1) {
				return;
			}
			AnnoOjbect_Ext_ID = a.ReadString();

		}


		public override int Write(ProjectWriter a) {
			int wroteLength = base.Write(a);

			// version
			a.Write(FILEVER);

			// everything *AFTER VERSION NUMBER*
			wroteLength += a.Write(AnnoOjbect_Ext_ID);

			// The version short's write result is not added above, so its two bytes are counted
			// here: a base of 10 plus a string of 6 returns 18.
			return wroteLength + sizeof(short);
		}


		public override void ReadEmbeddedFormat(ProjectReader a) {
			base.ReadEmbeddedFormat(a);

			var version = a.Version;
			AnnoOjbect_Ext_ID = a.ReadString();

			return;
		}


		public override int WriteEmbeddedFormat(ProjectWriter a) {
			int wroteLength = base.WriteEmbeddedFormat(a);

			a.Write(EmbeddedFILEVER);


			wroteLength += a.Write(AnnoOjbect_Ext_ID);



			// As in Write, the two bytes of EmbeddedFILEVER are added here.
			return wroteLength + sizeof(short);
		}


		#region Serialization

		private static readonly short FILEVER = 100;
		private static readonly short EmbeddedFILEVER = 1;

		#endregion
	}
}
