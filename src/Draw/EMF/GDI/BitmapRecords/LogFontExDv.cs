namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
    /// <summary>LogFont for which variable axis is given</summary>
    class LogFontExDv : LogFontEx
    {
        /// <summary>The characteristics of base font</summary>
        public DesignVector DesignVector
        {
            get;
            set;
        }

        /// <summary>A EMF LogFont of a given EMF reader with designatd variables</summary>
        /// <param name="reader">The EMFReader</param>
        public LogFontExDv(EMFReader reader)
            : base(reader)
        {
            // The design vector sits after the LogFontEx fields, so it must be read after the base
            // constructors, and its own Size is added to the record size.
            this.DesignVector = new DesignVector(reader);
            this.size += this.DesignVector.Size;
        }
    }
}
