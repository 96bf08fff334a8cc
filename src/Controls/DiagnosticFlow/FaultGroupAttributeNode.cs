/*
 * Two layout items for a diagnostic flow diagram that draw a step which runs a maintenance
 * procedure. FaultGroupAttributeNode shows one named attribute of that procedure as a label and
 * value. FaultGroupDescriptionNode shows text chosen by the paint settings'
 * FaultGroupDescriptionType: formatted repair items, the outcome of the test step before it, or
 * the procedure description. Each node builds its text in GetDisplayText, and GetHeight measures
 * that same text, so a step with no text measures 0. Heights are measured at the device DPI and
 * divided back to 96-dpi units.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Reflection;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Types;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Maintenance;
using EVRALIX.Utility;

namespace EVRALIX.Controls.DiagnosticFlow
{

   /// <summary>
   /// Layout item that labels a maintenance step with the value of one attribute, looked up by
   /// AttributeName on the procedure the step executes.
   /// </summary>
   internal class FaultGroupAttributeNode : NodeLayoutItem
   {
      #region Constructor

      /// <summary>
      /// attributeName selects the attribute read in GetDisplayText and also becomes part of Name.
      /// </summary>
      public FaultGroupAttributeNode(int nodeWidth, string attributeName) : base(nodeWidth)
      { 
         AttributeName = attributeName;
      }

      #endregion Constructor

      #region Name & Property Overrides

      /// <summary>
      /// Nodes built for different attributes get distinct names because AttributeName is added to
      /// a fixed prefix.
      /// </summary>
      public override string Name
      {
         get
         {
            return("FaultGroupAttribute." + AttributeName);
         }
      }

      public override bool IsVariableHeight
      {
         get
         {
            return(false);
         }
      }

      public override float FontSize
      {
         get
         {
            return(12);
         }
      }

      public override TextJustification TextJustification
      {
         get
         {
            return(TextJustification.Left);
         }
      }

      /// <summary>
      /// A fixed value that is separate from the measured result of GetHeight.
      /// </summary>
      public override int Height
      {
         get
         {
            return(80);
         }
      }

      public string AttributeName { get; set; }

      #endregion Name & Property Overrides

      public override string GetDisplayText(NodeLayout nodeLayout, NodeLayoutPaintSettings paintSettings)
      {
         // Text is only built for maintenance-action steps in a loaded design. Any other case
         // returns null, and GetHeight then gives 0.
         if (nodeLayout?.CurrentStep?.Execution == null || nodeLayout.CurrentStep.Execution.ExecutionKind != ExecutionType.MaintenanceProcedure || (paintSettings?.Design == null)) return(null);
         else
         {
            // If the procedure is not found by the execution ID, or it has no attribute of that
            // name, the result is null rather than partial text.
            MaintenanceProcedure maintenanceProcedure = paintSettings.Design.FindMaintenanceProcedureByID(nodeLayout.CurrentStep.Execution.ID);
            if (maintenanceProcedure == null) return (null);
            Attr pdAttr = maintenanceProcedure.Attributes.GetAttr(AttributeName);
            if (pdAttr == null) return(null);
            // For example, AttributeName "Zone" with value 3 gives the label text, then ": Zone -
            // 3".
            return(Label.FaultGroupAttributeText + ": " + AttributeName + " - " + pdAttr.Value);
         }
      }

      /// <summary>
      /// Every state gets the same grey colors and a border of 6. diagSeqState is not consulted.
      /// </summary>
      public override void GetStateColors(DiagSeqState diagSeqState,
                                          out Color darkColor, out Color lightColor,
                                          out Color foreColor, out float borderWidth)
      {
         darkColor  = DarkGrey;
         lightColor = LightGrey;
         foreColor  = default(Color);
         borderWidth = 6;
      }

      /// <summary>
      /// Despite its name, lines ends up holding a pixel height in 96-dpi units, not a count of
      /// lines.
      /// </summary>
      public override int GetHeight(Graphics graphics, NodeLayout nodeLayout, NodeLayoutPaintSettings paintSettings)
      {
         int lines = 0;
         string text = GetDisplayText(nodeLayout, paintSettings);
         if (string.IsNullOrEmpty(text)) return(lines);
         Font fnt = new Font(FontName, FontSize, FontStyle.Regular);
         try
         {
            // At 144 dpi the scale is 1.5. A NodeWidth of 200 is then measured as 300 device
            // pixels, and a measured height of 60 is returned as 40.
            float scale = graphics.DpiX/96;
            SizeF stringF = new SizeF(0, 0);
            stringF = graphics.MeasureString(text, fnt, (int)(paintSettings.NodeWidth*scale));
            lines = ((int)(stringF.Height/scale));
            return(lines);
         }
         finally
         {
            // The font is created on each call and disposed here even if measuring throws.
            fnt?.Dispose();
         }
      }
   }

	/// <summary>
	/// Layout item that describes a maintenance step. What it shows depends on the
	/// FaultGroupDescriptionType in the paint settings.
	/// </summary>
	internal class FaultGroupDescriptionNode : NodeLayoutItem
	{
		#region Constructor

		public FaultGroupDescriptionNode(int nodeWidth) : base(nodeWidth)
		{
		}

      #endregion Constructor

      #region Name & Property Overrides

      public override string Name
		{
			get
			{
				return ("FaultGroupDescription");
			}
		}

		public override TextJustification TextJustification
		{
			get
			{
				return (TextJustification.Center);
			}
		}

		public override bool IsVariableHeight
		{
			get
			{
				return (false);
			}
		}

		public override bool ParagraphIcons
		{
			get
			{
            return(false);
			}
		}

      #region Private Implementation

      /// <summary>
      /// These static builders are shared by every instance and reused by FormatItemText. Each call
      /// clears them first, and the result is returned as a new string from ToString.
      /// </summary>
      private static StringBuilder ComponentDesignator  = new StringBuilder();
      private static StringBuilder ReferenceBuilder     = new StringBuilder();

      #endregion Private Implementation

      #endregion Name & Property Overrides

      #region NodeLayoutItem Implementation

      /// <summary>
      /// With no settings there is no icon. Settings without FaultGroupSettings show the icon, and
      /// only the Blank type hides it. GetHeight uses this to pick how it measures.
      /// </summary>
      public override bool ShowsIcon (NodeLayoutPaintSettings paintSettings)
      {
         if (paintSettings == null) return(false);
         if (paintSettings.FaultGroupSettings == null) return(true);
         if (paintSettings.FaultGroupSettings.FaultGroupDescriptionType == FaultGroupDescriptionType.Blank) return (false);
         return(true);
      }

      /// <summary>
      /// Reads the embedded PNG and gets a cached copy from ResourceUtility sized 89 by 89 times
      /// the scale on each axis. At a scale of 1.5 that is 133 by 133. The stream is disposed after
      /// loading.
      /// </summary>
      public override Image GetIcon(NodeLayout nodeLayout, float scaleX, float scaleY)
      {
			var assembly = Assembly.GetExecutingAssembly();
			Image image = null;
			using (var stream = assembly.GetManifestResourceStream("DesignViewer.Resources.MaintenanceDocument.png"))
			{
            image = ResourceUtility.GetCachedImage(stream, new System.Drawing.Size((int)(89*scaleX),(int)(89*scaleY)), true);
			}
         return(image);
		}

		public override string GetDisplayText(NodeLayout nodeLayout, NodeLayoutPaintSettings paintSettings)
		{
			// Same guard as the attribute node. Null is also returned for the Blank type and when
			// the Description case cannot resolve an outcome.
			if (nodeLayout?.CurrentStep?.Execution == null || nodeLayout.CurrentStep.Execution.ExecutionKind != ExecutionType.MaintenanceProcedure || (paintSettings?.Design == null)) return(null);
			else
			{
				ProjectData design                        = paintSettings.Design;
				DiagnosticStep diagnosticStep             = nodeLayout.CurrentStep.GetDiagnosticStep();
				// This cast is made only after the guard has required ExecutionKind
				// MaintenanceProcedure.
				MaintenanceProcedureExecution execution   = (MaintenanceProcedureExecution)diagnosticStep.Execution;
				MaintenanceProcedure maintenanceProcedure = design.FindMaintenanceProcedureByID(execution.ID);

				FaultGroupNodePaintSettings faultGroupSettings    = paintSettings.FaultGroupSettings;
				FaultGroupDescriptionType   faultGroupDescriptionType = FaultGroupDescriptionType.RepairAction;

				faultGroupDescriptionType = faultGroupSettings.FaultGroupDescriptionType;
				switch(faultGroupDescriptionType)
				{
					case FaultGroupDescriptionType.RepairAction:
                  StringBuilder repairActionBuilder = new StringBuilder();
                  // Prefers the design items of the procedure found by ID. If no procedure is
                  // found, it falls back to the execution's root items. Null items are skipped,
                  // and ", " goes only between items that are appended.
                  List<Item> repairItems            = (maintenanceProcedure != null) ? maintenanceProcedure.GetDesignItems(design) : execution.CollectRootItems(design);
					   foreach(Item repair in repairItems)
					   {
						   if (repair != null)
						   {
                        if (repairActionBuilder.Length > 0) repairActionBuilder.Append(", ");
							   repairActionBuilder.Append(FormatItemText(repair, faultGroupSettings));
						   }
					   }
					   return (repairActionBuilder.ToString());

					// Builds the same joined text as RepairAction. The two types differ only in
					// how GetHeight measures them.
					case FaultGroupDescriptionType.RepairOrReplaceAction:
                  StringBuilder internalPartsBuilder = new StringBuilder();
					   List<Item> internalPartsItems = (maintenanceProcedure != null) ? maintenanceProcedure.GetDesignItems(design) : execution.CollectRootItems(design);
					   foreach(Item item in internalPartsItems)
					   {
						   if (item != null)
						   {
							   if (internalPartsBuilder.Length > 0) internalPartsBuilder.Append(", ");
							   internalPartsBuilder.Append(FormatItemText(item, faultGroupSettings));
						   }
					   }
					   return (internalPartsBuilder.ToString());

					case FaultGroupDescriptionType.Description:
						NodeLayout priorNodeLayout                          = nodeLayout.PriorStep;
						if (priorNodeLayout    == null) break;

						// This node counts as the pass branch only when it is the prior node's
						// NextPassStep. Otherwise it is treated as the fail branch.
						Result isNext                                          = (priorNodeLayout.NextPassStep == nodeLayout) ? Result.Pass : Result.Fail;
						AbstractStep priorAbstractStep                         = priorNodeLayout.CurrentStep;
						DiagnosticStep priorDiagStep                           = (priorAbstractStep != null) ? priorAbstractStep.GetDiagnosticStep() : null;
						if (priorDiagStep == null) break;
						// Only a prior Test step has outcomes. Any other prior step breaks out,
						// which gives null.
						if ((priorDiagStep.Execution == null) || (priorDiagStep.Execution.ExecutionKind != ExecutionType.Test)) break;
						Test test                                            = ((TestExecution)priorDiagStep.Execution).Test;
						TestProcedure procedure                              = (test != null) ? test.Procedure : null;
						if (procedure == null) break;

						// Show the outcome of the prior (test/sequence) step
						if (isNext == Result.Pass)
						{
							TestOutcome outcome = procedure.Outcomes.GetPassOutcome();
							if (outcome == null) break;
							else                 return (outcome.Description);
						}
						else
						{
							// On the fail branch, the outcome is chosen by the PriorStepOutcomeID
							// stored on this step, so each fail outcome can supply its own text.
							TestOutcome outcome = procedure.Outcomes.GetOutcome(diagnosticStep.PriorStepOutcomeID);
							if (outcome != null) return (outcome.Description);
							else break;
						}

					// This case never yields null: a missing procedure gives the
					// NoFaultActionSpecified label.
					case FaultGroupDescriptionType.FaultAction:
					   if (maintenanceProcedure != null) return (maintenanceProcedure.Description);
                  else                              return (Label.NoFaultActionSpecified);
				}
			}
			return (null);
		}

      /// <summary>
      /// Grey with a border of 4 is the default for unlisted states. CUT gets the widest border
      /// (46), FAIL gets 12, and PASS, CURRENT and ADDED get 2.
      /// </summary>
      public override void GetStateColors(DiagSeqState diagSeqState,
                                          out Color darkColor, out Color lightColor,
                                          out Color foreColor, out float borderWidth)
      {
         darkColor  = DarkGrey;
         lightColor = LightGrey;
         foreColor  = default(Color);
         borderWidth = 4;
         switch (diagSeqState)
         {
         case DiagSeqState.FAIL:
            darkColor = LightRed;
            lightColor = DarkRed;
            borderWidth = 12;
            break;

         case DiagSeqState.PASS:
            darkColor = LightGreen;
            lightColor = DarkGreen;
            borderWidth = 2;
            break;

         case DiagSeqState.CURRENT:
            darkColor = LightRed;
            lightColor = DarkRed;
            borderWidth = 2;
            break;

         case DiagSeqState.CUT:
            darkColor  = LightGrey;
            lightColor = DarkGrey;
            borderWidth = 46;
            break;

         case DiagSeqState.ADDED:
            darkColor   = LightBlue;
            lightColor  = DarkBlue;
            borderWidth = 2;
            break;

         default:
            darkColor = LightGrey;
            lightColor = DarkGrey;
            borderWidth = 4;
            break;
         }
      }

      /// <summary>
      /// Measures in one of three ways, depending on the icon and the description type. The result
      /// is a whole number of 96-dpi pixels, and empty text gives 0.
      /// </summary>
      public override int GetHeight(Graphics graphics, NodeLayout nodeLayout, NodeLayoutPaintSettings paintSettings)
      {
         int lines = 0;
         string text = GetDisplayText(nodeLayout, paintSettings);
         if (string.IsNullOrEmpty(text)) return(lines);
         Font fnt = new Font(FontName, FontSize, FontStyle.Regular);
         try
         {
            float scale = graphics.DpiX/96;
            float borderWidth = 4;
            SizeF stringF = new SizeF(0, 0);
            // Without an icon, the whole text is wrapped at the full node width and its height is
            // used.
            if (!ShowsIcon(paintSettings))
            {
               stringF = graphics.MeasureString(text, fnt, (int)(paintSettings.NodeWidth*scale));
               borderWidth = stringF.Height / scale;
            }
            else if (paintSettings.FaultGroupSettings.FaultGroupDescriptionType == FaultGroupDescriptionType.RepairOrReplaceAction)
            {
               // With an icon and RepairOrReplaceAction, the height is one font line, but never
               // less than 22.
               if (fnt.Height > 22)
                  borderWidth = fnt.Height;
               else
                  borderWidth = 22;
            }
            else
            {
               // When the separator array holds only an empty string, String.Split falls back to
               // splitting on white space. Each piece is then measured on its own.
               string[] NewLines = new string[1] {""};
               foreach (string Line in text.Split(NewLines, StringSplitOptions.None))
               {
                  // This branch always shows the icon, so 24 more is taken off. A NodeWidth of 200
                  // gives 200 - 18 - 24 = 158 pixels of wrap width.
                  int subwid = (paintSettings.NodeWidth - 18);
                  if (ShowsIcon(paintSettings) == true)
                     subwid -= 24;
                  else
                     subwid -= 18;
                  SizeF stringTmp = graphics.MeasureString(Line, fnt, (int)(subwid*scale));
                  // Adds each piece's height onto the starting value of 4.
                  borderWidth += stringTmp.Height / scale;
               }

               // Sets a floor of one line of the sample dash text, then adds 1.
               stringF = graphics.MeasureString("- - - - - - - -", fnt);
               if (borderWidth < stringF.Height / scale)
               {
                  borderWidth = stringF.Height / scale;
               }
               borderWidth += 1;
            }
            // The cast truncates, so a height of 40.9 becomes 40.
            lines = ((int)(borderWidth));
         }
         finally
         {
            fnt?.Dispose();
         }
         return(lines);
      }

      /// <summary>
      /// Turns an item into text using the RepairItemDisplayFormat template. Characters outside a
      /// token are copied as they are. An EndFormat character starts collecting a token, and the
      /// next quote closes it and replaces it with the item value the token names.
      /// </summary>
      public string FormatItemText(Item item, FaultGroupNodePaintSettings faultGroupSettings)
      {
         string format       = faultGroupSettings.RepairItemDisplayFormat;
         int counter = 0;
         bool reference = true;
         ReferenceBuilder.Clear();
         ComponentDesignator.Clear();
         while (counter < format.Length)
         {
            char c = format[counter];
            // An EndFormat character also throws away any token that was still being collected.
            if (c == ReferenceFormat.EndFormat)
            {
               ReferenceBuilder.Clear();
               reference = false;
            }
            else if (c == '\"')
            {
               // Outside a token, a quote only resets the state and is not copied to the output.
               if (reference == false)
               {
                  string value = ReferenceBuilder.ToString();
                  // A token with the RefDes prefix gives the item's context path followed by the
                  // token text after its first three characters. If the path is empty, nothing is
                  // added.
                  if (value.StartsWith(ReferenceFormat.RefDesPrefix))
                  {
                     string rdf = item.GetContextPath();
                     if (!string.IsNullOrEmpty(rdf))
                     {
                        int length = value.Length - 3;
                        string rd = (length > 0) ? value.Substring(3, length) : string.Empty;
                        ComponentDesignator.Append(string.Format("{0}{1}", rdf, rd));
                     }
                  }
                  else if (value == ReferenceFormat.NameVar)
                  {
                     ComponentDesignator.Append(item.Name);
                  }
                  else if (value == ReferenceFormat.DescVar)
                  {
                     ComponentDesignator.Append(item.Description);
                  }
                  else if (value == ReferenceFormat.FailFreqVar)
                  {
                     ComponentDesignator.Append(item.FailureRate.ToString());
                  }
                  else
                  {
                     // Any other token is compared with attribute template names through GetName.
                     // The first match is appended, and no match appends nothing.
                     string attrName = ReferenceFormat.GetName(value);
                     foreach (Attr attr in item.Attributes)
                     {
                        if (ReferenceFormat.GetName(attr.Template.Name) == attrName)
                        {
                           ComponentDesignator.Append(attr.Value.ToString());
                           break;
                        }
                     }
                  }
               }
               ReferenceBuilder.Clear();
               reference = true;
            }
            else if (reference == false)
            {
               // Inside a token, characters are collected and not output.
               ReferenceBuilder.Append(c);
            }
            else
            {
               ComponentDesignator.Append(c);
            }

            counter += 1;
         }
         return(ComponentDesignator.ToString());

      }

      #endregion NodeLayoutItem Implementation
   }
}
