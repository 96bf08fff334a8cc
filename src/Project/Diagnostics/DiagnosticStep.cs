using System;
using System.Collections.Generic;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Types;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using System.Drawing;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Diagnostics
{
	/// <summary>
	/// Diagnostic Step.
	/// </summary>
	public class DiagnosticStep : AbstractStep, IDSISerializer, IXmlReader, IID, IDSIEmbeddedSerializer
	{
		#region Fields

		private static readonly short FILEVER = 1;
		private static readonly short AbstractEmbeddedFILEVER = 1;
		private static readonly short TestStepEmbeddedFILEVER = 1;
		private static readonly short DiagnosticProcedureStepEmbeddedFILEVER = 1;
		private static readonly short FaultGroupStepEmbeddedFILEVER = 1;
		private static readonly short FaultGroupEmbeddedFILEVER = 1;
		private static readonly short MaintanceActionCollectionFILEVER = 1;

		private string _description;
		private StepExecution _execution;
		private ItemStatusData _itemStatusData;
		private FaultGroup _faultGroup;
		private ScriptActionCollection _scriptReferences;
		private Point _topLeft;
		private Point _bottomRight;
		private ScriptedObjectObjectScriptCollection _scripts;
		private bool _isDetectionTest;
		private string _priorStepOutcomeID;
		private DescriptionTypeAction _descriptionTypeReference;

		#endregion

		#region Constructors

		public DiagnosticStep(int stepID, string name, string description)
		{
			Initialize();
			// The ID is set after Initialize, because Initialize resets it to zero.
			ID = stepID;
			Name = name;
			_description = description;
			SetByPriorProcedure = false;
		}

		public DiagnosticStep(int stepID, string name, EVRALIX.Project.Tests.Test test)
		{
			Initialize();
			ID = stepID;
			Name = name;
			_description = test.Name;
			// The execution carries both the test's ID and the test object, so the step does not
			// need a lookup later.
			TestExecution te = new TestExecution();
			te.ID = test.ID;
			te.Test = test;
			_execution = te;
			SetByPriorProcedure = false;
		}

		public DiagnosticStep(int stepID, string name, FaultGroup faultGroup)
		{
			Initialize();
			ID = stepID;
			Name = name;
			_description = faultGroup.Name;
			_faultGroup = faultGroup;

			MaintenanceProcedureExecution mexec =
				new MaintenanceProcedureExecution(1);
			_execution = mexec;
			SetByPriorProcedure = false;
		}

		public DiagnosticStep()
		{
			Initialize();
		}

		#endregion

		#region Methods (public non-Interface)

		/// <summary>
		/// Resets the step to its default values.
		/// </summary>
		public void Initialize()
		{
			// Every constructor calls this first, so collections start empty rather than null, and
			// the string fields start empty.
			ID = 0;
			Name = string.Empty;
			_description = string.Empty;
			_execution = null;
			_itemStatusData = null;
			_isDetectionTest = false;
			_faultGroup = null;
			_scriptReferences = new ScriptActionCollection();
			InTree = false;
			_scripts = new ScriptedObjectObjectScriptCollection();
			_descriptionTypeReference = null;
			_priorStepOutcomeID = string.Empty;
			IsOmitted = false;
		}

		/// <summary>
		/// Only the private script collection and the execution are released here. The item status
		/// data, fault group and script references are only dropped, because other objects own
		/// them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				if (_execution != null)
				{
					_execution.Release();
					_execution = null;
				}
				// Do not dispose the BIT item status data - it's a static item
				_itemStatusData = null;
				// Do not dispose the fault group as some other object controls
				// that memory
				_faultGroup = null;
				// Do not dispose the reference collection as some other object controls
				// that memory
				_scriptReferences = null;
				// Do dispose this collection - it's private
				if (_scripts != null)
				{
					// Each script is disposed before the collection reference is cleared, so no
					// script is left undisposed after the step goes away.
					using (IEnumerator<ObjectScript> enumerator = _scripts.GetScriptEnumerator())
					{
						while (enumerator.MoveNext())
						{
							enumerator.Current.Dispose();
						}
					}
					_scripts = null;
				}
			}
		}

		/// <summary>
		/// Generic Serialization Reading Method
		/// </summary>
		/// <param name="reader"> ProjectReader reader</param>
		public void Read(ProjectReader reader)
		{
			// The version short is read and discarded, so every field after it must stay in the
			// order Write emits: ID, name, description, execution, item status data, prior step
			// ID, detection flag, probability.
			reader.ReadShort();
			ID = reader.ReadInt();
			Name = reader.ReadString();
			_description = reader.ReadString();
			// The null flag is followed by a kind byte only when an execution was written. A kind
			// byte that matches no case leaves _execution as it was before the read.
			if (reader.ReadNullFlag())
			{
				switch ((ExecutionType)reader.ReadByte())
				{
					case ExecutionType.Test:
						_execution = reader.ReadObject<TestExecution>();
						break;

					case ExecutionType.MaintenanceProcedure:
						_execution = reader.ReadObject<MaintenanceProcedureExecution>();
						break;

					case ExecutionType.DiagnosticProcedure:
						_execution = reader.ReadObject<DiagnosticProcedureExecution>();
						break;
				}
			}
			else
			{
				_execution = null;
			}
			_itemStatusData = reader.ReadObject<ItemStatusData>();
			// Only the prior step's ID is stored. The object links below are cleared so they can
			// be rebuilt from IDs once every step has been read.
			PriorStep_ID = reader.ReadInt();
			_isDetectionTest = reader.ReadNullFlag();
			StepProbability = reader.ReadDoubleNullable();
			PriorStep = null;
			NextPassStep = null;
			NextFailSteps = new NextStepCollection();
			// The probability was read straight from the stream, so it is marked calculated rather
			// than recomputed.
			ProbabilityCalculated = true;
		}

		/// <summary>
		/// Generic Serialization Writing Method
		/// </summary>
		/// <param name="writer"> ProjectWriter writer</param>
		public int Write(ProjectWriter writer)
		{
			// Each field written here has a matching read in Read, in the same order. A change on
			// one side needs the same change on the other.
			writer.Write(FILEVER);
			writer.Write(ID);
			int DataSize = writer.Write(Name);
			DataSize += writer.Write(_description);
			#region Execution type: validation and data accumulation
			// The presence flag comes first so the reader knows whether the kind byte and
			// execution data follow.
			writer.WriteNull(null != Execution);
			if (null != Execution)
			{
				writer.Write((byte)Execution.ExecutionKind);
				// This counts the kind byte, which goes into the returned size.
				DataSize += 1;
				switch (Execution.ExecutionKind)
				{
					case ExecutionType.Test:
						DataSize += writer.Write((TestExecution)Execution);
						break;
					case ExecutionType.DiagnosticProcedure:
						DataSize += writer.Write((DiagnosticProcedureExecution)Execution);
						break;
					case ExecutionType.MaintenanceProcedure:
						DataSize += writer.Write((MaintenanceProcedureExecution)Execution);
						break;
				}
			}
			#endregion
			#region Item status data: validation and data accumulation
			DataSize += writer.Write(ItemStatusData);
			#endregion
			#region Prior step _steps_Id
			writer.Write(PriorStep_ID);
			#endregion
			#region Flag: _isDetectionTest
			writer.WriteNull(IsDetectionTest);
			#endregion
			#region Probability
			writer.Write(StepProbability);
			#endregion
			// The fixed-size fields are not added to DataSize as they are written. They are
			// covered by this constant instead.
			return 21 + DataSize;
		}

		#endregion

		#region Overriden System.Object methods

		///<summary>
		///<c>ToString()</c>
		///string representation of this object
		///</summary>
		public override string ToString()
		{
			string toStr = Name;
			// Description can be null here. Steps built through the constructors start with
			// an empty string, but an import can set it from ReadStringOrNull.
			if (!string.IsNullOrEmpty(Description))
			{
				toStr += " - " + Description;
			}
			return toStr;
		}
		#endregion

		#region Static and Public Callable methods

		/// <summary>
		/// Compares two steps by their ID.
		/// </summary>
		public static int CompareByID(DiagnosticStep a, DiagnosticStep b)
		{
			// Both steps must be non-null. The order is ascending by ID.
			return a.ID.CompareTo(b.ID);
		}

		#endregion

		#region IXmlReader Members

		/// <summary>
		/// 
		/// </summary>
		/// <param name="reader"> MlReader reader</param>
		/// <param name="NodeName"> String NodeName</param>
		/// <returns> Boolean</returns>
		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			if (NodeName == DiagnosticProcedure.XML_NODE_AID)
			{
				DiagMLID = reader.ReadStringOrNull(NodeName);
				// The numeric ID is derived from the imported ID string through the shared sorted
				// step ID table, so this node sets both IDs.
				this.ID = EVRALIX.Project.IDs.DiagProcIDs.ProcIDs.SortedStepIDs.GetSortedStepID(DiagMLID, null);
				return true;
			}

			if (NodeName == DiagnosticProcedure.XML_NODE_TITLE)
			{
				Name = reader.ReadStringOrNull(NodeName);
				return true;
			}

			if (NodeName == DiagnosticProcedure.XML_NODE_DESCRIPTION)
			{
				_description = reader.ReadStringOrNull(NodeName);
				return true;
			}

			// Each execution node replaces any execution imported earlier, so the last one read
			// wins.
			if (NodeName == DiagnosticProcedure.XML_NODE_EXECUTION)
			{
				_execution = reader.ReadClassData<TestExecution>(NodeName);
				return true;
			}

			if (NodeName == DiagnosticProcedure.XML_NODE_MAINT_EXECUTION)
			{
				_execution =
					reader.ReadClassData<MaintenanceProcedureExecution>(NodeName);
				return true;
			}

			if (NodeName == DiagnosticProcedure.XML_NODE_DPROC_EXECUTION)
			{
				_execution =
					reader.ReadClassData<DiagnosticProcedureExecution>(NodeName);
				return true;
			}

			if (NodeName == DiagnosticProcedure.XML_NODE_ITEM_STATUS_DATA)
			{
				_itemStatusData = reader.ReadClassData<ItemStatusData>(NodeName);
				return true;
			}

			// Returning false leaves the node for the caller to handle.
			return false;
		}

        #endregion

        #region methods for implimenting the abstract DODObject methods

        /// <summary>
        /// This will always return null;
        /// </summary>
        /// <param name="panelType"></param>
        /// <returns></returns>
        public override PanelLayout GetPanelLayout(PanelType panelType)
        {
            return null;
        }

        /// <summary>
        /// This will always return null;
        /// </summary>
        /// <param name="viewDetails"></param>
        /// <returns></returns>
        public override PanelLayout GetPanelLayout(ViewDetails viewDetails)
        {
            return null;
        }
        #endregion

        /// <summary>
        /// Returns a copy of this step.
        /// </summary>
        public DiagnosticStep Copy()
        {
            return Clone() as DiagnosticStep;
        }

        private object Clone() => MemberwiseClone();

        /// <summary>Step kinds that run scripts: a test, or an action (a maintenance procedure step).</summary>
        public static class ExecutionTypes
        {
            public const ExecutionType Test = ExecutionType.Test;
            public const ExecutionType Action = ExecutionType.MaintenanceProcedure;
        }

        /// <summary>
        /// Returns this step if it is a detection test. Otherwise walks back through the prior steps and returns
        /// the nearest one that is a detection test; if there is none, the furthest prior step whose pass step
        /// is not this step is returned.
        /// </summary>
        /// <returns>
        /// A <see cref="DiagnosticStep"/>
        /// </returns>
        public DiagnosticStep FindDetectionAncestor()
        {
            // A step that is itself a detection test is its own ancestor.
            if (IsDetectionTest) return this;
            DiagnosticStep tempStep = null;
            DiagnosticStep myparent = this;
            while (true)
            {
                myparent = myparent.PriorStep as DiagnosticStep;

                // Is there a step on this level that doesn't pass into this step?
                if (myparent != null && myparent.NextPassStep != this)
                {
                    tempStep = myparent;
                }

                // Stop at the start or at a detection test
                if (myparent == null || myparent.IsDetectionTest) break;
            }
            // If the walk stopped on a detection test, that step is returned. If it ran off the
            // start, the fallback is returned, which can be null.
            return myparent ?? tempStep;
        }

        #region util methods

        /// <summary>
        /// Gets a attribute key values
        /// </summary>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public string GetAttributeValue(string typeID)
        {
            Attr typeAttr = null;

            if (Execution == null)
                return String.Empty;

            // get the attribute depending on the story type
            switch (Execution.ExecutionKind)
            {
                   // is test
                case ExecutionType.Test:
                    Tests.Test test = ((TestExecution)this.Execution).Test;
                    if (test != null)
                        typeAttr = test.Attributes.GetOrderedAttr(typeID);                         
                    break;

                    // is mainatenance block
                case ExecutionType.MaintenanceProcedure:                   
                    if (FaultGroup != null)
                        typeAttr = FaultGroup.Attributes.GetOrderedAttr(typeID);
                    break;

                    // is dproc
                case ExecutionType.DiagnosticProcedure:
                    DiagnosticProcedureExecution dpexe = Execution as DiagnosticProcedureExecution;
                    if (dpexe != null && dpexe.Procedure != null && dpexe.Procedure.Test != null)
                    {
                        test = dpexe.Procedure.Test;
                        if (test !=  null)
                            typeAttr = test.Attributes.GetOrderedAttr(typeID);
                    }
                    break;
            }

            // check the attribute
            if (typeAttr != null)
                return UIStringValueConversionUtil.StringValueOf(typeAttr);            
            
            return String.Empty;
        }
       
	    #endregion

	    #region Property Accessors

        /// <summary>
        /// Gets the unique step ID for a given DiagnosticStep (1 to n), and sets the unique stepID.
        /// </summary>
        public override int ID
        {
            get;
            set;
        }

	    public string DiagMLID { get; set; }

		public override string Name { get; set; }

		public override string Description
		{
			get
			{
				return _description;
			}
		}

		public override StepExecution Execution
		{
			get
			{
				return _execution;
			}
		}

		public void SetExecution(StepExecution step)
		{
			_execution = step;
		}

		public override ItemStatusData ItemStatusData
		{
			get
			{
				return _itemStatusData;
			}
		}

		public override FaultGroup FaultGroup
		{
			get
			{
				return _faultGroup;
			}
		}

		public void SetFaultGroup(FaultGroup faultGroup)
		{
			_faultGroup = faultGroup;
		}
        
		public override ScriptActionCollection ScriptReferences
		{
			get
			{
				return _scriptReferences;
			}
		}

        /// <summary>
        /// Indicates whether this step has been marked as being "In Tree" in the WorkBench's 'Project' window.  
        /// A step that is marked as "In Tree" is known for TST.  BIT doesn't maintain any information about which
        /// steps are marked as "In Tree", but maintains this flag so it can ensure that these steps are exported for TST.
        /// </summary>
        public bool InTree { get; set; }

		public override Point TopLeft
		{
			get
			{
				return _topLeft;
			}
			set
			{
				_topLeft = value;
			}
		}

		public override Point BottomRight
		{
			get
			{
				return _bottomRight;
			}
			set
			{
				_bottomRight = value;
			}
		}

		public override bool IsBackPainted { get; set; }

		public override ScriptedObjectObjectScriptCollection Scripts
		{
			get { return _scripts; }
		}

		public override bool IsDetectionTest
		{
			get
			{
				return _isDetectionTest;
			}
			set
			{
				_isDetectionTest = value;
			}
		}

        public bool IsOmitted { get; set; }

        /// <summary>
        /// Stores this DiagnosticStep's equivalent root failure steps, or null if this DiagnosticSTep doesn't have any.
        /// </summary>
        public EquivalentSteps EquivalentSteps { get; set; }

		public override string PriorStepOutcomeID
		{
			get
			{
				return _priorStepOutcomeID;
			}
		}

		public void SetPriorStepOutcomeID(string priorPassOutcomeID)
		{
			_priorStepOutcomeID = priorPassOutcomeID;
		}

		public override DescriptionTypeAction DescriptionTypeReference
		{
			get
			{
				return _descriptionTypeReference;
			}
		}

		public void SetDescriptionTypeReference(DescriptionTypeAction reference)
		{
			_descriptionTypeReference = reference;
		}

		#endregion

        private enum EmbeddedStepType
        { 
            ProcedureStep = 1,
            FaultGroupStep = 2
        }

        /// <summary>
        /// A step type byte comes before the version short, and it selects which tail format
        /// follows the shared header.
        /// </summary>
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            EmbeddedStepType StepType = (EmbeddedStepType)reader.ReadByte();

            reader.ReadShort();
            ID = reader.ReadInt();
            Name = reader.ReadString();
            _description = reader.ReadString();
            // The header here includes the prior outcome ID, which the plain binary format does
            // not carry.
            _priorStepOutcomeID = reader.ReadString();
            // The alternate outcome string is worked out from the prior step when written, so it
            // is read only to move past it.
            reader.ReadString();
            _itemStatusData = reader.ReadObject<ItemStatusData>();
            if (StepType == EmbeddedStepType.ProcedureStep)
            {
                ReadTestStepEmbeddedFormat(reader);
            }
            else if (StepType == EmbeddedStepType.FaultGroupStep)
            {
                ReadFaultGroupStepEmbeddedFormat(reader);
            }
        }

        private void ReadTestStepEmbeddedFormat(ProjectReader reader)
        {
            // The test object is resolved only when a project is loaded. Otherwise only the test
            // ID is kept.
            ProjectData Proj = ProjectData.project;

            reader.ReadShort();

            // 4 bytes - execution with references and flags all contained within
            int TestID;
            TestExecution exe = new TestExecution();
            _execution = exe;
            exe.TestID = TestID = reader.ReadInt();
            exe.ID = TestID;

            // find the test in the project
            if (Proj != null)
            {
                exe.Test = Proj.Tests.LookupTestByID(exe.ID);
            }

            // pass step
            exe.PassStep = new NextTestStep();
            exe.PassStep.DiagnosticStep_ID = reader.ReadInt();
            exe.PassStep.StepType = NextStepType.Pass;

            // 4 bytes (number) - number of Fail step
            int NumberFailSteps = reader.ReadInt();
            int Counter = 0;
            while (Counter < NumberFailSteps) // for each fail step
            {
                // Read the step.
                NextTestStep fail = new NextTestStep();

                // 4 bytes - id
                fail.DiagnosticStep_ID = reader.ReadInt();

                fail.StepType = NextStepType.Fail;

                // save the step.
                exe.FailSteps.Add(fail);
                Counter++;
            }

            // The detection flag is the last field of the test step tail.
            _isDetectionTest = reader.ReadNullFlag();
        }

        /// <summary>
        /// Only the ID is read for a fault group step. No fault group object or next steps are
        /// restored here.
        /// </summary>
        private void ReadFaultGroupStepEmbeddedFormat(ProjectReader reader)
        {
            // READ
            MaintenanceProcedureExecution mpexec = new MaintenanceProcedureExecution();
            reader.ReadShort();
            // 4 bytes - fault group reference
            mpexec.ID = reader.ReadInt();
            // 4 bytes - execution with references contained within
            _execution = mpexec;
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            #region Shared embedded file format positioned at the top and flags
            // The shared header goes out in the same order ReadEmbeddedFormat reads it back.
            writer.Write(AbstractEmbeddedFILEVER);
            ProjectData Proj = ProjectData.project;
            int DataSize = 0;
            writer.Write(ID);
            DataSize += writer.Write(Name);
            DataSize += writer.Write(Description);
            DataSize += writer.Write(PriorStepOutcomeID);
            // Calculate any extra data if this is an alternate
            string AlternateOutcomeString = "";
            bool OutcomeStringFound = false;
            if(null != PriorStep)
            {
                // The prior step's test can come from its own execution or, for a sub-procedure,
                // from a lookup by test ID. Any other kind leaves no test, so the alternate string
                // stays empty.
                DiagnosticStep priorSubTestStep = PriorStep.GetDiagnosticStep();
                EVRALIX.Project.Tests.Test pass = null;
                switch (priorSubTestStep.Execution.ExecutionKind)
                {
                    case ExecutionType.Test:
                        pass = (priorSubTestStep.Execution as TestExecution).Test;
                        break;
                    case ExecutionType.DiagnosticProcedure:
                        DiagnosticProcedureExecution dpe = priorSubTestStep.Execution as DiagnosticProcedureExecution;
                        pass = Proj.Tests.LookupTestByID(dpe.TestID);
                        break;
                }
                if (null != pass && null != pass.Procedure)
                {
                    // When this step is the prior step's pass target, the first pass outcome of
                    // the procedure is used.
                    if(priorSubTestStep.NextPassStep == this)
                    {
                        // if this is a pass into a sub test, this is not an alternate
                        foreach (EVRALIX.Project.Types.TestOutcome s in pass.Procedure.Outcomes)
                        {
                            if (s.IsPass)
                            {
                                AlternateOutcomeString = s.Description;
                                OutcomeStringFound = true;
                                break;
                            }
                        }

                    }
                    else
                    {
                        // if there is a PriorStepOutcomeID, this is a fail and may or may not be a split
                        foreach (EVRALIX.Project.Types.TestOutcome s in pass.Procedure.Outcomes)
                        {
                            if (s.IsPass)
                            {
                                continue;
                            }
                            if (!string.IsNullOrEmpty(PriorStepOutcomeID))
                            {
                                if (!string.Equals(PriorStepOutcomeID, s.Name))
                                {
                                    continue;
                                    // look at the next outcome
                                }
                            }
                            AlternateOutcomeString = s.Description;
                            OutcomeStringFound = true;
                            break;
                        }
                    }
                }
            }
            // if nothing else worked, the prior step was the start
            if (!OutcomeStringFound)
            {
                AlternateOutcomeString = string.Empty;
            }
            DataSize += writer.Write(AlternateOutcomeString);
            // Test or fault group follow
            DataSize += writer.Write(_itemStatusData);
            #endregion
            #region Test/fault-group specific data
            // Execution must be non-null here, because its kind chooses the tail format.
            switch (this.Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    DataSize += WriteTestStepEmbeddedFormat(writer, (TestExecution)Execution);
                    break;

                case ExecutionType.DiagnosticProcedure:
                    DataSize += WriteDiagnosticProcedureStepEmbeddedFormat(writer, (DiagnosticProcedureExecution)Execution);
                    break;

                case ExecutionType.MaintenanceProcedure:
                    DataSize += WriteFaultGroupStepEmbeddedFormat(writer, (MaintenanceProcedureExecution)Execution);
                    break;
            }
            #endregion
            // The 6 is the version short (2) plus the ID int (4), which are not counted in
            // DataSize.
            return 6 + DataSize; // version and ID
        }

        private int WriteTestStepEmbeddedFormat(ProjectWriter writer, TestExecution testExecution)
        {
            writer.Write(TestStepEmbeddedFILEVER);
            // 4 bytes - id for the test
            writer.Write(testExecution.TestID);
            
            // Pass step - 0 if there is none
            if(null == testExecution.PassStep)
            {
                // Zero marks a missing pass step, because the slot is always four bytes.
                writer.Write(0);
            }
            else
            {
                writer.Write(testExecution.PassStep.DiagnosticStep_ID);
            }

            // 4 bytes - fail step count
            int FailStepCount = testExecution.FailSteps.Count;
            writer.Write(FailStepCount);
            // write the fail steps
            int Counter = 0;
            while (Counter < FailStepCount)
            {
                writer.Write(testExecution.FailSteps[Counter].DiagnosticStep_ID);
                Counter++;
            }

            writer.WriteNull(IsDetectionTest);
            
            // The 15 is the version (2), the test ID (4), the pass ID (4), the count (4) and the
            // flag (1). For example, 3 fail steps give 15 + 12 = 27.
            return 15 + 4 * FailStepCount;
        }

        private int WriteDiagnosticProcedureStepEmbeddedFormat(ProjectWriter writer, DiagnosticProcedureExecution dpe)
        {
            writer.Write(DiagnosticProcedureStepEmbeddedFILEVER);
            writer.Write(dpe.TestID);
            int NextStepCount = dpe.NextSteps.Count;

            int NumberFailSteps = 0, idx;
            NextTestStep nextTestStep;

            // write each pass step first, counting the fail steps
            for (idx = 0; idx < NextStepCount; idx += 1)
            {
                nextTestStep = dpe.NextSteps[idx];
                if (nextTestStep.StepType == NextStepType.Pass) writer.Write(nextTestStep.DiagnosticStep_ID);
                else NumberFailSteps += 1;
            }
            // write the size of the fail path count
            writer.Write(NumberFailSteps);

            // then write each fail step
            for (idx = 0; idx < NextStepCount; idx += 1)
            {
                NextTestStep s = dpe.NextSteps[idx];
                if (s.StepType == NextStepType.Fail) writer.Write(s.DiagnosticStep_ID);
            }

			writer.WriteNull(IsDetectionTest);
			
            // This size counts every next step at four bytes, pass and fail alike, on top of the
            // same 15 fixed bytes. For example, 1 pass and 2 fail steps give 15 + 12 = 27.
            return 15 + 4 * NextStepCount;// data size
        }

        private int WriteFaultGroupStepEmbeddedFormat(ProjectWriter writer, MaintenanceProcedureExecution mexec)
        {
            writer.Write( FaultGroupStepEmbeddedFILEVER);
            // 4 bytes - maint block id
            writer.Write(mexec.ID);
            // Version short plus the four-byte ID.
            return 2 + 4; // data size
        }
    }
}
