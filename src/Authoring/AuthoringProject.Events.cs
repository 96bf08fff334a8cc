using System;

namespace EVRALIX.Authoring
{
    internal sealed partial class AuthoringProject
    {
        /// <summary>A change in the project or either set of publish options marks the authoring project as needing a save.</summary>
        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }
    }
}
