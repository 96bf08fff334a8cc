/*
 * Builds, stores and reports one diagnostic test condition: a name, a description, a boolean
 * condition string over earlier tests, and repair instructions. Create derives all four from a
 * diagnostic step by walking its chain of prior steps and then listing the design items to repair,
 * each followed by an indented path down to the root failures that reach it. That path comes from
 * the nested fRoot/fItem chains, which run from a failure up to the first repair item or to the
 * top of the design tree. The property setters raise StateChanged through the UpdateRequired flag,
 * while Import, the constructors and parts of Create assign fields directly, so those raise no
 * event.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Xml;

using EVRALIX;
using EVRALIX.Xml;
using EVRALIX.Collections;

using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Types;

using EVRALIX.Project.Maintenance;

using System.Linq;

using TCondition = EVRALIX.DataConverters.ATEasyCDN.RootFailuresCondition;

namespace EVRALIX.DataConverters.ATEasyCDN
{
  public class Condition : IXmlReader
  {
    private EventHandler UpdateStateChanged = null;
    public event EventHandler StateChanged
    {
      add
      {
        EventHandler updateStateChanged;
        // Lock-free subscribe: the combined delegate is stored only if the field still holds the
        // value read, otherwise the loop retries with the newer value.
        EventHandler action = UpdateStateChanged;
        do
        {
          updateStateChanged = action;
          action = System.Threading.Interlocked.CompareExchange<EventHandler>(
              ref UpdateStateChanged, updateStateChanged + value, action);
        } while (action != updateStateChanged);
      }
      remove
      {
        EventHandler updateStateChanged;
        // Same compare-exchange retry as add, removing the handler instead.
        EventHandler action = UpdateStateChanged;
        do
        {
          updateStateChanged = action;
          action = System.Threading.Interlocked.CompareExchange<EventHandler>(
              ref UpdateStateChanged, updateStateChanged - value, action);
        } while (action != updateStateChanged);
      }
    }
    private void OnUpdateStateChanged(EventArgs e)
    {
      if (UpdateStateChanged != null)
        UpdateStateChanged(this, e);
    }

    private string name;
    public string Name
    {
      get { return name; }
      set
      {
        // A setter does nothing when the value is unchanged. A real change sets UpdateRequired,
        // which raises StateChanged only when the flag goes from false to true, so a second edit
        // raises no further event.
        if (name != value)
        {
          name = value;
          UpdateRequired = true;
        }
      }
    }

    private string description;
    public string Description
    {
      get { return description; }
      set
      {
        if (description != value)
        {
          description = value;
          UpdateRequired = true;
        }
      }
    }

    private string conditionString;
    public string ConditionString
    {
      get { return conditionString; }
      set
      {
        if (conditionString != value)
        {
          conditionString = value;
          UpdateRequired = true;
        }
      }
    }

    private string repairInstructions;
    public string RepairInstructions
    {
      get { return repairInstructions; }
      set
      {
        if (repairInstructions != value)
        {
          repairInstructions = value;
          UpdateRequired = true;
        }
      }
    }

    private bool updateRequired;
    public bool UpdateRequired
    {
      get { return updateRequired; }
      set
      {
        // Only a change of the flag raises StateChanged, so setting true twice gives one event.
        if (updateRequired != value)
        {
          updateRequired = value;
          OnUpdateStateChanged(EventArgs.Empty);
        }
      }
    }

    public void MarkUpdateRequired()
    {
      // Clears the flag on the field, bypassing the property, so no StateChanged is raised.
      updateRequired = false;
    }

    public Condition()
    {
      name = description = conditionString = repairInstructions = String.Empty;
    }
    public Condition(string name, string description, string conditionString, string repairInstructions)
    {
      // Fields are set directly, so a new condition starts with UpdateRequired false and no event.
      this.name = name;
      this.description = description;
      this.conditionString = conditionString;     //Boolean logic using the names of other test conditions to set the flow of the diagnostics
      this.repairInstructions = repairInstructions;
    }

    public override string ToString()
    {
      return String.Format("[(Test Condition) {0}: {1} - {2}: {3}]", Name, ConditionString, Description, RepairInstructions);
    }

    public bool Import(MlReader mlReader, string element)
    {
      // Returns true for the four known element names and false for any other, so the caller can
      // handle it. The fields are written directly, so an import leaves UpdateRequired untouched.
      if (element == "Name")
        name = mlReader.ReadInnerString(element);
      else if (element == "Description")
        description = mlReader.ReadInnerString(element);
      else if (element == "ConditionString")
        conditionString = mlReader.ReadInnerString(element);
      else if (element == "RepairInstructions")
        repairInstructions = mlReader.ReadInnerString(element);
      else
        return false;
      return true;
    }

    public void WriteXml(XmlWriter xmlWriter)
    {
      // All four values are written as attributes of a single Condition element, in this fixed
      // order.
      xmlWriter.WriteStartElement("Condition");
      xmlWriter.WriteAttributeString("Name", name);
      xmlWriter.WriteAttributeString("RepairInstructions", repairInstructions);
      xmlWriter.WriteAttributeString("ConditionString", conditionString);
      xmlWriter.WriteAttributeString("Description", description);
      xmlWriter.WriteEndElement();
    }

    /// <summary>A condition holds no number of its own (the report passes each index), so nothing is kept to reset.</summary>
    public static void ResetNumber(List<Condition> conditions)
    {
    }

    public string FormatReport(string indent, int index)
    {
      StringBuilder stSt = new StringBuilder();
      // The number comes from the caller's index, not from the condition, and each field is
      // followed by a blank line.
      stSt.Append(indent + index + ") Condition\n");
      stSt.Append("\n");
      stSt.Append("Name:  " + Name + "\n");
      stSt.Append("\n");
      stSt.Append("Condition String:  " + ConditionString + "\n");
      stSt.Append("\n");
      stSt.Append("Description:  " + Description + "\n");
      stSt.Append("\n");
      stSt.Append("Instructions:  " + RepairInstructions + "\n");
      stSt.Append("\n");
      return stSt.ToString();
    }

    public static Condition Create(ConditionSet conditionSet, DiagnosticStep diagnosticStep, EVRALIX.Project.ProjectData design, DiagnosticProcedure dp)
    {
      //Create the condition
      Condition condition = new Condition();

      // The name comes from the maintenance procedure found by the execution ID, or from the step
      // itself when none is found. The setters used here mark the new condition as needing an
      // update.
      MaintenanceProcedure maintProc = design.FindMaintenanceProcedureByID(diagnosticStep.Execution.ID);
      string name = (maintProc != null) ? maintProc.Name : diagnosticStep.Name;
      condition.Name = name;
      condition.Description = "Pass " + name;

      //Build the condition description
      List<AbstractStep> lStep = new List<AbstractStep>();
      List<string> testNames = new List<string>();
      List<bool> feedbackLink = new List<bool>();

      // Walks back through PriorStep from this step, recording each earlier step, its test name,
      // and whether its pass branch leads to the step after it. Example: for A -> B -> current,
      // lStep is [B, A].
      AbstractStep lastStep = diagnosticStep;
      AbstractStep priorStep = diagnosticStep.PriorStep;
      int len = 0;
      while (priorStep != null)
      {
        lStep.Add(priorStep);
        if (len > 0)
        {
          // len is only an initial capacity for the StringBuilder below; the builder still grows
          // if the text is longer.
          len += 3;
        }
        testNames.Add(conditionSet.GetAttributeValue(design, priorStep.Execution.TestID));

        len += (testNames[testNames.Count - 1]).Length;

        if (priorStep.NextPassStep == lastStep)
          feedbackLink.Add(true);
        else
          feedbackLink.Add(false);
        lastStep = priorStep;

        // With independent procedures, the walk stops at the first detection test, so steps before
        // it are not part of the condition.
        if (dp.IsIndependentProcedures && priorStep.IsDetectionTest)
          break;

        priorStep = priorStep.PriorStep;
      }

      StringBuilder stSt = new StringBuilder(len);
      // Reads the lists backwards so the earliest step comes first. With both pass links, A -> B
      // -> current gives "<A F> && <B F>"; a step reached some other way has no " F".
      for (int ii = lStep.Count - 1; ii >= 0; ii--)
      {
        priorStep = lStep[ii];

        if (stSt.Length > 0)
        {
          stSt.Append(" && ");
        }

        stSt.Append(String.Format(@"<{0}{1}>", testNames[ii], (feedbackLink[ii]) ? " F" : ""));

      }

      condition.conditionString = stSt.ToString();


      //build the task list description
      StringBuilder repairText = new StringBuilder();

      MaintenanceProcedureExecution mpx = diagnosticStep.Execution as MaintenanceProcedureExecution;

      List<fTreeItem> FRoots = new List<fTreeItem>();
      SortedIntList excludeItemIDs = new SortedIntList();
      // In both root-failure modes, root functions and non-fault-group root failure modes become
      // fRoot chains for the indented listing. In every mode, failure modes flagged as fault group
      // messages add their name to the repair text.
      if (conditionSet.RootFailuresCondition == TCondition.RootFunctionRootFailureStepID
        || conditionSet.RootFailuresCondition == TCondition.RootFailureStepID)
      {
        foreach (int ID in mpx.RootFunction_IDs)
        {
          Function func = design.Functions[ID];
          if (conditionSet.RootFailuresCondition == TCondition.RootFunctionRootFailureStepID)
          {
            IItemObject parent = func.ParentItemObject;
            //disallow root function conditions for top-level items
            if ((parent is Item && ((Item)parent).Functions.Count > 0)
              || (parent is ItemObject && ((ItemObject)parent).ParentItem.Functions.Count > 0))  //empty functions at the top level has trouble resolving itself
            {
              // A function is listed only when its parent item, or the item owning its parent
              // object, has at least one function.
              FRoots.Add(new fRoot(func, dp.RepairItems));
            }
          }
          else
            FRoots.Add(new fRoot(func, dp.RepairItems));
        }
        foreach (int ID in mpx.RootFailureMode_IDs)
        {
          FailureMode fm = design.FailureModes[ID];
          if (fm.FaultGroupMessage)
          {
            if (repairText.Length > 0)
            {
              repairText.Append("\n\n");
            }
            repairText.Append(fm.Name);

            // The item is excluded only when every root failure mode on it is a fault-group one;
            // see GetExcludedItem.
            Item item = GetExcludedItem(mpx.RootFailureMode_IDs, fm, design);
            if (item != null)
              excludeItemIDs.Set(item.ID);   //These are items basically covered by a root failure with a fault group prompt
          }
          else if (conditionSet.RootFailuresCondition == TCondition.RootFunctionRootFailureStepID)
          {
            IItemObject parent = fm.ParentItemObject;
            //disallow root function conditions for top-level items
            if ((parent is Item && ((Item)parent).FailureModes.Count > 0)
              || (parent is ItemObject && ((ItemObject)parent).ParentItem.FailureModes.Count > 0))  //empty functions at the top level has trouble resolving itself
            {
              FRoots.Add(new fRoot(fm, dp.RepairItems));
            }
          }
          else
            FRoots.Add(new fRoot(fm, dp.RepairItems));
        }
      }
      else
      {
        foreach (int ID in mpx.RootFailureMode_IDs)
        {
          FailureMode fm = design.FailureModes[ID];
          if (fm.FaultGroupMessage)
          {
            if (repairText.Length > 0)
            {
              repairText.Append("\n\n");
            }
            repairText.Append(fm.Name);

            Item item = GetExcludedItem(mpx.RootFailureMode_IDs, fm, design);
            if (item != null)
              excludeItemIDs.Set(item.ID);   //These are items basically covered by a root failure with a fault group prompt
          }
        }
      }


      List<FailureString> FStrings = new List<FailureString>();

      try
      {

        List<Item> items;
        // Items come from the maintenance procedure when one was found, or else from the
        // execution's root items.
        if (maintProc != null)
          items = maintProc.GetDesignItems(design);
        else
          items = mpx.CollectRootItems(design);

        foreach (Item item in items)
        {
          if (item == null)  //Item may have been purged when deleted 
            continue;

          //Skip where a fault group not flagged as root covers this item
          if (excludeItemIDs.ContainsKey(item.ID))
            continue;

          if (repairText.Length > 0)
          {
            repairText.Append("\n\n");
          }

          // Details are added on a second line only when the configured attribute has non-blank
          // text.
          if (conditionSet.UseDetailsInstructions)
          {
            string str = Condition.GetAttributeValue(item, conditionSet.DetailsAttribute);
            if (str.Trim().Length > 0)
              repairText.AppendFormat("{0}\n{1}", item.Name, str);
            else
              repairText.AppendFormat("{0}", item.Name);
          }
          else
          {
            repairText.AppendFormat("{0}", item.Name);
          }

          //Loop over the list of root failures
          if (conditionSet.RootFailuresCondition == TCondition.RootFunctionRootFailureStepID
            || conditionSet.RootFailuresCondition == TCondition.RootFailureStepID)
          {
            // Only the two root-failure modes list failure paths under each item; in other modes
            // only item names are written.
            FStrings.Clear();

            foreach (fTreeItem tItem in FRoots)
            {
              if (tItem.Matches(item))  //This item is accessed by the root failure item
              {
                // The strings from an earlier match were already appended, so clearing here starts
                // a fresh path for this match.
                FStrings.Clear();

                fTreeItem pTree = tItem;
                // Moves up from the root failure until it reaches the node for this item or the
                // top of the chain; neither of those end nodes is added. Each step pushes every
                // collected string 2 spaces further right.
                while (pTree is fRoot || (((fItem)pTree).ItemObject != item && pTree.ParentfTreeItem != null))  //Traverse to the item or root node
                {
                  if (pTree is fRoot)
                  {
                    // At the root, details are added whenever the attribute has text, whether or
                    // not UseDetailsInstructions is set.
                    string str = GetAttributeValue(((fRoot)pTree).FailureItem, conditionSet.DetailsAttribute);  //root node
                    if (str.Trim().Length > 0)
                      FStrings.Add(new FailureString(str));  //Details first (if it exists)
                    FStrings.Add(new FailureString(((fRoot)pTree).FailureItem.Name));
                  }
                  else
                  {
                    IItemObject io = ((fItem)pTree).ItemObject;  //Interior node

                    if (conditionSet.UseDetailsInstructions)
                    {
                      string str = GetAttributeValue(io as IAttr, conditionSet.DetailsAttribute);
                      if (str.Trim().Length > 0)
                        FStrings.Add(new FailureString(String.Format("{0}\n{1}", io.Name, str)));
                      else
                        FStrings.Add(new FailureString(io.Name));
                    }
                    else
                    {
                      FStrings.Add(new FailureString(io.Name));
                    }
                  }

                  pTree = pTree.ParentfTreeItem;

                  foreach (FailureString fs in FStrings)
                  {
                    fs.offset += 2;
                  }
                }

                for (int ii = FStrings.Count - 1; ii >= 0; ii--)
                {
                  repairText.Append("\n\n");
                  repairText.Append(FStrings[ii]);
                }
              }
            }
          }
        }
      }
      catch (System.Exception ex)
      {
        // The error is only traced, so the condition keeps the repair text built up to the
        // failure.
        System.Diagnostics.Trace.TraceError(Utilities.ExceptionMessage(ex));
      }

      condition.repairInstructions = repairText.ToString();

      return condition;
    }
    /// <summary>
    /// Returns the item that a fault-group failure mode covers. That is its parent item, or, for an
    /// object, the object's parent item, unless a root failure mode without a fault-group flag is
    /// found there. Every branch returns on the first pass, so only the immediate parent is
    /// checked.
    /// </summary>
    private static Item GetExcludedItem(SortedIntList rootFailureModeIDs, FailureMode currentFailureMode, ProjectData design)
    {
      if (!currentFailureMode.FaultGroupMessage)
        return null;

      IItemObject parentIO = currentFailureMode.ParentItemObject;
      while (parentIO != null)
      {
        Item item = parentIO as Item;
        if (item != null)
        {
          foreach (FailureMode fm in item.FailureModes)
          {
            if (rootFailureModeIDs.ContainsKey(fm.ID) && !fm.FaultGroupMessage)
              return null;
          }
          return item;
        }

        if (parentIO is ItemObject)
        {
          Item pItem = ((ItemObject)parentIO).ParentItem;
          foreach (FailureMode fm in pItem.FailureModes)
          {
            if (rootFailureModeIDs.ContainsKey(fm.ID) && !fm.FaultGroupMessage)
              return null;
          }

          // For an object parent, the failure modes of every object on the parent item are checked
          // as well.
          foreach (ItemObject io in pItem.Objects)
          {
            foreach (int ID in io.FailureModeIDs)
            {
              if (rootFailureModeIDs.ContainsKey(ID) && !design.FailureModes[ID].FaultGroupMessage)
              {
                return null;
              }
            }
          }

          return pItem;
        }

        // A parent that is neither an Item nor an ItemObject gives no excluded item.
        return null;
      }

      return null;
    }

    public static string GetAttributeValue(IAttr ia, string detailsAttribute)
    {
      // Returns the value of the first attribute whose template name matches, or an empty string
      // when none matches. Callers trim it to test for text.
      foreach (Attr attr in ia.Attributes)
      {
        if (attr.Template.Name == detailsAttribute)
        {
          return attr.Value.ToString();
        }
      }

      return string.Empty;
    }


    /// <summary>
    /// One line of the indented failure path; offset counts the leading spaces.
    /// </summary>
    internal class FailureString
    {
      public string Failure
      {
        get;
        set;
      }
      public int offset
      {
        get;
        set;
      }
      public FailureString(string s)
      {
        Failure = s;
        offset = 0;
      }
      public override string ToString()
      {
        // PadLeft to length plus offset adds exactly offset spaces. For example, "F" with offset 4
        // becomes "    F".
        return Failure.PadLeft(Failure.Length + offset); //indentation
      }
    }

    /// <summary>
    /// A node in an upward chain from a failure towards the design item that contains it.
    /// </summary>
    internal abstract class fTreeItem
    {
      public fTreeItem ParentfTreeItem
      {
        get;
        set;
      }

      public abstract bool Matches(Item item);
    }

    internal class fRoot : fTreeItem
    {
      public FailureItem FailureItem
      {
        get;
        set;
      }
      public fRoot(FailureItem failureItem, SortedIntList repairItems)
      {
        FailureItem = failureItem;
        // The chain starts at the failure's parent object, so the failure itself is held only by
        // the root node.
        ParentfTreeItem = new fItem(FailureItem.ParentItemObject, repairItems);
      }

      public override bool Matches(Item item)
      {
        return ParentfTreeItem.Matches(item);
      }
    }

    internal class fItem : fTreeItem
    {
      public IItemObject ItemObject
      {
        get;
        set;
      }
      public fItem(IItemObject io, SortedIntList repairItems)
      {
        ItemObject = io;

        // The chain ends at a repair item, or at a node with no parent, so a failure is matched
        // only to items up to the nearest repair item.
        if (io.ParentItemObject == null || repairItems.ContainsKey(io.ID))
        {
          ParentfTreeItem = null;
        }
        else
        {
          ParentfTreeItem = new fItem(io.ParentItemObject, repairItems);
        }
      }
      public override bool Matches(Item item)
      {
        IItemObject io = ItemObject;
        // The loop runs at most once. It is true when this node is the item, and otherwise it asks
        // the parent node, so the whole chain above is searched. It is false once the chain ends
        // without finding the item.
        while (io != item)
        {
          if (ParentfTreeItem == null)
            return false;

          return ParentfTreeItem.Matches(item);
        }

        return true;
      }
    }
  }
}
