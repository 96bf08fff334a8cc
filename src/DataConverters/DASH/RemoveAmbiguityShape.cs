using System;
using System.Collections.Generic;
using System.Text;

using EVRALIX.DataConverters;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
   /// <summary>
   /// Shape that drops chosen ambiguous suspects from consideration for one fault code, and keeps a
   /// snapshot of both so edits since the snapshot can be detected.
   /// </summary>
   class RemoveAmbiguityShape : DASHShape
   {
       public const string XML_NODE_NAME = "Remove Ambiguity";
       #region Overrides of DASHShape

       /// <summary>
       /// A user friendly text string for the type of shape.
       /// </summary>
       public override string TypeName
       {
           get
           {
               return "Remove Ambiguity";
           }
       }

       /// <summary>
       /// The text for the center header text in the shape.
       /// </summary>
       public override string HeaderText
       {
           get
           {
               return "Remove Ambiguity "+NodeID;
           }
       }

       /// <summary>
       /// The description text to show on the FTA Browser window.
       /// </summary>
       public override string DescriptionText
       {
           get
           {
               // The count is read once, so the loop below sees the list as it was when the text
               // started being built.
               int AmbiguityCount = AmbiguityList.Count;
               var SB = new StringBuilder();

               SB.AppendFormat(", FC[{0}]", FaultCode);

               SB.Append("]</i>");

               for (int i = 0; i < AmbiguityCount; i++)
               {
                   // The separator goes before every item but the first, so two suspects read "A,
                   // B" and an empty list adds nothing after the marker.
                   if (i > 0) SB.Append(", ");
                   SB.Append(AmbiguityList[i]);
               }
               
               return SB.ToString();
           }
       }

       /// <summary>
       /// Return the shape type.
       /// </summary>
       public override DASHShapeType ShapeType
       {
           get
           {
               return DASHShapeType.RemoveAmbiguityShape;
           }
       }

       #region Working variables

       #region FaultCode

       /// <summary>
       /// A reference to the fault code this is based on.
       /// </summary>
       public string FaultCode { get; set; }
       #endregion

       /// <summary>
       /// A list of ambiguities that the user wants to remove from consideration.
       /// </summary>
       public List<string> AmbiguityList { get; private set; }

       /// <summary>
       /// Originally broken fault code
       /// </summary>
       string OriginalFaultCode;

       /// <summary>
       /// Originally removed ambiguities.
       /// </summary>
       System.Collections.Generic.List<string> OriginalAmbiguityList;

       /// <summary>
       /// Constructor.
       /// </summary>
       public RemoveAmbiguityShape()
       {
           // Both lists start empty and the codes empty, so the change check and the writers never
           // meet a null here.
           FaultCode = string.Empty;
           AmbiguityList = new List<string>();

           OriginalFaultCode = string.Empty;
           OriginalAmbiguityList = new List<string>();
       }

       #region EVRALIX.DataConverters.evralix_project_dash.DASHShape Members

       /// <summary>
       /// Constructor that sets the node ID.
       /// </summary>
       /// <param name="NodeID"></param>
       public RemoveAmbiguityShape(int NodeID)
           : base(NodeID)
       {
           FaultCode = string.Empty;
           AmbiguityList = new List<string>();

           OriginalFaultCode = string.Empty;
           OriginalAmbiguityList = new List<string>();
       }
       #endregion

       #region EVRALIX.DataConverters.evralix_project_dash.DASHShape Members


       /// <summary>
       /// Constructor that accepts a bunch of parameters to load the class.
       /// </summary>
       private RemoveAmbiguityShape(List<string> suspects, string faultCode, int NodeID)
           : base(NodeID)
       {
           FaultCode = faultCode;
           // A shape built from parameters starts with empty originals until SaveOriginalValues is
           // called.
           OriginalFaultCode = string.Empty;

           // The suspects are copied into a new list, so later changes to the caller's list do not
           // reach this shape.
           AmbiguityList = new List<string>(suspects);
           OriginalAmbiguityList = new List<string>();
       }
       #endregion

       #region EVRALIX.DataConverters.evralix_project_dash.DASHShape Members


       /// <summary>
       /// Whether or not this item has undergone "limited" changes.
       /// </summary>
       public override bool HasLimitedChange
       {
           get
           {
               //
               //Check for removed elements.
               //
               if (base.HasLimitedChange) return true;
               // Any difference in the fault code from the snapshot is a limited change.
               if (FaultCode != OriginalFaultCode)
               {
                   return true;
               }

               // The lists are compared by count and then position by position, so the same
               // suspects in a different order still count as a change.
               if (AmbiguityList.Count != OriginalAmbiguityList.Count) return true;

               for (int i = 0; i < AmbiguityList.Count; i++)
               {
                   if (AmbiguityList[i] != OriginalAmbiguityList[i])
                   {
                       return true;
                   }
               }

               return false;
           }
       }

       /// <summary>
       /// Started recording changes.
       /// </summary>
       public override void SaveOriginalValues()
       {
           base.SaveOriginalValues();
           // The old snapshot is cleared first, so calling this twice does not leave duplicates in
           // the original list.
           OriginalAmbiguityList.Clear();
           OriginalFaultCode = FaultCode;
           OriginalAmbiguityList.AddRange(AmbiguityList);
       }

       #region EVRALIX.DataConverters.evralix_project_dash.DASHShape Members

       /// <summary>
       /// Create a new remove ambiguity shape and add it to the list of shapes.
       /// </summary>
       public static void AddShape(DASHSubfunction Subfunction, List<string> suspects, string faultCode, ref PathNode CurrentNode)
       {
           // The shape takes the subfunction's next ID; Shapes.Add may move NodeID on, and the new
           // value is stored back so the next shape does not reuse it.
           int NodeID = Subfunction.NextID;
           var NewShape = new RemoveAmbiguityShape(suspects, faultCode, NodeID);
           Subfunction.Shapes.Add(NewShape, ref NodeID, ref CurrentNode);
           Subfunction.NextID = NodeID;
       }
       #endregion

       #region EVRALIX.DataConverters.evralix_project_dash.DASHShape Members


       /// <summary>
       /// Write out the contents of this shape.
       /// </summary>
       /// <param name="writer"></param>
       public override void WriteXml(System.Xml.XmlWriter writer)
       {
           var w = writer;
           base.WriteXml(w);

           //
           //Write out the Fault code (broken)
           //
           if (string.IsNullOrEmpty(FaultCode) == false)
           {
               // Empty codes write no attribute, so reading back leaves the default empty string
               // in place.
               w.WriteAttributeString(ShapeAttributeNames.FaultCode, FaultCode);
           }

           if (string.IsNullOrEmpty(OriginalFaultCode) == false)
           {
               w.WriteAttributeString(ShapeAttributeNames.OriginalFaultCode, OriginalFaultCode);
           }
       }

       /// <summary>
       /// CSV Output
       /// </summary>
       /// <param name="writer"></param>
       public override void AppendDescription(StringBuilder writer)
       {
           base.AppendDescription(writer);
           writer.AppendFormat(", FC[{0}]", FaultCode);
       }

       /// <summary>
       /// Write out the open tag.
       /// </summary>
       /// <param name="writer"></param>
       public override void CreateXMLLayout(System.Xml.XmlWriter writer)
       {
           var w = writer;

           base.CreateXMLLayout(w);

           // The list is always written inside an Ambiguities element, even when empty, so an
           // empty list gives an empty wrapper.
           writer.WriteStartElement(ShapeElementNames.Ambiguities);
           foreach (var Ambiguity in AmbiguityList)
           {
               writer.WriteElementString(ShapeElementNames.Ambiguity, Ambiguity);
           }
           writer.WriteEndElement();
       }

       public override void CreateXMLLayout(System.Text.StringBuilder writer, int depth)
       {
           System.Text.StringBuilder sb = writer.Append(Environment.NewLine);

           if (depth > 0)
           {
               // Each depth level indents by two tabs, so depth 1 gives 2 tabs and its items get
               // (1 + 1) * 2 = 4.
               sb = writer.Append(new string('\t', depth * 2));
           }

           sb = writer.Append("<Ambiguities>");

           foreach (var Ambiguity in AmbiguityList)
           {
               int tabDepth;
               // At depth 0 the items follow each other on the same line with no line breaks or
               // tabs.
               if (depth > 0)
               {
                   tabDepth = (depth + 1) * 2;
                   //write the new line then build up our formatting before we add the element
                   writer.Append(Environment.NewLine);
                   writer.Append(new string('\t', tabDepth));
               }

               // Suspect text goes in as it is, with no XML escaping, unlike the XmlWriter path in
               // CreateXMLLayout(XmlWriter).
               writer.Append("<Ambiguity>" + Ambiguity + "</Ambiguity>");
           }

           sb = writer.Append(Environment.NewLine);

           if (depth > 0)
           {
               sb = writer.Append(new string('\t', depth * 2));
           }

           sb = writer.Append("</Ambiguities>");
       }
       #endregion

       #region EVRALIX.DataConverters.evralix_project_dash.DASHShape Members

       /// <summary>
       /// Scan any of the attributes of this element.
       /// </summary>
       /// <param name="attributeName"></param>
       /// <param name="value"></param>
       public override void ScanAttributes(string attributeName, string value)
       {
           var attrib = attributeName;
           var val = value;

           base.ScanAttributes(attrib, val);

           // The trimmed name is used only for matching; the stored value is the untrimmed value
           // argument.
           var AttributeName = Check.Trim(attrib);
           if (AttributeName == ShapeAttributeNames.FaultCode)
           {
               FaultCode = value;
           }
           else if (AttributeName == ShapeAttributeNames.OriginalFaultCode)
           {
               OriginalFaultCode = value;
           }
       }

       /// <summary>
       /// Import the attributes for this shape.
       /// </summary>
       /// <param name="reader"></param>
       /// <param name="CurrentElement"></param>
       public override bool Import(EVRALIX.Xml.MlReader reader, string CurrentElement)
       {
           if (base.Import(reader, CurrentElement))
               return true;

           // Returning true after the list is read tells the caller this element was handled here.
           if (CurrentElement == ShapeElementNames.Ambiguities)
           {
               XmlUtility.ImportList(reader, ImportAmbiguities, CurrentElement, ShapeElementNames.Ambiguities);
               return true;
           }

           return false;
       }

       /// <summary>
       /// Import a list of ambiguities. 
       /// </summary>
       /// <param name="reader">A reference to the Xml reader object.</param>
       /// <param name="NodeName">The name of the current node.</param>
       bool ImportAmbiguities(MlReader reader, string NodeName)
       {
           if (NodeName == ShapeElementNames.Ambiguity)
           {
               // Each Ambiguity element adds one entry, so a file read into a shape that already
               // has suspects appends rather than replaces.
               AmbiguityList.Add(reader.ImportFirstFieldContents(NodeName));
               return true;
           }

           return false;
       }


       /// <summary>
       /// Import the contents of this shape.
       /// </summary>
       /// <param name="reader"></param>
       /// <param name="CurrentElement"></param>
       public override bool NextNodesHandler(EVRALIX.Xml.MlReader reader, string CurrentElement)
       {
           if (base.NextNodesHandler(reader, CurrentElement))
               return true;

           // One original suspect per element, as WriteOriginalValues writes them.
           if (CurrentElement == ShapeElementNames.OriginalAmbiguities)
           {
               OriginalAmbiguityList.Add(reader.ImportFirstFieldContents(CurrentElement));
               return true;
           }

           return false;
       }
       #endregion

       #region EVRALIX.DataConverters.evralix_project_dash.DASHShape Members

       /// <summary>
       /// Write out the original values for this shape.
       /// </summary>
       /// <param name="writer"></param>
       protected override void WriteOriginalValues(System.Xml.XmlWriter writer)
       {
           base.WriteOriginalValues(writer);
           foreach (var Ambiguity in OriginalAmbiguityList)
           {
               writer.WriteElementString(ShapeElementNames.OriginalAmbiguity, Ambiguity);
           }
       }
       #endregion

       #region EVRALIX.DataConverters.evralix_project_dash.DASHShape Members

       /// <summary>
       /// Return a clone of this shape.
       /// </summary>
       public override DASHShape Clone()
       {
           // The clone gets the current values only; its original snapshot stays empty.
           var Clone = new RemoveAmbiguityShape();

           Clone.FaultCode = FaultCode;
           // The base fields are copied after FaultCode is set; the suspects are added to the
           // clone's own new list.
           UpdateBaseClassClone(Clone);

           //
           //Clone the ambiguities.
           //
           Clone.AmbiguityList.AddRange(AmbiguityList);             

           return Clone;
       }
       #endregion

       #endregion

       #endregion

       #endregion
   }
}
