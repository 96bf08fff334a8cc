/*
 * Holds the choices a user makes when generating popup messages from tests, and carries them out
 * against a diagnostic. UpdateMessagesForTests walks the given tests and first drops message IDs
 * that no longer resolve. A test that still has messages may have them moved into a set named
 * after its test group. Otherwise a new message is built by CreateMessage, filed in a set and,
 * depending on ViewOption, placed on views through AddMessageToView. That method may also add
 * leader lines aimed at the centres of overlay items that GetItemIDsForTest finds for the test.
 */
using EVRALIX.Collections;
using EVRALIX.Project;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Design;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;
using EVRALIX.Utility;
using System.Collections.Generic;
using System.Drawing;

namespace EVRALIX.Workbench.PopupMessages
{
    /// <summary>
    /// Only OptionType is fixed at construction; every other option stays writable, so callers can
    /// adjust the defaults before calling UpdateMessagesForTests.
    /// </summary>
    public class MessageEditOptions
    {
        public MessageOptionType OptionType { get; private set; }

        /// <summary>
        /// CaptionAttribute is read only when CaptionSourceType is AttributeValue; MessageAttribute
        /// pairs with MessageSourceType in the same way.
        /// </summary>
        public MessageTextSource CaptionSourceType { get; set; }
        public ValueTemplate CaptionAttribute { get; set; }
        public MessageTextSource MessageSourceType { get; set; }
        public ValueTemplate MessageAttribute { get; set; }
        /// <summary>
        /// When MessageSetSelection is Selected, SelectedMessageSet is the target set; any other
        /// value files each message in a set named after the test's group.
        /// </summary>
        public MessageSetSelection MessageSetSelection { get; set; }
        public MessageSet SelectedMessageSet { get; set; }

        /// <summary>
        /// These display fields are the ones ApplyStyleTo copies onto a message.
        /// </summary>
        public MessageDisplayStyle DisplayStyle { get; set; }
        public int OverallWidth { get; set; }
        public bool FitWidth { get; set; }
        public Color CaptionTextColor { get; set; }
        public Color CaptionBackgroundColor { get; set; }
        public TextJustification CaptionJustification { get; set; }
        public string CaptionFontName { get; set; }
        public float CaptionFontSize { get; set; }
        public Color MessageTextColor { get; set; }
        public Color MessageBackgroundColor { get; set; }
        public TextJustification MessageJustification { get; set; }
        public string MessageFontName { get; set; }
        public float MessageFontSize { get; set; }
        public MessageIcon Icon { get; set; }
        public string IconFile { get; set; }
        public IconSize IconSize { get; set; }

        /// <summary>
        /// These fields only matter after a new message has been created; tests skipped by
        /// AddOnlyToEmptyTests never reach the view placement.
        /// </summary>
        public MessageViewOption ViewOption { get; set; }
        public ViewDetails SelectedView { get; set; }
        public bool AutoAddLeaders { get; set; }
        public bool AddOnlyToEmptyTests { get; set; }
        public bool AutoSortExistingMessages { get; set; }

        /// <summary>
        /// Defaults take captions from the test name and text from the description, group messages
        /// by test group, add messages only to tests without any, and place nothing on views.
        /// </summary>
        public MessageEditOptions(MessageOptionType optionType)
        {
            OptionType = optionType;

            CaptionSourceType = MessageTextSource.TestName;
            CaptionAttribute = null;
            MessageSourceType = MessageTextSource.TestDescription;
            MessageAttribute = null;
            MessageSetSelection = MessageSetSelection.SetByTestGroup;
            SelectedMessageSet = null;

            DisplayStyle = MessageDisplayStyle.CaptionAndText;
            OverallWidth = 150;
            FitWidth = false;
            CaptionTextColor = Color.Black;
            CaptionBackgroundColor = Color.White;
            CaptionJustification = TextJustification.Left;
            CaptionFontName = "Meiryo";
            CaptionFontSize = 12;
            MessageTextColor = Color.Black;
            MessageBackgroundColor = Color.White;
            MessageJustification = TextJustification.Left;
            MessageFontName = "Meiryo";
            MessageFontSize = 10;
            Icon = MessageIcon.None;
            IconFile = string.Empty;
            IconSize = IconSize.Size20X20;

            ViewOption = MessageViewOption.None;
            SelectedView = null;
            AutoAddLeaders = false;
            AddOnlyToEmptyTests = true;
            AutoSortExistingMessages = true;
        }
        
        /// <summary>
        /// Copies only the display fields; text sources, set selection and view options are not
        /// part of a message's style. msg must be non-null.
        /// </summary>
        public void ApplyStyleTo(Message msg)
        {
            msg.DisplayStyle = DisplayStyle;
            msg.OverallWidth = OverallWidth;
            msg.FitWidth = FitWidth;
            msg.CaptionTextColor = CaptionTextColor;
            msg.CaptionBackgroundColor = CaptionBackgroundColor;
            msg.CaptionJustification = CaptionJustification;
            msg.CaptionFontName = CaptionFontName;
            msg.CaptionFontSize = CaptionFontSize;
            msg.MessageTextColor = MessageTextColor;
            msg.MessageBackgroundColor = MessageBackgroundColor;
            msg.MessageJustification = MessageJustification;
            msg.MessageFontName = MessageFontName;
            msg.MessageFontSize = MessageFontSize;
            msg.Icon = Icon;
            msg.IconFile = IconFile;
            msg.IconSize = IconSize;
        }

        /// <summary>
        /// Builds the caption and body text from the test according to the two source settings,
        /// then hands them with both IDs to the Message constructor. A source of None leaves that
        /// text null.
        /// </summary>
        public Message CreateMessage(int iID, int iMessageSetID, Test tTest)
        {
            string strCaption = null;
            switch (CaptionSourceType)
            {
                case MessageTextSource.None: break;
                case MessageTextSource.TestName: strCaption = tTest.Name; break;
                case MessageTextSource.TestDescription: strCaption = tTest.Description; break;
                // AttributeValue falls back to the test name when no attribute is chosen or the
                // test has no value for it. For example, AttributeValue with a null
                // CaptionAttribute gives the caption tTest.Name.
                case MessageTextSource.AttributeValue:
                    var attribute = CaptionAttribute != null ? tTest.Attributes[CaptionAttribute.ID] : null;
                    strCaption = attribute != null ? attribute.ToString() : tTest.Name;
                    break;

            }

            string strMessage = null;
            switch (MessageSourceType)
            {
                case MessageTextSource.None: break;
                case MessageTextSource.TestName: strMessage = tTest.Name; break;
                case MessageTextSource.TestDescription: strMessage = tTest.Description; break;
                case MessageTextSource.AttributeValue:
                    var attribute = MessageAttribute != null ? tTest.Attributes[MessageAttribute.ID] : null;
                    strMessage = attribute != null ? attribute.ToString() : tTest.Name;

                    break;
            }

            return new Message(iID, iMessageSetID, strCaption, strMessage, this);
        }

        /// <summary>
        /// Does nothing when diag or its Design is null; listTests itself must be non-null for the
        /// loop. Message sets created here are added to diag.MessageSets and persist even if no
        /// message ends up in them.
        /// </summary>
        public void UpdateMessagesForTests(WorkbenchDiagnostic diag, List<Test> listTests)
        {
            if(diag == null) { return; } 

            var design = diag.Design;
            if(design == null) { return; }

            // Test groups are indexed the same way but are looked up below through
            // design.TestGroups by ID, not through this list.
            var indexedGroupList = new SortedIIDHashNameList<TestGroup>();
            foreach (var testGroup in design.TestGroups) { indexedGroupList.AddOrMerge(testGroup); }

            // Sets are looked up by name. Each newly created set is merged in straight away so
            // that a later test from the same group reuses it instead of creating a second set
            // with the same name.
            var indexedSetList = new SortedIIDHashNameList<MessageSet>();
            foreach (var messageSet in diag.MessageSets) { indexedSetList.AddOrMerge(messageSet); }

            
            foreach (var test in listTests)
            {
                var testDetails = test.TestDetails;
                if(testDetails == null) { continue; }

               

                Message msg;
                MessageSet messageSet;
                
                // Walking backwards keeps RemoveAt from shifting entries not yet visited: with
                // Count 3 the loop visits 2, 1, 0.
                for (int iMessage = testDetails.Messages.Count; --iMessage >= 0;)
                {
                    msg = diag.PopupMessages[testDetails.Messages[iMessage]];
                    if (msg == null) { testDetails.Messages.RemoveAt(iMessage); }
                }

                // Tests that still have messages after pruning get no new message. At most their
                // existing messages are re-filed.
                if((AddOnlyToEmptyTests) && (testDetails.Messages.Count > 0))
                {
                    // Without AutoSortExistingMessages such tests are left exactly as they are.
                    if(!AutoSortExistingMessages) { continue; }

                    var testGroup = design.TestGroups[test.TestGroup_ID];
                    if (testGroup == null) { continue; }

                    messageSet = indexedSetList.FindByName(testGroup.Name);
                    if(messageSet == null)
                    {
                        messageSet = diag.MessageSets.AddNew(-1, testGroup.Name);
                        indexedSetList.AddOrMerge(messageSet);
                    }

                    // Every surviving message of the test is pointed at the group's set, whatever
                    // set it was in before.
                    for (int iMessage = testDetails.Messages.Count; --iMessage >= 0;)
                    {
                        msg = diag.PopupMessages[testDetails.Messages[iMessage]];
                        if (msg == null) { testDetails.Messages.RemoveAt(iMessage); }
                        else if(msg.MessageSetID != messageSet.ID)
                        {
                            msg.MessageSetID = messageSet.ID;
                        }
                    }

                    continue;
                }



                // With Selected and no SelectedMessageSet, messageSet stays null and the test gets
                // no message.
                if(MessageSetSelection == MessageSetSelection.Selected)
                {
                    messageSet = SelectedMessageSet;
                }
                else
                {
                    // A test whose group ID does not resolve is skipped entirely.
                    var testGroup = design.TestGroups[test.TestGroup_ID];
                    if (testGroup == null) { continue; }

                    messageSet = indexedSetList.FindByName(testGroup.Name);
                    if (messageSet == null)
                    {
                        messageSet = diag.MessageSets.AddNew(-1, testGroup.Name);
                        indexedSetList.AddOrMerge(messageSet);
                    }
                }

                if(messageSet != null)
                {
                    // The ID is taken before the message is added to PopupMessages, and the test
                    // records that same ID so the pruning loops can resolve it later.
                    msg = CreateMessage(diag.PopupMessages.GetNextID(), messageSet.ID, test);
                    diag.PopupMessages.Add(msg);
                    testDetails.Messages.Add(msg.ID);
                    switch(ViewOption)
                    {
                        case MessageViewOption.None: break;
                        case MessageViewOption.AllRelatedViews:

                            // Item IDs are computed once per test and only when a related project
                            // view with an overlay is found.
                            SortedIntList hashItemIDs = null;
                            foreach(var view in diag.AllViews)
                            {
                                if(view.ViewType == ViewDetailsType.RelatedProjectView)
                                {
                                    if(view.Overlay != null)
                                    {
                                        var overlay = view.Overlay;
                                        if (hashItemIDs == null) { hashItemIDs = GetItemIDsForTest(diag.Design, test); }

                                        foreach(var item_id in hashItemIDs)
                                        {
                                            var item = diag.Design.Items[item_id];
                                            var associations = overlay.Associations[item];
                                            
                                            // Items with no association in this overlay cannot
                                            // carry a leader, so they do not trigger placement.
                                            if(associations.Count <= 0) { continue; }

                                            // This call happens once per associated item. The
                                            // reference lookup in AddMessageToView keeps a single
                                            // reference per message, and the end-point check keeps
                                            // leader lines from being duplicated.
                                            AddMessageToView(view, hashItemIDs, msg, diag, test);
                                        }
                                    }
                                }
                            }
                            break;
                        case MessageViewOption.SelectedView:
                            if(SelectedView != null)
                            {
                                // Passing null item IDs makes the leader step compute them itself
                                // if AutoAddLeaders is set.
                                AddMessageToView(SelectedView, null, msg, diag, test);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the view's overlay holds a reference to the message by its ID. The overlay is
        /// saved only when a reference was newly added; leaders are handled afterwards either way.
        /// </summary>
        private void AddMessageToView(ViewDetails view, SortedIntList itemIDs, Message message, WorkbenchDiagnostic diagnostic, Test test)
        {
            if(view == null) { return; }

            var overlay = view.Overlay;
            if (overlay == null) { return; }

            var reference = overlay.PopupMessages[message.ID];
            if (reference == null)
            {
                reference = new OverlayMessageReference(message);
                overlay.PopupMessages.Add(reference);

                overlay.Save(false, true);
            }

            if(AutoAddLeaders)
            {
                if(reference != null) { AddLeadersForMessageInView(diagnostic, test, reference, message, view, itemIDs); }
            }
        }

        /// <summary>
        /// Nothing happens unless the diagnostic, test, message, view and overlay are all present.
        /// </summary>
        private void AddLeadersForMessageInView(WorkbenchDiagnostic diagnostic, Test test, OverlayMessageReference reference, Message message, ViewDetails view, SortedIntList itemIDs)
        {
            if (diagnostic == null) { return; }
            if (test == null) { return; }
            if (message == null) { return; }
            if (view == null) { return; }
            
            var overlay = view.Overlay;
            if (overlay == null) { return; }

            if (itemIDs == null) { itemIDs = GetItemIDsForTest(diagnostic.Design, test); }
                        
            foreach(var item_id in itemIDs)
            {
                var item = diagnostic.Design.Items[item_id];
                var associations = overlay.Associations[item];
                
                foreach(var association in associations)
                {
                    var itemBounds = association.GetBounds();

                    // Leader targets are the centre of each association's bounds: Left 10, Right
                    // 30, Top 20, Bottom 60 gives the point (20, 40).
                    var remoteTXPoint = new PointF((itemBounds.Left + (itemBounds.Right - itemBounds.Left) / 2.0f), (itemBounds.Top + (itemBounds.Bottom - itemBounds.Top) / 2.0f));
                    
                    // Each placed instance of the message gets its own leader to the centre.
                    foreach(var instance in reference.Instances)
                    {
                        bool bFound = false;
                        foreach(var leaderLine in instance.LeaderLines)
                        {
                            // An existing leader counts as a match only when its last point equals
                            // the centre exactly. A moved item therefore gains a new leader rather
                            // than updating the old one.
                            if(leaderLine.Points[leaderLine.Points.Count - 1] == remoteTXPoint)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if(bFound == false)
                        {
                            instance.LeaderLines.Add(new LeaderLine(remoteTXPoint));
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Collects the Item_ID of every function and failure mode listed in the test's coverages;
        /// IDs that do not resolve in the design are skipped.
        /// </summary>
        private SortedIntList GetItemIDsForTest(ProjectData design, Test test)
        {
            var itemIDs = new SortedIntList();

            foreach(var coverage in test.Coverages)
            {
                foreach(var id in coverage.TestFunction_IDs)
                {
                    var function = design.Functions[id];
                    if(function != null)
                    {
                        itemIDs.Add(function.Item_ID);
                    }
                }

                foreach(var id in coverage.TestFailureMode_IDs)
                {
                    var failureMode = design.FailureModes[id];
                    if(failureMode != null)
                    {
                        itemIDs.Add(failureMode.Item_ID);
                    }
                }
            }

            return itemIDs;
        }
    }
}
