/*
 * Holds one condition set's settings: its name, analysis logging and dialog switches, a fault-dump
 * limit, details options, how tests are matched (by test name or by a named attribute), and a
 * root-failure rule. Each public setter writes only on a real change and then sets UpdateRequired,
 * which fires StateChanged only when that flag flips; Name also fires NameChanged. Import reads
 * one XML element per call, chosen by element name, straight into the fields, so it marks nothing
 * as changed. WriteXml emits the scalar settings inside a ConditionSet element. BuildConditions
 * fills Conditions from a diagnostic procedure's steps, and GetAttributeValue yields the key a
 * test is matched by.
 */
using System;
using EVRALIX.Xml;
using System.Collections.Generic;
using EVRALIX.Project;
using System.Xml;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Project.Tests.Results;

namespace EVRALIX.DataConverters.ATEasyCDN
{
    public class ConditionSet : IXmlReader
    {
        /// <summary>
        /// Same text as the element name WriteXml opens.
        /// </summary>
        public static string ClassName => "ConditionSet";

        #region Private Data Members

        private string name;
        private bool dumpAnalyzeResultsToLog;
        private bool displayAnalyzeDialog;
        private int maxNumberOfFaultsToDump;
        private bool useDetailsInstructions;
        private string detailsAttribute;
        private MatchType matchType;
        private string attributeName;
        private RootFailuresCondition rootFailuresCondition;
        /// <summary>
        /// Dirty flag: set through the UpdateRequired setter and cleared by ClearUpdateRequired.
        /// </summary>
        private bool updateRequired;

        #endregion

        #region Events And Event Invocators

        public event EventHandler StateChanged;
        public event EventHandler NameChanged;
        /// <summary>
        /// Raises the event only when at least one handler is attached, so an unsubscribed set
        /// changes state silently.
        /// </summary>
        private void OnUpdateStateChanged( EventArgs e )
        {
            if( null != StateChanged )
            {
                StateChanged( this, e );
            }
        }
        private void OnConditionSetNameChanged( EventArgs e )
        {
            if( null != NameChanged )
            {
                NameChanged( this, e );
            }
        }

        #endregion

        #region Public Properties

        public string Name
        {
            get { return name; }
            set
            {
                // Comparison is case-sensitive, so renaming "Pump" to "pump" counts as a change;
                // two nulls compare equal and cause no change.
                if( 0 != string.Compare( name, value, false ) )
                {
                    name = value;
                    // The flag is set before NameChanged fires, so NameChanged handlers already
                    // see UpdateRequired as true.
                    UpdateRequired = true;
                    OnConditionSetNameChanged( EventArgs.Empty );
                }
            }
        }

        public bool DumpAnalyzeResultsToLog
        {
            get { return dumpAnalyzeResultsToLog; }
            set
            {
                if( dumpAnalyzeResultsToLog != value )
                {
                    dumpAnalyzeResultsToLog = value;
                    UpdateRequired = true;
                }
            }
        }

        public bool DisplayAnalyzeDialog
        {
            get { return displayAnalyzeDialog; }
            set 
            {
                if( displayAnalyzeDialog != value )
                {
                    displayAnalyzeDialog = value;
                    UpdateRequired = true;
                }
            }
        }

        public int MaxNumberOfFaultsToDump
        {
            get { return maxNumberOfFaultsToDump; }
            set 
            {
                if( maxNumberOfFaultsToDump != value )
                {
                    maxNumberOfFaultsToDump = value;
                    UpdateRequired = true;
                }
            }
        }

        public bool UseDetailsInstructions
        {
            get { return useDetailsInstructions; }
            set 
            {
                if( useDetailsInstructions != value )
                {
                    useDetailsInstructions = value;
                    UpdateRequired = true;
                }
            }
        }

        public string DetailsAttribute
        {
            get { return detailsAttribute; }
            set 
            {
                if( 0 != string.Compare( detailsAttribute, value, false ) )
                {
                    detailsAttribute = value;
                    UpdateRequired = true;
                }
            }
        }

        public MatchType MatchType
        {
            get { return matchType; }
            set 
            {
                if( matchType != value )
                {
                    matchType = value;
                    UpdateRequired = true;
                }
            }
        }

        public string AttributeName
        {
            get { return attributeName; }
            set 
            {
                if( 0 != string.Compare( attributeName, value, false ) )
                {
                    attributeName = value;
                    UpdateRequired = true;
                }
            }
        }

        public RootFailuresCondition RootFailuresCondition
        {
            get{ return rootFailuresCondition; }
            set 
            { 
                if( rootFailuresCondition != value )
                {
                    rootFailuresCondition = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Only InitializeDefaults replaces this list; BuildConditions and Import append to it.
        /// </summary>
        public List<Condition> Conditions { get; private set; }

        public bool UpdateRequired
        {
            get { return updateRequired; }
            set 
            {
                // StateChanged fires only on a flip: two edits in a row raise it once, because the
                // second edit finds the flag already true.
                if( updateRequired != value )
                {
                    updateRequired = value;
                    OnUpdateStateChanged( EventArgs.Empty );
                }
            }
        }

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Writes the field directly, so StateChanged is not raised when the set becomes clean.
        /// </summary>
        public void ClearUpdateRequired()
        {
            updateRequired = false;
        }

        public ConditionSet()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Writes fields directly, so no events fire and UpdateRequired is left as it was;
        /// Conditions becomes a new empty list, dropping earlier entries.
        /// </summary>
        public void InitializeDefaults()
        {
            name = "New Condition Set";
            useDetailsInstructions = false;
            detailsAttribute = string.Empty;
            maxNumberOfFaultsToDump = 1;
            Conditions = new List<Condition>();
            dumpAnalyzeResultsToLog = false;
            rootFailuresCondition = RootFailuresCondition.Any;
            attributeName = string.Empty;
            displayAnalyzeDialog = false;
            matchType = MatchType.TestName;
        }

        #endregion


        /// <summary>
        /// Condition.Create runs for every step, but a condition is kept only if Create returns one
        /// and its step's execution kind is End. With three steps of which one is End, one
        /// condition is added. The list is not cleared first, so a second call appends again.
        /// </summary>
        public void BuildConditions( ProjectData data, DiagnosticProcedure diagnosticProcedure )
        {
            foreach( DiagnosticStep eachStep in diagnosticProcedure.DiagnosticSteps )
            {
                Condition newCondition = Condition.Create( this, eachStep, data, diagnosticProcedure );
                if( null != newCondition )
                {
                    if( ExecutionType.End == eachStep.Execution.ExecutionKind )
                    {
                        Conditions.Add( newCondition );
                    }
                }
            }
        }

        /// <summary>
        /// Returns the lookup key for a test, or an empty string if no test has that id. With
        /// TestName the key is the test name with underscores turned into spaces, so
        /// "Power_On_Test" gives "Power On Test". Otherwise it is the value of the first attribute
        /// whose template name equals AttributeName, compared case-sensitively. It is empty when no
        /// attribute matches.
        /// </summary>
        public string GetAttributeValue( ProjectData data, int testId )
        {
            Test test = data.Tests.FindTestById( testId );
            if( null == test )
            {
                return string.Empty;
            }

            // Reads the property, which returns the same field set by the setter or by Import.
            if( MatchType.TestName == this.MatchType )
            {
                return test.Name.Replace( '_', ' ' );
            }

            foreach( Attr eachAttr in test.Attributes )
            {
                if( 0 == string.Compare( eachAttr.Template.Name, AttributeName, false ) )
                {
                    return eachAttr.ToString();
                }
            }
            return string.Empty;
        }

        #region "Import/Export XML"

        /// <summary>
        /// Handles one named element per call and returns true when the name is one of those listed
        /// here, false otherwise.
        /// </summary>
        public bool Import( MlReader reader, string name )
        {
            // Names are matched case-sensitively. Values go into the fields, bypassing the
            // setters, so loading neither sets UpdateRequired nor raises NameChanged.
            if( 0 == string.Compare( name, "Name", false ) )
            {
                this.name = reader.ReadString( name );
            }
            else if( 0 == string.Compare( name, "DumpAnalyzeResultsToLog", false ) )
            {
                dumpAnalyzeResultsToLog = reader.ReadBoolean( name );
            }
            else if( 0 == string.Compare( name, "DisplayAnalyzeDialog", false ) )
            {
                displayAnalyzeDialog = reader.ReadBoolean( name );
            } 
            else if( 0 == string.Compare( name, "MaxNumberOfFaultsToDump", false ) )
            {
                maxNumberOfFaultsToDump = reader.ReadInt32( name );
            }
            else if( 0 == string.Compare( name, "UseDetailsInstructions", false ) )
            {
                useDetailsInstructions = reader.ReadBoolean( name );
            }
            else if( 0 == string.Compare( name, "DetailsAttribute", false ) )
            {
                detailsAttribute = reader.ReadString( name );
            }
            else if( 0 == string.Compare( name, "MatchType", false ) )
            {
                // Stored as text; WriteXml writes it with GetStringValue.
                matchType = MatchTypeClass.FromStringValue( reader.ReadString( name ) );
            }
            else if( 0 == string.Compare( name, "AttributeName", false ) )
            {
                attributeName = reader.ReadString( name );
            }
            else if( 0 == string.Compare( name, "RootFailuresCondition", false ) )
            {
                // Stored as text; WriteXml writes it with GetStringValue.
                rootFailuresCondition = RootFailuresConditionClass.FromStringValue( reader.ReadString( name ) );
            } 
            else if( 0 == string.Compare( name, "ConditionSet", false ) )
            {
                Condition condition = null;
                reader.ReadObjectData<Condition>( condition, name );
                if( null != condition )
                {
                    Conditions.Add( condition );
                }
            }
            else
            {
                // Unrecognised names, including ones differing only in case, are reported as not
                // handled.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Booleans are written with bool.ToString, giving "True" or "False", and the fault limit
        /// with int.ToString. Import picks fields by element name, so the order here does not
        /// affect reading back.
        /// </summary>
        public void WriteXml( XmlWriter writer )
        {
            writer.WriteStartElement( "ConditionSet" );

            {
                writer.WriteElementString( "Name", name );

                writer.WriteElementString( "DumpAnalyzeResultsToLog", dumpAnalyzeResultsToLog.ToString() );

                writer.WriteElementString( "DisplayAnalyzeDialog", displayAnalyzeDialog.ToString() );

                writer.WriteElementString( "MaxNumberOfFaultsToDump", maxNumberOfFaultsToDump.ToString() );

                writer.WriteElementString( "UseDetailsInstructions", useDetailsInstructions.ToString() );

                writer.WriteElementString( "DetailsAttribute", detailsAttribute );

                writer.WriteElementString( "MatchType", matchType.GetStringValue() );

                writer.WriteElementString( "AttributeName", attributeName );

                // The Conditions list is not written; only these nine settings appear inside the
                // element.
                writer.WriteElementString( "RootFailuresCondition", rootFailuresCondition.GetStringValue() );
            }

            writer.WriteEndElement();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A null source leaves this set unchanged. Values go through the setters, so each
        /// differing value sets UpdateRequired and a differing name raises NameChanged; values
        /// already equal cause no event. Only the nine scalar settings are copied, not Conditions.
        /// </summary>
        public void CopyFrom( ConditionSet rhs )
        {
            if( rhs == null )
                return;

            AttributeName = rhs.AttributeName; 
            UseDetailsInstructions = rhs.UseDetailsInstructions;
            Name = rhs.Name;
            RootFailuresCondition = rhs.RootFailuresCondition;
            DumpAnalyzeResultsToLog = rhs.DumpAnalyzeResultsToLog;
            DisplayAnalyzeDialog = rhs.DisplayAnalyzeDialog;
            MaxNumberOfFaultsToDump = rhs.MaxNumberOfFaultsToDump;
            MatchType = rhs.MatchType;
            DetailsAttribute = rhs.DetailsAttribute;
        }

        #endregion
    }
}
