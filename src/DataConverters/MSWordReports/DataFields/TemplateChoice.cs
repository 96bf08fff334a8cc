/*
 * Holds a template choice's filename, choice type and value, and tracks whether they changed. Each
 * setter ignores a value equal to the current one; otherwise it stores the value and sets
 * UpdateRequired, whose setter raises StateChanged on every assignment. ResetUpdateRequired clears
 * the flag without raising the event.
 */
using System;

namespace EVRALIX.DataConverters.MSWordReports.DataFields
{
    class TemplateChoice
    {
        #region Private member variables
        private string _filename;
        private ChoiceTemplateType _choiceType;
        private string _value;
        private bool _updateRequired;
        #endregion // Private member variables

        #region Public events
        public event EventHandler StateChanged;

        #endregion //Public events

        #region Protected events
        /// <summary>
        /// The null check means raising the event with no subscribers does nothing instead of
        /// throwing.
        /// </summary>
        protected void OnUpdateStateChanged(EventArgs e)
        {
            if (this.StateChanged != null)
                this.StateChanged(this, e);
        }
        #endregion //Protected events

        #region Public properties
        public string Filename
        {
            get { return _filename; }
            set
            {
                // Returning early means assigning an equal filename neither sets UpdateRequired
                // nor raises StateChanged.
                if (_filename == value)
                    return;

                _filename = value;
                UpdateRequired = true;
            }
        }

        public ChoiceTemplateType ChoiceType
        {
            get { return _choiceType; }
            set {
                if (_choiceType == value)
                    return;

                _choiceType = value;
                UpdateRequired = true;
            }
        }

        public string Value
        {
            get { return _value; }
            set {
                if (_value == value)
                    return;

                _value = value;
                UpdateRequired = true;
            }
        }

        public DataFieldCollection Fields
        {
            get;
            private set;
        }

        public bool UpdateRequired
        {
            get { return _updateRequired; }
            // The event is raised on every assignment, including setting false or setting the
            // value it already has.
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        #endregion //Public properties

        /// <summary>
        /// Writes the field directly rather than through the property, so listeners are not told
        /// about the reset.
        /// </summary>
        public void ResetUpdateRequired()
        {
            _updateRequired = false;
        }
    }
}
