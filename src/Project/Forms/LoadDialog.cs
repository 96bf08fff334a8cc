/*
 * Shows a loading window that tracks load status per datum type while background work runs. Worker
 * threads call SetCount, SetStatus or SetLoadingStatus, and ResetStatus or SetComplete. Each call
 * moves onto the UI thread with Invoke and updates the matching DatumTypeItem held by the status
 * control. Repaints are limited to one per 50 ms through the shared lastRefresh timestamp. Cancel
 * sets ProjectData.CancelPending and asks the worker to stop. SetButtonsEnabled(true) switches the
 * window to a finished state whose OK button closes it.
 */
using EVRALIX.Controls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVRALIX.Project.Forms {
    public partial class LoadDialog : Form
    {
        DatumTypeItem[] datumItems = new DatumTypeItem[] { };
        /// <summary>
        /// Optional. When set, Cancel calls CancelAsync on it, and MouseLeave restores the wait
        /// cursor only while it is busy.
        /// </summary>
        public BackgroundWorker worker { get; set; }
        public bool LeaveOpen { get; set; }

        public LoadDialog() {
            InitializeComponent();
            Label_Loading.Text = "Loading...";
            LeaveOpen = false;
        }

        /// <summary>
        /// Puts Strings.Loading in front of the message and shows the wait cursor until
        /// SetButtonsEnabled(true) or the Cancel button resets it.
        /// </summary>
        public LoadDialog(string message)
        {
            InitializeComponent();
            LeaveOpen = false;
            Label_Loading.MouseHover += Label_Loading_MouseHover;
            Label_Loading.Text = Strings.Loading + message;
            Cursor = Cursors.WaitCursor;
        }

        private void Label_Loading_MouseHover(object sender, EventArgs e) {
            LoadingMsgBox.NoClickOption(Parent, Label_Loading.Text);
        }
        private void LoadDialog_Load(object sender, EventArgs e)
        {
          
        }

        public delegate void RefreshCallBack();

        /// <summary>
        /// Shared throttle for RefreshDisplay (400 ms) and the status setters (50 ms). A repaint by
        /// any of them restarts the interval for all of them.
        /// </summary>
        DateTime lastRefresh = DateTime.Now;
        public void RefreshDisplay() {
		// A call from another thread reruns this method through Invoke, which blocks the caller
		// until the UI thread has handled it.
		if (InvokeRequired) {
			Invoke(new RefreshCallBack(RefreshDisplay));
			return;
		}
		// A call made 300 ms after the last repaint does nothing, so the newest state can stay
		// unpainted until a later call.
		if (lastRefresh.AddMilliseconds(400) < DateTime.Now)
		{
			Refresh();
			lastRefresh = DateTime.Now;
		}
        }

        /// <summary>
        /// Reads and writes go straight to the status control's items. The getter returns null only
        /// if that control does not exist.
        /// </summary>
        public DatumTypeItem[] DatumItems
        {
            get
            {
                if (diagMLLoadStatusControl1 != null)
                    return diagMLLoadStatusControl1.DatumTypeItems;
                else
                    return null;
            }
            set
            {
                if (diagMLLoadStatusControl1 != null)
                    diagMLLoadStatusControl1.DatumTypeItems = value;
            }
        }

        delegate void SetCountCallBack(DatumType type, int count);

        public void SetCount(DatumType type, int count)
        {
            if (this.InvokeRequired)
            {
                SetCountCallBack d = new SetCountCallBack(SetCount);
                this.Invoke(d, new object[] { type, count });
                return;
            }
            // If there are no items there is nothing to update, so the method returns before any
            // repaint.
            if (DatumItems == null)
                return;
            // Only the first item of the matching type is changed. An unknown type changes
            // nothing, but it can still trigger a repaint.
            foreach (DatumTypeItem item in DatumItems)
            {
                if (item.DatumType == type)
                {
                   item.Count = count;
                    break;
                }
            }
            // Repaints only the status control, not the whole form, and only if more than 50 ms
            // have passed since the last refresh.
            if (lastRefresh.AddMilliseconds(50) < DateTime.Now)
            {
                diagMLLoadStatusControl1.Refresh();
                lastRefresh = DateTime.Now;
            }
        }

        delegate void SetStatusCallBack(DatumType type);

        public void SetStatus(DatumType type)
        {
            if (this.InvokeRequired)
            {
                SetStatusCallBack d = new SetStatusCallBack(SetStatus);
                this.Invoke(d, new object[] { type });
                return;
            }
            if (DatumItems == null)
                return;
            foreach (DatumTypeItem item in DatumItems)
            {
                if (item.DatumType == type)
                {
                    item.Status = DatumStatus.Loading;
                    break;
                }
            }
            if (lastRefresh.AddMilliseconds(50) < DateTime.Now)
            {
                diagMLLoadStatusControl1.Refresh();
                lastRefresh = DateTime.Now;
            }
        }
        public void SetLoadingStatus(DatumType type) => SetStatus(type);

        /// <summary>
        /// Completion uses the same path as ResetStatus and marks the item Done.
        /// </summary>
        public void SetComplete(DatumType type) => ResetStatus(type);

        public void ResetStatus(DatumType type)
        {
            if (this.InvokeRequired)
            {
                SetStatusCallBack d = new SetStatusCallBack(ResetStatus);
                this.Invoke(d, new object[] { type });
                return;
            }
            if (DatumItems == null)
                return;
            foreach (DatumTypeItem item in DatumItems)
            {
                if (item.DatumType == type)
                {
                    item.Status = DatumStatus.Done;
                    break;
                }
            }

            if (lastRefresh.AddMilliseconds(50) < DateTime.Now)
            {
                diagMLLoadStatusControl1.Refresh();
                lastRefresh = DateTime.Now;
            }
        }
        private void Button_OK_Click(object sender, EventArgs e) {
		Close();
        }

        private void Button_Cancel_Click(object sender, EventArgs e) {
		// The shared flag is set first, so code that polls ProjectData.CancelPending sees the
		// cancel even when no worker is attached.
		ProjectData.CancelPending = true;
		if (worker != null) {
			worker.CancelAsync();
		}
        }

        private void Button_Cancel_MouseEnter(object sender, EventArgs e) {
            // Clears the wait cursor from both the form and Cursor.Current while the pointer is
            // over Cancel.
            if (Cursor != Cursors.Default)
                Cursor = Cursors.Default;
            if (Cursor.Current != Cursors.Default)
                Cursor.Current = Cursors.Default;
        }

        private void Button_Cancel_MouseLeave(object sender, EventArgs e) {
		// On leaving, only Cursor.Current goes back to waiting, and only while the worker is busy.
		// The form's Cursor stays Default.
		if (worker != null && worker.IsBusy) {
			Cursor.Current = Cursors.WaitCursor;
		}
        }
        /// <summary>
        /// Passing true shows OK, disables Cancel and sets the finished cursor and title. Passing
        /// false hides OK and enables Cancel but leaves the title unchanged.
        /// </summary>
        public void SetButtonsEnabled(bool enable) {
            Button_OK.Visible = enable;
            Button_Cancel.Enabled = !enable;
            if (enable)
            {
                Cursor = Cursors.Default;
                Text = "Loading complete";
            }
            Refresh();
        }
    }
}
