/*
 * Holds a single fault code string for one DASH shape and keeps a snapshot of it taken by
 * SaveOriginalValues. HasChanged and HasLimitedChange report a difference between the current
 * value and that snapshot. The code is written to XML as the attribute Code and read back through
 * ScanAttributes. The snapshot is written as an OriginalFaultCode element, which NextNodesHandler
 * reads.
 */
using EVRALIX.Xml;
using System;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
	internal class AddFaultShape : DASHShape
	{
	    public const string XML_NODE_NAME = "AddFaultFilter";
		private string OriginalFaultCode;

		public override string TypeName
		{
			get
			{
				return "AddFaultFilter";
			}
		}

		public override string HeaderText
		{
			get
			{
				int num = this.NodeID;
				return string.Format("Add Fault Filter #{0}:", num.ToString());
			}
		}

		public override string DescriptionText
		{
			get
			{
				return string.Format("(AddFaultFilter \"{0}\")", this.FaultCode);
			}
		}

		public override DASHShapeType ShapeType
		{
			get
			{
				return DASHShapeType.AddFaultShape;
			}
		}

		public string FaultCode
		{
			get;
			set;
		}

		public override bool HasChanged
		{
			get
			{
				// string.Equals compares ordinally, and null is not equal to the empty string, so
				// either one against the other counts as a change.
				return base.HasChanged || !string.Equals(this.FaultCode, this.OriginalFaultCode);
			}
		}

		public override bool HasLimitedChange
		{
			get
			{
				return base.HasLimitedChange || !string.Equals(this.FaultCode, this.OriginalFaultCode);
			}
		}

		public AddFaultShape()
		{
			this.FaultCode = string.Empty;
			this.OriginalFaultCode = string.Empty;
		}

		public override void SaveOriginalValues()
		{
			base.SaveOriginalValues();
			this.OriginalFaultCode = this.FaultCode;
		}

		public AddFaultShape(string faultCode, int NodeID) : base(NodeID)
		{
			this.FaultCode = faultCode;
			// The snapshot starts empty here, so a non-empty faultCode reports a change until
			// SaveOriginalValues is called.
			this.OriginalFaultCode = string.Empty;
		}

		public override void ScanAttributes(string Name, string String)
		{
			base.ScanAttributes(Name, String);
			// Both attribute names are accepted regardless of case, because the name is
			// upper-cased before comparing.
			if (Name.ToUpper() == "FAULTCODE" || Name.ToUpper() == "CODE")
			{
				this.FaultCode = String;
			}
		}

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);
			// Written as attribute "Code", which ScanAttributes reads along with "FAULTCODE".
			writer.WriteAttributeString("Code", this.FaultCode);
		}

		public override void AppendDescription(StringBuilder sb)
		{
			base.AppendDescription(sb);
			sb.Append(string.Format("(AddFaultFilter \"{0}\")\n", this.FaultCode));
		}

		protected override void WriteOriginalValues(XmlWriter writer)
		{
			base.WriteOriginalValues(writer);
			writer.WriteElementString("OriginalFaultCode", this.OriginalFaultCode);
		}

		public override bool NextNodesHandler(MlReader reader, string Name)
		{
			if (base.NextNodesHandler(reader, Name))
			{
				return true;
			}
			if (Name == "OriginalFaultCode")
			{
				// Whatever text the element holds, including an empty string, replaces the
				// snapshot.
				this.OriginalFaultCode = reader.ReadElementString(Name);
				return true;
			}
			return false;
		}

		public override DASHShape Clone()
		{
			AddFaultShape addFaultShape = new AddFaultShape();
			this.UpdateBaseClassClone(addFaultShape);
			// Only the current code is copied; the clone's snapshot stays at its constructor
			// default, the empty string.
			addFaultShape.FaultCode = this.FaultCode;
			return addFaultShape;
		}
	}
}
