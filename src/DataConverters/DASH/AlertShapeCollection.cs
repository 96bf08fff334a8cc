/*
 * Gathers AlertShape objects from XML. Import accepts nodes named "AlertShape" or "Alert", reads
 * each one into an AlertShape through the reader and appends it, so enumeration returns shapes in
 * the order they were read.
 */
using EVRALIX.Xml;
using System.Collections;
using System.Collections.Generic;
using PointF = System.Drawing.PointF;
using SizeF = System.Drawing.SizeF;


namespace EVRALIX.DataConverters.DASH
{
    class AlertShapeCollection : IEnumerable<AlertShape>, IXmlReader
    {
        private List<AlertShape> _list;

        public AlertShapeCollection() => this._list = new List<AlertShape>();

        #region IXmlReader Members

        public bool Import(MlReader reader, string NodeName)
        {
            // Both accepted names return true even when the read yields null: the node counts as
            // handled but nothing is added. Any other name returns false.
            if (NodeName == "AlertShape" || NodeName == "Alert")
            {
                var newShape = reader.ReadClassData<AlertShape>(NodeName);
                if (newShape != null)
                {
                    this._list.Add(newShape);
                }
                return true;
            }
            return false;
        }

        #endregion

        #region IEnumerable<AlertShape> Members

        public IEnumerator<AlertShape> GetEnumerator() => this._list.GetEnumerator();

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator() => this._list.GetEnumerator();

        #endregion
    }
}
