using System;
using System.Collections.Generic;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    // Used to contain a collection of identified precscriptives, used for import of legacy path actions
    public class DASHPathActionCollection : IXmlReader
    {
        private List<DASHShapeCollection> _list;

        public DASHPathActionCollection()
        {
            _list = new List<DASHShapeCollection>();
        }

        /// <summary>
        /// Returns the first entry matching both path type and decision, so if several tags map to
        /// the same pair, the earliest one read wins.
        /// </summary>
        public DASHShapeCollection FindShape(PathType pathType, int decision = 0)
        {
            foreach (var item in _list)
            {
                if (item.PathType == pathType)
                {
                    if (item.Decision == decision)
                    {
                        return item;
                    }
                }
            }

            // When nothing matches, an empty collection is returned instead of null, so callers
            // can use the result directly; it is not added to the list.
            return new DASHShapeCollection();
        }

        public bool Import(MlReader readerEX, string tag)
        {
            int pt; // Used to convert from data to getting enumeration types

            if (tag == "PRESCRIPTIVES") // Convert predefined path action
            {
                var item = readerEX.ReadClassData<DASHShapeCollection>(tag);
                if (item != null)
                {
                    // PRESCRIPTIVES, PATH_REFRESHER_CPR and PATH_REFRESHER_POWER_PROCEDURALIZATION
                    // all become Refresher with decision 0, so FindShape only ever reaches
                    // whichever of these was read first.
                    item.PathType = PathType.Refresher;
                    _list.Add(item);
                }
            }
            else if (tag == "PATH_RETRAIN_PROCEDURALIZATION") // Convert predefined path action
            {
                var item = readerEX.ReadClassData<DASHShapeCollection>(tag);
                if (item != null)
                {
                    item.PathType = PathType.Retrain;
                    _list.Add(item);
                }
            }
            else if (tag == "PATH_RETRAIN_PROCEDURALIZATION_LRN") // Convert predefined path action
            {
                var item = readerEX.ReadClassData<DASHShapeCollection>(tag);
                if (item != null)
                {
                    item.PathType = PathType.LrnRetrain;
                    _list.Add(item);
                }
            }
            else if (tag == "PATH_REFRESHER_CPR") // Convert predefined path action
            {
                var item = readerEX.ReadClassData<DASHShapeCollection>(tag);
                if (item != null)
                {
                    item.PathType = PathType.Refresher;
                    _list.Add(item);
                }
            }
            else if (tag == "PATH_REFRESHER_POWER_PROCEDURALIZATION") // Convert predefined path action
            {
                var item = readerEX.ReadClassData<DASHShapeCollection>(tag);
                if (item != null)
                {
                    item.PathType = PathType.Refresher;
                    _list.Add(item);
                }
            }
            else if (tag.StartsWith("PATH_RESTORATION_IND_PROCEDURE"))   // Convert decision path action
            {
                // The first 30 characters are the tag prefix, so
                // "PATH_RESTORATION_IND_PROCEDURE1" gives "1"; anything else that fails to parse
                // returns false; only the exact prefix followed by digits, or a sign and digits, parses.
                if (int.TryParse(tag.Substring(30), out pt))
                {
                    var item = readerEX.ReadClassData<DASHShapeCollection>(tag);
                    if (item != null)
                    {
                        item.PathType = PathType.PostAlarm;
                        item.Decision = pt; // positive vs negative
                        _list.Add(item);
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (tag.StartsWith("PATH_POST_TRIP_VERIFICATION"))   // Convert decision path action
            {
                var item = readerEX.ReadClassData<DASHShapeCollection>(tag);
                if (item != null)
                {
                    item.PathType = PathType.PostTrip;
                    item.Decision = 0;
                    _list.Add(item);
                }
            }
            else
            {
                // Returning false tells the reader that this tag was not handled here.
                return false;
            }

            return true;
        }

        public static DASHPathActionCollection Load(string pProjectDirectory, DASHConverter converter)
        {
            // A missing project directory yields an empty collection, so lookups still work and
            // return empty results.
            if (string.IsNullOrEmpty(pProjectDirectory)) return new DASHPathActionCollection();

            string filePathName = pProjectDirectory + @"\" + DASHProject.RESOURCES_FOLDER + @"\DefaultPathActions.dtc";

            return MlReader.LoadDetailType<DASHPathActionCollection>("DEFAULT_PATH_ACTIONS", filePathName, converter);
        }
    }
}
