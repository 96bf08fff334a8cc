/*
 * Builds Word reports through COM. RunScripts starts a hidden Word instance, adds a document and
 * hands one range to each script item in template order, then shows Word. ApplyFileTemplate opens
 * another file in the target's Word instance, inserts a break at the end of the story and pastes
 * the template content there. It then optionally copies header and footer kinds into the last
 * section, and finally releases the template without saving. CopyHeaderOrFooter carries out the
 * per-kind copy for both headers (Rows) and footers (Columns).
 */
using System;
using System.IO;
using EVRALIX.DataConverters.MSWordReports.DataFields;
using EVRALIX.Project;

namespace EVRALIX.DataConverters.MSWordReports
{
    /// <summary>
    /// This class provides methods to create standard script items to support processing the standard template.
    /// </summary>
    internal static class TRDScriptingFactory
    {
        #region RunScripts
        /// <summary>
        /// Screen updating and visibility stay off while the scripts render and are only turned
        /// back on at the end.
        /// </summary>
        public static void RunScripts(TRDDefinition template, ProjectData data)
        {
            FieldCollection doc = null;
            RangeSection word = (RangeSection)Activator.CreateInstance(Type.GetTypeFromProgID("Word.Application"));
            word.ScreenUpdating = false;
            word.Visible = false;

            bool retry;

            // there seems to be the potential, when Word is busy, to generate a 
            // System.Runtime.InteropServices.COMException. Apparently, retrying should allow
            // word to start.
            do
            {
                // The loop repeats until adding the document throws no exception, so doc is
                // assigned once it exits.
                retry = false;
                try
                {
                    object templateName = Type.Missing, newTemplate = Type.Missing, documentType = Type.Missing, isVisible = Type.Missing;
                    doc = word.Documents.InvokeWithOptionalArgs(ref templateName, ref newTemplate, ref documentType, ref isVisible);
                }
                catch { retry = true; }
            } while (retry);

            // get the range representing the whole document
            object start = Type.Missing, end = Type.Missing;
            ITextContent range = ((IDocumentItem)doc).Find(ref start, ref end);
            // The range is written and then cleared, so the first script item renders into an
            // empty range.
            range.Text = "Placeholder";
            range.Text = "";

            // Every script item gets the same range, template and data, and they run in the order
            // of template.Script.
            foreach (ScriptItem scriptItem in template.Script)
                scriptItem.RenderTo(range, template, data);

            // cleanup unmanaged word COM objects
            System.Runtime.InteropServices.Marshal.ReleaseComObject(range);
            word.Visible = true;
        }
        #endregion

        #region ApplyFileTemplate
        public static void ApplyFileTemplate(
            ITextContent target, string fileName, TRDDefinition template, ProjectData data, bool copyHeaders, bool copyFooters)
        {
            // A null target, template or data, a missing file (File.Exists is false for null too)
            // or a target without an owner all return without changing anything.
            if (target == null || template == null || data == null)
                return;

            if (!File.Exists(fileName))
                return;

            RangeSection word = target.Owner;
            if (word == null)
                return;

            // The COM calls take ref object arguments, so each value is held in a local; missing
            // fills the optional slots.
            object missing = Type.Missing;
            object fileNameArg = fileName;
            object readOnly = false;
            object revert = true;
            FieldCollection templateReport = word.Documents.Open(ref fileNameArg, ref missing, ref readOnly, ref missing, ref missing, ref missing, ref revert, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            if (templateReport == null)
                return;

            // copy the content of the template and paste it at the end of the report
            ((IDocumentItem)templateReport).Find(ref missing, ref missing).Commit();

            target.Root.Refresh();
            // The move to the end of the story comes before the break.
            object unit = LevelKind.wdStory;
            object extend = ToggleState2.wdMove;
            word.Selection.Compare(ref unit, ref extend);
            word.Selection.InsertBreak(ref missing);
            word.Selection.Paste();

            // Header and footer handling runs only when at least one of the two flags is set.
            if (copyHeaders || copyFooters)
            {
                target.Children.FindRange(ref missing, ref missing);
                // The target's last section, the one after the new break, receives the copies;
                // templateReport.Items[0] is the source.
                IRangeCollection newSection = target.Children[target.Children.Count - 1];
                IRangeCollection templateSection = templateReport.Items[0];
                // The odd/even setting is copied first, so the checks below read the template's
                // value through the target.
                target.Root.Position.OddAndEvenPagesHeaderFooter = templateReport.Position.OddAndEvenPagesHeaderFooter;

                if (copyHeaders)
                {
                    // First-page content is copied only when the template section has a distinct
                    // first page; primary is always copied; even pages only when odd/even is on.
                    if (templateSection.Geometry.DifferentFirstPageHeaderFooter != 0)
                        CopyHeaderOrFooter(newSection.Rows, templateSection.Rows, StepKind.wdHeaderFooterFirstPage);
                    CopyHeaderOrFooter(newSection.Rows, templateSection.Rows, StepKind.wdHeaderFooterPrimary);
                    if (target.Root.Position.OddAndEvenPagesHeaderFooter != 0)
                        CopyHeaderOrFooter(newSection.Rows, templateSection.Rows, StepKind.wdHeaderFooterEvenPages);
                }
                if (copyFooters)
                {
                    // Footers follow the same three-step rule as headers, using Columns instead of
                    // Rows.
                    if (templateSection.Geometry.DifferentFirstPageHeaderFooter != 0)
                        CopyHeaderOrFooter(newSection.Columns, templateSection.Columns, StepKind.wdHeaderFooterFirstPage);
                    CopyHeaderOrFooter(newSection.Columns, templateSection.Columns, StepKind.wdHeaderFooterPrimary);
                    if (target.Root.Position.OddAndEvenPagesHeaderFooter != 0)
                        CopyHeaderOrFooter(newSection.Columns, templateSection.Columns, StepKind.wdHeaderFooterEvenPages);
                }
            }

            // Passing wdDoNotSaveChanges means any change to the opened template file is not
            // saved.
            object saveChanges = ResultCode.wdDoNotSaveChanges;
            object originalFormat = Type.Missing;
            object routeDocument = Type.Missing;
            ((IDocumentItem)templateReport).Update(ref saveChanges, ref originalFormat, ref routeDocument);
        }
        #endregion

        #region CopyHeaderOrFooter
        private static void CopyHeaderOrFooter(
            ICellCollection2 newHeaderFooters, 
            ICellCollection2 templateHeaderFooter, 
            StepKind page)
        {
            // LinkToPrevious is set false before the range is taken, so the copy goes into this
            // section's own header or footer.
            newHeaderFooters[page].LinkToPrevious = false;
            ITextContent newRepHeaderFooterRange = newHeaderFooters[page].Range;
            // Commit on the template range comes before Flush and Rollback on the new range, and
            // this order is kept.
            templateHeaderFooter[page].Range.Commit();
            newRepHeaderFooterRange.Flush();
            newRepHeaderFooterRange.Rollback();
        }        
        #endregion
    }
}
