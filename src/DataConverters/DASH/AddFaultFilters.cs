/*
 * Holds an ordered list of fault code strings for one DASH shape. It renders the list as a header,
 * as a one-line description and as indented parenthesised text, and writes it to XML as a
 * FaultCodes element with one Code child per entry. Import and ImportFaultCodes read that element
 * back. SaveOriginalValues copies the current list into a snapshot, which HasLimitedChange
 * compares against and which is written and re-read as repeated OriginalFaultCode elements.
 */
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
	internal class AddFaultFilters : DASHShape, IXmlReader
	{
	    public const string XML_NODE_NAME = "AddFaultFilters";
		/// <summary>
		/// Snapshot of FaultCodes taken by SaveOriginalValues; it is empty until that is first
		/// called or until OriginalFaultCode elements are read.
		/// </summary>
		private List<string> OriginalFaultCodes;

		public override string TypeName
		{
			get
			{
				return "AddFaultFilters";
			}
		}

		public override string HeaderText
		{
			get
			{
				int num = this.NodeID;
				return string.Format("Add Fault Filters #{0}:", num.ToString());
			}
		}

		public override string DescriptionText
		{
			get
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("(AddFaultFilters ");
				foreach (string str in this.FaultCodes)
				{
					stringBuilder.AppendFormat("\"{0}\" ", str);
				}
				return stringBuilder.ToString();
			}
		}

		public override DASHShapeType ShapeType
		{
			get
			{
				return DASHShapeType.AddFaultFilters;
			}
		}

		public List<string> FaultCodes
		{
			get;
			set;
		}

		public override bool HasLimitedChange
		{
			get
			{
				// Checking the counts first makes the index loop below safe, because both lists
				// then have the same length.
				if (base.HasLimitedChange || this.FaultCodes.Count != this.OriginalFaultCodes.Count)
				{
					return true;
				}
				// Entries are compared by position, so a reordering counts as a change: ["A","B"]
				// against ["B","A"] returns true at the first index tested.
				for (int i = this.FaultCodes.Count - 1; i >= 0; i--)
				{
					if (this.FaultCodes[i] != this.OriginalFaultCodes[i])
					{
						return true;
					}
				}
				return false;
			}
		}

		public override void SaveOriginalValues()
		{
			base.SaveOriginalValues();
			// Clearing first makes the snapshot replace, not extend, the previous one.
			this.OriginalFaultCodes.Clear();
			foreach (string text in this.FaultCodes)
			{
				this.OriginalFaultCodes.Add(text);
			}
		}

		public AddFaultFilters()
		{
			this.FaultCodes = new List<string>();
			this.OriginalFaultCodes = new List<string>();
		}

		public AddFaultFilters(int id) : base(id)
		{
			this.FaultCodes = new List<string>();
			this.OriginalFaultCodes = new List<string>();
		}

		public AddFaultFilters(List<string> codes, int id) : base(id)
		{
			this.FaultCodes = new List<string>();
			this.OriginalFaultCodes = new List<string>();
			// The entries are copied into a new list, so later changes to the caller's list do not
			// reach this shape.
			this.FaultCodes.AddRange(codes);
		}

		public void AddFaultCode(string faultCode)
		{
			this.FaultCodes.Add(faultCode);
		}

		public override void CreateXMLLayout(XmlWriter writer)
		{
			base.CreateXMLLayout(writer);
			writer.WriteStartElement("FaultCodes");
			foreach (string localValue in this.FaultCodes)
			{
				writer.WriteElementString("Code", localValue);
			}
			writer.WriteEndElement();
		}

		public override void CreateXMLLayout(StringBuilder sb, int indentLevel)
		{
			base.CreateXMLLayout(sb, indentLevel);
			sb.Append("\n");
			if (indentLevel > 0)
			{
				sb.Append(new string(' ', indentLevel * 2));
			}
			sb.Append("(AddFaultFilters");
			foreach (string text in this.FaultCodes)
			{
				sb.Append("\n");
				sb.Append(new string(' ', (indentLevel + 1) * 2));
				sb.Append(string.Format("(\"{0}\")", text));
			}
			sb.Append("\n");
			if (indentLevel > 0)
			{
				sb.Append(new string(' ', indentLevel * 2));
			}
			sb.Append(")");
		}

		public override bool Import(MlReader reader, string NodeName)
		{
			if (NodeName == "FaultCodes")
			{
				// Each child of FaultCodes is passed to ImportFaultCodes, which only accepts Code
				// elements.
				reader.ImportNodes(new MlReader.Import(this.ImportFaultCodes), NodeName, "FaultCodes");
				return true;
			}
			return base.Import(reader, NodeName);
		}

		protected override void WriteOriginalValues(XmlWriter writer)
		{
			base.WriteOriginalValues(writer);
			foreach (string value in this.OriginalFaultCodes)
			{
				writer.WriteElementString("OriginalFaultCode", value);
			}
		}

		public override bool NextNodesHandler(MlReader reader, string Name)
		{
			if (base.NextNodesHandler(reader, Name))
			{
				return true;
			}
			if (Name != "OriginalFaultCode")
			{
				return false;
			}
			string text = reader.ReadElementString(Name);
			// Empty or missing values are skipped, but true is still returned so the element
			// counts as handled.
			if (!string.IsNullOrEmpty(text))
			{
				this.OriginalFaultCodes.Add(text);
			}
			return true;
		}

		private bool ImportFaultCodes(MlReader reader, string NodeName)
		{
			if (NodeName == "Code")
			{
				// Unlike the snapshot reader above, an empty Code value is kept as an entry.
				this.FaultCodes.Add(reader.ReadElementString(NodeName));
				return true;
			}
			return false;
		}

		public override DASHShape Clone()
		{
			AddFaultFilters addFaultFilters = new AddFaultFilters();
			this.UpdateBaseClassClone(addFaultFilters);
			// The clone gets its own list holding the same strings; its snapshot list stays empty.
			addFaultFilters.FaultCodes.AddRange(this.FaultCodes);
			return addFaultFilters;
		}
	}
}
