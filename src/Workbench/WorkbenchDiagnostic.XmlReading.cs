/*
 * Reads a workbench diagnostic from its XML form and then repairs and completes it once every node
 * has been read. Import matches each child element name to one branch, which either stores a
 * scalar, replaces a property with a freshly read object, appends to a collection, or fills an
 * existing object in place. InitializeReader takes the file name, top-level flag and root path
 * from reader.Parameters and reads the GUID. ReaderPostProcessing relies on that Filename to find
 * the session configuration file. It then drops views and overlays whose files are missing,
 * assigns missing IDs, optionally loads project data, fixes classification and message links, and
 * compiles subsets last. reader.Parameters is shared state throughout, used as a side channel to
 * pass context into nested readers.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;
using EVRALIX.Project;
using EVRALIX.Project.Views;
using EVRALIX.Project.Tests;
using EVRALIX.Project.References;
using EVRALIX.Project.Maintenance;
using EVRALIX.EmbeddedFormat;
using EVRALIX.Project.Banners;
using EVRALIX.Workbench.Session.Report;
using EVRALIX.Project.Requirements;
using EVRALIX.Project.Publishing;
using EVRALIX.Project.Subsets;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Workbench.Configuration;
using EVRALIX.Project.Overlays;
using EVRALIX.Xml;
using EVRALIX.Workbench.Defaults;
using System.Linq;
using EVRALIX.Project.Design;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Types;
using EVRALIX.Workbench.PopupMessages;
using Message = EVRALIX.Workbench.PopupMessages.Message;
using EVRALIX.Workbench.Reports;

namespace EVRALIX.Workbench
{
   public sealed partial class WorkbenchDiagnostic : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDisposable
   {
      #region IXmlReader Members

      /// <summary>
      /// Reads in the XML design file into this WorkbenchDiagnostic.
      /// </summary>
      bool IXmlReader.Import(MlReader reader, string NodeName)
      {
         // Returns true when the node name matched a branch and its data was consumed, and false
         // for any unrecognised name so the caller can deal with it; the first matching name wins.
         if (NodeName == MlNames.ID)
         {
            _id = reader.ReadIntData(NodeName);
         }
         else if (NodeName == MlNames.NAME)
         {
            _name = reader.ReadStringData(NodeName);
         }
         else if (NodeName == MlNames.DESCRIPTION)
         {
            _description = reader.ReadStringData(NodeName);
         }
         else if (NodeName == MlNames.DESIGN_FILE)
         {
            _designFile = reader.ReadStringData(NodeName);
         }
         else if (NodeName == MlNames.DYNAMIC_REASONER_FILE)
         {
            _dynamicReasonerFile = reader.ReadStringData(NodeName);
         }
         else if (NodeName == MlNames.VIEWS)
         {
                // Slot 0 of reader.Parameters holds this diagnostic while the view is read, so
                // view-reading code can reach its owner through the reader; it is cleared once the
                // view is done.
                reader.Parameters[0] = this;

            ProjectView newView = Views.ReadView(reader, NodeName);
            // The parent link is set after reading, so it does not depend on whatever the view
            // reader did with Parameters.
            newView.ParentDiagnostic = this;

                reader.Parameters[0] = null;
         }
         else if (NodeName == MlNames.VERSION)
         {
            _version = reader.ReadClassData<DiagMLVersion>( NodeName );
         }
         else if (NodeName == MlNames.THUMBNAIL_IMAGE)
         {
            _thumbnailImage = reader.ReadStringData(NodeName);
         }
         else if (NodeName == MlNames.BIT_DESCRIPTIONS)
         {
            // These three sections are handed to InfoDesigns, which converts their content into
            // descriptions, messages and selection sets rather than storing them on this object.
            InfoDesigns.ConvertToDescriptions(reader, NodeName);
         }
         else if (NodeName == BITMessagesXGMML.BIT_MESSAGES)
         {
            InfoDesigns.ConvertToMessages(reader, NodeName);
         }
         else if (NodeName == MlNames.SUBSETS_EXCLUDED_ITEMS)
         {
            InfoDesigns.ConvertToSelectionSets(reader, NodeName);
         }
         else if (NodeName == MlNames.REFERENCES)
         {
            References.ConvertToReferences(reader, NodeName);
         }
         else if (NodeName == MlNames.DOCUMENT_REFERENCES)
         {
            DocumentReferences.LoadReference(reader, NodeName);
         }
         else if (NodeName == XGMML.NODE_VIEW)
         {
            NodeViews.Add( reader.ReadClassData<NodeView>( NodeName ) );
         }
         else if (NodeName == MlNames.REQUIREMENT)
         {
            Requirements.Add( reader.ReadClassData<Requirement>( NodeName ) );
         }
         else if (NodeName == MlNames.DEFAULT_VIEWS)
         {
            DefaultViews.Add( reader.ReadClassData<PanelLayout>( NodeName ) );
         }
         else if (NodeName == PublishingXGMML.SECTION_Publish)
         {
            WebPublishOptions = reader.ReadClassData<WebPublishOptions>( NodeName ); 
         }
         else if (NodeName == MlNames.DIAGNOSTICS)
         {
            Object[] previousParameters = reader.Parameters;
            // Each test is read with the default IP address and TCP port passed through
            // Parameters, using the values read so far; default-address or port nodes that appear
            // after a diagnostics node in the document do not reach that test.
            reader.Parameters = new Object[] { _defaultIPAddress, _defaultTcpPort };

            Tests.Add(reader.ReadClassData<TestDetails>(NodeName));

            // Parameters is restored to its previous value after each test, so any later node that
            // casts Parameters to Object[] sees the same value it would have seen before.
            reader.Parameters = previousParameters;
         }
         else if (NodeName == TestResultsXGMML.SECTION_TestResults)
         {
            // ReadObjectData fills the existing instance passed in, whereas the ReadClassData
            // branches return a new object that is assigned or added.
            reader.ReadObjectData( TestResultsConfiguration, NodeName );
         }
         else if (NodeName == MlNames.STRATEGY)
         {
            WorkbenchStrategy loadedStrategy = reader.ReadClassData<WorkbenchStrategy>( NodeName );
            WorkbenchStrategies.AddStrategy( loadedStrategy, false );
         }
         else if (NodeName == FaultGroupXGMML.SECTION_FaultGroups)
         {
            // The whole fault group collection is replaced by the one read here, so if this
            // section appears twice, only the last one is kept.
            FaultGroups = reader.ReadClassData<FaultGroupCollection>(NodeName);
         }
         else if (NodeName == FaultGroupXGMML.SECTION_FaultGroupHash)
         {
            reader.ReadObjectData( FaultGroupHash, NodeName );
         }
         else if (NodeName == FaultGroupXGMML.SECTION_RepairItemFaultGroups)
         {
            reader.ReadObjectData (RepairItemFaultGroups, NodeName);
         }
         else if (NodeName == ScriptsXGMML.SECTION_ObjectScripts)
         {
            ObjectScripts = reader.ReadClassData<ObjectScriptCollection>(NodeName);
         }
         else if (NodeName == SessionReportS.SectionSessionReportOptions)
         {
            Reports.Add( reader.ReadClassData <SessionReportOptions>(NodeName) );
         }
         else if (NodeName == MlViews.ViewCategories)
         {
            reader.ReadObjectData( ViewCategories, NodeName );
         }
         else if (NodeName == MlScripts.Layouts)
         {
            reader.ReadObjectData( Layouts, NodeName );
         }
         else if (NodeName == AspectsXGMML.SECTION_ItemAspects)
         {
            reader.ReadObjectData( ItemAspects, NodeName );
         }
         else if (NodeName == StartupXGMML.SECTION)
         {
            reader.ReadObjectData( Startup, NodeName );
         }
         else if (NodeName == MlNames.Reports)
         {
            reader.ReadObjectData ( Reports, NodeName );
         }
         else if (NodeName == MlNames.CONFIGURATION_POPUP_MESSAGES)
         {
            reader.ReadObjectData ( PopupMessages, NodeName );
         }
         else if (NodeName == MlNames.CONFIGURATION_MESSAGESETS)
         {
            reader.ReadObjectData ( MessageSets, NodeName );
         }
         else if (NodeName == MlNames.TEST_DEFAULTS)
         {
            reader.ReadObjectData ( TestDefaults, NodeName );
         }
         else if (NodeName == MlNames.FAULTGROUP_DEFAULTS)
         {
            reader.ReadObjectData ( FaultGroupDefaults, NodeName );
         }
         else if (NodeName == EVRALIX.Workbench.XG.Workbench.CLASSIFICATIONS )
         {
            reader.ReadObjectData( Classifications, NodeName );
         }
         else if (NodeName == EVRALIX.Workbench.XG.Workbench.CLASSIFICATION_ITEMS )
         {
            reader.ReadObjectData( AllClassificationItems, NodeName );
         }
         else if (NodeName == SelectionSetsXGMML.SECTION )
         {
            reader.ReadObjectData( SelectionSets, NodeName );
         }
         else if (NodeName == CombinationSubsetsXGMML.SECTION )
         {
            reader.ReadObjectData( CombinationSubsets, NodeName );
         }
         else if (NodeName == EmbeddedConfigurationXGMML.Embedded )
         {
            reader.ReadObjectData( _embeddedConfiguration, NodeName );
         }
         else if (NodeName == MlNames.DEFAULT_IP_ADDRESS)
         {
            _defaultIPAddress = reader.ReadStringData(NodeName);
         }
         else if (NodeName == MlNames.DEFAULT_TCP_PORT)
         {
            _defaultTcpPort = reader.ReadIntData(NodeName);
         }
         else if (NodeName == MlNames.TEST_CODE_ATTRIBUTE)
         {
            // The attribute is written straight into the test defaults field rather than being
            // read as part of the test defaults section.
            _testDefaults.TestCodeAttribute = reader.ReadStringData(NodeName);
         }
         else if (NodeName == EVRALIX.Workbench.XG.Workbench.USER_AGREEMENTS)
         {
            reader.ReadObjectData( UserAgreements, NodeName );
         }
         else
         {
            // Unknown nodes are left to the caller; nothing on this object changes.
            return false;
         }

         return true;

      }

      #endregion

      #region IXmlReaderPreProcess Members

      /// <summary>
      /// Expects Parameters[0] to be the file name string, [1] a boxed Boolean top-level flag and
      /// [2] the root path string; a wrong type or a null in slot 1 makes the cast throw.
      /// </summary>
      void IXmlReaderPreProcess.InitializeReader(MlReader reader)
      {
         String guidString = null;

         Filename = (String)reader.Parameters[0];
         RootPath = (String)reader.Parameters[2];
         topLevelOnly = (Boolean)reader.Parameters[1];

         // A missing or empty GUID leaves _guid as it was; a non-empty string that is not a valid
         // GUID makes the Guid constructor throw.
         guidString = reader.ReadStringData(MlNames.GUID);

         if (String.IsNullOrEmpty(guidString) == false)
         {
            _guid = new Guid(guidString);
         }

      }

      #endregion

      #region IXmlReaderPostProcessing Members

      /// <summary>
      /// The steps run in a fixed order: later steps use views, IDs, reports and classifications
      /// repaired by earlier ones, and subsets are compiled only once all of them are in place.
      /// </summary>
      void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
      {
         // Fix IDs
         Reports.FixIDs();

         // Load configuration file
         String configFile = WorkbenchConfiguration.GetConfigFileName(Filename);

         // The session configuration replaces the current one only when the file exists and Load
         // returns an object; otherwise the existing configuration is kept.
         if (File.Exists(configFile) == true)
         {
            WorkbenchConfiguration loadedConfiguration = WorkbenchConfiguration.Load(configFile, false);

            if (loadedConfiguration != null)
            {
               configuration = loadedConfiguration;
               configuration.ConfigurationLevel = "Session";
            }
         }

         // Check if any Overlays or TSR files are missing
         ProjectView apView;
         OverlayReference apOverlayReference;
         Int32 viewIndex;

         // Both loops walk backwards so that RemoveAt never shifts an entry that has not been
         // visited yet; for example, with three views the indices are checked in the order 2, 1,
         // 0.
         viewIndex = Views.Count;

         for (; (viewIndex = (viewIndex - 1)) >= 0; )
         {
            apView = Views[viewIndex];

            // A view whose file cannot be found is removed with all its overlays; overlays are
            // checked only for views that are kept.
            if (File.Exists(ResolvePath(apView.Filename)) == true)
            {
               for (Int32 overlayIndex = apView.OverlayReferenceList.Count; (overlayIndex = (overlayIndex - 1)) >= 0; )
               {
                  apOverlayReference = apView.OverlayReferenceList[overlayIndex];

                  if (File.Exists(ResolvePath(apOverlayReference.Filename)) == false)
                  {
                     apView.OverlayReferenceList.RemoveAt(overlayIndex);
                  }
               }
            }
            else
            {
               Views.RemoveAt(viewIndex);
            }
         }

         SetupEvents();

         if (TestResultsConfiguration != null)
         {
            // The search for the largest ID starts at IDType.TestResultsReferences, so new IDs are
            // always above it. For example, existing IDs 0, X+5 and 0, where X is that floor,
            // become X+6, X+5 and X+7.
            Int32 maxID = IDType.TestResultsReferences;

            foreach (TestResultsReference apTestResultsRef in TestResultsConfiguration.TestResultsReferences)
            {
               if (apTestResultsRef.ID > maxID)
               {
                  maxID = apTestResultsRef.ID;
               }
            }

            foreach (TestResultsReference apTestResultsRef in TestResultsConfiguration.TestResultsReferences)
            {
               if (apTestResultsRef.ID == 0)
               {
                  maxID += 1;
                  apTestResultsRef.ID = maxID;
               }
            }
         }

         // Fix any document references that have no ID (i.e. created under V1 of the WB)
         foreach (DocumentReference rDocRef in DocumentReferences)
         {
            // Every document reference with an ID below 64 is given a fresh value from
            // DocumentReferences.NextID, one after another.
            if (rDocRef.ID < 64)
            {
               rDocRef.ID = DocumentReferences.NextID;
            }
         }

         // The returned list is ignored here; the call is made so that a default session report
         // exists.
         GetReportConfigurations();

         //If we are loading more than top only load the rest of the data to speed up load times
         if (topLevelOnly == false)
         {
            // When only the top level is loaded, the project data is skipped and the later steps
            // run without it.
            LoadProjectData();
         }

         EnsureDefaultLayouts();

         //Fix any references back to classifications
         UpdateClassificationReferences();

         //Make sure that messagesets and messages match up and no message has an invalid MessageSetId
         CheckMessageSets();

         //Dont let strategies reference invalid items.
         CheckForValidItems();

         //This must be done as the last thing after all items are loaded in and all references are fixed
         CompileSubsets();
      }

      /// <summary>
      /// Resolves parent references to classifications, creates pointers to classification items from classifications
      /// </summary>
      private void UpdateClassificationReferences()
      {
         // A negative ParentID names a parent classification rather than an item: ParentID -4
         // links the item to the classification with ID 4.
         Int32 apNegClassificationID = 0;
         Classification apParentClassification = null;

         //Do forward references
         using (IEnumerator<ClassificationItem> apClassificationItemChildEnum = AllClassificationItems.GetEnumerator())
         {
            while (apClassificationItemChildEnum.MoveNext() == true)
            {
               ClassificationItem apClassificationItemChild = apClassificationItemChildEnum.Current;

               // A matching parent item takes precedence, and the link is made both ways. A
               // non-negative ParentID with no matching item, including 0, leaves the child
               // unlinked.
               ClassificationItem apClassificationItemParent = AllClassificationItems.FindItemById(apClassificationItemChild.ParentID);

               if (apClassificationItemParent != null)
               {
                  apClassificationItemChild.ParentItem = apClassificationItemParent;
                  apClassificationItemParent.ChildItems.Add(apClassificationItemChild);
               }
               else if (apClassificationItemChild.ParentID < 0)
               {
                  apNegClassificationID = -apClassificationItemChild.ParentID;
                  apParentClassification = Classifications.FindByID(apNegClassificationID);

                  if (apParentClassification != null)
                  {
                     apClassificationItemChild.ParentClassification = apParentClassification;
                     apParentClassification.ChildItems.Add( apClassificationItemChild );
                  }
               }
            }
         }

         foreach(Classification apClassification in Classifications)
         {
            // Each classification resets its child items only after every item has been attached
            // in the loop above.
            apClassification.ResetChildItems();
         }
      }

      /// <summary>
      /// Make sure that all messages are pointing to valid messagesets
      /// </summary>
      private void CheckMessageSets()
      {
         // GetFirstOrCreate ensures that there is a fallback set, even when none was loaded, so
         // every message can be given a valid set ID.
         MessageSet apDefaultMessageSet = MessageSets.GetFirstOrCreate();

         using (IEnumerator<Message> apMessageEnum = PopupMessages.GetMessages())
         {
            while (apMessageEnum.MoveNext() == true)
            {
               Message apMessage = apMessageEnum.Current;

               // Only messages whose set ID is unknown are moved to the first set; valid
               // assignments are left alone.
               if (MessageSets.ContainsId(apMessage.MessageSetID) == false)
               {
                  apMessage.MessageSetID = apDefaultMessageSet.ID;
               }
            }
         }
      }

      /// <summary>
      /// Remove any strategy steps which refer to unknown items.
      /// </summary>
      private void CheckForValidItems()
      {
         WorkbenchStrategies.CheckForValidItems();
      }

      /// <summary>
      /// Go through any selection subsets and compile them based on heuristics
      /// </summary>
      private void CompileSubsets()
      {
         //1st do selection sets
         foreach (SelectionSet apSelectionSet in SelectionSets)
         {
            ProjectData apProjectData = Design;

            // Each selection set chooses its members by attribute from the Design project data.
            apSelectionSet.SelectByAttribute(apProjectData);
         }

         //2nd do combination sets
         foreach (CombinationSubset apCombination in CombinationSubsets)
         {
            // Combination subsets are compiled after every selection set has made its selection,
            // and they receive this diagnostic as context.
            apCombination.CompileCombinations(this);
         }
      }

      #endregion

      /// <summary>
      /// Makes sure that one session report is marked as default, creating a default one if there are none.
      /// Returns the reports that were created.
      /// </summary>
      public List<IReportConfiguration> GetReportConfigurations()
      {
         // Only newly created reports go into this list, so it is empty when a default already
         // existed or an existing report was promoted.
         List<IReportConfiguration> apCreatedReports = new List<IReportConfiguration>();
         List<IReportConfiguration> apSessionReports = Reports.GetReportsByType(ReportType.SessionReport);

         if (apSessionReports.Count == 0)
         {
            SessionReportOptions apDefaultReport = SessionReportOptions.CreateDefault();
            apCreatedReports.Add(apDefaultReport);
            apDefaultReport.IsDefault = true;
            Reports.Add(apDefaultReport);
         }
         else
         {
            Boolean defaultFound = false;

            foreach (IReportConfiguration apReport in apSessionReports)
            {
               // Every report of type SessionReport is cast to SessionReportOptions; an entry of
               // any other class would throw here.
               if (((SessionReportOptions)apReport).IsDefault == true)
               {
                  defaultFound = true;
                  break;
               }
            }

            if (defaultFound == false)
            {
               // When no session report is flagged, the first one becomes the default. For
               // example, with three unflagged reports, index 0 is flagged and the method returns
               // an empty list.
               apSessionReports[0].IsDefault = true;
            }
         }

         return apCreatedReports;
      }
   }
}
