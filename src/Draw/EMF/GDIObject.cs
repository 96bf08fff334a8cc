using System;

namespace EVRALIX.Draw.EMF
{
    /// <summary>
    /// A logical object of the metafile (pen, brush, font) or a record; Play selects it into the
    /// image.
    /// </summary>
    internal abstract class GDIObject : IDisposable
    {
        public abstract void Play(EMFImage image);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
