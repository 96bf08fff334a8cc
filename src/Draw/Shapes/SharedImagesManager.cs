using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace EVRALIX.Draw.Shapes
{
    /// <summary>Images of shape fills, loaded once per key (a file path) and shared by every fill naming it.</summary>
    internal static class SharedImagesManager
    {
        private static readonly Dictionary<string, Image> images = new Dictionary<string, Image>();

        /// <summary>The image for the key, or null when no such file exists.</summary>
        public static Image Images(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            lock (images)
            {
                if (!images.TryGetValue(key, out Image image) && File.Exists(key))
                {
                    image = Image.FromFile(key);
                    images[key] = image;
                }
                return image;
            }
        }
    }
}
