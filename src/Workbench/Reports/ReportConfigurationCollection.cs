using System;
using System.Collections.Generic;
using System.Xml;

namespace EVRALIX.Workbench.Reports
{
    /// <summary>
    /// The report configurations of a diagnostic; any change to one of them is reported as a
    /// change of the collection.
    /// </summary>
    public class ReportConfigurationCollection
    {
        private readonly List<IReportConfiguration> _list = new List<IReportConfiguration>();

        public event EventHandler StateChanged;

        private void Member_StateChanged(object sender, EventArgs e) => StateChanged?.Invoke(this, EventArgs.Empty);

        public void Add(IReportConfiguration configuration)
        {
            configuration.StateChanged += Member_StateChanged;
            _list.Add(configuration);
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        public void AddReportConfiguration(IReportConfiguration configuration) => Add(configuration);

        public List<IReportConfiguration> GetReportsByType(ReportType type) => _list.FindAll(c => c.ReportType == type);
        public List<IReportConfiguration> GetReportConfigurations(ReportType type) => GetReportsByType(type);
        public List<IReportConfiguration> ReportsByType(ReportType type) => GetReportsByType(type);

        public IEnumerator<IReportConfiguration> GetConfigurationEnumerator() => _list.GetEnumerator();

        /// <summary>
        /// Gives every configuration whose ID is not positive or repeats an earlier one the next
        /// free ID, so IDs are unique after loading.
        /// </summary>
        public void FixIDs()
        {
            var used = new HashSet<int>();
            int next = 1;
            foreach (IReportConfiguration c in _list)
            {
                if (c.ID > 0 && used.Add(c.ID))
                    continue;
                while (used.Contains(next) || _list.Exists(o => o.ID == next))
                    next++;
                c.ID = next;
                used.Add(next);
            }
        }

        public void ResetUpdateRequired()
        {
            foreach (IReportConfiguration c in _list)
                c.UpdateRequired = false;
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (IReportConfiguration c in _list)
                c.WriteXml(writer);
        }

        /// <summary>
        /// Detaches and disposes every configuration and empties the collection.
        /// </summary>
        public void Release()
        {
            foreach (IReportConfiguration c in _list)
            {
                c.StateChanged -= Member_StateChanged;
                c.Dispose();
            }
            _list.Clear();
        }
    }
}
