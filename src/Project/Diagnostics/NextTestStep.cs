/*
 * Links a test outcome to the next diagnostic step and records the kind of that link, reading and
 * writing it both as a binary project record and from XML nodes. Read and Write must keep the same
 * layout: a version short, the outcome ID, the step ID, then the kind as one byte. Import handles
 * one XML node per call and fills whichever field that node names. The pass and fail checks are
 * worked out from the stored kind alone.
 */
using System.Xml.Serialization;
using EVRALIX.Xml;
using EVRALIX.Reports;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Project.IDs;
using EVRALIX.DataConverters.DASH;
namespace EVRALIX.Project.Diagnostics
{
	public class NextTestStep : EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader
	{
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
		
		#region Construction
		public int Outcome_ID { get; set; }
		public int DiagnosticStep_ID { get; set; }
		public NextStepType StepType { get; set; }
		
		public NextTestStep()
		{
			Initialize();
		}
		
		/// <summary>
		/// Clear out the NextStep.
		/// </summary>
		public void Initialize()
		{
			Outcome_ID = 0;
			DiagnosticStep_ID = 0;
			StepType = default(NextStepType);
		}
		public void Dispose() => Initialize();
		#endregion
		
		#region ProjectLoader Serialization
		public void Read(EVRALIX.Serialization.ProjectReader r)
		{
			// The stored version short is read and discarded, so every record is assumed to have
			// the current layout.
			r.ReadShort();
			Outcome_ID = r.ReadInt();
			DiagnosticStep_ID = r.ReadInt();
			// The byte is cast straight to the enum, so a stored value that matches no member is
			// kept as a bare number.
			StepType = (NextStepType)r.ReadUnsignedChar();
		}
		
		public int Write(EVRALIX.Serialization.ProjectWriter w)
		{
			w.WriteShort(FILEVER);
			
			w.WriteInt(Outcome_ID);
			w.WriteInt(DiagnosticStep_ID);
			w.WriteUnsignedChar((byte)StepType);
			
			// The returned size comes from the resource table, not from a count of the bytes just
			// written.
			return ResourceArrays.GetInt32Element(32);
		}
		#endregion
		
		public override string ToString()
		{
			return StepType.ToString();
		}
		
		public bool IsPassStep()
		{
			return StepType.IsNonDefaultKind();
		}
		
		public bool IsFailStep()
		{
			return StepType.IsDefaultKind();
		}
		
		#region Xml Serialization
		public bool Import(MlReader reader, string NodeName)
		{
		  if(NodeName == XmlConstants.BaseCoverageOutcomeProperty)
		  {
		    string baseCovStr = XmlHelper.ReadString(reader, NodeName);
		    // The outcome text becomes an integer ID through the loader, and the kind is then
		    // chosen from the outcome that ID names, if one can be found.
		    Outcome_ID = ProjectLoader.loader.FindTestOutcomeIntID(baseCovStr);
		    // The kind can only come from the outcome's own value when the reader's first
		    // parameter is a Test whose procedure holds this outcome; otherwise it is parsed from
		    // the raw text.
		    Test proc = reader.Parameters[0] as Test;
		    TestProcedure procedure = proc is null ? null : proc.Procedure;
		    TestOutcome outcome = procedure is null ? null : procedure.Outcomes.GetOutcomeByValue(Outcome_ID);
		    if (!(outcome is null))
		    {
		      StepType = outcome.Value.ParseMFAKey() == XmlConstants.BaseCoverageText ? NextStepType.BASE_COVERAGE : NextStepType.OUTCOME;
		    }
		    else
		      StepType = NextStepTypeClass.FromStringValue(baseCovStr);
		  }
		  else if(NodeName == XmlConstants.NextStepOutcome)
		  {
		    string key = XmlHelper.ReadString(reader, NodeName);
		    DiagProcIDs procID = reader.Parameters[0] as DiagProcIDs;
		    if(procID != null)
		      Outcome_ID = procID.SortedOutcomeIDs.GetOldNewOutcomeID(key);
		    
		    StepType = key.ParseMFAKey() == XmlConstants.BaseCoverageText ? NextStepType.BASE_COVERAGE : NextStepType.OUTCOME;
		  }
		  else if(NodeName == XmlConstants.NextStepKey)
		  {
		    // The step ID is mapped through the static DiagProcIDs.ProcIDs table, not through the
		    // reader's parameters.
		    DiagnosticStep_ID = DiagProcIDs.ProcIDs.SortedStepIDs.GetOldNewStepID(XmlHelper.ReadString(reader, NodeName));
		  }
		  else
		    return true;
		  
		  // Returning false tells the caller the node was consumed; true means the node is not one
		  // of this object's fields.
		  return false;
		}
		#endregion
	}
}
