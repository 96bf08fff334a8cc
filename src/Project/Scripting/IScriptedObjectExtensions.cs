/*
 * Extension methods on IScriptedObject that create scripts, find which script action applies to an
 * object, and build repair-detail text for display. CreateScript registers a new script in the
 * project-wide collection and in the object's own linked scripts. FindScriptAction first checks
 * the object's own node-only scripts, then, for steps, walks back along the prior-step chain and
 * applies each earlier script's scope rule. GetRepairDetails chooses a step, then joins attribute
 * values from maintenance-action items, root functions and root failure modes into one string.
 */
using System.Text;

using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Info;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Types;

namespace EVRALIX.Project.Scripting
{
    internal static class IScriptedObjectExtensions
    {
        /// <summary>
        /// Creates an ObjectScript of a given action type
        /// </summary>
        public static ObjectScript CreateScript(this IScriptedObject scriptedObject, ObjectScriptCollection allScripts, ScriptActionType actionType, EVRALIX.Project.Diagnostics.DiagnosticProcedure dp)
        {
            // script stays null for any action type other than the two handled cases, and the
            // method then returns null without adding anything to either collection.
            ObjectScript script = null;
            switch (actionType)
            {
                case ScriptActionType.TestDescriptionType:
                    // The new ID is read from allScripts before the script is added to it.
                    script = new ObjectScript(allScripts.NextScriptID, scriptedObject, actionType, dp);
                    break;
                case ScriptActionType.FaultGroupDescriptionType:
                    script = new ObjectScript(allScripts.NextScriptID, scriptedObject, actionType, dp);
                    break;
            }

            if (script == null)
                return script;

            // The script is recorded in two places: the project-wide collection and the object's
            // own linked scripts.
            allScripts.Add(script);
            scriptedObject.Scripts.AddLinkedScript(script);
            return script;
        }

        /// <summary>
        /// Gets the script of a given action type
        /// </summary>
        public static ScriptAction FindScriptAction(this IScriptedObject scriptedObject, ScriptActionType actiontype)
        {
            // Only ThisNodeOnly scripts on the object itself match here. The backward walk below
            // starts at PriorStep, so the object's own scripts with other scopes are never
            // returned.
            foreach (ObjectScript test in scriptedObject.Scripts)
            {
                if ((test.ScopeRule == ScriptScopeRule.ThisNodeOnly) && (test.ScriptAction.type == actiontype))
                {
                    return test.ScriptAction;
                }
            }

            ScriptAction action = null;

            // A non-step object with no matching node-only script gets null.
            if (scriptedObject is AbstractStep)
            {
                AbstractStep scripted = scriptedObject as AbstractStep;
                AbstractStep prior = scripted.PriorStep;
                // next is the step that follows prior along the walk, so scope rules can test
                // which branch of prior led here. Starting at C in the chain A -> B -> C, the
                // first pass has prior B and next C, and the second has prior A and next B.
                AbstractStep next = scripted;
                // The walk stops after the first prior step that yields an action, or when the
                // chain runs out. Within one prior step, the foreach does not break, so a later
                // matching script overwrites an earlier one.
                while ((action == null) && (prior != null))
                {
                    foreach (ObjectScript script in prior.Scripts)
                    {
                        if (script.ScriptAction.type == actiontype)
                        {
                            // ThisNodeOnly and SpecifiedSteps never apply to a later step here.
                            // AllSucceeding and OnlySucceeding apply to any later step, whichever
                            // branch was taken.
                            switch (script.ScopeRule)
                            {
                                case ScriptScopeRule.ThisNodeOnly:
                                    break;
                                case ScriptScopeRule.SpecifiedSteps:
                                    break;
                                case ScriptScopeRule.AllSucceeding:
                                    action = script.ScriptAction;
                                    break;
                                case ScriptScopeRule.OnlySucceeding:
                                    action = script.ScriptAction;
                                    break;
                                case ScriptScopeRule.PassingSteps:
                                    // PassingSteps applies only when the walk reached prior
                                    // through its pass branch.
                                    if (next == prior.NextPassStep)
                                        action = script.ScriptAction;
                                    break;
                                case ScriptScopeRule.FailingSteps:
                                    // FailingSteps applies when next is any one of prior's fail
                                    // steps.
                                    foreach (AbstractStep fail in prior.NextFailSteps)
                                    {
                                        if (next == fail)
                                            action = script.ScriptAction;
                                    }
                                    break;
                            }
                        }
                    }
                    next = prior;
                    prior = prior.PriorStep;
                }
            }

            return action;
        }

        /// <summary>
        /// Gets the repair details of the scripted object based on the current display rule settings
        /// </summary>
        public static string GetRepairDetails(this IScriptedObject scripted, ProjectData data, InfoDesign infoDesign)
        {
            // Any info design that is not a FaultGroupInfoDesign yields an empty string.
            FaultGroupInfoDesign fginfoDesign = infoDesign as FaultGroupInfoDesign;
            if (fginfoDesign == null)
                return string.Empty;

            if (!fginfoDesign.DisplayRepairDetails)
                return string.Empty;

            AbstractStep step = null;
            // A fault group uses the diagnostic step of its first location. A fault group with no
            // locations yields an empty string.
            if (scripted is Maintenance.FaultGroup)
            {
                if (((Maintenance.FaultGroup)scripted).HasLocations)
                    step = ((Maintenance.FaultGroup)scripted).Locations[0].DiagnosticStep;

            }
            else if (scripted is AbstractStep)
            {
                step = scripted as AbstractStep;
            }



            if (!fginfoDesign.DisplayRepairDetails)
                return string.Empty;

            if (step == null) return string.Empty;

            StringBuilder details = new StringBuilder();

            // display maintenance action attribute details for step

            if (fginfoDesign.DisplayItemDetails)
            {
                // Item details are gathered only when the item attribute has a value template
                // whose entity carries the base flag.
                ValueTemplate vt = data.Attributes.GetValueTemplate(fginfoDesign.ItemAttribute);
                if (vt != null)
                {
                    if (EntityTypeExtensions.IsBaseFlag(vt.Entity))
                    {
                        // The maintenance procedure is looked up by the ID of the step's
                        // execution. Each action's design item adds its attribute value when both
                        // the item and the attribute exist.
                        MaintenanceProcedure hdrMP = data.FindMaintenanceProcedureByID((step.Execution.ID));
                        if (hdrMP != null)
                        {
                            foreach (MaintenanceAction action in hdrMP.Actions)
                            {
                                Item item = data.Items.FirstItemWithID(action.DesignItem);
                                if (item != null)
                                    AppendAttrDetails(details, item.Attributes, fginfoDesign.ItemAttribute);
                            }
                        }
                    }
                }
            }

            // display root failure details for step

            if (!fginfoDesign.DisplayRootFailureDetails)
                return details.ToString();

            // Root-failure details need a template whose entity has some link flag, and an
            // execution that is a MaintenanceProcedureExecution. Without either, only the item
            // details gathered so far are returned.
            ValueTemplate vtroot = data.Attributes.GetValueTemplate(fginfoDesign.FailureAttribute);
            if (vtroot == null)
                return details.ToString();

            if (!EntityTypeExtensions.HasAnyLinkFlag(vtroot.Entity))
                return details.ToString();
            MaintenanceProcedureExecution mpe = step.Execution as MaintenanceProcedureExecution;
            if (mpe == null)
                return details.ToString();
            // Root function values are appended before root failure mode values.
            foreach (int funcID in mpe.RootFunction_IDs)
            {
                Function f = data.Functions.FirstItemWithID(funcID);
                if (f != null)
                    AppendAttrDetails(details, f.Attributes, fginfoDesign.FailureAttribute);
            }
            foreach (int fMode in mpe.RootFailureMode_IDs)
            {
                FailureMode f = data.FailureModes.FirstItemWithID(fMode);
                if (f != null)
                    AppendAttrDetails(details, f.Attributes, fginfoDesign.FailureAttribute);
            }
            return details.ToString();
        }

        /// <summary>
        /// Appends the named attribute's value, putting "; " only between entries, so the values x
        /// and y give "x; y". A missing attribute adds nothing, not even a separator.
        /// </summary>
        private static void AppendAttrDetails(StringBuilder details, AttributeCollection attributes, string attrName)
        {
            Attr attr = attributes.FindByName(attrName);
            if (attr == null)
                return;

            if (details.Length > 0)
                details.Append("; ");

            details.Append(attr.Value);
        }
    }
}
