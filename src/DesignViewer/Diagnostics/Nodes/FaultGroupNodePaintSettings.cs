/*
 * Sizes and draws the description area of a diagnostic node whose step runs a maintenance
 * procedure. GetNodeHeightFromSettings adds up vertical space from the paint flags, the chosen
 * description type and the attribute count. PaintDescription later draws into the bounds it is
 * given, using the same description type, font and text. Both methods turn each action's design
 * item into display text through GetComponentDesignator. That method expands
 * RepairItemDisplayFormat into two builders that the instance keeps and reuses on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Drawing;

using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Types;
using EVRALIX.Project;
using EVRALIX.Workbench.Defaults;



namespace DesignViewer.Diagnostics.Nodes
{
    /// <summary>
    /// Paint options for a maintenance-procedure node, with the measuring and drawing code that
    /// reads them.
    /// </summary>
    public class FaultGroupNodePaintSettings
    {
        public bool PaintFaultGroupName { get; set; }

        public bool PaintFaultGroupSize { get; set; }

        public bool PaintMaintenanceTypeWithSize { get; set; }

        public bool PaintFaultGroupDescription { get; set; }

        public FaultGroupDescriptionType FaultGroupDescriptionType { get; set; }

        public string RepairItemDisplayFormat { get; set; }

        public List<string> FaultGroupItemAttributes { get; set; }

        public List<string> FaultGroupAttributes { get; set; }
        
        /// <summary>
        /// Scratch buffers reused by every GetComponentDesignator call. Each call clears them first
        /// and returns a new string, so callers never hold on to the buffers.
        /// </summary>
        private StringBuilder ComponentDesignator, ReferenceBuilder;

        /// <summary>
        /// Defaults show the size and the default fault group description and hide the name. The
        /// display format holds no braces, so designators come out as the literal text "FORMAT"
        /// until a format is set.
        /// </summary>
        public FaultGroupNodePaintSettings()
        {
            ComponentDesignator = new StringBuilder(64);
            ReferenceBuilder = new StringBuilder(64);
            PaintFaultGroupName = false;
            PaintFaultGroupSize = true;
            PaintMaintenanceTypeWithSize = true;
            PaintFaultGroupDescription = true;
            this.FaultGroupDescriptionType = FaultGroupDescriptionType.DefaultFaultGroupDescription;
            RepairItemDisplayFormat = "FORMAT";
            FaultGroupAttributes = new List<string>();
        }

        /// <summary>
        /// Returns the height in pixels by stacking MIN_NODE_HEIGHT units and measured text.
        /// Example: with name off, size on, ComponentList for three actions and two attributes, the
        /// height is (1 + 3 + 2) units.
        /// </summary>
        public int GetNodeHeightFromSettings(Graphics g, ProjectData design, NodeLayout node, int width)
        {
            // Nodes that are empty or not maintenance procedures take a single unit, and none of
            // the flags below apply.
            if ((node == null) || (node.CurrentStep == null) || 
                (node.CurrentStep.Execution == null) || 
                    (node.CurrentStep.Execution.ExecutionKind != ExecutionType.MaintenanceProcedure)) return NodeLayout.MIN_NODE_HEIGHT;

            int fg = 0;

            if (PaintFaultGroupName) fg = fg + NodeLayout.MIN_NODE_HEIGHT;
            if (PaintFaultGroupSize) fg = fg + NodeLayout.MIN_NODE_HEIGHT;

            if (PaintFaultGroupDescription)
            {
                // The guard above has checked the execution kind, which makes this cast expected
                // to hold.
                MaintenanceProcedureExecution pe = (MaintenanceProcedureExecution)node.CurrentStep.GetDiagnosticStep().Execution;
                MaintenanceProcedure proc = design.FindMaintenanceProcedureByID(pe.ID);
                string text = string.Empty;

                switch (this.FaultGroupDescriptionType)
                {
                    case FaultGroupDescriptionType.ComponentList:
                        // A procedure that cannot be found adds no height for its actions.
                        if (proc != null)
                        {
                            // One unit per action, counted even when the action's item is not
                            // found, matching PaintDescription which advances y for every action.
                            fg = fg + (proc.Actions.Count * NodeLayout.MIN_NODE_HEIGHT);
                        }
                        break;

                    // Builds the same comma-joined string that PaintDescription draws, so the
                    // measured height matches the drawn text. Items that are not found are skipped
                    // without leaving an extra separator.
                    case FaultGroupDescriptionType.CommonDeliminatedComponentList:
                        StringBuilder components = new StringBuilder();

                        if (proc != null)
                        {
                            foreach (MaintenanceAction action in proc.Actions)
                            {
                                Item item = design.Items.Find(action.DesignItem);
                                if (item != null)
                                {
                                    if (components.Length > 0) components.Append(", ");
                                    components.Append(this.GetComponentDesignator(item));
                                }
                            }
                        }
                        text = components.ToString();
                        break;

                    case FaultGroupDescriptionType.DefaultFaultGroupDescription:
                        text = new DefaultFaultGroupDescriptions(new DiagnosticDefaults()).GetFaultGroupDescription(design, node.CurrentStep.GetDiagnosticStep().FaultGroup);
                        break;
                }

                // The default description is measured here the same way PaintDescription draws it.
                if (!string.IsNullOrEmpty(text))
                {
                    // Font and width are the same as in PaintDescription, so the text wraps and
                    // breaks the same way in both.
                    Font font = new Font("Arial", 40, FontStyle.Regular);
                    try
                    {
                        SizeF size = g.MeasureString(text, font, width);
                        // Convert.ToInt32 rounds the fractional measured height to the nearest
                        // whole pixel.
                        fg = fg + Convert.ToInt32(size.Height);
                    }
                    finally
                    {
                        font.Dispose();
                    }
                }
            }

            //add the height of the attributes.
            fg = fg + (this.FaultGroupAttributes.Count * NodeLayout.MIN_NODE_HEIGHT);
            if (fg == 0) fg = NodeLayout.MIN_NODE_HEIGHT;//if the description is empty, use one unit.

            return fg;
        }

        /// <summary>
        /// Clears the bounds to white and draws a black border whatever the settings are, then
        /// draws the description chosen by FaultGroupDescriptionType inside those bounds.
        /// </summary>
        public void PaintDescription(Graphics g, 
            ProjectData design, NodeLayout node, int width,Rectangle bounds)
        {
            g.FillRectangle(Brushes.White, bounds);
            g.DrawRectangle(Pens.Black, bounds);

            // With descriptions switched off, the node keeps only its blank bordered box.
            if (!this.PaintFaultGroupDescription) return;

            DiagnosticStep ds = node.CurrentStep.GetDiagnosticStep();

            string text = string.Empty;
            MaintenanceProcedureExecution pe = (MaintenanceProcedureExecution)ds.Execution;
            MaintenanceProcedure proc = design.FindMaintenanceProcedureByID(pe.ID);
            Font description = new Font("Arial", 40, FontStyle.Regular);
            
            try
            {
                FaultGroupDescriptionType type = this.FaultGroupDescriptionType;

                switch (type)
                {
                    case FaultGroupDescriptionType.ComponentList:
                        // Each action takes one row starting at the top-left corner of the bounds:
                        // a component icon, then its designator centered underneath.
                        int x = bounds.X;
                        int y = bounds.Y;
                        StringFormat format = new StringFormat();
                        format.Alignment = StringAlignment.Center;

                        if (proc != null)
                        {
                            foreach (MaintenanceAction action in proc.Actions)
                            {
                                g.DrawImageUnscaled(Properties.Resources.Component, x + 2, y);

                                Item item = design.Items.Find(action.DesignItem);
                                if (item != null)
                                {
                                    string componentDesignator = GetComponentDesignator(item);
                                    // The text sits 21 pixels below the row top, under the icon,
                                    // and is 21 pixels narrower than the bounds.
                                    var rec = new Rectangle(x, y + 21, bounds.Width - 21, NodeLayout.MIN_NODE_HEIGHT);
                                    g.DrawString(componentDesignator,
                                        description, Brushes.Black, rec, format);
                                }
                                // Each action moves one unit down, including actions whose
                                // item is missing, so gaps keep their place.
                                y += NodeLayout.MIN_NODE_HEIGHT;
                            }
                        }
                        break;

                    case FaultGroupDescriptionType.CommonDeliminatedComponentList:
                        StringBuilder components = new StringBuilder();

                        if (proc != null)
                        {
                            foreach (MaintenanceAction action in proc.Actions)
                            {
                                Item item = design.Items.Find(action.DesignItem);
                                if (item != null)
                                {
                                    if (components.Length > 0) components.Append(", ");
                                    components.Append(this.GetComponentDesignator(item));
                                }
                            }
                        }
                        text = components.ToString();
                        break;

                    case FaultGroupDescriptionType.DefaultFaultGroupDescription:
                        // Uses the step already fetched into ds, which is the same source the
                        // height calculation reads.
                        text = new DefaultFaultGroupDescriptions(new DiagnosticDefaults()).GetFaultGroupDescription(design, ds.FaultGroup);
                        break;
                }

                if (!string.IsNullOrEmpty(text))
                {
                    // The text wraps inside the whole bounds rectangle, matching the width used
                    // when it was measured.
                    g.DrawString(text, description, Brushes.Black, bounds);
                }
            }
            finally
            {
                description.Dispose();
            }
        }

        /// <summary>
        /// Expands RepairItemDisplayFormat. Text outside braces is copied as is, and each {token}
        /// becomes an item value. Example: "{DesignItem_ID} - {Voltage}" for an item named R1 whose
        /// Voltage attribute is 5 gives "R1 - 5".
        /// </summary>
        public string GetComponentDesignator(Item item)
        {
            const char OpenBracket = '{', CloseBracket = '}';

            // True while characters are being collected between '{' and '}'.
            bool inToken = false;

            this.ComponentDesignator.Clear();
            this.ReferenceBuilder.Clear();

            int i = 0;
            while (i < this.RepairItemDisplayFormat.Length)
            {
                char c = this.RepairItemDisplayFormat[i];

                // A '}' always ends token mode and is never copied. A stray '}' outside a token is
                // simply dropped.
                if (c == CloseBracket)
                {
                    if (inToken == true)
                    {
                        string text = this.ReferenceBuilder.ToString();
                        // DesignItem_ID gives the item's Name, and DesignItem_Name gives its
                        // Description.
                        if (string.Equals(text, "DesignItem_ID"))
                        {
                            this.ComponentDesignator.Append(item.Name);
                        }
                        else if (string.Equals(text, "DesignItem_Name"))
                        {
                            this.ComponentDesignator.Append(item.Description);
                        }
                        else if (!text.StartsWith("Attribute_"))
                        {
                            // Attribute names are compared upper-cased, so the match ignores case.
                            // Only the first matching attribute is used, and a token with no match
                            // adds nothing.
                            string attributeName = text.ToUpper();
                            foreach (Attr attr in item.Attributes)
                            {
                                if (string.Equals(attr.Template.Name.ToUpper(), attributeName))
                                {
                                    this.ComponentDesignator.Append(attr.Value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                    this.ReferenceBuilder.Clear();
                    inToken = false;
                }
                else if (c == OpenBracket)
                {
                    this.ReferenceBuilder.Clear();
                    inToken = true;
                }
                else if (inToken == true)
                {
                    this.ReferenceBuilder.Append(c);
                }
                else
                {
                    this.ComponentDesignator.Append(c);
                }
                i++;
            }
            return this.ComponentDesignator.ToString();
        }
    }
}
