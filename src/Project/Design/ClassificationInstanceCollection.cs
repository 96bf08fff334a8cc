using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Xml;

namespace EVRALIX.Project.Design
{
    public class ClassificationInstanceCollection : IXmlReader, IDisposable, IDSISerializer
    {
        #region Dispose Pattern
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    ContentsChanged = null;
                    StateChanged = null;
                    ClearItems();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs after the collection content changes.
        /// </summary>
        public event EventHandler ContentsChanged;

        /// <summary>
        /// Called to raise the <see cref="ContentsChanged"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            if (ContentsChanged!=null)
                ContentsChanged(this, e);
        }

        /// <summary>
        /// Occurs after the collection's update state changes.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Called to raise the <see cref="StateChanged"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        void OnUpdateStateChanged( EventArgs e )
        {
            if ( StateChanged != null )
                StateChanged( this, e );
        }
        #endregion

        #region Data

        readonly List<ClassificationInstance> _list;

        bool updateRequired;

        bool disposedValue;

        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                if ( updateRequired != value )
                {
                    updateRequired = value;
                    OnUpdateStateChanged( EventArgs.Empty );
                }
            }
        }

        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }
        #endregion

        #region Event Handlers
        void Object_UpdateStateChanged( object sender, EventArgs e )
        {
            UpdateRequired = true;
        }
        #endregion

        #region Public Interface
        public int Count
        {
            get { return _list.Count; }
        }

        public ClassificationInstanceCollection()
        {
            _list = new List<ClassificationInstance>();
        }

        /// <summary>
        /// Disassociates all associations.
        /// </summary>
        public void ClearItems()
        {
            foreach ( ClassificationInstance c in _list )
            {
                if ( c != null )
                {
                    c.StateChanged -= Object_UpdateStateChanged;
                    c.Dispose();
                }
            }
            _list.Clear();

            OnCollectionChanged( EventArgs.Empty );
            UpdateRequired = true;
        }

        public void InsertOrUpdateInstance( ClassificationInstance v, bool notify )
        {
            if ( v == null )
                return;

            int classid = v.ClassificationID;

            // Binary searching, insert this in sorted order
            int length = _list.Count;
            int low = 0;
            int high = length;

            while ( low != high )
            {
                int median = low + ( ( high - low ) / 2 );

                if ( _list[ median ].ClassificationID >= classid )
                    high = median;
                else
                    low = median + 1;
            }

            if ( low < length && _list[ low ].ClassificationID == classid )
            {
                _list[ low ].ClassificationItemID = v.ClassificationItemID;
                return;
            }
            else
            {
                if ( low == _list.Count )
                    _list.Add( v );
                else
                    _list.Insert( low, v );
            }

            v.StateChanged += Object_UpdateStateChanged;

            if ( notify )
            {
                // Notification
                UpdateRequired = true;
                OnCollectionChanged( EventArgs.Empty );
            }
        }

        /// <summary>
        /// Removes instance of specified classification.
        /// </summary>
        /// <param name="classification"></param>
        public void RemoveClassification( Classification classification )
        {
            RemoveByClassificationID( classification.ID );
        }

        /// <summary>
        /// Removes instance of specified classification.
        /// </summary>
        public void Remove( Classification classification ) => RemoveClassification( classification );
        public ClassificationInstance ResultOf( Classification classification ) => FindByClassification( classification );
        public ClassificationInstance GetByClassification( Classification classification ) => FindByClassification( classification );
        public bool ContainsItem( Classification classification, ClassificationItem item ) => FindByClassification( classification )?.ClassificationItemID == item.ID;

        public void RemoveInstance( ClassificationInstance a )
        {
            RemoveByClassificationID( a.ClassificationID );
        }

        /// <summary>
        /// Removes instance of specified classification id.
        /// </summary>
        public void RemoveByClassificationID( int classificationid )
        {
            int length = _list.Count;
            int low = 0;
            int high = length;

            while ( low != high )
            {
                int median = low + ( ( high - low ) / 2 );
                if ( _list[ median ].ClassificationID >= classificationid )
                    high = median;
                else
                    low = median + 1;
            }
            if ( low < length && _list[ low ].ClassificationID == classificationid )
            {
                _list[ low ].StateChanged -= Object_UpdateStateChanged;
                _list.RemoveAt( low );
                UpdateRequired = true;
                OnCollectionChanged( EventArgs.Empty );
            }
        }

        /// <summary>
        /// Returns the ClassificationInstance having the associated Classification.
        /// </summary>
        /// <param name="classification"></param>
        /// <returns></returns>
        public ClassificationInstance FindByClassification( Classification classification )
        {
            return classification == null ? null : FindByClassificationID( classification.ID );
        }

        /// <summary>
        /// Returns the ClassificationInstance having the associated Classification.
        /// </summary>
        /// <param name="classificationid"></param>
        /// <returns></returns>
        public ClassificationInstance FindByClassificationID( int classificationid )
        {
            ClassificationInstance v;

            // Binary searching
            int length = _list.Count;
            int low = 0;
            int high = length;

            while ( low != high )
            {
                int median = low + ( ( high - low ) / 2 );
                v = _list[ median ];
                if ( v.ClassificationID >= classificationid )
                    high = median;
                else
                    low = median + 1;
            }
            return low < length && _list[ low ].ClassificationID == classificationid ? _list[ low ] : null;
        }

        /// <summary>
        /// Returns true if the classification item was added or changed, or false if nothing changed.
        /// </summary>
        public bool AssignItem( Classification classification, ClassificationItem citem )
        {

            if ( classification == null || citem == null )
                return false;

            int classificationid = classification.ID;

            // Binary searching, insert this in sorted order
            int length = _list.Count;
            int low = 0;
            int high = length;

            while ( low != high )
            {
                int median = low + ( ( high - low ) / 2 );
                ClassificationInstance v = _list[ median ];
                if ( v.ClassificationID >= classificationid )
                    high = median;
                else
                    low = median + 1;
            }

            // Found it! Adjust the data and leave without adding
            if ( low < length && _list[ low ].ClassificationID == classificationid )
            {
                if ( _list[low].ClassificationItemID != citem.ID )
                {
                    _list[low].ClassificationItemID = citem.ID;
                    return true;
                }

                return false;
            }

            // Create the new instance, insert this in sorted order
            ClassificationInstance instance = new ClassificationInstance(classificationid, citem.ID);
            if ( low == _list.Count )
                _list.Add( instance );
            else
                _list.Insert( low, instance );

            instance.StateChanged += Object_UpdateStateChanged;

            UpdateRequired = true;
            OnCollectionChanged( EventArgs.Empty );

            return true;
        }

        public bool Import( MlReader reader, string baseEF )
        {
            if ( baseEF != StringResolver.GetString( 130638 ) )
                return false;

            ClassificationInstance temp = reader.ReadClassData<ClassificationInstance>( baseEF );
            if(temp != null)
                InsertOrUpdateInstance( temp, false );

            return true;
        }

        #endregion


        #region IDSISerializer
        public void WriteInstances( XmlWriter writer )
        {
            writer.WriteStartElement( "ClassificationInstances" );
            foreach(var cl in _list)
                cl.WriteXml( writer );

            writer.WriteEndElement();                        
        }

        readonly static short FILEVER = (short) ResourceArrays.GetInt32Element( 5 );

        public void Read( ProjectReader reader )
        {
            reader.GetVersion();
                
            int length = reader.ReadInt32();
            for ( int i = 0; i < length; i++ ) {

                ClassificationInstance temp = reader.ReadObject<ClassificationInstance>();
                if ( temp != null)
                {
                    _list.Add(temp);
                    temp.StateChanged += Object_UpdateStateChanged;
                }
            }

        }
        public int Write( ProjectWriter writer )
        {
            int size;

            writer.WriteVersion( FILEVER );

            int n = _list.Count;
            writer.Write( n );
 
            size = 2 + 4;

            for ( int i = 0; i < n; i++ )
                size += writer.WriteObject( _list[ i ] );

            return size;
        }
        #endregion
    }
}
