namespace EVRALIX.Draw
{
    /// <summary>
    /// Defines the available rectangle corners.
    /// </summary>
    internal enum RectangleCorners
    {
        /// <summary>The value of the rectangle corners option of None (all corners not rounded).</summary>
        None = 0x00,

        /// <summary>The value of the rectangle corners option of top left.</summary>
        TopLeft = 0x01,

        /// <summary>The value of the rectangle corners option of top right.</summary>
        TopRight = 0x02,

        /// <summary>The value of the rectangle corners option of bottom left.</summary>
        BottomLeft = 0x04,

        /// <summary>The value of the rectangle corners option of bottom right.</summary>
        BottomRight = 0x08,

        /// <summary>The value of the rectangle corners option of all corners rounded.</summary>
        All = 0x0f,
    }
}
