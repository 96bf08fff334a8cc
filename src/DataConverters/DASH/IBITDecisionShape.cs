/*
 * Models an IBIT decision step in a DASH diagram: an LRU identity, an IBIT ID, a status-polling
 * flag and a collection of name/value parameters. Change tracking keeps a second copy of each
 * field, which SaveOriginalValues fills and HasChanged and the per-field Changed properties
 * compare against. Values travel through XML: WriteXml and CreateXMLLayout write them, while
 * ScanAttributes and Import read attributes and the Parameters element back. ParseParameters fills
 * the collection from encoded text, either in XML form or as shorthand tokens.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
	class IBITDecisionShape : DASHShape, IXmlReader
	{
	    public const string XML_NODE_NAME = "IBITDecisionProcessingStep";
		/// <summary>
		/// Baseline copies of the public values; they stay empty or false until SaveOriginalValues
		/// or ScanAttributes sets them.
		/// </summary>
		private string OriginalLRU_Identity;
		private string OriginalIBIT_ID;
		private bool OriginalStatusPolling;
		/// <summary>
		/// Set to true by SaveOriginalValues and exposed as TypeChanged; it is also saved and
		/// restored through XML.
		/// </summary>
		private bool originalType;

		public override string TypeName
		{
			get { return "IBITDecisionProcessingStep"; }
		}

		public override string HeaderText
		{
			get { return "IBIT Decision " + this.NodeID; }
		}

		public override string DescriptionText
		{
			// Builds a multi-line summary, with each parameter on its own indented line, using
			// '\n' line breaks.
			get
			{
				System.Text.StringBuilder result = new System.Text.StringBuilder();
				result.AppendFormat("StatusPolling: {0}\n", this.StatusPolling.ToStringProperCase());
				result.AppendFormat("IBIT ID: {0}\n", this.IBIT_ID);
				result.AppendLine("Parameters");
				result.AppendFormat("LRU ID: {0}\n", this.LRU_Identity);
				foreach (IBITParameter parameter in this.Parameters)
				{
					result.AppendFormat("    {0}\n", parameter);
				}
				return result.ToString();
			}
		}

		public override DASHShapeType ShapeType
		{
			get
			{
				return DASHShapeType.IBITDecisionShape;
			}
		}

		public string LRU_Identity { get; set; }
		public string IBIT_ID { get; set; }
		public bool StatusPolling { get; set; }

		public bool TypeChanged
		{
			get { return originalType; }
		}

		public override bool HasChanged
		{
			// Checks the base class first and then each field. String fields use value equality,
			// so an LRU identity of "A1" against an original of "A1" counts as unchanged.
			get
			{
				if (base.HasChanged) return true;
				if (this.LRU_Identity != this.OriginalLRU_Identity) return true;
				if (this.IBIT_ID != this.OriginalIBIT_ID) return true;
				if (this.StatusPolling != this.OriginalStatusPolling) return true;
				return this.Parameters.HasChanged;
			}
		}

		public bool LRUIdentityChanged
		{
			get { return this.LRU_Identity != this.OriginalLRU_Identity; }
		}

		public bool IBIT_IDChanged
		{
			get { return this.IBIT_ID != this.OriginalIBIT_ID; }
		}

		public bool StatusPollingChanged
		{
			get { return this.StatusPolling != this.OriginalStatusPolling; }
		}

		public IBITParameterCollection Parameters { get; private set; }

		/// <summary>
		/// All values and originals start empty or false, so a fresh shape has no field-level
		/// changes.
		/// </summary>
		public IBITDecisionShape()
		{
			this.LRU_Identity = string.Empty;
			this.OriginalIBIT_ID = string.Empty;
			this.OriginalLRU_Identity = string.Empty;
			this.OriginalStatusPolling = false;
			this.StatusPolling = false;
			this.IBIT_ID = string.Empty;
			this.Parameters = new IBITParameterCollection();
			this.originalType = false;
		}

		/// <summary>
		/// The originals are left empty or false, so a shape built with lru "A1" reports HasChanged
		/// until SaveOriginalValues runs. The given parameters go into a new
		/// IBITParameterCollection, not the caller's instance.
		/// </summary>
		public IBITDecisionShape(string lru, string ibitID, bool statusPolling, string text, IBITParameterCollection parameters, int nodeID)
			: base(text, nodeID)
		{
			this.LRU_Identity = lru;
			this.IBIT_ID = ibitID;
			this.StatusPolling = statusPolling;
			this.OriginalIBIT_ID = string.Empty;
			this.OriginalStatusPolling = false;
			this.originalType = false;
			this.OriginalLRU_Identity = string.Empty;
			this.Parameters = new IBITParameterCollection(parameters);
		}

		/// <summary>
		/// Makes the current values the baseline and accepts any pending parameter changes, so
		/// afterwards only edits made from this point on show as changes.
		/// </summary>
		public override void SaveOriginalValues()
		{
			base.SaveOriginalValues();
			this.OriginalLRU_Identity = this.LRU_Identity;
			this.originalType = true;
			this.Parameters.AcceptChanges();
			this.OriginalIBIT_ID = this.IBIT_ID;
			this.OriginalStatusPolling = this.StatusPolling;
		}

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);
			writer.WriteAttributeString("OriginalStatusPolling", this.OriginalStatusPolling.ToStringProperCase());
			writer.WriteAttributeString("IBIT_ID", this.IBIT_ID);
			writer.WriteAttributeString("originalType", this.originalType.ToString());
			writer.WriteAttributeString("StatusPolling", this.StatusPolling.ToStringProperCase());
			writer.WriteAttributeString("LRU_Identity", this.LRU_Identity);
			writer.WriteAttributeString("OriginalLRU_Identity", this.OriginalLRU_Identity);
			writer.WriteAttributeString("OriginalIBIT_ID", this.OriginalIBIT_ID);
		}

		public override void AppendDescription(System.Text.StringBuilder builder)
		{
			base.AppendDescription(builder);
			builder.AppendLine("IBIT_ID=" + this.IBIT_ID);
			builder.AppendLine("LRU_Identity=" + this.LRU_Identity);
			builder.AppendLine("StatusPolling=" + this.StatusPolling.ToStringProperCase());
		}

		/// <summary>
		/// Reads the Parameters child element into the existing collection. Other element names go
		/// to the base class, and the return value says whether either one handled the element.
		/// </summary>
		public override bool Import(MlReader reader, string localName)
		{
			if (localName == "Parameters")
			{
				reader.ReadObjectData(this.Parameters, localName);
				return true;
			}
			else if (base.Import(reader, localName)) return true;

			return false;
		}


		public override void ScanAttributes(string localName, string value)
		{
			base.ScanAttributes(localName, value);
			// The switch uses the name normalised by ReplaceProperCase, but the default branch
			// compares the raw localName to "originalType".
			string name = localName.ReplaceProperCase();
			switch (name)
			{
				case "LRU_Identity":
				{
				    this.LRU_Identity = value;
				    break;
				}
				case "IBIT_ID":
				{
				    this.IBIT_ID = value;
				    break;
				}
				case "StatusPolling":
				{
					bool tempValue;
					// If a boolean attribute fails to parse, the current value is left as it is.
					if (value.TryParseBoolean(out tempValue)) this.StatusPolling = tempValue;
				    break;
				}
				case "OriginalLRU_Identity":
				{
				    this.OriginalLRU_Identity = value;
				    break;
				}
				case "OriginalIBIT_ID":
				{
				    this.OriginalIBIT_ID = value;
				    break;
				}
				case "OriginalStatusPolling":
				{
					bool tempValue;
					if (value.TryParseBoolean(out tempValue)) OriginalStatusPolling = tempValue;
				    break;
				}
				default:
				{
					if (string.Equals(localName, "originalType"))
					{
						bool tempValue;
						if (value.TryParseBoolean(out tempValue)) originalType = tempValue;
					}
					break;
				}
			}
		}

		public override void CreateXMLLayout(XmlWriter writer)
		{
			base.CreateXMLLayout(writer);
			// Parameters are written as a child of the element that the base layout opened, so
			// they must come before the end element below.
			this.Parameters.WriteXml(writer, "Parameters");
			// This closes the element that base.CreateXMLLayout leaves open.
			writer.WriteEndElement();
		}

		public override void CreateXMLLayout(System.Text.StringBuilder builder, int indentLevel)
		{
			// An empty collection adds nothing to the builder.
			if (this.Parameters.Count > 0)
			{
			    this.Parameters.AppendTo(builder, "Parameters", indentLevel);
			}
		}

		/// <summary>
		/// XML entities are replaced first. Text that then begins with "sp_j_" is parsed as
		/// XML-form parameters, and any other text as shorthand.
		/// </summary>
		public void ParseParameters(List<DASHShape> shapes, string text, ref int nodeID)
		{
			string formatted = text.ReplaceXmlEntities();
            if (formatted.StartsWith("sp_j_"))
            {
                this.ParseXmlParameters(shapes, formatted, ref nodeID);
            }
            else
            {
                this.ParseShorthandParameters(shapes, formatted, ref nodeID);
            }
		}

		private void ParseShorthandParameters(List<DASHShape> shapes, string parameters, ref int nodeID)
		{
			// Before splitting, "_colon_" becomes ":" and "_sjU_" becomes a placeholder that is
			// turned into a literal "_" in each name and value, so it does not separate tokens.
			parameters = parameters.Replace("_colon_", ":").Replace("_sjU_", "\u0001");
			string[] allParameters = parameters.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
			char[] equalsBreaks = new char[] { '~' };
			for (int currentParameter = 0; currentParameter < allParameters.Length; currentParameter++)
			{
				string token = allParameters[currentParameter];
				if (string.IsNullOrEmpty(token)) continue;
				
				string[] equalsBits = token.Split(equalsBreaks, StringSplitOptions.None);
				// A token needs exactly one '~'. Tokens with none or with several are skipped, as
				// are names or values that end up empty.
				if (equalsBits.Length != 2) continue;
				string name = equalsBits[0].Replace('\u0001', '_').ReplaceXmlEntities();
				string value = equalsBits[1].Replace('\u0001', '_').ReplaceXmlEntities();
				if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value)) continue;
				this.Parameters.Add(new IBITParameter(name, value));
			}
		}

		private void ParseXmlParameters(List<DASHShape> shapes, string xml, ref int nodeID)
		{
			// The text is wrapped in a fixed prefix and suffix before LoadDetailType reads it as
			// an IBITParameterCollection.
			string formatted = "_gt_" + xml + ">";
			IBITParameterCollection parameters = MlReader.LoadDetailType<IBITParameterCollection>("IBITParameterCollection", formatted);

			if (!parameters.HasParameters) return;

			// The parsed parameters are added after any already present rather than replacing
			// them.
			foreach (IBITParameter parameter in parameters)
			{
				this.Parameters.Add(parameter);
			}
		}
		/// <summary>
		/// Copies the current values and clones each parameter one by one. The clone's originals
		/// keep the empty or false values from the parameterless constructor.
		/// </summary>
		public override DASHShape Clone()
		{
			IBITDecisionShape clone = new IBITDecisionShape();
			clone.IBIT_ID = this.IBIT_ID;
			clone.LRU_Identity = this.LRU_Identity;
			this.UpdateBaseClassClone(clone);
			clone.StatusPolling = this.StatusPolling;
			foreach (IBITParameter parameter in this.Parameters)
			{
				clone.Parameters.Add(parameter.Clone());
			}
			return clone;
		}
	}
}
