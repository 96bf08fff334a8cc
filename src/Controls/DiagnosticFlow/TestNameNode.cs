/*
 * Supplies the layout item in a diagnostic-flow node that shows the current step's test: its
 * display text, an icon chosen by the procedure's test type, colours for each state, and a height
 * measured from the wrapped text. Every member reads the NodeLayout's CurrentStep and returns null
 * or a fallback when the step is missing or its execution is not a test. GetHeight calls
 * GetDisplayText and uses FontSize, so changing either changes the measured height. Sizes, flags
 * and resource names come from index lookups in ResourceArrays and StringResolver.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Utility;
using Image = System.Drawing.Image;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace EVRALIX.Controls.DiagnosticFlow
{
    /// <summary>
    /// The class has no fields of its own: every override is a fixed lookup or is computed from the
    /// layout passed in.
    /// </summary>
    internal class TestNameNode : NodeLayoutItem
    {
        #region Public Properties

        public override string Name
        {
            get { return StringResolver.GetString(40961); }
        }

        public override int Height
        {
            get { return ResourceArrays.GetInt32Element(89); }
        }

        public override float FontSize
        {
            get { return ResourceArrays.GetSingleElement(18); }
        }

        public override TextJustification TextJustification
        {
            get { return (TextJustification) ResourceArrays.GetInt32Element(1); }
        }

        public override bool IsVariableHeight
        {
            get { return ResourceArrays.GetInt32Element(0) != 0; }
        }

        #endregion

        /// <summary>
        /// This reads the same flag as IsVariableHeight, so the icon and the variable height switch
        /// on and off together; settings is not read.
        /// </summary>
        public override bool ShowsIcon(NodeLayoutPaintSettings settings)
        {
            return ResourceArrays.GetInt32Element(0) != 0;
        }

        public override Image GetIcon(NodeLayout layout, float scaleX, float scaleY)

        {
            // Each guard returns null, so no icon is drawn when there is no layout, step or
            // execution, or when the execution is not a test.
            if (layout == null || layout.CurrentStep == null || layout.CurrentStep.Execution == null ||
                layout.CurrentStep.Execution.ExecutionKind != ExecutionType.Test) return null;

            // The cast assumes that an execution of kind Test is a TestExecution.
            Test execution = ((TestExecution) layout.CurrentStep.Execution).Test;

            if (execution == null || execution.Procedure == null) return null;

            TestType executionType = execution.Procedure.TestType;
            // Each axis is scaled on its own and the int casts truncate; if the looked-up size
            // were 16, a scaleX of 1.5 would give a width of 24.
            Size size = new Size((int) (ResourceArrays.GetSingleElement(89)*scaleX),
                (int) (ResourceArrays.GetSingleElement(89)*scaleY));
            Image returnValue = null;
            System.Reflection.Assembly currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string name = null;
            // The test type picks a manifest resource name; Group and MultipleOutcome resolve the
            // same string index and so share one icon, and an unlisted type leaves the name empty.
            switch (executionType)
            {
                case TestType.Unspecified:
                    name = StringResolver.GetString(41083);
                    break;
                case TestType.Operational:
                    name = StringResolver.GetString(41353);
                    break;
                case TestType.UserInitiated:
                    name = StringResolver.GetString(41266);
                    break;
                case TestType.Probe:
                    name = StringResolver.GetString(46213);
                    break;
                case TestType.Signature:
                    name = StringResolver.GetString(46304);
                    break;
                case TestType.Inspection:
                    name = StringResolver.GetString(46276);
                    break;
                case TestType.Hierarchical:
                    name = StringResolver.GetString(46183);
                    break;
                case TestType.Group:
                    name = StringResolver.GetString(45193);
                    break;
                case TestType.Effect:
                    name = StringResolver.GetString(45253);
                    break;
                case TestType.BIT:
                    name = StringResolver.GetString(45103);
                    break;
                case TestType.TemplateBased:
                    name = StringResolver.GetString(45837);
                    break;
                case TestType.DiagnosticProc:
                    name = StringResolver.GetString(45932);
                    break;
                case TestType.MultipleOutcome:
                    name = StringResolver.GetString(45193);
                    break;
                default:
                    name = string.Empty;
                    break;
            }

            // The stream starts as Stream.Null, so the finally block has a stream to dispose even
            // if the resource lookup throws.
            Stream stream = Stream.Null;
            try
            {
                //Using the resource file to get the image to display.
                stream = currentAssembly.GetManifestResourceStream(name);
                //Now converting it to gdi image.
                returnValue = DrawingHelpers.ResamplePictureFromBitmapImage(stream.ToBitmapImage(), size,
                    ResourceArrays.GetInt32Element(0) != 0);
            }
            finally
            {
                // Disposing here releases the stream whether decoding and resampling succeed or
                // throw, and the null-conditional covers a lookup that found no resource.
                stream?.Dispose();
            }

            return returnValue;
        }

        public TestNameNode(int index)
            : base(index)
        {
        }

        public override string GetDisplayText(NodeLayout layout, NodeLayoutPaintSettings settings)
        {
            // This repeats GetIcon's test-step guard, but layout is used without a null check, so
            // callers must pass a layout.
            if (layout.CurrentStep == null || layout.CurrentStep.Execution == null ||
                layout.CurrentStep.Execution.ExecutionKind != ExecutionType.Test) return null;

            // The test's own name is used first; when no Test is attached, the step's description
            // is shown instead.
            if (layout.CurrentStep.Execution is TestExecution && ((TestExecution) layout.CurrentStep.Execution).Test != null)
                return ((TestExecution) layout.CurrentStep.Execution).Test.Name;

            return layout.CurrentStep.Description;
        }

        public override void GetStateColors(DiagSeqState state, out Color fillColor, out Color borderColor, out Color textColor,
            out float borderWidth)
        {
            // Pass, fail and in-progress use a light fill, a matching dark border and dark blue
            // text; static, end-selected and any other state fall through to grey with black text
            // and a border width from a different lookup.
            switch (state)
            {
                case DiagSeqState.TestPass:
                    fillColor = LightGreen;
                    borderColor = DarkGreen;
                    textColor = DarkBlue;
                    borderWidth = ResourceArrays.GetSingleElement(1);
                    return;
                case DiagSeqState.TestFail:
                    fillColor = LightRed;
                    borderColor = DarkRed;
                    textColor = DarkBlue;
                    borderWidth = ResourceArrays.GetSingleElement(1);
                    return;
                case DiagSeqState.TestInProgress:
                    fillColor = LightBlue;
                    borderColor = DarkBlue;
                    textColor = DarkBlue;
                    borderWidth = ResourceArrays.GetSingleElement(1);
                    return;
                case DiagSeqState.TestStatic:
                case DiagSeqState.EndSelected:
                default:
                    fillColor = LightGrey;
                    borderColor = DarkGrey;
                    textColor = Color.Black;
                    borderWidth = ResourceArrays.GetSingleElement(46);
                    return;
            }
        }

        public override int GetHeight(Graphics factory, NodeLayout layout,
            NodeLayoutPaintSettings options)
        {
            string txt = GetDisplayText(layout, options);

            // Text that is empty or only whitespace gets a fixed height without measuring; this
            // also covers the null that non-test steps return.
            if (string.IsNullOrWhiteSpace(txt)) return ResourceArrays.GetInt32Element(1);

            // factorWidth turns layout units into device pixels: the width is multiplied by it
            // before measuring and the measured height divided by it afterwards, so the result
            // stays in layout units.
            float factorWidth = factory.DpiX/ResourceArrays.GetSingleElement(11);

            using (Font font = new Font(StringResolver.GetString(45918), FontSize,
                (FontStyle) ResourceArrays.GetInt32Element(1)))
            {
                // The text wraps within the node width less a fixed inset, and the font must match
                // the one used for drawing, or the height will not fit the painted text.
                SizeF size = factory.MeasureString(txt, font,
                    (int) ((options.NodeWidth - ResourceArrays.GetInt32Element(85))*factorWidth));
                // Rounding up keeps the last wrapped line from being clipped: with a factorWidth
                // of 1.5 and a measured height of 40, 40 / 1.5 ≈ 26.7 becomes 27.
                return (int) Math.Ceiling(size.Height/factorWidth);
            }
        }
    }
}
