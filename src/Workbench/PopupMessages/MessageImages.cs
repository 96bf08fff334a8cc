/*
 * Builds one shared 32-bit, 32 by 32 pixel ImageList of popup message icons from PNG resources
 * embedded in this assembly. The static constructor runs once, before the first use of Icons, and
 * adds nineteen images in a fixed order. Positions 0 to 18 therefore exist, and each matches the
 * Index value of the MessageIcon members that use it. Reordering, inserting or removing an Add
 * call shifts every later position, so the change must be matched in MessageIcon.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace EVRALIX.Workbench.PopupMessages
{
    static class MessageImages
    {
        /// <summary>
        /// Shared by every caller through the class and filled once, in the static constructor.
        /// </summary>
        public static ImageList Icons;

        static MessageImages()
        {
            Icons = new ImageList();

            // Set before the first Add, so each image is stored with 32-bit color at 32 by 32
            // pixels, and images of another size are scaled to fit.
            Icons.ColorDepth = ColorDepth.Depth32Bit;
            Icons.ImageSize = new System.Drawing.Size(32, 32);

            // Resources are looked up in the assembly that holds this class. Each name must match
            // the embedded file's full manifest name, namespace prefix included.
            Assembly assembly = Assembly.GetExecutingAssembly();

            // A null stream here makes Image.FromStream throw. Because this runs in a static
            // constructor, that failure surfaces as a TypeInitializationException on every later
            // use of the class. The list position of each image is the Index attribute of its
            // MessageIcon member.
            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.CriticalMessageIcon.png"))
            {
                // Position 0, the Index of Information and its alias Info.
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.ErrorMessageIcon.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.WarningMessageIcon.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.InformationMessageIcon.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.QuestionMessageIcon.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            // Position 5, used by Gear and Cog. From the next call on, the file named ImageNN
            // lands at position NN minus one.
            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.MPMessageIcon.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            // Position 6 starts the hazard images: Image07 to Image17 fill positions 6 to 16, for
            // ElectricalShock through Biohazard.
            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image07.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image08.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image09.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image10.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image11.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image12.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image13.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image14.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image15.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image16.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image17.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            // Position 17, used by Check and its alias Accept.
            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image18.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }

            // Position 18, the last position and the highest Index any MessageIcon member uses,
            // which belongs to Cancel.
            using (Stream stream = assembly.GetManifestResourceStream("EVRALIX.Workbench.PopupMessages.Resources.Image19.png"))
            {
                Icons.Images.Add(System.Drawing.Image.FromStream(stream));
            }
        }
    }
}
