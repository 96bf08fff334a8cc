/*
 * Stores settings for displaying fault codes in private fields. Only the attribute ID is exposed,
 * through a property.
 */
namespace EVRALIX.Project.Maintenance
{
    internal class FaultCodeDisplayConfiguration
    { 
        bool _displayFaultCodes = false;
        int _faultCodeAttributeID = 0;
        bool _displayInGCTitle = false;
        bool _displayInGCDescriptionTop = false;
        bool _displayInGCBottom = false;

        public int FaultCodeAttributeID
        {
            get { return _faultCodeAttributeID; }
            set
            {
                // Assigning the value it already holds returns early without changing anything.
                if (_faultCodeAttributeID == value)
                {
                    return;
                }

                _faultCodeAttributeID = value;
            }
        }
    }
}
