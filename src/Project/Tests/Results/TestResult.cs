/*
 * Holds the outcome of running one test or diagnostic procedure, and moves it between in-memory
 * state, XML and a binary project stream. Callers change state in two ways. Property setters and
 * constructors raise nothing, while the Set* methods compare first and raise ChangedHandlers with
 * the old and new value. Import is called once per XML element name and fills one field at a time;
 * ExportXml writes the same element names back, leaving out empty or redundant ones. Read must
 * consume exactly the sequence that Write emits, and UpdateFrom and Clone copy values between
 * instances through SetResultValues.
 */
namespace EVRALIX.Project.Tests.Results
{
    using Diagnostics;
    using EVRALIX.Events;
    using EVRALIX.Project.Types;
    using EVRALIX.Serialization;
    using EVRALIX.Utility;
    using EVRALIX.Xml;
    using System;
    using System.Globalization;
    using System.Xml;
    
    public class TestResult : IDSISerializer, IXmlReader, IDisposable
    {
        #region Events and Handlers

        /// <summary>
        /// Raised only by the Set* methods, and only when a value really changes and
        /// fireNotification is true. Plain property setters, constructors, Import and Read change
        /// state silently.
        /// </summary>
        public event PropertyChangedHandler ChangedHandlers;

        protected void OnPropertyChanged( PropertyChangedArgs e )
        {
            if( ChangedHandlers != null )
            {
                ChangedHandlers( this, e );
            }
        }

        #endregion  Events and Handlers

        /// <summary>
        /// Version number written at the head of every binary record by Write; Read reads that
        /// short back but does not act on it.
        /// </summary>
        private static readonly short FILEVER = ( short )ResourceArrays.GetInt32Element( 5 );

        #region Fields

        public bool CheckResultPath { get; set; }

        /// <summary>
        /// Shared instance built by the default constructor, so it carries Result.Unknown, empty
        /// strings and a Test_Int_ID of -1.
        /// </summary>
        public static readonly TestResult Empty = new TestResult();
        public const Result Pass = Result.Pass;
        public const Result Fail = Result.Fail;
        public const Result Indeterminate = Result.Inconclusive;

        public static bool HasResult( TestResult result )
        {
            if( result == null ) return true;
            if( result.Result == Result.NotTested ) return true;
            return result.Result == Result.Unknown;
        }

        public static bool IsInProgress( TestResult result )
        {
            if( result == null ) return true;
            if( result.Result == Result.NotTested ) return true;
            return result.Result == Result.Pass;
        }

        public static bool CanBeReported( TestResult result )
        {
            if( result == null ) return true;
            return result.Result == Result.NotTested;
        }

        /// <summary>
        /// Numeric id of the linked Test. The Test setter keeps it in step and stores -1 when Test
        /// is null, so after the default constructor's Reset it is -1 rather than this
        /// initializer's 0.
        /// </summary>
        int test_Int_ID = 0;
        public int Test_Int_ID
        {
            get { return test_Int_ID; }
            set { test_Int_ID = value; }
        }

        /// <summary>
        /// Text key of the test. It is written to and read from both the XML and binary streams,
        /// and TestName falls back to it when no Test object is linked.
        /// </summary>
        string test_ID = string.Empty;
        public string Test_ID
        {
            get { return test_ID; }
            set { test_ID = value; }
        }

        /// <summary>
        /// Only code inside this class or a derived one can assign this; outside callers go through
        /// SetResultAndOutcome, SetOutcome or SetResultDetails.
        /// </summary>
        public Result Result { get; protected set; } = Result.Unknown;

        public string FailOutcomeID { get; set; }

        public OutcomeType OutcomeType { get; set; } = OutcomeType.Unknown;

        /// <summary>
        /// Replaces result and outcome type and clears FailOutcomeID; SetOutcome is the variant
        /// that keeps a fail id. The early return compares only Result and OutcomeType, so a call
        /// with unchanged values leaves an existing FailOutcomeID in place and raises nothing.
        /// </summary>
        public void SetResultAndOutcome( Result result, OutcomeType oType, bool fireNotification = true )
        {
            if( Result == result && OutcomeType == oType ) return;

            FailOutcomeID = null;

            PropertyChangedArgs newArgs = null;

            // The args are built before the assignment so they capture the previous Result. The
            // event is named "Result" even when only OutcomeType changed.
            if( fireNotification ) newArgs = new PropertyChangedArgs( "Result", Result, result );

            Result = result;

            OutcomeType = oType;

            if( fireNotification )
            {
                OnPropertyChanged( newArgs );
            }
        }

        /// <summary>
        /// Like SetResultAndOutcome but also stores failID, and a change of fail id alone counts as
        /// a change. For example, going from Fail/Unknown/"A" to Fail/Unknown/"B" raises a "Result"
        /// event whose old and new values are both Fail.
        /// </summary>
        public void SetOutcome( Result result, OutcomeType oType, string failID, bool fireNotification = true )
        {
            if( Result == result && OutcomeType == oType && FailOutcomeID == failID ) return;

            PropertyChangedArgs newArgs = null;

            if( fireNotification ) newArgs = new PropertyChangedArgs( "Result", Result, result );

            Result = result;

            FailOutcomeID = failID;
            OutcomeType = oType;

            if( fireNotification )
            {
                OnPropertyChanged( newArgs );
            }
        }

        /// <summary>
        /// Prefers the linked Test's name and falls back to Test_ID, which holds the key text
        /// whether or not a Test is attached.
        /// </summary>
        public string TestName
        {
            get { return( this.Test != null ? this.Test.Name : this.Test_ID ); }
        }

        public TestLimitType LimitType { get; set; }

        public string TestParameter1 { get; set; }

        public string TestParameter2 { get; set; }

        public string ResultValue { get; set; }

        public string Classification { get; set; }

        public string Comment { get; set; }

        public string ErrorMessage { get; set; }

        public bool InitialDetection { get; set; }

        public DateTime StartDateTime { get; protected set; }

        /// <summary>
        /// Follows the same order as the other Set* methods: compare, capture the old value,
        /// assign, then notify. Equal values return without an event. StartDateTime's setter is
        /// protected, so outside code must come through here.
        /// </summary>
        public void SetStartDateTime( DateTime val, bool fireNotification = true )
        {
            if( StartDateTime != val )
            {
                PropertyChangedArgs newArgs = null;

                if( fireNotification )
                {
                    newArgs = new PropertyChangedArgs( "StartDateTime", StartDateTime, val );
                }

                StartDateTime = val;

                if( fireNotification )
                {
                    OnPropertyChanged( newArgs );
                }
            }
        }

        public DateTime EndDateTime { get; protected set; }

        /// <summary>
        /// Outside callers can change EndDateTime only here, since its setter is protected.
        /// </summary>
        public void SetEndDateTime( DateTime val, bool fireNotification = true )
        {
            if( EndDateTime != val )
            {
                PropertyChangedArgs newArgs = null;

                if( fireNotification )
                {
                    newArgs = new PropertyChangedArgs( "EndDateTime", EndDateTime, val );
                }

                EndDateTime = val;

                if( fireNotification )
                {
                    OnPropertyChanged( newArgs );
                }
            }
        }

        /// <summary>
        /// Defaults to Detector; Reset and ClearValues also return it to Detector.
        /// </summary>
        ResultBy _resultBy = EVRALIX.Project.Tests.Results.ResultBy.Detector;
        public virtual ResultBy ResultBy
        {
            get { return ( this._resultBy ); }

            private set { _resultBy = value; }
        }

        public void SetResultBy( ResultBy val, bool fireNotification = true )
        {
            if( ResultBy != val )
            {
                PropertyChangedArgs newArgs = null;

                if( fireNotification )
                {
                    newArgs = new PropertyChangedArgs( "ResultBy", ResultBy, val );
                }

                ResultBy = val;

                if( fireNotification )
                {
                    OnPropertyChanged( newArgs );
                }
            }
        }

        /// <summary>
        /// Unlike SetOutcome, this changes only the fail id and names its event "FailOutcomeID".
        /// The comparison is ordinal string equality, so null and an empty string count as
        /// different values.
        /// </summary>
        public void SetFailOutcomeID( string val, bool fireNotification = true )
        {
            if( FailOutcomeID != val )
            {
                PropertyChangedArgs newArgs = null;

                if( fireNotification )
                {
                    newArgs = new PropertyChangedArgs( "FailOutcomeID", FailOutcomeID, val );
                }

                FailOutcomeID = val;

                if( fireNotification )
                {
                    OnPropertyChanged( newArgs );
                }
            }
        }

        private Test _test;
        public Test Test
        {
            get { return ( this._test ); }

            set
            {
                this._test = value;
                // Keeps Test_Int_ID consistent with the object: a Test whose ID is 7 sets it to 7,
                // and null sets it to -1.
                this.Test_Int_ID = ( _test == null ? -1 : _test.ID );
            }
        }

        public bool Validated { get; set; }

        #endregion

        public EVRALIX.Project.Diagnostics.DiagnosticProcedure Procedure { get; set; }

        public TestResult()
        {
            Reset();
        }

        /// <summary>
        /// Requires a non-null Test, since Test.ID is read for Test_ID and a null would throw.
        /// Assigning through the Test property also sets Test_Int_ID. Text fields other than the
        /// result value and fail id start empty, not null.
        /// </summary>
        public TestResult( Test Test, ResultBy resultBy, Result result, DateTime startDateTime, DateTime endDateTime, string resultValue, string failOutcomeID, OutcomeType outcomeType )
        {
            this.Test = Test;
            this.ResultBy = resultBy;
            this.Result = result;
            this.StartDateTime = startDateTime;
            this.EndDateTime = endDateTime;
            this.ResultValue = resultValue;
            this.OutcomeType = outcomeType;
            this.Validated = false;
            this.InitialDetection = false;

            // Set up the Test-related properties
            this.Test_ID = Test.ID.ToString();
            this.Procedure = null;
            this.LimitType = TestLimitType.Unknown;
            this.TestParameter1 = this.TestParameter2 = this.Classification = this.Comment = this.ErrorMessage = string.Empty;
            this.FailOutcomeID = failOutcomeID;
        }

        /// <summary>
        /// Builds a result for a procedure rather than a test. Test stays null, so Test_Int_ID is
        /// -1, and Test_ID becomes the procedure id as text, which requires a non-null procedure.
        /// </summary>
        public TestResult( DiagnosticProcedure procedure, ResultBy resultBy, Result result, DateTime startDateTime, DateTime endDateTime, string resultValue, string failOutcomeID )
        {
            this.Test = null;
            this.ResultBy = resultBy;
            this.Result = result;
            this.StartDateTime = startDateTime;
            this.EndDateTime = endDateTime;
            this.ResultValue = resultValue;
            this.OutcomeType = OutcomeType.Unknown;
            this.Validated = false;
            this.InitialDetection = false;

            // Set up the Test-related properties
            this.Test_ID = procedure.ID.ToString();
            this.Procedure = procedure;
            this.LimitType = TestLimitType.Unknown;
            this.TestParameter1 = this.TestParameter2 = this.Classification = this.Comment = this.ErrorMessage = string.Empty;
            this.FailOutcomeID = failOutcomeID;
        }

        /// <summary>
        /// Sets _test directly, bypassing the Test setter, and copies Test.ID by hand, so Test must
        /// be non-null. TestKey supplies Test_ID independently of the Test, and one timestamp fills
        /// both StartDateTime and EndDateTime.
        /// </summary>
        public TestResult( Test Test, string TestKey, ResultBy resultBy, Result result, string resultValue, DateTime dateTime, TestLimitType ltType, string p1, string p2, string failOutcomeID )
        {
            _test = Test;
            this.Procedure = null;
            this.Test_Int_ID = Test.ID;
            this.Test_ID = TestKey;
            this.ResultBy = resultBy;
            this.Result = result;
            this.LimitType = ltType;
            this.TestParameter1 = p1;
            this.TestParameter2 = p2;
            this.ResultValue = resultValue;
            this.Classification = string.Empty;
            this.Comment = string.Empty;
            this.ErrorMessage = string.Empty;
            this.StartDateTime = this.EndDateTime = dateTime;
            this.FailOutcomeID = failOutcomeID;
            this.InitialDetection = false;
            this.Validated = false;
            this.OutcomeType = OutcomeType.Unknown;
        }

        /// <summary>
        /// Returns identity, result and text fields to blank defaults. Assigning Test null here
        /// also sets Test_Int_ID to -1.
        /// </summary>
        public void Reset()
        {
            this.ResultBy = ResultBy.Detector;
            this.Result = Result.Unknown;
            this.StartDateTime = this.EndDateTime = DateTimeEx.Empty;
            this.ResultValue = this.ErrorMessage = this.Comment = string.Empty;
            this.Test_ID = this.TestParameter1 = this.TestParameter2 = this.Classification = string.Empty;
            this.Test = null;
            this.OutcomeType = OutcomeType.Unknown;
            this.InitialDetection = false;
            this.Validated = false;
            this.LimitType = TestLimitType.Unknown;
            this.Procedure = null;
        }

        /// <summary>
        /// Reset runs first so every other field holds its default before the key is stored.
        /// </summary>
        public TestResult( string TestID )
        {
            Reset();
            this.Test_ID = TestID;
        }

        #region IDisposable Members

        public void Dispose()
        {
            ReleaseHandlers( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Does nothing unless disposing is true. GetInvocationList returns a copy, so removing
        /// each delegate from ChangedHandlers does not disturb the loop, and afterwards the event
        /// has no handlers.
        /// </summary>
        public void ReleaseHandlers( bool disposing )
        {
            if( !disposing ) return;

            if( this.ChangedHandlers == null ) return;

            Delegate[] delegates = ChangedHandlers.GetInvocationList();
            for( int i = 0; i < delegates.Length; i++ )
            {
                PropertyChangedHandler del = ( PropertyChangedHandler )delegates[ i ];
                this.ChangedHandlers -= del;
            }
        }
        #endregion


        /// <summary>
        /// Looks matches up by the hash code of Test_ID, so two results with the same key text map
        /// to the same index.
        /// </summary>
        public TestMatches MatchesReference( TestResultsReference testResultsRef, string currentTestID )
        {
            return testResultsRef.GetMatchesByIndex( this.Test_ID.GetHashCode() );
        }

        /// <summary>
        /// Orders results that have a Test by Test.ID and puts those without one after them; when
        /// both lack a Test, the Test_ID strings decide. Example: t1 without a Test and t2 with one
        /// gives 1, so t1 sorts later. Both arguments must be non-null.
        /// </summary>
        public static int CompareTests( TestResult t1, TestResult t2 )
        {
            if( t1.Test == null && t2.Test == null )
                return string.Compare( t1.Test_ID, t2.Test_ID );
            else
            {
                if( t1.Test == null )
                    if( t2.Test != null ) return 1;
                if( t1.Test != null )
                    if( t2.Test == null ) return -1;
            }
            return t1.Test.ID.CompareTo( t2.Test.ID );
        }

        #region IXmlReader Members

        /// <summary>
        /// Called with one element name at a time. It stores the matching value and returns true,
        /// returns false for a name it does not know, and returns false if reading or parsing
        /// throws.
        /// </summary>
        public bool Import( MlReader reader, string name )
        {
            bool returnVal;

            try
            {
                // RESULT_NODE carries the numeric test id here, matching ExportXml, which writes
                // Test.ID under that name.
                if( name.Is( ResultsConstants.RESULT_NODE ) ) this.Test_Int_ID = reader.GetInt( name );
                else
                    if( name.Is( ResultsConstants.TEST_NODE ) ) this.Test_ID = reader.GetString( name );
                else
                        if( name.Is( ResultsConstants.RESULT ) ) this.Result = ResultClass.FromStringValue( reader.GetString( name ) );
                else
                            if( name.Is( ResultsConstants.RESULTTYPE ) ) this.OutcomeType = OutcomeTypeClass.FromStringValue( reader.GetString( name ) );
                else
                                if( name.Is( ResultsConstants.FAILOUTCOMEID ) ) this.FailOutcomeID = reader.GetString( name );
                else
                                    if( name.Is( ResultsConstants.RESULTBY ) ) this.ResultBy = ResultByClass.ParseStringValue( reader.GetString( name ) );
                else
                                        if( name.Is( ResultsConstants.LIMITTYPE ) ) this.LimitType = TestLimitTypeClass.FromStringValue( reader.GetString( name ) );
                else
                                            if( name.Is( ResultsConstants.TESTPARAM1 ) ) this.TestParameter1 = reader.GetString( name );
                else
                                                if( name.Is( ResultsConstants.TESTPARAM2 ) ) this.TestParameter2 = reader.GetString( name );
                else
                                                    if( name.Is( ResultsConstants.RESULTVALUE ) ) this.ResultValue = reader.GetString( name );
                else
                                                        if( name.Is( ResultsConstants.CLASSIFICATION ) ) this.Classification = reader.GetString( name );
                else
                                                            if( name.Is( ResultsConstants.COMMENT ) ) this.Comment = reader.GetString( name );
                else
                                                                if( name.Is( ResultsConstants.ERRORMESSAGE ) ) this.ErrorMessage = reader.GetString( name );
                else
                                                                    if( name.Is( ResultsConstants.STARTDATETIME ) )
                {
                    this.StartDateTime = reader.GetDate( name );
                    // When no end time has been read yet, the end time takes the start time,
                    // because ExportXml omits ENDDATETIME whenever the two are equal. If
                    // ENDDATETIME arrives first it is kept, since EndDateTime is then no longer
                    // empty.
                    if( EndDateTime == DateTimeEx.Empty ) EndDateTime = StartDateTime;
                }
                else
                                                                        if( name.Is( ResultsConstants.ENDDATETIME ) ) this.EndDateTime = reader.GetDate( name );
                else
                    return ( false );

                returnVal = true;
            }

            catch( Exception ) { return ( false ); }

            return ( returnVal );
        }

        #endregion
        #region IClosableSerializable Members

        /// <summary>
        /// Writes one TESTRESULT_NODE element and skips elements that add nothing: RESULT_NODE when
        /// no Test is linked, FAILOUTCOMEID, COMMENT and ERRORMESSAGE when empty, and ENDDATETIME
        /// when it equals StartDateTime.
        /// </summary>
        public void ExportXml( XmlWriter writer, ResultsPubOptions options )
        {
            writer.WriteStartElement( ResultsConstants.TESTRESULT_NODE );

            if( this.Test != null )
            {
                writer.WriteElementString( ResultsConstants.RESULT_NODE, string.Format( "{0}", this.Test.ID ) );
            }
            writer.WriteElementString( ResultsConstants.TEST_NODE, this.Test_ID );

            writer.WriteElementString( ResultsConstants.RESULT, ResultExtensions.GetStringValue( this.Result ) );
            writer.WriteElementString( ResultsConstants.RESULTTYPE, OutcomeTypeClass.GetStringValue( this.OutcomeType ) );

            if( string.IsNullOrEmpty(FailOutcomeID) == false )
            {
                writer.WriteElementString( ResultsConstants.FAILOUTCOMEID, this.FailOutcomeID );
            }

            writer.WriteElementString( ResultsConstants.RESULTBY, ResultByExtensions.GetStringValue( this.ResultBy ) );
            // The limit type, both parameters, the value and the classification are written only
            // when the options ask for test limits. Import leaves those fields untouched when the
            // elements are absent.
            if( options.IncludeTestLimits )
            {
                writer.WriteElementString( ResultsConstants.LIMITTYPE, TestLimitTypeExtensions.GetStringValue( this.LimitType ) );
                writer.WriteElementString( ResultsConstants.TESTPARAM1, this.TestParameter1 );
                writer.WriteElementString( ResultsConstants.TESTPARAM2, this.TestParameter2 );
                writer.WriteElementString( ResultsConstants.RESULTVALUE, this.ResultValue );
                writer.WriteElementString( ResultsConstants.CLASSIFICATION, this.Classification );
            }
            if( !string.IsNullOrEmpty(this.Comment) ) writer.WriteElementString( ResultsConstants.COMMENT, this.Comment );
            if( !string.IsNullOrEmpty(this.ErrorMessage) ) writer.WriteElementString( ResultsConstants.ERRORMESSAGE, this.ErrorMessage );

            // Times are written in the invariant culture, which reader.GetDate parses on any machine.
            writer.WriteElementString( ResultsConstants.STARTDATETIME, this.StartDateTime.ToString( CultureInfo.InvariantCulture ) );
            if( EndDateTime != StartDateTime ) writer.WriteElementString( ResultsConstants.ENDDATETIME, this.EndDateTime.ToString( CultureInfo.InvariantCulture ) );

            writer.WriteEndElement();
        }
        #endregion IClosableSerializable Members

        #region Object override methods
				
        public override string ToString() { return string.Format( "Test: {0}   Result: {1}.", this.Test_ID, this.Result.ToString() ); }
        #endregion

        #region IPDSISerializable Members
        /// <summary>
        /// Reads fields in exactly the order Write emits them; reordering either side misaligns
        /// every field after the change. The leading short is the FILEVER written by Write and is
        /// discarded.
        /// </summary>
        public void Read( ProjectReader reader )
        {
            reader.ReadShort();

            this.Test_ID = reader.ReadString();
            // Enum values travel as single bytes, so each enum value must stay within 0 to 255 for
            // the cast to round-trip.
            this.Result = ( Result )reader.ReadByte();
            this.OutcomeType = ( OutcomeType )reader.ReadByte();
            this.LimitType = ( TestLimitType )reader.ReadByte();
            this.TestParameter1 = reader.ReadString();
            this.TestParameter2 = reader.ReadString();
            this.ResultValue = reader.ReadString();
            this.Classification = reader.ReadString();
            this.Comment = reader.ReadString();
            this.ErrorMessage = reader.ReadString();
            this.ResultBy = ( ResultBy )reader.ReadByte();
            this.StartDateTime = DateTime.FromBinary( reader.ReadLong() );
            this.EndDateTime = DateTime.FromBinary( reader.ReadLong() );
            // OutcomeType appears twice in the layout; this second byte, written last by Write, is
            // the value that remains.
            this.OutcomeType = ( OutcomeType )reader.ReadByte();
        }

        /// <summary>
        /// Writes FILEVER, then Test_ID, the result, outcome type and limit type bytes, six
        /// strings, ResultBy, both times as DateTime.ToBinary values, and OutcomeType again.
        /// FailOutcomeID, Validated, InitialDetection and the Test link are not part of the stream.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int len = 0;
			
            writer.Write(FILEVER);

            // len starts from this write's return value instead of adding to it, then collects the
            // returns of the six later string writes.
            len = writer.Write(Test_ID);

            writer.Write( (byte)this.Result );

            writer.Write( (byte)this.OutcomeType );

            writer.Write( (byte)LimitType );

            len += writer.Write( TestParameter1 );

            len += writer.Write( TestParameter2 );

            len += writer.Write( ResultValue );

            len += writer.Write( Classification );

            len += writer.Write( Comment );

            len += writer.Write( ErrorMessage );

            writer.Write( (byte)this.ResultBy );

            DateTime dt = StartDateTime;
            // ToBinary keeps the DateTimeKind, which DateTime.FromBinary in Read restores.
            writer.Write( dt.ToBinary() );

            dt = EndDateTime;
            writer.Write( dt.ToBinary() );

            writer.Write( (byte)this.OutcomeType );

            // The result is the summed string write returns plus a fixed amount read from
            // ResourceArrays.
            return ResourceArrays.GetInt32Element( 24 ) + len;

        }
        #endregion

        /// <summary>
        /// Merges a newer result for the same test. InitialDetection is copied before any check, so
        /// it changes even when the rest is ignored. Nothing else changes unless both sides link a
        /// Test with the same ID and the incoming result is neither NotTested nor Aborted.
        /// </summary>
        public void UpdateFrom( TestResult result )
        {
            InitialDetection = result.InitialDetection;
            
			if( Test == null )
			{
				return;
			}
            if( result.Test == null )
            {
                return;
            }
            if( this.Test.ID != result.Test.ID )
            {
                return;
            }
            if( result.Result == Result.NotTested || result.Result == Result.Aborted )
            {
                return;
            }
            // A NotTested or Aborted current result always takes the incoming values. Any other
            // current result is replaced only when the incoming start or end time differs, so an
            // identical repeat is ignored. Example: a current Pass at 10:00 and an incoming Fail
            // with both times at 10:00 leaves the Pass in place.
            if( Result == Result.NotTested || Result == Result.Aborted )
                SetResultValues(result);
            else
            {
				if(
				result.EndDateTime != EndDateTime ||
				result.StartDateTime != StartDateTime
				)
				SetResultValues(result);
            }
        }

        /// <summary>
        /// Copies every result field from the source, including the Test link, whose setter also
        /// copies Test_Int_ID. Validated, Procedure and the handlers are not copied.
        /// </summary>
        private void SetResultValues( TestResult result )
        {
            this.Test_ID = result.Test_ID;
            this.Result = result.Result;
            this.OutcomeType = result.OutcomeType;
            this.ResultBy = result.ResultBy;
            this.LimitType = result.LimitType;
            this.TestParameter1 = result.TestParameter1;
            this.TestParameter2 = result.TestParameter2;
            this.ResultValue = result.ResultValue;
            this.FailOutcomeID = result.FailOutcomeID;
            this.Classification = result.Classification;
            this.Test = result.Test;
            this.StartDateTime = result.StartDateTime;
            this.EndDateTime = result.EndDateTime;

            // When only one time is set, the other takes its value. A source with start 09:15 and
            // an empty end yields both times of 09:15.
            if( this.EndDateTime == DateTimeEx.Empty && this.StartDateTime != DateTimeEx.Empty )
            {
                this.EndDateTime = this.StartDateTime;
            }
            else if( this.StartDateTime == DateTimeEx.Empty && this.EndDateTime != DateTimeEx.Empty )
            {
                this.StartDateTime = this.EndDateTime;
            }

            this.ErrorMessage = result.ErrorMessage;
            this.Comment = result.Comment;
            this.InitialDetection = result.InitialDetection;
        }

        /// <summary>
        /// Marks the result NotTested rather than Unknown as Reset does, and blanks its values
        /// while keeping Test, Test_ID and Test_Int_ID. UpdateFrom will then accept any real
        /// incoming result for the same test.
        /// </summary>
        public void ClearValues()
        {
            this.Result = Result.NotTested;
            this.ResultValue = string.Empty;
            this.LimitType = TestLimitType.Unknown;
            this.TestParameter1 = string.Empty;
            this.TestParameter2 = string.Empty;
            this.OutcomeType = OutcomeType.Unknown;
            this.InitialDetection = false;
            this.Classification = string.Empty;
            this.ErrorMessage = string.Empty;
            this.Comment = string.Empty;
            this.StartDateTime = this.EndDateTime = DateTimeEx.Empty;
            this.ResultBy = ResultBy.Detector;
            // An empty string here means ExportXml writes no FAILOUTCOMEID element.
            this.FailOutcomeID = string.Empty;
        }

        /// <summary>
        /// The copy starts from the default constructor, so Validated is false, Procedure is null
        /// and no handlers are attached. The later Test assignment repeats what SetResultValues
        /// already did.
        /// </summary>
        public TestResult Clone()
        {
            TestResult tmp = new TestResult();
            tmp.SetResultValues( this );
            tmp.Test = this.Test;
            return ( tmp );
        }

        /// <summary>
        /// Sets the result and one timestamp for both start and end without comparing or raising
        /// ChangedHandlers. OutcomeType and FailOutcomeID keep their values.
        /// </summary>
        public void SetResultDetails( ResultBy resultdBy, Result result, DateTime dateTime )
        {
            this.ResultBy = resultdBy;
            this.Result = result;
            this.StartDateTime = this.EndDateTime = dateTime;
        }

        /// <summary>
        /// Resolves the outcome object from the linked Test's procedure, and gives null when Test,
        /// its Procedure or its Outcomes is missing or there are no outcomes.
        /// </summary>
        public TestOutcome Outcome
        {
            get
            {
                if (Test == null) return null;
                if (Test.Procedure == null) return null;
                if (Test.Procedure.Outcomes == null) return null;
                if (!(Test.Procedure.Outcomes.HasOutcomes)) return null;
                // Pass maps to the first pass outcome and Fail to the outcome named by
                // FailOutcomeID; every other Result gives null.
                switch (this.Result)
                {
                    case Result.Pass:
                        return Test.Procedure.Outcomes.FirstPass();
                    case Result.Fail:
                        return Test.Procedure.Outcomes.FindOutcome(FailOutcomeID);
                    default:
                        return null;
                }
            }
        }
    }
}
