using System;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;
using EVRALIX.Project.Text;
using EVRALIX.Project.Types;
using EVRALIX.Reports;

namespace EVRALIX.Project.Tests.Results
{
  /// <summary>
  /// Abstract class that defines what a TestResultsReference is
  /// </summary>
  public abstract class TestResultsReference : IDSISerializer, IXmlReader, IDisposable, IXmlReaderPreProcess, INameChanged, IDSIEmbeddedSerializer
  {

    /// <summary>
    /// Holds the File Version
    /// </summary>
    private static readonly short FILEVER = 5;

    /// <summary>
    /// Holds the File Version (Embedded format)
    /// </summary>
    private static readonly short EmbeddedFILEVER = 5;

    #region events
    /// <summary>
    /// Fires when the Update State has Changed
    /// </summary>
    private EventHandler UpdateStateChanged;

    /// <summary>
    /// Fires when the Update State has Changed
    /// </summary>
    public event EventHandler StateChanged 
    {
      add
      {
        // Add and remove use a CompareExchange retry loop so handlers added or removed on other
        // threads at the same moment are not lost. The loop repeats until the field still holds
        // the delegate the new value was built from.
        EventHandler handler = UpdateStateChanged;
        EventHandler _gtmp;
        do
        {
          _gtmp = handler;
          handler = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, _gtmp + value, _gtmp);
        } while (handler != _gtmp);

      }
      remove
      {
        EventHandler handler = UpdateStateChanged;
        EventHandler _gtmp;
        do
        {
          _gtmp = handler;
          handler = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, _gtmp - value, _gtmp);
        } while (handler != _gtmp);

      }
    }

    /// <summary>
    /// Raises the update state changed event
    /// </summary>
    /// <param name="e"></param>
    protected void OnUpdateStateChanged(EventArgs e)
    {
      // The field is read twice, so if another thread removes the last handler between the check
      // and the call, the call can throw.
      if (UpdateStateChanged != null)
      {
        UpdateStateChanged(this, e);
      }
    }
    
    /// <summary>
    /// Fires when the Name has Changed
    /// </summary>
    private EventHandler NameChanged;

    /// <summary>
    /// Fires when the Name has Changed
    /// </summary>
    public event EventHandler NameChangedEvent
    {
      add
      {
        EventHandler handler = NameChanged;
        EventHandler _gtmp;
        do
        {
          _gtmp = handler;
          handler = System.Threading.Interlocked.CompareExchange(ref NameChanged, _gtmp + value, _gtmp);
        } while (handler != _gtmp);

      }
      remove
      {
        EventHandler handler = NameChanged;
        EventHandler _gtmp;
        do
        {
          _gtmp = handler;
          handler = System.Threading.Interlocked.CompareExchange(ref NameChanged, _gtmp - value, _gtmp);
        } while (handler != _gtmp);

      }
    }

    /// <summary>
    /// Raises the name changed event
    /// </summary>
    /// <param name="e"></param>
    protected void OnNameChanged(EventArgs e)
    {
      if (NameChanged != null)
      {
        NameChanged(this, e);
      }
    }

    /// <summary>
    /// Fires when the ResultsType has Changed
    /// </summary>
    private EventHandler ResultsTypeChanged;

    /// <summary>
    /// Fires when the ResultsType has Changed
    /// </summary>
    public event EventHandler ResultsTypeChangeNotice
    {
      add
      {
        EventHandler handler = ResultsTypeChanged;
        EventHandler _gtmp;
        do
        {
          _gtmp = handler;
          handler = System.Threading.Interlocked.CompareExchange(ref ResultsTypeChanged, _gtmp + value, _gtmp);
        } while (handler != _gtmp);

      }
      remove
      {
        EventHandler handler = ResultsTypeChanged;
        EventHandler _gtmp;
        do
        {
          _gtmp = handler;
          handler = System.Threading.Interlocked.CompareExchange(ref ResultsTypeChanged, _gtmp - value, _gtmp);
        } while (handler != _gtmp);

      }
    }

    /// <summary>
    /// Raises the results type changed event
    /// </summary>
    /// <param name="e"></param>
    protected void OnResultsTypeChanged(EventArgs e)
    {
      if (ResultsTypeChanged != null)
      {
        ResultsTypeChanged(this, e);
      }
    }
    #endregion

    /// <summary>
    /// The type of results this reference describes
    /// </summary>
    public abstract TestResultsType ResultsType { get; }

    private int _id;
    /// <summary>
    /// The Unique ID of this Reference
    /// </summary>
    public int ID
    {
      get { return _id; }
      set
      {
        // Only a real change marks the reference dirty and raises the name event; assigning the
        // same ID does nothing. The ID raises NameChanged too, so listeners are told when either
        // part of the identity changes.
        if (_id != value)
        {
          _id = value;
          UpdateRequired = true;
          OnNameChanged(EventArgs.Empty);
        }
      }
    }

    private String _name;
    /// <summary>
    /// The name of this Test Results Reference
    /// </summary>
    public String Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
        {
          _name = value;
          UpdateRequired = true;
          OnNameChanged(EventArgs.Empty);
        }
      }
    }
    private String _description;
    /// <summary>
    /// The Description of this item
    /// </summary>
    public String Description
    {
      get { return _description; }
      set
      {
        if (_description != value)
        {
          _description = value;
          UpdateRequired = true;
        }
      }
    }
    private IDMatchType _idMatchType;
    /// <summary>
    /// The type of match performed to identify this reference for particular tests
    /// </summary>
    public IDMatchType IDMatchType
    {
      get { return _idMatchType; }
      set
      {
        if (_idMatchType!=value)
        {
          _idMatchType = value;
          UpdateRequired = true;
        }
      }
    }
    private String _attributeName;
    /// <summary>
    /// The name of the attribute to search for
    /// </summary>
    public String AttributeName
    {
      get { return _attributeName; }
      set
      {
        if (_attributeName != value)
        {
          _attributeName = value;
          UpdateRequired = true;
        }
      }
    }
    private bool _useMatchList;
    /// <summary>
    /// Specifies whether this item can used an attribute as a match list
    /// </summary>
    public bool UseMatchList
    {
      get { return _useMatchList; }
      set
      {
        if (_useMatchList != value)
        {
          _useMatchList = value;
          UpdateRequired = true;
        }
      }
    }
    private bool _delimitWithLineFeeds;
    /// <summary>
    /// Specifies whether this item split matchlists using line feeds.
    /// </summary>
    public bool DelimitWithLineFeeds
    {
      get { return _delimitWithLineFeeds; }
      set
      {
        if (_delimitWithLineFeeds != value)
        {
          _delimitWithLineFeeds = value;
          UpdateRequired = true;
        }
      }
    }
    private string _matchDelimeter;
    /// <summary>
    /// The delimiter(s) of the matchlist. This is a list of valid delimiters.  Example: ",." would mean
    /// the match list can be delimited using a comma or a period.
    /// </summary>
    public string MatchDelimeter
    {
      get { return _matchDelimeter; }
      set
      {
        if (_matchDelimeter != value)
        {
          _matchDelimeter = value;
          UpdateRequired = true;
        }
      }
    }

    private bool updateRequired;
    /// <summary>
    /// Specifies whether the associated procedures need to have their Test Limits file updated
    /// </summary>
    public bool UpdateRequired
    {
      get { return updateRequired; }
      set
      {
        // The event is raised on every assignment, even when the value does not change and even
        // when it is set to false.
        updateRequired = value;
        OnUpdateStateChanged(EventArgs.Empty);
      }
    }
    
    /// <summary>
    /// Clears the update required flag without raising the update state changed event
    /// </summary>
    public void ClearUpdateRequired()
    {
      // Used after saving or loading, when listeners must not take the clean state as a change.
      updateRequired = false;
    }

    private TestMatchesCollection TestLimitMatches;

    /// <summary>
    /// The DateTime stamp of the last time the limits where monitored for a change in their associated Tests
    /// </summary>
    public DateTime LastMonitorUpdate { get; set; }
    
    /// <summary>
    /// Creates a reference with default values
    /// </summary>
    public TestResultsReference()
    {
      // Defaults must match what a reference reads as when its XML leaves out optional elements.
      // For example, an empty Description is not written.
      ResetToDefaults();
    }

    /// <summary>
    /// Initializes this object
    /// </summary>
    public void ResetToDefaults()
    {
      // Writing to fields directly skips the setters, so resetting never sets UpdateRequired and
      // never raises events.
      _name = String.Empty;
      _matchDelimeter = ",";
      _delimitWithLineFeeds = false;
      _useMatchList = false;
      _idMatchType = IDMatchType.TestName;
      _description = String.Empty;
      _attributeName = String.Empty;
      LastMonitorUpdate = DateTime.Now;
      TestLimitMatches = new TestMatchesCollection();
      updateRequired = false;
    }

    /// <summary>
    /// Copy a limits reference
    /// </summary>
    /// <param name="oldReference"></param>
    internal TestResultsReference(TestResultsReference oldReference)
    {
      _name = oldReference.Name;
      _attributeName = oldReference.AttributeName;
      _delimitWithLineFeeds = oldReference._delimitWithLineFeeds;
      _matchDelimeter = oldReference._matchDelimeter;
      _useMatchList = oldReference._useMatchList;
      _idMatchType = oldReference.IDMatchType;
      _description = oldReference.Description;
      updateRequired = false;
      LastMonitorUpdate = DateTime.Now;
      TestLimitMatches = new TestMatchesCollection();
    }
    
    /// <summary>
    /// Marks this reference as requiring an update
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Views_UpdateStateChanged(object sender, EventArgs e)
    {
      UpdateRequired = true;
    }

    /// <summary>
    /// dispose this object
    /// </summary>
    public void Dispose()
    {
      // DetachEventHandlers is always called with true here, since the class has no finalizer
      // path.
      DetachEventHandlers(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// dispose of this objects memory
    /// </summary>
    /// <param name="disposing">true/false</param>
    public void DetachEventHandlers(bool disposing)
    {
      if (disposing)
      {
        if (UpdateStateChanged != null)
        {
          // GetInvocationList returns a snapshot, so removing handlers while looping over it is
          // allowed.
          Delegate[] delegates = UpdateStateChanged.GetInvocationList();
          for (Int32 i = 0; i < delegates.Length; i++)
          {
            EventHandler handler = (EventHandler)delegates[i];
            StateChanged -= handler;
          }
        }
        if (NameChanged != null)
        {
          Delegate[] delegates = NameChanged.GetInvocationList();
          for (Int32 i = 0; i < delegates.Length; i++)
          {
            EventHandler handler = (EventHandler)delegates[i];
            NameChangedEvent -= handler;
          }
        }
        if (ResultsTypeChanged != null)
        {
          Delegate[] delegates = ResultsTypeChanged.GetInvocationList();
          for (Int32 i = 0; i < delegates.Length; i++)
          {
            EventHandler handler = (EventHandler)delegates[i];
            ResultsTypeChangeNotice -= handler;
          }
        }
      }
    }

    #region IXmlReader Members

    /// <summary>
    /// Initialize the Objects that are connected to the Non-serialized Data (ProjectDB)
    /// </summary>
    /// <param name="reader">The reader that has the information</param>
    public void InitializeReader(MlReader reader)
    {
      // The ID comes from an attribute on the element, before Import reads the child elements.
      _id = reader.GetAttributeAsInt(ProjectConstants.ID);
    }

    /// <summary>
    /// Import all of the information about this object
    /// as stored in the Test Station XML configuration file
    /// </summary>
    /// <param name="reader">The reader that has the information</param>
    /// <param name="elementName">The type as written in the XML configuration file
    /// </param>
    public virtual Boolean Import(MlReader reader, string elementName)
    {
      // Returns false for elements this class does not know, so a derived class or the caller can
      // handle them. Fields are set directly, so importing never marks the reference dirty.
      if (elementName == ProjectConstants.Name)
      {
        _name = reader.ReadElementString();
      }
      else if (elementName == ProjectConstants.Description)
      {
        _description = reader.ReadElementString();
      }
      else if (elementName == ProjectConstants.IDMatchType)
      {
        // Whatever string the IDMatchTypeClass conversion receives decides the match type; its
        // handling of unknown text is not shown here.
        _idMatchType = IDMatchTypeClass.FromStringValue(reader.ReadElementString());
      }
      else if (elementName == ProjectConstants.AttributeName)
      {
        _attributeName = reader.ReadElementString();
      }
      else if (elementName == ProjectConstants.UseMatchList)
      {
        _useMatchList = reader.ReadElementBool();
      }
      else if (elementName == ProjectConstants.DelimitWithLineFeeds)
      {
        _delimitWithLineFeeds = reader.ReadElementBool();
      }
      else if (elementName == ProjectConstants.MatchDelimeter)
      {
        _matchDelimeter = reader.ReadElementString();
      }    
      else
      {
        return false;
      }
      return true;
    }

    #endregion

    #region Xml Writer Members

    /// <summary>
    /// Write the XML representation of this object
    /// </summary>
    /// <param name="writer">Where to write the information to</param>
    public virtual void WriteXml(XmlWriter writer)
    {
      writer.WriteStartElement(ProjectConstants.TestResultsReference);
      writer.WriteAttributeString(ProjectConstants.ID, _id.ToString());
      // The type attribute lets the loader pick the concrete class, through CreateReference,
      // before the values are read.
      writer.WriteAttributeString(ProjectConstants.Type, ResultsType.GetStringValue());
      WriteXmlValues(writer);
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the values of this reference as XML elements
    /// </summary>
    /// <param name="writer"></param>
    protected virtual void WriteXmlValues(XmlWriter writer)
    {
      writer.WriteElementString(ProjectConstants.Name, _name);

      // Description is the only element left out when it is empty, and an empty value reads back
      // as String.Empty because of the defaults.
      if (!String.IsNullOrEmpty(_description))
      {
        writer.WriteElementString(ProjectConstants.Description, _description);
      }

      writer.WriteElementString(ProjectConstants.IDMatchType, _idMatchType.GetStringValue()); 
      writer.WriteElementString(ProjectConstants.AttributeName, _attributeName);
      // Booleans are written in lower case ("true"/"false"), the form XML boolean parsing expects.
      writer.WriteElementString(ProjectConstants.UseMatchList, _useMatchList.ToString().ToLower());
      writer.WriteElementString(ProjectConstants.DelimitWithLineFeeds, DelimitWithLineFeeds.ToString().ToLower());
      writer.WriteElementString(ProjectConstants.MatchDelimeter, _matchDelimeter);
    }

    #endregion

    #region IDSIBinarySerialize Members

    /// <summary>
    /// Reads this reference from the binary format
    /// </summary>
    /// <param name="reader"></param>
    public virtual void Read(ProjectReader reader)
    {
      // The version is read but not checked, so every field read below must stay in the same order
      // and with the same types as in Write.
      reader.ReadFileVersion();
      _id = reader.ReadInt32();
      _name = reader.ReadString();
      _description = reader.ReadString();
      // The match type is stored as one byte, so its enum values must stay within 0 to 255 and
      // keep their numbers.
      _idMatchType = (IDMatchType)reader.ReadByte();
      _attributeName = reader.ReadString();
      _useMatchList = reader.ReadBool();
      _delimitWithLineFeeds = reader.ReadBool();
      _matchDelimeter = reader.ReadString();
    }

    /// <summary>
    /// Writes this reference in the binary format
    /// </summary>
    /// <param name="writer"></param>
    public virtual Int32 Write(ProjectWriter writer)
    {
      Int32 totalLength = 0;
      // Field order here is the binary layout that Read follows. If a field is added, it has to go
      // at the end in both methods, and FILEVER has to be raised.
      totalLength += ProjectBuilder.WriteFileVersion(writer, FILEVER);
      totalLength += ProjectBuilder.WriteInt(writer, ID);
      totalLength += ProjectBuilder.WriteString(writer, Name);
      totalLength += ProjectBuilder.WriteString(writer, Description);
      totalLength += ProjectBuilder.WriteByte(writer, (Byte)IDMatchType);
      totalLength += ProjectBuilder.WriteString(writer, AttributeName);
      totalLength += ProjectBuilder.WriteBool(writer, UseMatchList);
      totalLength += ProjectBuilder.WriteBool(writer, DelimitWithLineFeeds);
      totalLength += ProjectBuilder.WriteString(writer, MatchDelimeter);

      // The total is the byte count written plus the ENDTYPE marker length reported by
      // ProjectBuilder.
      return totalLength + ProjectBuilder.ENDTYPE;
    }

    #endregion
    
    #region Embedded Format
    /// <summary>
    /// Reads this reference from the embedded binary format
    /// </summary>
    /// <param name="reader"></param>
    public virtual void ReadEmbeddedFormat(ProjectReader reader)
    {
      // The embedded format has the same layout as the regular binary one. It is kept separate so
      // the two versions can change apart.
      reader.ReadFileVersion();
      _id = reader.ReadInt32();
      _name = reader.ReadString();
      _description = reader.ReadString();
      _idMatchType = (IDMatchType)reader.ReadByte();
      _attributeName = reader.ReadString();
      _useMatchList = reader.ReadBool();
      _delimitWithLineFeeds = reader.ReadBool();
      _matchDelimeter = reader.ReadString();
    }

    /// <summary>
    /// Writes this reference in the embedded binary format
    /// </summary>
    /// <param name="writer"></param>
    public virtual Int32 WriteEmbeddedFormat(ProjectWriter writer)
    {
      Int32 totalLength = 0;
      totalLength += ProjectBuilder.WriteFileVersion(writer, EmbeddedFILEVER);
      totalLength += ProjectBuilder.WriteInt(writer, ID);
      totalLength += ProjectBuilder.WriteString(writer, Name);
      totalLength += ProjectBuilder.WriteString(writer, Description);
      totalLength += ProjectBuilder.WriteByte(writer, (Byte)IDMatchType);
      totalLength += ProjectBuilder.WriteString(writer, AttributeName);
      totalLength += ProjectBuilder.WriteBool(writer, UseMatchList);
      totalLength += ProjectBuilder.WriteBool(writer, DelimitWithLineFeeds);
      totalLength += ProjectBuilder.WriteString(writer, MatchDelimeter);

      return totalLength + ProjectBuilder.ENDTYPE;
    }
    #endregion

    #region ToString Definition
    /// <summary>
    /// Returns the name of this reference
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return Name;
    }
    #endregion

    #region TestLimitMatch Functions
    /// <summary>
    /// Form and store a collection of test limit matches
    /// </summary>
    /// <param name="project"></param>
    public virtual void BuildMatches(ProjectData project)
    {
      TestLimitMatches.Clear();

      // TestName keys every test by its name; TestAttribute keys tests by the value of the
      // attribute named by AttributeName; FileReference and unknown values leave the collection
      // empty.
      switch (_idMatchType)
      {
        case IDMatchType.TestName:
          foreach (Test test in project.Tests)
          {
            TestLimitMatches.Add(test, test.Name);
          }
          break;
        case IDMatchType.TestAttribute:
          String[] matchDelimiters;
          if (_delimitWithLineFeeds)
          {
            // With line feeds on, MatchDelimeter is ignored and the only separator is "\r\n",
            // which the value is normalised to below.
            matchDelimiters = new String[] { "\r\n" };
          }
          else
          {
            // Each character of MatchDelimeter is a separator of its own. With ",." a value
            // "a,b" and a value "a.b" both split into a and b.
            matchDelimiters = Array.ConvertAll(_matchDelimeter.ToCharArray(), c => c.ToString());
          }

          foreach (Test test in project.Tests)
          {
            Attr attribute = test.Attributes.FindByName(_attributeName);
            if (attribute != null)
            {
              // Tests whose attribute is missing, empty or only whitespace get no match entry.
              if (!String.IsNullOrWhiteSpace(attribute.StringValue))
              {
                String limitMatch = attribute.StringValue;
                if (_useMatchList)
                {
                  if (_delimitWithLineFeeds)
                  {
                    // Line endings are normalised first so "\r", "\n" and "\r\n" all split the
                    // same way. Example: "A\rB\nC" becomes "A\r\nB\r\nC", which splits into A, B
                    // and C. A pair "\r\n" turns into "\n\n" and then "\r\n\r\n", and
                    // RemoveEmptyEntries drops the empty piece between them.
                    limitMatch = limitMatch.Replace('\r', '\n').Replace("\n", "\r\n");
                  }
                  String[] limitMatchStrings = limitMatch.Split(matchDelimiters, StringSplitOptions.RemoveEmptyEntries);

                  // Entries are added from last to first, so for "A,B,C" the collection gets C, B,
                  // then A.
                  for (int i = limitMatchStrings.Length - 1; i >= 0; i--)
                  {
                    String matchString = limitMatchStrings[i];

                    // RemoveEmptyEntries already drops empty pieces; pieces made only of spaces
                    // are still kept, with their spaces.
                    if (!String.IsNullOrEmpty(matchString))
                    {
                      TestLimitMatches.Add(test, matchString);
                    }
                  }
                }
                else
                {
                  // Without a match list the whole attribute text is one match, delimiters
                  // included.
                  TestLimitMatches.Add(test, limitMatch);
                }
              }
            }
          }
          break;
        case IDMatchType.FileReference:
          break;
        default:
          break;
      }
    }
    
    /// <summary>
    /// Get a list of limit matches for the given indexed (ID)
    /// </summary>
    /// <param name="id">The ID for which limit matches are to be returned</param>
    /// <returns>The corresponding match object (null is no object was found)</returns>
    public TestMatches GetMatchesByIndex(int id)
    {
      // The id is a hash code to match directly, not a position in the collection.
      return TestLimitMatches.FindByHashCode(id);
    }

    /// <summary>
    /// Get a list of limit matches for the given indexed (Name)
    /// </summary>
    /// <param name="name">The Name for which limit matches are to be returned</param>
    /// <returns>The corresponding match object (null is no object was found)</returns>
    public TestMatches GetMatchesByName(String name)
    {
      // A name must end in a separator followed by an integer. Example: with separator "." the
      // name "Proc.3" looks up the hash of "Proc". "Proc", ".3" and "Proc." return null, and so
      // does "Proc.x". The parsed number is not used in the lookup.
      Int32 index = name.LastIndexOf(ProjectConstants.PROJECTSEPARATOR);
      if (index <= 0 || index == name.Length - 1)
      {
        return null;
      }
      int number;
      if (!Int32.TryParse(name.Substring(index + 1), out number))
      {
        return null;
      }
      // The lookup is by string.GetHashCode, which under .NET Framework is stable only within one
      // process, so these hashes must not be stored. Two different prefixes with the same hash
      // would give the same result.
      return TestLimitMatches.FindByHashCode(name.Substring(0, index).GetHashCode());
    }

    #endregion

    #region CreateReference for TestResultsReference
    /// <summary>
    /// Return a new results reference of the given type
    /// </summary>
    /// <param name="type">Type of results</param>    
    /// <returns></returns>
    public static TestResultsReference CreateReference(TestResultsType type)
    {
      switch (type)
      {
        // Unknown types fall back to the same class as All, so no type value ever gives null.
        case TestResultsType.All:
          return new EvralixTestResultsReference();
        case TestResultsType.FaultCodes:
          return new FaultCodesReference();
        case TestResultsType.AtmlTestResults:
          return new AtmlTestResultsReference();
        case TestResultsType.PdelTestResults:
          return new PdelTestResultsReference();
        case TestResultsType.ProcedureEntry:
          return new ProcedureEntryReference();
        case TestResultsType.Binary:
          return new BinaryTestResultsReference();
        default:
          return new EvralixTestResultsReference();
      }
    }
    #endregion
    #region Duplicator For TestResultsReferences
    /// <summary>
    /// Return a copy of this reference as the given results type
    /// </summary>
    /// <param name="type">Type of results</param>    
    /// <returns></returns>
    public TestResultsReference CreateReferenceAs(TestResultsType type)
    {
      // Each branch uses the copy constructor, so only the base settings carry over to the new
      // type.
      switch (type)
      {
        case TestResultsType.All:
          return new EvralixTestResultsReference(this);
        case TestResultsType.FaultCodes:
          return new FaultCodesReference(this);
        case TestResultsType.AtmlTestResults:
          return new AtmlTestResultsReference(this);
        case TestResultsType.PdelTestResults:
          return new PdelTestResultsReference(this);
        case TestResultsType.ProcedureEntry:
          return new ProcedureEntryReference(this);
        case TestResultsType.Binary:
          return new BinaryTestResultsReference(this);
        default:
          return new EvralixTestResultsReference(this);
      }
    }
    #endregion
  }
}
