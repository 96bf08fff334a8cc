/*
 * Handler signature for events raised when a diagnostic step is selected.
 */
namespace DesignViewer.Diagnostics
{
    public delegate void DiagnosticStepSelectedHandler(object sender, DiagnosticStepSelectedArgs e);
}
