using System;

using EVRALIX.Project.Design;

namespace EVRALIX.Project.Viewers
{
    /// <summary>
    /// Args for an assembly selected event
    /// </summary>
    internal class AssemblyOpenSelectionArgs : EventArgs
    {
        /// <summary>
        /// This is assigned only in the constructor, so the selected assembly cannot change after
        /// the event args are created.
        /// </summary>
        IItemObject assembly;
        /// <summary>
        /// assembly selected
        /// </summary>
        public IItemObject Assembly { get { return assembly; } }

        /// <summary>
        /// Args for an assembly selected event
        /// </summary>
        /// <param name="assembly">assembly selected</param>
        public AssemblyOpenSelectionArgs(IItemObject assembly)
        {
            // The value is stored as given, with no null check.
            this.assembly = assembly;
        }
    }
}
