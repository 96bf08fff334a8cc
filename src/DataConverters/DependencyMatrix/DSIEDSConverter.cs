/*
 * Declares shared enums and one event delegate type for the dependency-matrix converter, with no
 * logic of its own. Most enum members carry a StringValue and a DisplayValue attribute, so each
 * value has a text form and a label beside its number.
 */
using System;
using System.Windows.Forms;
using System.Drawing;						// For Color
using System.Xml.XPath;



using EVRALIX.Enums;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    /// <summary>
    /// Byte-backed with explicit values 0 to 2, so reordering members keeps their numbers;
    /// NoIndication, as 0, is also the default of an unset field.
    /// </summary>
    public enum BackGroundColorType : byte
    {
        [StringValue("NoIndication"), DisplayValue("No Indication")]NoIndication = 0,
        [StringValue("IndicatesFaultDetected"), DisplayValue("Indicates Fault Detected")]IndicatesFaultDetected = 1,
        [StringValue("IndicatesFaultProven"), DisplayValue("Indicates Fault Proven")]IndicatesFaultProven = 2
    }

    /// <summary>
    /// The only enum here with no string attributes; Empty is 0 and so the default of any
    /// unassigned cell value.
    /// </summary>
    enum DependencyCellType
    {
        Empty,
        Dependent,
        Independent
    }

    public enum MatrixOrientation
    {
        [StringValue("FailuresOnTop"), DisplayValue("Failures in columns/Tests in rows")]FailuresOnTop,
        [StringValue("TestsOnTop"), DisplayValue("Tests in columns/Failures in rows")]TestsOnTop
    }
    /// <summary>
    /// Byte-backed with implicit values 0, 1 and 2, so ShowOnlyDetectedSymbols is the default when
    /// nothing is set.
    /// </summary>
    public enum SymbolDisplayType : byte
    {
        [StringValue("OnlyDetected"), DisplayValue("Show Only Detected Symbols")]ShowOnlyDetectedSymbols,
        [StringValue("OnlyProven"), DisplayValue("Show Only Proven Symbols")]ShowOnlyProvenSymbols,
        [StringValue("Both"), DisplayValue("Show Both Detected And Proven Symbols")]ShowBothDetectedAndProvenSymbols
    }

    /// <summary>
    /// Any method taking an object sender and a WorksheetChangeEventArgs can subscribe.
    /// </summary>
    public delegate void WorksheetChangeEventHandler (object obj, WorksheetChangeEventArgs args);


    public enum DependencyType
    {
        [StringValue("FailureModes"), DisplayValue("Failure Modes")]FailureModes,
        [StringValue("Functions"), DisplayValue("Functions")]Functions
    }

    enum SelectionType
    {
        [StringValue("Everything"), DisplayValue("Everything")]Everything,
        [StringValue("SelectionSet"), DisplayValue("Selection Set")]SelectionSet,
        [StringValue("CombinationSubset"), DisplayValue("Combination Subset")]CombinationSubset
    }



}
