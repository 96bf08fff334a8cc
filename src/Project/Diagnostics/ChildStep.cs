using System;
using System.Drawing;

using EVRALIX.Common;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Diagnostics
{
	/// <summary>
	/// Specializer: ChildStep
	/// </summary>
	///
	public class ChildStep : AbstractStep
	{
		#region Properties

		/// <summary>
		/// This property has its value stored in the DiagnosticStep class. The ChildStep isn't held in a collection so there is no
		/// danger of synchronisation issues.
		/// </summary>
		public DiagnosticStep Parent { get; private set; }

		/// <summary>
		/// Gets/Sets the step ID.
		/// </summary>
		public override int ID
		{
			get
			{
				// Every identity, layout and status member forwards to Parent, so a ChildStep
				// holds no state of its own and any change shows on the parent step.
				return Parent.ID;
			}
			set
			{
				Parent.ID = value;
			}
		}

		/// <summary>
		/// Gets/Sets the step name.
		/// </summary>
		public override string Name
		{
			get
			{
				return Parent.Name;
			}
			set
			{
				Parent.Name = value;
			}
		}

		/// <summary>
		/// Gets the step description.
		/// </summary>
		public override string Description
		{
			get
			{
				return Parent.Description;
			}
		}

		/// <summary>
		/// Gets the step action setup.
		/// </summary>
		public override StepExecution Execution
		{
			get
			{
				return Parent.Execution;
			}
		}

		/// <summary>
		/// These members throw once Dispose has cleared Parent, or when the constructor was given
		/// null.
		/// </summary>
		public override ItemStatusData ItemStatusData
		{
			get
			{
				return Parent.ItemStatusData;
			}
		}

		/// <summary>
		/// Gets the Script Action reference for this ChildStep.
		/// </summary>
		public override ScriptActionCollection ScriptReferences
		{
			get
			{
				return Parent.ScriptReferences;
			}
		}
		public override ScriptedObjectObjectScriptCollection Scripts
		{
			get { return Parent.Scripts; }
		}
		/// <summary>
		/// Gets the detailed description type reference.
		/// </summary>
		public override DescriptionTypeAction DescriptionTypeReference
		{
			get
			{
				return Parent.DescriptionTypeReference;
			}
		}

		/// <summary>
		/// Gets the Fault Group reference for this ChildStep.
		/// </summary>
		public override FaultGroup FaultGroup
		{
			get
			{
				return Parent.FaultGroup;
			}
		}

		/// <summary>
		/// Gets the prior steps outcome ID reference for this ChildStep.
		/// </summary>
		public override String PriorStepOutcomeID
		{
			get
			{
				return Parent.PriorStepOutcomeID;
			}
		}

		/// <summary>
		/// Dispose method.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				// Only the reference is dropped, and the parent step itself is not disposed here.
				Parent = null; // null the reference
			}
		}

		/// <summary>
		/// Gets or sets whether the step is a detection test.
		/// </summary>
		public override bool IsDetectionTest
		{
			get
			{
				return Parent.IsDetectionTest;
			}
			set
			{
				Parent.IsDetectionTest = value;
			}
		}

		/// <summary>
		/// Gets and sets the Top Left position of the Diag Elemenet.
		/// </summary>
		public override Point TopLeft
		{
			get { return Parent.TopLeft; }
			set { Parent.TopLeft = value; }
		}

		/// <summary>
		/// Gets and sets the Bottom right position of the Diag Elemenet.
		/// </summary>
		public override Point BottomRight
		{
			get { return Parent.BottomRight; }
			set { Parent.BottomRight = value; }
		}

		/// <summary>
		/// Backpainting Applied
		/// </summary>
		public override bool IsBackPainted
		{
			get { return Parent.IsBackPainted; }
			set { Parent.IsBackPainted = value; }
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// The constructor takes the Step this ChildStep is based on.
		/// </summary>
		public ChildStep(DiagnosticStep parent)
		{
			#region Initialize

			// Parent is never checked for null, so the delegating members depend on a non-null
			// parent being passed in.
			Parent = parent;

			#endregion Initialize
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Ths method returns the text string which is written out and displayed to the users.
		/// </summary>
		public override string ToString()
		{
			string outputStr = Name;

			// The separator is added only when the description has more than one character.
			// Description must not be null, or Length throws.
			if (Description.Length > 1)
			{
				outputStr = outputStr + " : " + Description;
			}

			return outputStr;
		}

		#endregion Public Methods

		/// <summary>
		/// Static Compare function.
		/// </summary>
		static public int CompareById(ChildStep obj1, ChildStep obj2)
		{
			// The comparison runs on the parent IDs, so two children of the same parent compare as
			// equal.
			int id = obj1.ID;
			return id.CompareTo(obj2.ID);
		}


		public override PanelLayout GetPanelLayout(PanelType type)
		{
			ChildStep step;

			//use the default all succeeding view first, otherwise go backwards until we find the bit we want
			PanelLayout node = DefaultViews.FindByPanelType(type);

			// The walk stops at the first prior step that is not a ChildStep, so layouts from
			// other step kinds are never taken into account.
			step = PriorStep as ChildStep;
			while (node == null && step != null)
			{
				// Each prior step runs this same backward search, so earlier steps are revisited
				// and the work grows with the square of the chain length.
				node = step.GetPanelLayout(type);
				if (node != null)
				{
					// A layout from an earlier step is used only when it applies to all succeeding
					// nodes. Otherwise it is discarded and the search moves further back. For
					// example, with steps A, B and C where only A has an all-succeeding layout and
					// B has a single-node one, C returns the layout from A.
					if (!node.AllSucceedingNodes)
					{
						//this isn't included as a full succeeding node (it can match with nodes after it but these can still
						//be seen individually) so we still need to look backwards for any full succeeding nodes
						node = null;
					}
				}

				step = step.PriorStep as ChildStep;
			}

			return node;
		}

		public override PanelLayout GetPanelLayout(ViewDetails viewDetails)
		{
			ChildStep step;

			//use the default all succeeding view first, otherwise go backwards until we find the bit we want
			PanelLayout node = DefaultViews.FindByDetails(viewDetails);

			step = PriorStep as ChildStep;
			while (node == null && step != null)
			{
				node = step.GetPanelLayout(viewDetails);
				// This overload uses the same rule as the PanelType version, keyed by the view
				// details instead.
				if (node != null && !node.AllSucceedingNodes)
				{
					//this isn't included as a full succeeding node (it can match with nodes after it but these can still
					//be seen individually) so we still need to look backwards for any full succeeding nodes
					node = null;
				}

				step = step.PriorStep as ChildStep;
			}

			return node;
		}
	}
}
