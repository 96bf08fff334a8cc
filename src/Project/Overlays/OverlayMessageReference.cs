/*
 * Links one popup message, by its ID, to one or more placements on an image and draws each
 * placement over an image view. Paint walks the instances and asks ComputeInstancePoint where each
 * message box goes. ComputeInstancePoint in turn uses ComputeAnchorPoint, which centers the box
 * over its leader line origins, and then maps the result through the view's rotation, scale,
 * offset and drag. Changing the message ID or the instance list sets UpdateRequired, and each
 * change of that flag raises StateChanged. XML loading fills the ID in InitializeReader, resolves
 * the Message through a WorkbenchDiagnostic passed as the reader's first parameter, and collects
 * child instances through Import; WriteXml writes the ID and every instance back out.
 */
using System;
using System.Xml;

using System.Drawing;

using EVRALIX.Workbench;
using EVRALIX.Workbench.PopupMessages;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays
{
    public class OverlayMessageReference : IXmlReader, IXmlReaderPreProcess
    {
        #region Events

        /// <summary>
        /// Backing delegate for StateChanged; it is only invoked from OnUpdateStateChanged.
        /// </summary>
        private EventHandler UpdateStateChanged;

        public event EventHandler StateChanged
        {
            add
            {
                EventHandler oldHandler;
                EventHandler currentHandler;

                currentHandler = UpdateStateChanged;
                // Lock-free add: if another thread swapped the delegate between the read and
                // CompareExchange, the returned value differs from oldHandler and the combine is
                // retried against the newer list.
                do
                {
                    oldHandler = currentHandler;
                    EventHandler newValue = (EventHandler)Delegate.Combine(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, newValue, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
            remove
            {
                EventHandler oldHandler;
                EventHandler currentHandler;

                currentHandler = UpdateStateChanged;
                // Same retry loop as add, so a concurrent add or remove is never lost.
                do
                {
                    oldHandler = currentHandler;
                    EventHandler newValue = (EventHandler)Delegate.Remove(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, newValue, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            // The null-conditional reads the field once, so a handler removed on another thread
            // cannot null it between the check and the call.
            UpdateStateChanged?.Invoke(this, e);
        }

        #endregion

        #region Fields

        /// <summary>
        /// -1 until a message is assigned or read from XML.
        /// </summary>
        private int _messageID;

        private bool _updateRequired;

        private System.Collections.Generic.List<OverlayMessageReferenceInstance> _instances;

        #endregion

        #region Properties

        public int MessageID
        {
            get { return _messageID; }
            set
            {
                // Assigning the same ID leaves UpdateRequired untouched.
                if (_messageID == value)
                {
                    return;
                }

                _messageID = value;
                UpdateRequired = true;
            }
        }

        public System.Collections.Generic.List<OverlayMessageReferenceInstance> Instances
        {
            get { return _instances; }
            set
            {
                // Reference comparison: a different list with identical contents still flags an
                // update.
                if (_instances == value)
                {
                    return;
                }

                _instances = value;
                UpdateRequired = true;
            }
        }

        public EVRALIX.Project.Design.ItemReferenceCollection References { get; private set; }

        public bool UpdateRequired
        {
            get { return _updateRequired; }
            set
            {
                // StateChanged fires only on a real transition, so setting true twice raises it
                // once until the flag is cleared.
                if (_updateRequired == value)
                {
                    return;
                }

                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region Constructor

        public OverlayMessageReference()
        {
            _messageID = -1;
            this.Message = null;
            _instances = new System.Collections.Generic.List<OverlayMessageReferenceInstance>();
        }

        /// <summary>
        /// Starts with a single placement at (64, 64) in image coordinates.
        /// </summary>
        public OverlayMessageReference(Message Message)
        {
            _messageID = Message.ID;
            this._instances = new System.Collections.Generic.List<OverlayMessageReferenceInstance>
                                  {
                                      new OverlayMessageReferenceInstance(new PointF(64, 64))
                                  };
            
            this.Message = Message;
        }

        #endregion

        #region Methods

        public Message Message { get; set; }

        public void Paint(Layout.ImageViewLayout sender, Point imageOffset,
            string markerAnchor, float markerDropShadowOffsetX, float markerDropShadowOffsetY)
        {
            // Nothing is drawn without a view, without a message, or while the message is hidden.
            if (sender == null ||
                this.Message == null || !this.Message.IsVisible)
            {
                return;
            }

            //cache graphics and scale objects to pass as method params
            var g = sender.Graphics;
            var imageScale = sender.Scale;

            if (g == null)
            {
                return;
            }

            //retain initial smoothing mode
            System.Drawing.Drawing2D.SmoothingMode origSmoothing = g.SmoothingMode;

            //set smoothing mode to default for message markers
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;

            // Every instance draws the same Message, so one message can appear several times on
            // the image.
            foreach (OverlayMessageReferenceInstance instance in _instances)
            {
                Message activeMessage = this.Message;

                SizeF messageBoxSize = activeMessage.GetMeasuredSize(g);

                // The box position depends on the measured size because rotated and anchored
                // placements shift by half or all of it.
                PointF messageBoxPoint = this.ComputeInstancePoint(instance, sender.Rotation, imageScale, imageOffset,
                    messageBoxSize);

                //draw leader lines
                try
                {
                    // Any exception while drawing leader lines is swallowed, so the message box
                    // below is still painted.
                    System.Windows.Forms.Control c = sender.ViewControl as System.Windows.Forms.Control;
                    // Screen origin of the view control, or Point.Empty when ViewControl is not a
                    // WinForms Control.
                    Point controlOffset = (c != null) ? c.PointToScreen(new Point(0, 0)) : Point.Empty;

                    foreach (var line in instance.LeaderLines)
                    {
                        line.DrawLeaderLine(g, messageBoxSize, messageBoxPoint, controlOffset,
                            sender.Rotation, imageScale, imageOffset);
                    }
                }
                catch { }

                // Painted after the leader lines so the box sits over their ends.
                activeMessage.PaintMessage(g, messageBoxPoint, markerAnchor,
                    markerDropShadowOffsetX, markerDropShadowOffsetY, instance.IsSelected);
            }

            //restore smoothing mode
            g.SmoothingMode = origSmoothing;
        }

        /// <summary>
        /// Example: Location.X 100, XScale 2, box 80 by 20 gives left 200 and endOffset 10; origins
        /// at 150 and 300 clamp to 210 and 270, so x = (210 + 30) / 2 = 120 in image units.
        /// </summary>
        public PointF ComputeAnchorPoint(OverlayMessageReferenceInstance markerInstance, SizeF messageBoxSize, Draw.Scale imageScale)
        {
            //keep leader line origins clear of the rounded ends of the message box
            float endOffset = messageBoxSize.Height / 2;
            float boxWidth = messageBoxSize.Width;
            PointF markerLocation = markerInstance.Location;

            float minimum = float.MaxValue;
            float maximum = float.MinValue;
            float left = markerLocation.X * imageScale.XScale;

            // Each origin is clamped into [left + endOffset, left + width - endOffset] before the
            // span of all origins is tracked.
            foreach (LeaderLine line in markerInstance.LeaderLines)
            {
                // The last point of each leader line is taken as its end at the message box.
                PointF origin = line.Points[line.Points.Count - 1];
                float value;

                if (origin.X < left + endOffset)
                {
                    value = left + endOffset;
                }
                else
                {
                    value = (origin.X > left + boxWidth - endOffset)
                        ? left + boxWidth - endOffset
                        : origin.X;
                }

                if (value < minimum)
                {
                    minimum = value;
                }

                if (value > maximum)
                {
                    maximum = value;
                }
            }

            // Minimum exceeds maximum only when the loop saw no leader lines; with the numbers
            // above the center is 200 + 40 = 240, again x = 120.
            if (minimum > maximum)
            {
                //no leader lines, so center on the message box
                minimum = maximum = left + boxWidth / 2;
            }

            //message box location should be centered at leader line origins
            float x = (minimum + (maximum - minimum) / 2) / imageScale.XScale;

            // Y moves down by half the box height, divided by YScale to get back to image units.
            return new PointF(x, markerLocation.Y + endOffset / imageScale.YScale);
        }

        /// <summary>
        /// Rotate0 and Rotate180 place from the marker location, while Rotate90 and Rotate270 use
        /// the anchor point with its axes swapped; every case adds the scaled point, drag and image
        /// offset.
        /// </summary>
        public PointF ComputeInstancePoint(OverlayMessageReferenceInstance markerInstance,
            Layout.Rotation imageRotation, Draw.Scale imageScale,
            Point imageOffset, SizeF messageBoxSize)
        {
            PointF anchorPoint = this.ComputeAnchorPoint(markerInstance, messageBoxSize, imageScale);
            PointF markerDrag = markerInstance.Drag;
            PointF markerLocation = markerInstance.Location;

            float x;
            float y;

            switch (imageRotation)
            {
                case Layout.Rotation.Rotate90:
                    // Image Y is mirrored against 1024 to become screen X, and half the box height
                    // is subtracted to center the box across that axis.
                    x = (1024 - anchorPoint.Y) * imageScale.XScale
                        + markerDrag.X + imageOffset.X
                        - messageBoxSize.Height / 2;

                    y = anchorPoint.X * imageScale.YScale
                        + markerDrag.Y + imageOffset.Y;

                    break;
                case Layout.Rotation.Rotate180:
                    // Example: location (100, 50), scale 1, no drag or offset, box 80 by 20 gives
                    // x = 924 - 80 = 844 and y = 974 - 20 = 954, so the box's far corner lands on
                    // the mirrored point.
                    x = (1024 - markerLocation.X) * imageScale.XScale
                        + markerDrag.X + imageOffset.X
                        - messageBoxSize.Width;

                    y = (1024 - markerLocation.Y) * imageScale.YScale
                        + markerDrag.Y + imageOffset.Y
                        - messageBoxSize.Height;

                    break;
                case Layout.Rotation.Rotate270:
                    x = anchorPoint.Y * imageScale.XScale
                        + markerDrag.X + imageOffset.X;

                    // Image X is mirrored to become screen Y, and half the box width is subtracted
                    // to center along it.
                    y = (1024 - anchorPoint.X) * imageScale.YScale
                        + markerDrag.Y + imageOffset.Y
                        - messageBoxSize.Width / 2;

                    break;
                case Layout.Rotation.Rotate0:
                default:
                    x = markerLocation.X * imageScale.XScale
                        + markerDrag.X + imageOffset.X;

                    y = markerLocation.Y * imageScale.YScale
                        + markerDrag.Y + imageOffset.Y;

                    break;
            }

            return new PointF(x, y);
        }

        /// <summary>
        /// Same rotation mapping as ComputeInstancePoint but for a bare point with no box
        /// adjustment; for example, Rotate90 with (100, 50), scale 1 and no drag or offset gives
        /// (974, 100).
        /// </summary>
        internal static PointF GetRotatedPoint(PointF point, Layout.Rotation rotation, Draw.Scale scale, Point offset, PointF drag)
        {
            float x;
            float y;

            switch (rotation)
            {
                case Layout.Rotation.Rotate90:
                    x = (1024 - point.Y) * scale.XScale + drag.X + offset.X;
                    y = point.X * scale.YScale + drag.Y + offset.Y;

                    break;
                case Layout.Rotation.Rotate180:
                    x = (1024 - point.X) * scale.XScale + drag.X + offset.X;
                    y = (1024 - point.Y) * scale.YScale + drag.Y + offset.Y;

                    break;
                case Layout.Rotation.Rotate270:
                    x = point.Y * scale.XScale + drag.X + offset.X;
                    y = (1024 - point.X) * scale.YScale + drag.Y + offset.Y;

                    break;
                case Layout.Rotation.Rotate0:
                default:
                    x = point.X * scale.XScale + drag.X + offset.X;
                    y = point.Y * scale.YScale + drag.Y + offset.Y;

                    break;
            }

            return new PointF(x, y);
        }

        #endregion

        #region IXmlReader Members

#pragma warning disable CS0612 // Type or member is obsolete
        public void InitializeReader(MlReader reader)
#pragma warning restore CS0612 // Type or member is obsolete
        {
            // Writes the field directly, so loading neither sets UpdateRequired nor raises
            // StateChanged.
            this._messageID = reader.ReadAttributeInt32(StringResolver.GetString(92010));

            if (reader.Parameters == null || reader.Parameters.Length == 0)
            {
                return;
            }

            // The Message is resolved only when the first parameter is a WorkbenchDiagnostic;
            // otherwise it keeps its current value.
            var diag = reader.Parameters[0] as WorkbenchDiagnostic;
            if (diag == null)
            {
                return;
            }

            this.Message = diag.PopupMessages.FindById(_messageID);
        }

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // A matching node counts as handled even when no instance could be read; returning
            // false leaves other nodes to the caller.
            if (NodeName == StringResolver.GetString(91987))
            {
                var r = reader.ReadClassData<OverlayMessageReferenceInstance>(NodeName);

                if (r != null)
                {
                    Instances.Add(r);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Xml Output

#pragma warning disable CS0612 // Type or member is obsolete
        public void WriteXml(XmlWriter writer)
#pragma warning restore CS0612 // Type or member is obsolete
        {
            // One element per reference, holding the message ID as an attribute and each instance
            // as a child element in list order.
            writer.WriteStartElement(StringResolver.GetString(90300));

            writer.WriteAttributeString(StringResolver.GetString(95655), _messageID.ToString());

            int index, count;
            count = Instances.Count;
            for (index = 0; index < count; index++)
            {
                Instances[index].WriteXml(writer);
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
