using System;
using System.Windows.Forms;

namespace FlexNet
{
    /// <summary>Presents a window handle as an owner window for dialogs.</summary>
    internal class WindowWrapper : IWin32Window
    {
        public WindowWrapper(IntPtr handle)
        {
            this.Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
