/*
 * Shows functions as top-level rows with their failure modes nested beneath, each beside a failure
 * probability. Assigning Functions rebuilds every node. Each function's failure mode IDs are
 * looked up in the shared ProjectData.project failure mode collection to make the child rows.
 * Probabilities below 0.00001 show a resource text; others are written with seven decimals. The
 * constructor sets up both columns and their styles before any data arrives, and cell painting
 * adds row borders before handing drawing to DrawCellText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EVRALIX.Collections;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Design;
using EVRALIX.Controls;

namespace DesignViewer.DesignProperties
{
    public partial class ObjectFunctionsTreeGridView : TreeGridView
    {
        /// <summary>
        /// Seven fixed decimals, so 0.5 becomes "0.5000000" and 0.0000234 becomes "0.0000234".
        /// </summary>
        private const string NumericFormatC = "{0:F7}";
        private const string AnalysisString = "Failure Probability";

        #region Properties

        /// <summary>
        /// Backing store for Functions; the grid's nodes are rebuilt from it only when the setter
        /// runs.
        /// </summary>
        private SortedIIDList<Function> functions;

        [System.ComponentModel.Browsable(false)]
        public SortedIIDList<Function> Functions
        {
            get
            {
                return functions;
            }

            set
            {
                functions = value;

                // Clearing comes before the null check, so assigning null leaves an empty grid.
                Nodes.Clear();

                if (functions == null) return;

                // Row order follows the list's own index order.
                for (int i=0; i<functions.Count; i++)
                {
                    Function Func = functions.List[i];

                    double FP = Func.RelativeFailProb;

                    String FailProb;
                    // Values under the threshold show the NoFP resource text instead of a number:
                    // 0.000005 shows that text, while 0.00002 shows "0.0000200".
                    if (FP<0.00001) FailProb = DesignViewer.Properties.Resources.NoFP;
                    else FailProb = String.Format(NumericFormatC, FP);

                    // The probability goes in as preformatted text, so the seven-decimal
                    // formatting is done here.
                    TreeGridNode N = Nodes.Add(Func, FailProb);
                    N.Image = DesignViewer.Properties.Resources.Function;
                    // Giving the selection the same text colour keeps function rows recognisable
                    // when selected.
                    N.DefaultCellStyle.ForeColor = N.DefaultCellStyle.SelectionForeColor = ColorsExtensions.ToColor(Colors.FunctionText);

                    SortedIntList fms = Func.FailureMode_IDs;
                    // The count is read once before the child loop.
                    int count = fms.Count;

                    for (int j = 0; j<count; j++)
                    {
                        // Each ID must exist in the shared project failure mode collection, which
                        // is indexed by that ID.
                        FailureMode FM = ProjectData.project.FailureModes[fms.ValueAtIndex(j)];

                        // FP and FailProb are reused from the parent row; the same threshold and
                        // format apply to children.
                        FP = FM.RelativeFailProb;

                        if (FP < 0.00001) FailProb = DesignViewer.Properties.Resources.NoFP;
                        else FailProb = String.Format(NumericFormatC, FP);

                        TreeGridNode Subnode = N.Nodes.Add(FM, FailProb);
                        Subnode.Image = DesignViewer.Properties.Resources.FailureMode;

                        Subnode.DefaultCellStyle.ForeColor = Subnode.DefaultCellStyle.SelectionForeColor = ColorsExtensions.ToColor(Colors.FailureModeText);
                    }
                }
            }
        }

        /// <summary>
        /// Columns is re-exposed with designer attributes that keep it out of generated code and
        /// edited through the column collection editor, since the columns are built in code.
        /// </summary>
        [System.ComponentModel.Editor("System.Windows.Forms.Design.DataGridViewColumnCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.MergableProperty(false), System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new DataGridViewColumnCollection Columns => base.Columns;



        /// <summary>
        /// Column and header style objects are created with the control. SuspectCellStyle and
        /// FPCellStyle are later replaced by InitializeCellStyle through its out parameter.
        /// </summary>
        TreeGridColumn FunctionColumn = new TreeGridColumn();
        DataGridViewTextBoxColumn FailureProbColumn = new DataGridViewTextBoxColumn();
        DataGridViewCellStyle RightAlignedHeaderStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle LeftAlignedHeaderStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle SuspectCellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle FPCellStyle = new DataGridViewCellStyle();


        #endregion Properties

        #region Construction

        public ObjectFunctionsTreeGridView()
        {
            this.InitializeTreeGridView();
        }

        /// <summary>
        /// Each call builds a fresh style and assigns it to the caller's variable, so no style
        /// instance is shared between columns.
        /// </summary>
        private void InitializeCellStyle(out DataGridViewCellStyle Style, DataGridViewContentAlignment Alignment, string NumericFormat)
        {
            Style = new DataGridViewCellStyle();
            Style.Alignment = Alignment;

            Style.BackColor = SystemColors.Window;
            Style.Font = new System.Drawing.Font(AxwFormComponents.evralixMisc.sFontNameRegular, 8F);
            Style.ForeColor = SystemColors.WindowText;
            // A null NullValue makes empty cells draw nothing.
            Style.NullValue = null;
            Style.SelectionBackColor = ColorsExtensions.ToColor(Colors.Highlight);
            Style.SelectionForeColor = SystemColors.WindowText;
            Style.WrapMode = DataGridViewTriState.False;
            Style.Format = NumericFormat;
        }

        private void InitializeTreeGridView()
        {
            // Layout is suspended while columns and settings change and resumed at the end.
            this.SuspendLayout();

            // Function column
            //
            this.FunctionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // With both columns in Fill mode, the failure probability column keeps the default
            // weight of 100, so this column gets about 40/140 of the width.
            this.FunctionColumn.FillWeight = 40F;
            this.FunctionColumn.HeaderText = BasicComponent.ItemFunctionName;
            this.FunctionColumn.Name = "Function";
            FunctionColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            LeftAlignedHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            LeftAlignedHeaderStyle.Font = new System.Drawing.Font(AxwFormComponents.evralixMisc.sFontNameRegular, 8F, FontStyle.Bold);
            LeftAlignedHeaderStyle.Padding = new Padding(1, 1, 1, 1);
            FunctionColumn.HeaderCell.Style = LeftAlignedHeaderStyle;

            // An empty format leaves the text column's values unformatted.
            this.InitializeCellStyle(out SuspectCellStyle, DataGridViewContentAlignment.MiddleLeft, "");
            this.FunctionColumn.DefaultCellStyle = SuspectCellStyle;

            // FailureProb column
            //
            this.FailureProbColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.FailureProbColumn.HeaderText = AnalysisString;
            this.FailureProbColumn.Name = "FailureProb";
            FailureProbColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            RightAlignedHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            RightAlignedHeaderStyle.Font = new System.Drawing.Font(AxwFormComponents.evralixMisc.sFontNameRegular, 8F, FontStyle.Bold);
            RightAlignedHeaderStyle.Padding = new Padding(1, 1, 1, 1);
            FailureProbColumn.HeaderCell.Style = RightAlignedHeaderStyle;

            // "F7" matches the seven decimals used by NumericFormatC.
            this.InitializeCellStyle(out FPCellStyle, DataGridViewContentAlignment.MiddleRight, "F7");
            this.FailureProbColumn.DefaultCellStyle = FPCellStyle;

            // Main block
            //
            this.Columns.AddRange(new DataGridViewColumn[] {
                this.FunctionColumn,
                this.FailureProbColumn});

            this.AllowUserToAddRows = false;
            this.AllowUserToDeleteRows = false;
            this.AllowUserToResizeRows = false;
            this.AllowUserToResizeColumns = true;
            this.ShowCellToolTips = true;
            // Visual styles are turned off so the bold, aligned header styles set above are
            // actually used.
            this.EnableHeadersVisualStyles = false;

            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            // Grid-wide autosizing is off; the per-column Fill modes decide widths.
            this.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;

            // Read-only together with the disabled add and delete options keeps the grid
            // display-only.
            this.ReadOnly = true;
            this.ShowEditingIcon = true;
            this.RowHeadersVisible = false;
            this.ShowCellErrors = false;
            this.ShowRowErrors = false;

            this.ResumeLayout();
        }


        /// <summary>
        /// Each cell gets single top and bottom borders before its text is drawn by DrawCellText.
        /// </summary>
        protected override void OnCellPainting(System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
        {
            e.AdvancedBorderStyle.Top = DataGridViewAdvancedCellBorderStyle.Single;
            e.AdvancedBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.Single;

            DrawCellText(e);
        }

        #endregion Construction

    }
}
