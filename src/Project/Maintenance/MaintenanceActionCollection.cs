using EVRALIX.Serialization;
using EVRALIX.Utility;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Defaults;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace EVRALIX.Project.Maintenance
{
    /// <summary>
    /// A dynamically ordered set of maintenance action objects.
    /// </summary>
    public class MaintenanceActionCollection : IDSISerializer, IDSIEmbeddedSerializer, IEnumerable<MaintenanceAction>
    {
        /// <summary>
        /// Kept sorted ascending by DesignItem with no two entries sharing one; AddAction and
        /// ContainsDesignItem rely on this for their binary search.
        /// </summary>
        private List<MaintenanceAction> _list;
        /// <summary>
        /// Running total of IsolatedFailProb over the actions AddAction inserted, starting from the
        /// resource value set in the constructor.
        /// </summary>
        private double _isolatedProbability;

        //******************************************************************
        /// <summary>
        /// Gets the total number of maintenance actions in the collection.
        /// </summary>
        //******************************************************************
        public int Count
        {
            get { return _list.Count; }
        }

        //******************************************************************
        /// <summary>
        /// Gets the probability of the diagnostic fault group if it is
        /// isolated to this maintenance actions collection.
        /// </summary>
        //******************************************************************
        public double IsolatedProbability
        {
            get { return _isolatedProbability; }
        }

        //******************************************************************
        /// <summary>
        /// Gets a specific maintenance action by index.
        /// </summary>
        //******************************************************************
        public MaintenanceAction this[int index]
        {
            get { return _list[index]; }
        }

        //******************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        //******************************************************************
        public MaintenanceActionCollection()
        {
            _list = new List<MaintenanceAction>();
            // Starting value of the probability sum; AddAction adds to it.
            _isolatedProbability = ResourceArrays.GetDoubleElement(6);
        }

        //******************************************************************
        /// <summary>
        /// Adds a maintenance action to sorted location based on the
        /// design item index number. If a maintenance action already
        /// exists with the same index number, the passed maintenance
        /// action is ignored.
        /// </summary>
        /// <param name="a">Maintenance action to add.</param>
        //******************************************************************
        public void Add(MaintenanceAction a) => AddAction(a);

        public void AddAction(MaintenanceAction a)
        {
            int d; //Maintenance action design item index number.
            int i; //Binary search index.
            int low; //Binary search lowest index bound.
            int high; //Binary search highest index bound.
            int count; //Number of maintenance actions.

            //Get the design item index number from the maintenance
            //action.
            if (a == null)
            {
                return;
            }
            d = a.DesignItem;

            //Do the binary search.
            low = 0;
            count = _list.Count;
            high = count;
            while (low < high)
            {
                i = (high + low) / 2;
                if (_list[i].DesignItem >= d)
                {
                    high = i;
                }
                else
                {
                    low = i + 1;
                }
            }
            // A duplicate design item returns here, before the probability is added, so each
            // design item counts toward the total once.
            if (low < count && _list[low].DesignItem == d)
            {
                return;
            }
            // Added only on a real insert, so the total tracks the actions held.
            _isolatedProbability += a.IsolatedFailProb;
            // Appending when low equals count keeps the list sorted. Otherwise, inserting at low
            // puts the action before the first larger DesignItem.
            if (low == count)
            {
                _list.Add(a);
            }
            else
            {
                _list.Insert(low, a);
            }
        }

        //******************************************************************
        /// <summary>
        /// Checks to see if a maintenance action has already been
        /// added to the collection.
        /// </summary>
        /// <param name="a">Design item index number.</param>
        /// <returns>True if it exists, False if it doesn't.</returns>
        //******************************************************************
        public bool ContainsDesignItem(int a)
        {
            int i; //Binary search index.
            int low; //Binary search lowest index bound.
            int high; //Binary search highest index bound.
            int count;

            //Do the binary search.
            low = 0;
            count = _list.Count;
            high = count;
            while (low < high)
            {
                i = (high + low) / 2;
                if (_list[i].DesignItem >= a)
                {
                    high = i;
                }
                else
                {
                    low = i + 1;
                }
            }

            //Check if the item was found in the list.
            if (low >= count)
            {
                return false;
            }
            if (_list[low].DesignItem == a)
            {
                return true;
            }
            return false;
        }

        //******************************************************************
        /// <summary>
        /// Reads a maintenance action collection from a project reader.
        /// </summary>
        /// <param name="a">Project reader.</param>
        //******************************************************************
        public void Read(ProjectReader a)
        {
            int ln; //Loop counter.
            int ct; //Record count.

            // Layout read here: version short, Int32 count, then count embedded actions. This must
            // match Write field for field.
            a.ReadVersion();
            ct = a.ReadInt32();
            // Actions are appended in file order with no sorting or duplicate check, and the
            // probability total is not changed.
            for (ln = 0; ln < ct; ++ln)
            {
                _list.Add(
                    a.ReadEmbeddedObject<MaintenanceAction>());
            }
        }

        //******************************************************************
        /// <summary>
        /// Writes a maintenance action collection with a project writer.
        /// </summary>
        /// <param name="a">Project writer.</param>
        /// <returns>Bytes written.</returns>
        //******************************************************************
        public int Write(ProjectWriter a)
        {
            int ln; //Loop counter.
            int ct; //Record count.
            int b; //Bytes written.

            // Layout: version short, Int32 count, then each action. Write stores the list in its
            // sorted order.
            a.WriteVersion(FILEVER);
            // The return value counts the version short, the count int and the bytes each action
            // write reports. Three actions of 20 bytes each give 2 + 4 + 60 = 66.
            b = Constants.SIZEOF_SHORT;
            ct = _list.Count;
            a.Write(ct);
            b += Constants.SIZEOF_INT;
            for (ln = 0; ln < ct; ++ln)
            {
                b += a.Write(_list[ln]);
            }
            return b;
        }

        //******************************************************************
        /// <summary>
        /// Reads a maintenance action collection from a project reader.
        /// </summary>
        /// <param name="a">Project reader.</param>
        //******************************************************************
        public void ReadEmbeddedFormat(ProjectReader a)
        {
            int ln; //Loop counter.
            int ct; //Record count.

            // Same layout as Read; the embedded format differs only in the version number written.
            a.ReadVersion();
            ct = a.ReadInt32();
            for (ln = 0; ln < ct; ++ln)
            {
                _list.Add(
                    a.ReadEmbeddedObject<MaintenanceAction>());
            }
        }

        //******************************************************************
        /// <summary>
        /// Writes a maintenance action collection with a project writer.
        /// </summary>
        /// <param name="a">Project writer.</param>
        /// <returns>Bytes written.</returns>
        //******************************************************************
        public int WriteEmbeddedFormat(ProjectWriter a)
        {
            int ln; //Loop counter.
            int ct; //Record count.
            int b; //Bytes written.

            // Must stay in step with ReadEmbeddedFormat; the byte total is worked out as in Write.
            a.WriteVersion(EmbeddedFILEVER);
            b = Constants.SIZEOF_SHORT;
            ct = _list.Count;
            a.Write(ct);
            b += Constants.SIZEOF_INT;
            for (ln = 0; ln < ct; ++ln)
            {
                b += a.Write(_list[ln]);
            }
            return b;
        }

        //******************************************************************
        /// <summary>
        /// Gets the enumerator for the collection.
        /// </summary>
        /// <returns>Enumerator.</returns>
        //******************************************************************
        public IEnumerator<MaintenanceAction> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        //******************************************************************
        /// <summary>
        /// Gets the enumerator for the collection.
        /// </summary>
        /// <returns>Enumerator.</returns>
        //******************************************************************
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        //******************************************************************
        /// <summary>
        /// Gets the text for all instructions associated with the
        /// diagnostic fault group, including Adjust, Repair, Replace, and
        /// Inspect instructions as applicable.
        /// </summary>
        /// <param name="a">Fault group.</param>
        /// <param name="d">Diagnostic.</param>
        /// <returns>Text.</returns>
        //******************************************************************
        public string DescribeRepairs(FaultGroup a,
            WorkbenchDiagnostic d)
        {
            WorkbenchStrategy s; //Strategy.
            WorkbenchProcedure p; //Procedure.
            ProjectData e; //Design data object.
            DiagnosticDefaults l; //Defaults.

            //Get the design object.
            if (d == null)
            {
                return string.Empty;
            }
            e = d.Design;
            if (e == null)
            {
                return string.Empty;
            }

            //Get the repair strategy or procedure and defaults.
            l = null;
            s = d.WorkbenchStrategies.GetStrategyById(e.FirstStrategy);
            p = (s == null) ? null
                : s.WorkbenchProcedures.GetProcedureById(e.FirstProcedure);
            // The procedure's own defaults are used unless it asks for the strategy's and a
            // strategy was found. With no procedure, l stays null and the built-in fallback text
            // is used.
            if (p != null)
            {
                if (p.UseStrategyDefaults && s != null)
                {
                    l = s.Defaults;
                }
                else
                {
                    l = p.Defaults;
                }
            }

            //Create the text.
            return BuildRepairReport(a, e, l);
        }

        //******************************************************************
        /// <summary>
        /// Gets the text for all repair instructions associated with
        /// the diagnostic fault group, including Adjust, Repair, Replace,
        /// and Inspect instructions as applicable.
        /// </summary>
        /// <param name="a">Fault group.</param>
        /// <param name="d">Design data.</param>
        /// <param name="e">Defaults.</param>
        /// <returns>Text.</returns>
        //******************************************************************
        public string BuildRepairReport(FaultGroup a, ProjectData d,
            DiagnosticDefaults e)
        {
            List<string> toInspect; //Repairs for Inspection.
            List<string> toRepair; //Repairs.
            List<string> toReplace; //Repairs to Replace.
            List<string> toAdjust; //Repairs to Adjust.
            StringBuilder t; //Text.

            //Get the design.
            if (d == null)
            {
                return string.Empty;
            }

            //Check for no maintenance actions.
            if (_list.Count == 0)
            {
                if (e != null)
                {
                    return e.DefaultStepNames.NoFaultsFoundTitle;
                }
                return "No Faults Found!";
            }

            //Get the instructions.
            t = new StringBuilder();
            toInspect = new List<string>();
            toRepair = new List<string>();
            toReplace = new List<string>();
            toAdjust = new List<string>();
            // A null fault group is treated as Replace. One type is chosen for the whole group, so
            // every action lands in the same list and only one heading is printed.
            MainType main =
                    (a == null) ? MainType.Replace : a.MaintenanceType;
            foreach (MaintenanceAction k in _list)
                {
                    // An action whose design item no longer exists still gets a placeholder line,
                    // so every action appears in the text.
                    Design.Item m = d.Items.GetItem(k.DesignItem);
                    if(m != null)
                    {
                        switch (main)
                    {
                        case MainType.Adjust:
                            toAdjust.Add(m.Name);
                            break;

                    case MainType.Repair:
                            toRepair.Add(m.Name);
                            break;
                        case MainType.Replace:
                            toReplace.Add(m.Name);
                            break;
                        case MainType.Inspect:
                            toInspect.Add(m.Name);
                            break;
                    }
                }
                    else
                    {
                        switch (main)
                    {
                        case MainType.Adjust:
                               
                toAdjust.Add("<Deleted Repair Component>");
                            break;

                    case MainType.Repair:
                               toRepair.Add("<Deleted Repair Component>");
                            break;
                        case MainType.Replace:
                               
                 toReplace.Add("<Deleted Repair Component>");
                            break;
                        case MainType.Inspect:
                              
                  toInspect.Add("<Deleted Repair Component>");
                            break;
                    }
                }  
                }
            // Sections are written in a fixed order, Adjust, Repair, Replace, Inspect, and empty
            // ones are skipped.
            AppendNameRepairType(t, MainType.Adjust, toAdjust);
            AppendNameRepairType(t, MainType.Repair, toRepair);
            AppendNameRepairType(t, MainType.Replace, toReplace);
            AppendNameRepairType(t, MainType.Inspect, toInspect);
            return t.ToString();
        }

        //******************************************************************
        /// <summary>
        /// Appends repairs of a specific type to text builder.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="mainType">Maintenance type.</param>
        /// <param name="repairs">Repairs list.</param>
        //******************************************************************
        private void AppendNameRepairType(StringBuilder text, 
            MainType mainType, List<string> repairs)
        {
            bool b; //First line flag.

            // Without this check an empty list would still write a heading.
            if (repairs.Count == 0)
            {
                return;
            }
            // Format: the type name and a tab, then names separated by newlines with no trailing
            // newline. For example, Adjust with X and Y gives "Adjust\tX\nY", with X and Y in
            // partcomp order.
            text.Append(mainType.ToString() + Constants.TAB);
            b = true;
            // This sorts the caller's list in place, ordered by partcomp rather than by
            // DesignItem.
            repairs.Sort(new System.Comparison<string>(StringUtil.partcomp));
            foreach (string n in repairs)
            {
                // A newline goes only between names, never before the first one.
                if (!b)
                {
                    text.Append(Constants.NEWLINE);
                }
                text.Append(n);
                b = false;
            }
        }

        //******************************************************************
        /// <summary>
        /// Gets the text for all instructions associated with the
        /// diagnostic fault group, including Adjust, Repair, Replace, and
        /// Inspect instructions as applicable.
        /// </summary>
        /// <param name="a">Fault group.</param>
        /// <param name="d">Diagnostic.</param>
        /// <returns>Text.</returns>
        //******************************************************************
        public string BuildFaultGroupReport(FaultGroup a,
            WorkbenchDiagnostic d)
        {
            WorkbenchStrategy s; //Strategy.
            WorkbenchProcedure p; //Procedure.
            ProjectData e; //Design data object.
            DiagnosticDefaults l; //Defaults.

            List<string> toInspect;
            List<string> toRepair;
            List<string> toReplace;
            List<string> toAdjust;
            //Get the design object.
            if (d == null)
            {
                return string.Empty;
            }
            e = d.Design;
            if (e == null)
            {
                return string.Empty;
            }

            //Get the repair strategy or procedure and defaults.
            l = null;
            s = d.WorkbenchStrategies.GetStrategyById(e.FirstStrategy);
            p = (s == null) ? null
                : s.WorkbenchProcedures.GetProcedureById(e.FirstProcedure);
            if (p != null)
            {
                if (p.UseStrategyDefaults && s != null)
                {
                    l = s.Defaults;
                }
                else
                {
                    l = p.Defaults;
                }
            }

            if (_list.Count == 0)
            {
                if (l != null)
                {
                    return l.DefaultStepNames.NoFaultsFoundTitle;
                }
                // With no defaults, the shared constant is used, not the literal that
                // BuildRepairReport returns.
                return Constants.DEFAULT_NO_FAULTS_FOUND_TEXT;
            }
            StringBuilder t = new StringBuilder();
            toInspect = new List<string>();
            toRepair = new List<string>();
            toReplace = new List<string>();
            toAdjust = new List<string>();
            // A null fault group is treated as Replace, as in BuildRepairReport.
            MainType main =
                    (a == null) ? MainType.Replace : a.MaintenanceType;
            foreach (MaintenanceAction k in _list)
            {
                // Names are looked up in the diagnostic's design, not in a caller-supplied
                // ProjectData.
                Design.Item m = e.Items.GetItem(k.DesignItem);
                if (m != null)
                {
                    switch (main)
                    {
                        case MainType.Adjust:
                            toAdjust.Add(m.Name);
                            break;
                        case MainType.Repair:
                            toRepair.Add(m.Name);
                            break;
                        case MainType.Replace:
                            toReplace.Add(m.Name);
                            break;
                        case MainType.Inspect:
                            toInspect.Add(m.Name);
                            break;
                    }
                }
                else
                {
                    switch (main)
                    {
                        case MainType.Adjust:
                            toAdjust.Add("<Deleted Repair Component>");
                            break;
                        case MainType.Repair:
                            toRepair.Add("<Deleted Repair Component>");
                            break;
                        case MainType.Replace:
                            toReplace.Add("<Deleted Repair Component>");
                            break;
                        case MainType.Inspect:
                            toInspect.Add("<Deleted Repair Component>");
                            break;
                    }
                }
            }
            AppendFGRepairType(t, MainType.Adjust, toAdjust);
            AppendFGRepairType(t, MainType.Repair, toRepair);
            AppendFGRepairType(t, MainType.Replace, toReplace);
            AppendFGRepairType(t, MainType.Inspect, toInspect);

            return t.ToString();
        }

        //******************************************************************
        /// <summary>
        /// Appends repairs of a specific type to a fault group text.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="mainType">Maintenance type.</param>
        /// <param name="repairs">Repairs list.</param>
        //******************************************************************
        private void AppendFGRepairType(StringBuilder text,
                MainType mainType, List<string> repairs)
        {
            if (repairs.Count == 0)
            {
                return;
            }
            // Format: the type name, a blank line and "* ", then each name on its own line
            // indented four spaces. For example, Repair with A gives "Repair\n\n* \n    A".
            text.Append(mainType.ToString() + "\n\n* ");
            // Sorts the caller's list in place with the same partcomp order as
            // AppendNameRepairType.
            repairs.Sort(new System.Comparison<string>(StringUtil.partcomp));
            foreach (string rep in repairs)
            {
                text.Append("\n    " + rep);
            }

        }
        /// <summary>
        /// Written as the first field by Write; the embedded format keeps its own number so the two
        /// can change separately.
        /// </summary>
        private static short FILEVER = 5;
        private static short EmbeddedFILEVER = 5;
    }
}
