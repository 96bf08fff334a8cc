/*
 * Holds the project's design, test, diagnostic and attribute collections for the ProjectData
 * partial class, and derives display values from them. The constructor calls InitializeDefaults,
 * which replaces most collections with empty ones, clears the update flag and takes severities
 * from the shared loader when one exists. Several getters fall back through their sources in
 * order: first a design comment whose ID matches resource element 64, then the UUT, then other
 * project fields. Setting IsDynamicProcedure, or a StateChanged event from a design comment added
 * through AddDesignComment, sets UpdateRequired. UpdateRequired fires the update-state event only
 * on an actual change. The appearance methods reset the hierarchy views to their defaults, then
 * apply a test's object views to the matching symbols.
 */
using System;
using EVRALIX.Collections;
using System.IO;
using System.Text;
using System.Xml.XPath;
using System.Collections.Generic;
using System.ComponentModel;
using EVRALIX.Project.Design;
using EVRALIX.Xml;
using EVRALIX.Project.Tests.Implement;
using EVRALIX.Project.Tests;
using EVRALIX.Serialization;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Types;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Views;
using EVRALIX.Project.Instructions;
using EVRALIX.Project.Events;

namespace EVRALIX.Project
{
	public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
	{
		public DiagnosticVersion Version { get; set; }
		public UUT UUT { get; set; }

		public List<DesignComments> DesignComments { get; private set; }
		public List<DesignAttributes> DesignAttributes { get; private set; }
		public ColorLabels ColorLabels { get; set; }
		public IDs.SortedIIDList<Design.Item> Items { get; private set; }
		public SortedList<string, SortedList<int, Design.Item>> ItemsByHierExtIDAndeXpressID { get; private set; }
		public SortedList<int, SortedList<int, Design.Item>> ItemsByHierIDAndeXpressID { get; private set; }
		public IDs.SortedIIDList<IoObject> IoObjects { get; private set; }
		public IDs.SortedIIDList<AnnoObject> AnnoObjects { get; private set; }
		public IDs.SortedIIDList<ItemObject> Objects { get; private set; }
		public IDs.SortedIIDList<Function> Functions { get; private set; }
		public IDs.SortedIIDList<FailureMode> FailureModes { get; private set; }
		public IDs.SortedIIDList<Net> Nets { get; private set; }
		public IDs.SortedIIDList<Symbol> Symbols { get; private set; }

		public double AggregateFailRate { get; set; }
		public double AggregateFailRate_Full { get; set; }

		public HierDataCollection HierDataCollection { get; set; }

		/// <summary>
		/// Returns the Title of the first design comment whose ID equals resource element 64,
		/// unless that title is null or empty. After that comes the UUT name, returned even when it
		/// is empty, then TopLevel.Name when it is not empty, and finally Name.
		/// </summary>
		public string Model
		{
			get
			{
				string modelName = null;

				foreach (DesignComments dc in DesignComments)
				{
					if (dc.ID == ResourceArrays.GetInt32Element(64))
					{
						modelName = dc.Title;
						break;
					}
				}

				if (!string.IsNullOrEmpty(modelName)) return modelName;

				if (UUT != null) return UUT.Name;

				modelName = TopLevel.Name;
				if (!string.IsNullOrEmpty(modelName)) return modelName;

				return Name;
			}
		}

		/// <summary>
		/// Unlike Model, this returns the matching design comment's Revision even when it is null
		/// or empty. Otherwise it tries the UUT's version revision, then this project's Version
		/// revision, and gives "1.0" when neither is set.
		/// </summary>
		public string ModelVersion
		{
			get
			{
				foreach (DesignComments dc in DesignComments)
				{
					if (dc.ID == ResourceArrays.GetInt32Element(64))
					{
						return dc.Revision;
					}
				}

				if (UUT != null && UUT.Version != null) return UUT.Version.Revision.ToString();
				if (Version != null && Version.Revision != null) return Version.Revision.ToString();

				return "1.0";
			}
		}

		public List<MaintenanceProcedure> MaintenanceProcedures { get; set; }

		public List<TestProcedure> TestProcedures { get; set; }
		public TestCollection Tests { get; set; }

		public List<TestDataInterpretation> TestInterpretations { get; set; }
		public TestGroupCollection TestGroups { get; set; }

		public MeasurementCollection Measurements { get; set; }
		public StimulusCollection Stimuli { get; set; }
		public ResourceCollection Resources { get; set; }
		public SystemConditionCollection Conditions { get; set; }

		public List<DiagnosticStrategy> DiagnosticStrategies { get; set; }
		public ValueTemplateList Attributes { get; set; }
		public List<ValueTemplate> ItemAttributes { get; set; }
		public List<ValueTemplate> TestAttributes { get; set; }
		public List<ValueTemplate> MaintenanceAttributes { get; set; }
		public List<ValueTemplate> FunctionAttributes { get; set; }
		public List<ValueTemplate> FailureModeAttributes { get; set; }
		public ValueTemplateList Parameters { get; set; }
		public PortReferenceCollection PortReferences { get; set; }
		public List<EndItemSeverity> Severities { get; set; }

		/// <summary>
		/// A dynamic procedure always counts as multiple. Otherwise the first strategy decides, and
		/// with no strategies at all the answer is true.
		/// </summary>
		public bool IsMultipleProcedures
		{
			get
			{
				if (IsDynamicProcedure) return true;
				if (FirstStrategy != null) return FirstStrategy.IsMultipleProcedures;

				return true;
			}
		}

		public DiagnosticStrategy FirstStrategy
		{
			get
			{
				// Reads Count without a null check, so it relies on InitializeDefaults having set
				// DiagnosticStrategies.
				if (DiagnosticStrategies.Count > 0) return DiagnosticStrategies[0];

				return null;
			}
		}

		/// <summary>
		/// Prefers the first strategy's start procedure and falls back to that strategy's first
		/// primary procedure. Returns null when there is no strategy or when neither procedure
		/// exists.
		/// </summary>
		public DiagnosticProcedure FirstProcedure
		{
			get
			{
				if (DiagnosticStrategies == null || DiagnosticStrategies.Count == 0) return null;

				DiagnosticStrategy strategy = DiagnosticStrategies[0];
				if (strategy == null) return null;
				DiagnosticProcedure procedure = strategy.StartDiagnosticProcedure;

				if (procedure != null) return procedure;

				if (strategy.PrimaryProcedures.Count > 0) return strategy.PrimaryProcedures[0];
				return null;
			}
		}

		/// <summary>
		/// The setter always raises the object-selected event with the new value, even when it
		/// equals the current one.
		/// </summary>
		public object SelectedObject { get => selectedObject; set { selectedObject = value; OnObjectSelected(new ObjectSelectedArgs(value)); } }

		public List<ViewDetails> StatusObjects { get; set; }
		public List<AbstractInstructions> Instructions { get; set; }

		public string ProjectName
		{
			get
			{
				string name = null;
				StringBuilder sb = new StringBuilder();

				// A UUT whose Name is only whitespace yields an empty string here, so the
				// file-name fallback below is used instead.
				var UUTname = UUT != null ? UUT.Name.Trim() : string.Empty;
				if (UUTname.Length > 0)
				{
					sb.Append(UUTname);
				}

				// Name source order: the trimmed UUT name, then the file name without extension
				// (for example "C:\\x\\Pump.evralix" gives "Pump"), then the resource string
				// 39920.
				if (sb.Length > 0) return sb.ToString();

				if (Filename != null && Filename.Trim().Length > 0)
				{
					name = Path.GetFileNameWithoutExtension(Filename);
					sb.Append(name);
				}

				if (sb.Length == 0) sb.Append(StringResolver.GetString(39920));

				return sb.ToString();
			}
		}

		public bool IsDynamicProcedure
		{
			get => _isDynamicProcedure;
			// Only an actual change marks the project as needing an update; assigning the same
			// value does nothing.
			set { if (_isDynamicProcedure == value) return; _isDynamicProcedure = value; UpdateRequired = true; }
		}

		public bool UpdateRequired
		{
			get => updateRequired;
			set
			{
				// This guard keeps the update-state event from firing when the flag is unchanged.
				if (updateRequired == value) return;

				updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}
		/// <summary>
		/// Clears the flag through the field directly, so unlike the setter it raises no
		/// update-state event.
		/// </summary>
		public void ClearUpdateRequired() => updateRequired = false;

		private SortedIntList coverageIDs = new SortedIntList();
		private List<Test> objectTests = new List<Test>();
		private List<Test> coverageTests = new List<Test>();

		public ProjectData()
		{
			InitializeDefaults();
		}

		/// <summary>
		/// Besides running from the constructor, this can reset an existing instance. It builds
		/// fresh empty collections, so references still held to the old lists no longer reflect
		/// this project's contents.
		/// </summary>
		public void InitializeDefaults()
		{
			TextEncoding = "utf-8";
			DiagML_Version = "";
			DataKind = "";

			Version = null;
			UUT = null;

			DesignAttributes = new List<DesignAttributes>();

			Items = new EVRALIX.Project.IDs.SortedIIDList<EVRALIX.Project.Design.Item>();
			Tests = new TestCollection();

			Objects = new EVRALIX.Project.IDs.SortedIIDList<EVRALIX.Project.Design.ItemObject>();
			Functions = new EVRALIX.Project.IDs.SortedIIDList<EVRALIX.Project.Design.Function>();
			IoObjects = new EVRALIX.Project.IDs.SortedIIDList<EVRALIX.Project.Design.IoObject>();
			AnnoObjects = new EVRALIX.Project.IDs.SortedIIDList<EVRALIX.Project.Design.AnnoObject>();

			ItemAttributes = new List<EVRALIX.Project.Types.ValueTemplate>();
			TestAttributes = new List<EVRALIX.Project.Types.ValueTemplate>();
			MaintenanceAttributes = new List<EVRALIX.Project.Types.ValueTemplate>();
			FailureModeAttributes = new List<EVRALIX.Project.Types.ValueTemplate>();

			Name = "";
			Description = "";

			ItemsByHierExtIDAndeXpressID = new SortedList<string, SortedList<int, EVRALIX.Project.Design.Item>>();
			ItemsByHierIDAndeXpressID = new SortedList<int, SortedList<int, EVRALIX.Project.Design.Item>>();

			HierDataCollection = new EVRALIX.Project.Design.HierDataCollection();
			MaintenanceProcedures = new List<EVRALIX.Project.Maintenance.MaintenanceProcedure>();

			Symbols = new IDs.SortedIIDList<Symbol>();
			AggregateFailRate = 0.0;

			FailureModes = new IDs.SortedIIDList<FailureMode>();

			Nets = new IDs.SortedIIDList<Net>();

			Resources = new ResourceCollection();
			Conditions = new SystemConditionCollection();

			ColorLabels = new ColorLabels();
			DesignComments = new List<EVRALIX.Project.Design.DesignComments>();

			Measurements = new MeasurementCollection();
			Stimuli = new StimulusCollection();

			DiagnosticStrategies = new List<EVRALIX.Project.Diagnostics.DiagnosticStrategy>();
			Attributes = new Types.ValueTemplateList();

			FunctionAttributes = new List<ValueTemplate>();
			Parameters = new ValueTemplateList();

			TestProcedures = new List<TestProcedure>();
			TestInterpretations = new List<TestDataInterpretation>();
			TestGroups = new TestGroupCollection();

			// Severities is assigned only here, so it stays unassigned when no shared loader
			// exists. When a loader exists, the project refers to the loader's own list object
			// rather than creating one.
			if (ProjectLoader.loader != null)
			{
				Severities = ProjectLoader.loader.Severities;
			}

			StatusObjects = new List<ViewDetails>();
			DymanicRepairItems = new SortedIntList();

			_isDynamicProcedure = false;

			project = this;
			PortReferences = new PortReferenceCollection();

			DynamicProcedure = null;
			// Set through the field so that resetting raises no update-state event.
			updateRequired = false;
		}

		public void AddDesignComment(EVRALIX.Project.Design.DesignComments dc)
		{
			DesignComments.Add(dc);

			// Subscribing here means any later state change of the comment sets UpdateRequired on
			// the project.
			dc.StateChanged += Object_UpdateStateChanged;
		}

		void Object_UpdateStateChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}

		/// <summary>
		/// Walks every item and each of its objects in reverse and marks all of them out of scope.
		/// It then marks every test as used and as a detection test.
		/// </summary>
		public void UpdateScopeFlags()
		{
			for (int i = Items.Count; --i >= 0;)
			{
				Design.Item item = Items.List[i];
				item.InScope = false;

				for (int j = Items.List[i].Objects.Count; --j >= 0;)
				{
					Design.ItemObject io = Items.List[i].Objects[j];
					io.InScope = false;
				}
			}

			foreach (EVRALIX.Project.Tests.Test test in Tests)
			{
				test.IsUsed = true;
				test.IsDetectionTest = true;
			}
		}

		/// <summary>
		/// Views are reset before the checks. A null step, or a step whose execution is not a test,
		/// therefore still leaves every symbol at its default view.
		/// </summary>
		public void ApplyStepAppearance(AbstractStep step)
		{
			RefreshDefaultViews(false);

			if (step == null || step.Execution == null) return;
			if (step.Execution.type != ExecutionType.Test) return;

			SetViewAppearancesForTest(Tests.FindTestByStep(step));
		}

		/// <summary>
		/// Unlike ApplyStepAppearance, this returns before resetting views when the test or its
		/// appearance is missing, so the current views stay in place.
		/// </summary>
		public void ApplyTestAppearance(Test test)
		{
			if (test == null || test.Appearance == null) return;

			RefreshDefaultViews(true);
			SetViewAppearancesForTest(test);
		}

		/// <summary>
		/// Each object view names an item ID and an object ID. Entries whose object, appearance or
		/// symbol is missing are skipped; for the rest, the symbol's current view becomes the
		/// stored shape view.
		/// </summary>
		private void SetViewAppearancesForTest(Test test)
		{
			if (test == null || test.Appearance == null) return;

			foreach (EVRALIX.Project.Tests.Object_View ov in test.Appearance.ObjectViews)
			{
				EVRALIX.Project.Tests.Object_View sov = ov;
				EVRALIX.Project.Design.IItemObject io = FindItemObject(sov.Item_ID, sov.Object_ID);

				if (io == null) continue;
				if (io.Appearance == null) continue;
				if (io.Appearance.Symbol == null) continue;

				io.Appearance.Symbol.CurrentView = sov.ShapeView;
			}
		}

		public void RefreshDefaultViews(bool setAllToDefault)
		{
			HierDataCollection.SetDefaultViews();
		}

		/// <summary>
		/// A null item gives an empty string. Otherwise the item goes through ResolveDisplayItem,
		/// and the resolved item's Context and Name are joined. When nothing resolves, the result
		/// is "NFF" if no hierarchy data exists for the original item's ID, and "NE" otherwise.
		/// </summary>
		public string GetItemDisplayName(EVRALIX.Project.Design.Item item)
		{
			if (item == null)
			{
				return string.Empty;
			}

			EVRALIX.Project.Design.Item i = ResolveDisplayItem(item);
			if (i != null)
			{
				return string.Concat(i.Context, i.Name);
			}

			if (GetHierDataByID(item.ID) == null)
			{
				return "NFF";
			}
			else
			{
				return "NE";
			}
		}

		/// <summary>
		/// In a dynamic procedure, an item listed in DymanicRepairItems is its own display item,
		/// and any other item maps to the repair root of its parent object. Otherwise the first
		/// procedure decides: a repair item maps to itself, an item whose Parent_Item_ID equals
		/// resource element 64 gives null, and any other item maps to its parent's repair root.
		/// With no procedure the result is null.
		/// </summary>
		public EVRALIX.Project.Design.Item ResolveDisplayItem(EVRALIX.Project.Design.Item item)
		{
			if (IsDynamicProcedure)
			{
				if (DymanicRepairItems.Contains(item.ID))
				{
					return item;
				}
				else
				{
					return GetRepairRootItem(item.ParentItemObject);
				}
			}

			EVRALIX.Project.Diagnostics.DiagnosticProcedure dp = FirstProcedure;

			if (dp != null)
			{
				if (dp.HasRepairItem(item.ID))
				{
					return item;
				}
				else if (item.Parent_Item_ID == ResourceArrays.GetInt32Element(64))
				{
					return null;
				}
				else
				{
					return GetRepairRootItem(item.ParentItemObject);
				}
			}

			return null;
		}
	}
}
