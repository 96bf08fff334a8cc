using EVRALIX.Draw.EMF.GDI.BitmapRecords;
using EVRALIX.Project.Types;

namespace EVRALIX.Project.Design.symbols
{
    internal class StatusColorFilter : AppliedColorFilter
    {
        /// <summary>
        /// Casts Status to byte before comparing, so only its low byte is tested.
        /// </summary>
        public override bool IsApplied => ((byte) Status == ResourceArrays.GetInt32Element(49) ? 1 : 0) == ResourceArrays.GetInt32Element(1);

        public ObjectStatus Status { get; set; }

        public StatusColorFilter()
        {
            // Starts from the same stored status value that IsApplied compares against.
            this.Status = (ObjectStatus) (byte) ResourceArrays.GetInt32Element(49);
        }
    }
}
