/*
 * Supplies the Reference Documents panel's location key and bottom dock, with its name taken from
 * a language resource.
 */
using System;
using EVRALIX.Project.Views;

namespace EVRALIX.Workbench.PanelDefaults
{
    public class ReferenceDocumentsDefaults : AbstractPanelDefaults
    {
        public override string Name
        {
            get
            {
                // Unlike the other panel classes, the name is read from LanguageResources instead
                // of a literal string.
                return (EVRALIX.LanguageResources.ReferenceDocuments);
            }
        }

        public override String LocationKey
        {
            get { return "33"; }
        }

        public override DockLocation DefaultLocationKey
        {
            get { return DockLocation.Bottom; }
        }
    }
}
