/*
 * Holds one placed copy of an overlay message reference: a location, a list of leader lines, a
 * drag offset and a selection flag. Changing Location raises Moved, and changing Location or
 * replacing LeaderLines marks the instance as needing an update, which raises StateChanged. Import
 * rebuilds the instance from XML one node at a time, WriteXml writes it back, and HitTest relies
 * on the owning OverlayMessageReference for geometry.
 */
using EVRALIX.Project.Layout;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace EVRALIX.Project.Overlays {
    public class OverlayMessageReferenceInstance : IXmlReader {
        public event EventHandler StateChanged;
        public event EventHandler Moved;

        PointF _drag;
        PointF _location;
        bool _updateRequired;
        List<LeaderLine> _leaderLines;

        private void OnUpdateStateChanged(EventArgs e) {
            if( StateChanged != null ) {
                StateChanged( this, e );
                return;
            }
        }

        private void OnLocationChanged(EventArgs e) {
            if (Moved != null)
            {
                Moved(this, e);
                return;
            }
        }

        public PointF Location {
            get { return _location; }
            set {
                // Assigning the same point raises no event and leaves UpdateRequired alone.
                if( _location == value ) return;
                _location = value;
                OnLocationChanged( EventArgs.Empty );
                // Moved fires before the flag is set, so a Moved handler may still see
                // UpdateRequired as false.
                UpdateRequired = true;
            }
        }

        public List<LeaderLine> LeaderLines {
            get { return _leaderLines; }
            set {
                // This compares references, so adding to the existing list does not pass through
                // here and leaves UpdateRequired unchanged.
                if( _leaderLines == value ) return;
                _leaderLines = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Plain storage with no events.
        /// </summary>
        public PointF Drag {
            get { return _drag; }
            set { _drag = value; }
        }

        public bool UpdateRequired {
            get { return _updateRequired; }
            set {
                // Only a real transition raises StateChanged, so setting true twice notifies once.
                if( _updateRequired == value ) return;
                _updateRequired = value;
                OnUpdateStateChanged( EventArgs.Empty );
            }
        }

        public bool IsSelected { get; set; }

        public OverlayMessageReferenceInstance() {
            _location = PointF.Empty;
            _leaderLines = new List<LeaderLine>();
            Drag = PointF.Empty;
            _updateRequired = false;
            IsSelected = false;
        }
        /// <summary>
        /// The field is assigned directly, so no Moved or StateChanged is raised during
        /// construction.
        /// </summary>
        public OverlayMessageReferenceInstance(PointF Location) {
            _location = Location;
            _leaderLines = new List<LeaderLine>();
            Drag = PointF.Empty;
            _updateRequired = false;
            IsSelected = false;
        }

        public void Detach() {
            DetachHandlers( true );
            GC.SuppressFinalize( this );
        }
        /// <summary>
        /// With full false nothing is removed.
        /// </summary>
        public void DetachHandlers(bool full) {
            if( full ) {
                if (StateChanged != null)
                {
                    // GetInvocationList returns a separate array, so each handler can be removed
                    // while looping.
                    foreach (EventHandler h in StateChanged.GetInvocationList())
                        StateChanged -= h;
                }
                if( Moved != null ) {
                    foreach( EventHandler h in Moved.GetInvocationList() )
                        Moved -= h;
                }
            }
        }

        /// <summary>
        /// Returns true when the node was consumed. The location is written to the field, bypassing
        /// Moved and UpdateRequired. A bare point becomes a new leader line, while a container node
        /// is parsed as a full LeaderLine. A null result is skipped, but the node still counts as
        /// handled.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName) {
            if( NodeName == OverlayReferences.LocationLabel ) { _location = reader.ReadPoint( NodeName ); return true; } else if( NodeName == OverlayReferences.LeaderLinesLabel ) {
                LeaderLine ll = new LeaderLine( reader.ReadPoint( NodeName ) );
                LeaderLines.Add( ll );
                return true;
            } else if( NodeName == OverlayReferences.LeaderLinesContainerLabel ) {
                LeaderLine ll = reader.ReadClassData<LeaderLine>( NodeName );
                if( ll != null ) LeaderLines.Add( ll );
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes the location first, then lets each leader line write its own element inside this
        /// one.
        /// </summary>
        public void WriteXml(XmlWriter Writer) {
            Writer.WriteStartElement( OverlayReferences.Label );
            {
                Writer.WritePoint( _location, OverlayReferences.LocationLabel );
                {
                    Int32 c = _leaderLines.Count;
                    for( Int32 i = 0 ; i < c ; i++ ) {
                        _leaderLines[i].WriteXml( Writer );
                    }
                }
            }
            Writer.WriteEndElement();
        }

        /// <summary>
        /// Measures the message with the view's graphics and gets this instance's corner point at
        /// the view's rotation and scale. It then checks whether the device point falls in the
        /// rectangle of that size.
        /// </summary>
        public bool HitTest(OverlayMessageReference OMR, Point Device, ImageViewLayout ImgView) {
            if( OMR == null ) return false;
            SizeF ms = OMR.Message.GetMeasuredSize( ImgView.Graphics );
            PointF loc = OMR.ComputeInstancePoint( this, ImgView.Rotation, ImgView.Scale, Point.Empty, ms );
            RectangleF rect = new RectangleF( loc, ms );
            return rect.Contains( Device.X, Device.Y );
        }

        /// <summary>
        /// For example, an instance at (10, 20) gives "I{X=10, Y=20}".
        /// </summary>
        public override String ToString() { return "I" + Location.ToString(); }
    }
}
