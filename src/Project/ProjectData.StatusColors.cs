/*
 * Finds the item at which a diagnostic repair should be rooted, and paints status colors onto hier
 * items, their objects, aspects and overlay associations. GetRepairRootItem climbs parent links
 * from the selection until it reaches an item listed as a repair item, either in
 * DymanicRepairItems or in FirstProcedure. The gray, reset and clear methods call
 * HierDataCollection first and then recolor the associations of every status view's overlay with
 * the default color. SetStatusColors chooses which ItemStatuses lists to paint from the suspects,
 * label visibility and flags, and ends with test locations and stimuli. In SetHierStatusColor a
 * new status only replaces one with a greater byte value, but Normal, Gray, TestLocation and
 * Stimulus overwrite associations unconditionally.
 */
using EVRALIX.Collections;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.Suspects;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Drawing;
using System.Linq;
using System.Text;

namespace EVRALIX.Project
{
  /// <summary>
  /// The ProjectData class contains data that is shared amongst all project views and tools.
  /// </summary>
  public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
  {
    /// <summary>
    /// Returns the hier item from which to base a diagnostic procedure.
    /// </summary>
    /// <param name="selectedObject">The currently selected item.</param>
    /// <returns>The hier item from which to base a diagnostic procedure.</returns>
    public Design.Item GetRepairRootItem(Design.IItemObject selectedObject)
    {
      // For a selected object the walk starts at its parent item. For anything that is neither an
      // ItemObject nor an Item, item is null and null is returned.
      Design.ItemObject itemObject = selectedObject as Design.ItemObject;
      // Holds the current candidate while climbing; it stays null when the selection is neither an
      // ItemObject nor an Item.
      Design.Item item;
      if (itemObject != null)
        item = ((Design.ItemObject)selectedObject).ParentItem;
      else
        item = selectedObject as Design.Item;

      // The procedure is read here but only the non-dynamic branch uses it.
      DiagnosticProcedure procedure = FirstProcedure;
      if (IsDynamicProcedure)
      {
        // Climbs until the item's ID is in DymanicRepairItems; if no ancestor matches, the climb
        // runs off the top and null is returned.
        while (item != null && !DymanicRepairItems.Contains(item.ID))
        {
          // Climbing rule: a parent ItemObject leads to its ParentItem, a parent Item is taken
          // directly, and any other parent ends the walk with null.
          if (item.ParentItemObject is Design.ItemObject)
            item = ((Design.ItemObject)item.ParentItemObject).ParentItem;
          else if (item.ParentItemObject is Design.Item)
            item = (Design.Item)item.ParentItemObject;
          else
            item = null;
        }
      }
      else
      {
        // When FirstProcedure is null the loop never runs, so the starting item is returned
        // unchanged instead of a repair item.
        while (item != null && procedure != null && !procedure.HasRepairItem(item.ID))
        {
          if (item.ParentItemObject is Design.ItemObject)
            item = ((Design.ItemObject)item.ParentItemObject).ParentItem;
          else if (item.ParentItemObject is Design.Item)
            item = (Design.Item)item.ParentItemObject;
          else
            item = null;
        }
      }

      // Null when the selection had no item or no ancestor was a repair item.
      return item;
    }

    internal void SetDesignColorsToGray()
    {
      // Forwards with Refresh set to true.
      SetDesignColorsToGray(true);
    }

    /// <summary>
    /// Sets the colors within all related hier tree within the app to gray.
    /// </summary>
    internal void SetDesignColorsToGray(bool Refresh)
    {
      // Hier trees are grayed first; overlays are then recolored separately.
      HierDataCollection.SetDesignColorsToGray();
      foreach (EVRALIX.Project.Views.ViewDetails statusObject in StatusObjects)
      {
        if (statusObject != null && statusObject.Overlay != null)
        {
          // Null entries and views without an overlay are skipped; the rest get the default color
          // with Gray status.
          statusObject.Overlay.Associations.ApplyStatusColor(DefaultColorProvider.GetColor(), ObjectStatus.Gray);
        }
      }
    }

    /// <summary>
    /// Resets the colors within all hier tree within the app.
    /// </summary>
    internal void ResetDesignColors()
    {
      // Same walk as the gray pass, but associations return to Normal status.
      HierDataCollection.ResetDesignColors();
      foreach (EVRALIX.Project.Views.ViewDetails statusObject in StatusObjects)
      {
        if (statusObject != null && statusObject.Overlay != null)
          statusObject.Overlay.Associations.ApplyStatusColor(DefaultColorProvider.GetColor(), ObjectStatus.Normal);
      }
    }

    internal void ClearStatus()
    {
      // Unlike SetDesignColorsToGray, the hier data is cleared rather than grayed, yet overlays
      // still end up Gray.
      HierDataCollection.ClearStatus();
      foreach (EVRALIX.Project.Views.ViewDetails statusObject in StatusObjects)
      {
        if (statusObject != null && statusObject.Overlay != null)
          statusObject.Overlay.Associations.ApplyStatusColor(DefaultColorProvider.GetColor(), ObjectStatus.Gray);
      }
    }

    /// <summary>
    /// Sets the hier status colors.
    /// </summary>
    internal void SetStatusColors(EVRALIX.Project.Diagnostics.ItemStatuses itemStatuses, EVRALIX.Project.Diagnostics.SuspectedFailures suspectedFailures, EVRALIX.Project.Tests.Test selectedTest, bool fullyIsolated, bool primariesAsSecondaries = false)
    {
      if (itemStatuses != null)
      {
        // Full suspect coloring runs only when at least one primary suspect, isolated or
        // isolated-within item exists.
        if (itemStatuses.PrimarySuspect.Count > 0 || itemStatuses.Isolated.Count > 0 || itemStatuses.IsolatedWithin.Count > 0)
        {
          // Each list is painted only if its color label is found and its StatusVisibility is
          // nonzero.
          if (ColorLabels.Diagnostic_Labels.Find(cl => cl.Label == StringResolver.GetString(47090)).StatusVisibility != 0)
            SetHierStatusColor(itemStatuses.PartiallyGood, ObjectStatus.PartiallyGood, EVRALIX.Draw.DefaultColors.PartiallyGood);
          if (ColorLabels.Diagnostic_Labels.Find(cl => cl.Label == StringResolver.GetString(46905)).StatusVisibility != 0)
            SetHierStatusColor(itemStatuses.Good, ObjectStatus.Good, EVRALIX.Draw.DefaultColors.Good);
          // The primary suspects may be painted twice, as Isolated here and again below;
          // SetHierStatusColor keeps whichever status has the smaller byte value, so the call
          // order does not decide the result.
          if (fullyIsolated)
          {
            if (ColorLabels.Diagnostic_Labels.Find(cl => cl.Label == StringResolver.GetString(45293)).StatusVisibility != 0)
              SetHierStatusColor(itemStatuses.PrimarySuspect, ObjectStatus.Isolated, EVRALIX.Draw.DefaultColors.Isolated);
          }
          // Chooses whether the primary-suspect list is shown with the secondary-suspect status
          // and color or with the primary one.
          if (primariesAsSecondaries)
          {
            if (ColorLabels.Diagnostic_Labels.Find(cl => cl.Label == StringResolver.GetString(35971)).StatusVisibility != 0)
              SetHierStatusColor(itemStatuses.PrimarySuspect, ObjectStatus.SecondarySuspect, EVRALIX.Draw.DefaultColors.SecondarySuspect);
          }
          else
          {
            if (ColorLabels.Diagnostic_Labels.Find(cl => cl.Label == StringResolver.GetString(36039)).StatusVisibility != 0)
              SetHierStatusColor(itemStatuses.PrimarySuspect, ObjectStatus.PrimarySuspect, EVRALIX.Draw.DefaultColors.PrimarySuspect);
          }
          if (ColorLabels.Diagnostic_Labels.Find(cl => cl.Label == StringResolver.GetString(36055)).StatusVisibility != 0)
            SetHierStatusColor(itemStatuses.Isolated, ObjectStatus.Isolated, EVRALIX.Draw.DefaultColors.Isolated);
          if (ColorLabels.Diagnostic_Labels.Find(cl => cl.Label == StringResolver.GetString(35878)).StatusVisibility != 0)
            SetHierStatusColor(itemStatuses.IsolatedWithin, ObjectStatus.IsolatedWithin, EVRALIX.Draw.DefaultColors.IsolatedWithin);
        }
        else
        {
          // With no suspects or isolation, only the good and partially good lists are painted,
          // under different labels than in the branch above.
          if (ColorLabels.Diagnostic_Labels.Find(cl => cl.Label == StringResolver.GetString(35902)).StatusVisibility != 0)
            SetHierStatusColor(itemStatuses.PartiallyGood, ObjectStatus.PartiallyGood, EVRALIX.Draw.DefaultColors.PartiallyGood);
          if (ColorLabels.Diagnostic_Labels.Find(cl => cl.Label == StringResolver.GetString(35869)).StatusVisibility != 0)
            SetHierStatusColor(itemStatuses.Good, ObjectStatus.Good, EVRALIX.Draw.DefaultColors.Good);
        }
      }

      if (suspectedFailures != null)
      {
        bool isolated = false;
        // The isolated flag comes from the first repair item only, then is forced true if
        // ItemStatuses has any isolated items.
        if (suspectedFailures.RepairItems.Count > 0)
          isolated = suspectedFailures.RepairItems[0].Isolated;
        if (!isolated && itemStatuses != null && itemStatuses.Isolated.Count > 0)
          isolated = true;

        ObjectStatus objectStatus = isolated ? ObjectStatus.Isolated : ObjectStatus.PrimarySuspect;
        Color fillColor = isolated ? EVRALIX.Draw.DefaultColors.Isolated : EVRALIX.Draw.DefaultColors.PrimarySuspect;

        if (itemStatuses != null)
        {
          // Suspected aspects' associations are overwritten with no status comparison, unlike in
          // SetHierStatusColor.
          foreach (ItemAspect aspect in itemStatuses.SuspectedAspects)
          {
            foreach (Association association in aspect.Associations)
            {
              association.ObjectStatus = objectStatus;
              association.FillColor = fillColor;
            }
          }
        }

        // Functions and failure modes receive the same status and fill color chosen above.
        SetFunctionStatusColor(suspectedFailures.SuspectedFunctions, objectStatus, fillColor);
        SetFailureModeStatusColor(suspectedFailures.SuspectedFailureModes, objectStatus, fillColor);
      }

      // Runs even when both status inputs are null.
      SetTestLocationsAndStimuli(selectedTest, ColorLabels.Diagnostic_Labels);
    }

    private void SetHierStatusColor(SortedIntList statusList, EVRALIX.Project.Types.ObjectStatus status, Color statusColor)
    {
      // Walks the list from the end; IDs with no matching item are skipped.
      for (int statusIndex = statusList.Count - 1; statusIndex >= 0; statusIndex--)
      {
        Item item = Items.FindItem(statusList[statusIndex]);
        if (item == null)
          continue;

        // An item with more than one object has each object's appearance painted; an item with
        // zero or one object has only its own appearance painted.
        if (item.Objects.Count > 1)
        {
          for (int objectIndex = item.Objects.Count - 1; objectIndex >= 0; objectIndex--)
          {
            ObjectAppearance objectAppearance = item.Objects[objectIndex].Appearance;
            // Only lowers the status: an appearance holding byte value 5 is repainted by a status
            // of 3, but left alone by a status of 7.
            if (objectAppearance != null && (byte)objectAppearance.ObjectStatus > (byte)status)
            {
              objectAppearance.ForegroundColor = statusColor;
              objectAppearance.ObjectStatus = status;
            }
          }
        }
        else
        {
          ObjectAppearance appearance = item.Appearance;
          if (appearance != null && (byte)appearance.ObjectStatus > (byte)status)
          {
            appearance.ForegroundColor = statusColor;
            appearance.ObjectStatus = status;
          }
        }

        foreach (Association association in item.Associations)
        {
          // These four statuses overwrite associations regardless of what they currently hold; all
          // others follow the byte comparison.
          if (status == ObjectStatus.Normal || status == ObjectStatus.Gray || status == ObjectStatus.TestLocation || status == ObjectStatus.Stimulus)
          {
            association.FillColor = statusColor;
            association.ObjectStatus = status;
          }
          else if ((byte)association.ObjectStatus > (byte)status)
          {
            association.FillColor = statusColor;
            association.ObjectStatus = status;
          }
        }
        // Aspect associations follow the same overwrite-or-compare rule as the item's own
        // associations.
        foreach (EVRALIX.Project.Design.ItemAspect aspect in item.Aspects)
        {
          foreach (EVRALIX.Project.Overlays.Association aspectAssociation in aspect.Associations)
          {
            if (status == ObjectStatus.Normal || status == ObjectStatus.Gray || status == ObjectStatus.TestLocation || status == ObjectStatus.Stimulus)
            {
              aspectAssociation.FillColor = statusColor;
              aspectAssociation.ObjectStatus = status;
            }
            else if ((byte)aspectAssociation.ObjectStatus > (byte)status)
            {
              aspectAssociation.FillColor = statusColor;
              aspectAssociation.ObjectStatus = status;
            }
          }
        }
      }
    }

    /// <summary>
    /// Unlike SetHierStatusColor, appearances here are always overwritten; only associations use
    /// the byte comparison.
    /// </summary>
    internal void SetStatusColor(EVRALIX.Project.Design.Suspects.SuspectItem sitem, Color StatusColor, EVRALIX.Project.Types.ObjectStatus status)
    {
      // A null suspect is ignored.
      if (sitem == null)
        return;

      IItemObject itemObject = sitem.Item;
      // Sets only the foreground color through the interface; the type-specific branches below
      // also set the status.
      if (itemObject.Appearance != null)
        itemObject.Appearance.ForegroundColor = StatusColor;

      if (itemObject is Item)
      {
        Item item = itemObject as Item;
        if (item.Appearance != null)
        {
          item.Appearance.ForegroundColor = StatusColor;
          item.Appearance.ObjectStatus = status;
        }
        // Every child object is painted, even when the item has just one.
        foreach (ItemObject childObject in item.Objects)
        {
          if (childObject.Appearance != null)
          {
            childObject.Appearance.ForegroundColor = StatusColor;
            childObject.Appearance.ObjectStatus = status;
          }
        }
      }
      else if (itemObject is ItemObject)
      {
        ItemObject designObject = itemObject as ItemObject;
        if (designObject.Appearance != null)
        {
          designObject.Appearance.ForegroundColor = StatusColor;
          designObject.Appearance.ObjectStatus = status;
        }
      }

      // Associations keep the same rule: the four overwrite statuses always apply, others only
      // replace a greater byte value.
      foreach (Association association in itemObject.Associations)
      {
        if (status == ObjectStatus.Gray || status == ObjectStatus.Stimulus || status == ObjectStatus.Normal || status == ObjectStatus.TestLocation)
        {
          association.FillColor = StatusColor;
          association.ObjectStatus = status;
        }
        else if ((byte)association.ObjectStatus > (byte)status)
        {
          association.FillColor = StatusColor;
          association.ObjectStatus = status;
        }
      }
    }
  }
}
