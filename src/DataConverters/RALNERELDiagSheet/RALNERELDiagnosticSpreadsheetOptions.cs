/*
 * Holds the settings for a diagnostic spreadsheet conversion, reads and writes them as XML
 * elements, and tracks whether they have changed. Most settings come in groups: a source enum,
 * plus an attribute name and an explicit text that go with it. Every public setter that really
 * changes a value sets UpdateRequired. That setter raises StateChanged on each flip of the flag,
 * so a run of edits raises it once until the flag is reset. Import, SaveToXml and CopyFrom write
 * the backing fields directly, so loading or copying settings never marks them changed or raises
 * the event.
 */
using System;
using System.Xml;
using EVRALIX.Project;
using EVRALIX.Workbench;
using EVRALIX.Xml;

#nullable enable
namespace EVRALIX.DataConverters.RALNERELDiagSheet;

public partial class RALNERELDiagnosticSpreadsheetOptions : IXmlReader, IDisposable
{
    /// <summary>
    /// Backing delegate for StateChanged, kept as a field so OnUpdateStateChanged can invoke it and
    /// DetachUpdateHandlers can walk its invocation list.
    /// </summary>
    private EventHandler? UpdateStateChanged;
        
    /// <summary>
    /// Title group: the source enum plus the attribute and explicit strings. The constructor starts
    /// both strings empty rather than null, and SaveToXml writes each string only when it is
    /// non-empty.
    /// </summary>
    private ProcedureTitleSource _ProcedureTitleSource;
    private string? _ProcedureTitleAttribute;
    private string? _ProcedureTitleExplicit;
       
    /// <summary>
    /// This group and the FC, task, condition and required-resources groups below use the same
    /// source, attribute and explicit layout as the title group, but their sources default to None.
    /// </summary>
    private ProcedureAuthorSource _ProcedureAuthorSource;
    private string? _ProcedureAuthorAttribute;
    private string? _ProcedureAuthorExplicit;
      
    private ProcedureFCSource _ProcedureFCSource;
    private string? _ProcedureFCAttribute;
    private string? _ProcedureFCExplicit;
       
    private ProcedureTaskSource _ProcedureTaskSource;
    private string? _ProcedureTaskAttribute;
    private string? _ProcedureTaskExplicit;

    private ProcedureConditionSource _ProcedureConditionSource;
    private string? _ProcedureConditionAttribute;
    private string? _ProcedureConditionExplicit;

    private RequiredResourcesSource _RequiredResourcesSource;
    private string? _RequiredResourcesAttribute;
    private string? _RequiredResourcesExplicit;
        
    /// <summary>
    /// The isolation prompt pair follows the same layout without an explicit text, and its source
    /// defaults to TestPrompt.
    /// </summary>
    private IsolationTestPromptSource _IsolationPromptSource;
    private string? _IsolationPromptAttribute;
    /// <summary>
    /// Outcome type and the two default prompt texts; unlike the attribute strings, SaveToXml
    /// always writes these, even when empty.
    /// </summary>
    private OutcomePromptType _OutcomePrompt;
    private string? _DefaultFailPrompt;
    private string? _DefaultPassPrompt;
    /// <summary>
    /// Step format and its delimiter, which defaults to a hyphen; both are always saved.
    /// </summary>
    private TestStepFormat _StepFormat;
    private string? _SubstepDelimeter;
    /// <summary>
    /// Limit description style and its prompt text, both always saved.
    /// </summary>
    private TestLimitDescription _LimitDescription;
    private string? _LimitPrompt;
    private string? _FaultCodeAttribute;

    /// <summary>
    /// The workbench diagnostic these options are attached to, set through Diagnostic, which also
    /// refreshes _design. Neither field is touched by Import, SaveToXml or CopyFrom.
    /// </summary>
    private WorkbenchDiagnostic? _diagnostic;
    private ProjectData? _design;
    /// <summary>
    /// Dirty flag behind UpdateRequired; ClearUpdateRequired and CopyFrom write it directly, so
    /// neither raises StateChanged.
    /// </summary>
    private bool _updateRequired;
        
    /// <summary>
    /// Explicit accessors route subscriptions to the private UpdateStateChanged delegate, which
    /// Dispose later empties.
    /// </summary>
    public event EventHandler? StateChanged
    {
        add => UpdateStateChanged += value;
        remove => UpdateStateChanged -= value;
    }
        
    /// <summary>
    /// Raises StateChanged with this instance as sender; the null-conditional call makes it a no-op
    /// when nobody is subscribed.
    /// </summary>
    private void OnUpdateStateChanged(EventArgs e)
    {
        UpdateStateChanged?.Invoke(this, e);
    }

    #region Properties

    /// <summary>
    /// Each option setter below follows one pattern: an unchanged value returns early, otherwise
    /// the field is stored and UpdateRequired is set true. Assigning DiagnosticProcedureTitle to a
    /// fresh instance therefore neither marks the options dirty nor raises StateChanged.
    /// </summary>
    public ProcedureTitleSource ProcedureTitleSource
    {
        get => _ProcedureTitleSource;
        set
        {
            if (_ProcedureTitleSource == value)
                return;
            _ProcedureTitleSource = value;
            UpdateRequired = true;
        }
    }

    /// <summary>
    /// String comparison is by value, so assigning an equal string is ignored. Null and the empty
    /// string count as different, though, so assigning null over the constructor's empty string
    /// marks the options changed.
    /// </summary>
    public string? ProcedureTitleAttribute
    {
        get => _ProcedureTitleAttribute;
        set
        {
            if (_ProcedureTitleAttribute == value)
                return;
            _ProcedureTitleAttribute = value;
            UpdateRequired = true;
        }
    }

    public string? ProcedureTitleExplicit
    {
        get => _ProcedureTitleExplicit;
        set
        {
            if (_ProcedureTitleExplicit == value)
                return;
            _ProcedureTitleExplicit = value;
            UpdateRequired = true;
        }
    }

    public ProcedureAuthorSource ProcedureAuthorSource
    {
        get => _ProcedureAuthorSource;
        set
        {
            if (_ProcedureAuthorSource == value)
                return;
            _ProcedureAuthorSource = value;
            UpdateRequired = true;
        }
    }

    public string? ProcedureAuthorAttribute
    {
        get => _ProcedureAuthorAttribute;
        set
        {
            if (_ProcedureAuthorAttribute == value)
                return;
            _ProcedureAuthorAttribute = value;
            UpdateRequired = true;
        }
    }

    public string? ProcedureAuthorExplicit
    {
        get => _ProcedureAuthorExplicit;
        set
        {
            if (_ProcedureAuthorExplicit == value)
                return;
            _ProcedureAuthorExplicit = value;
            UpdateRequired = true;
        }
    }

    public ProcedureFCSource ProcedureFCSource
    {
        get => _ProcedureFCSource;
        set
        {
            if (_ProcedureFCSource == value)
                return;
            _ProcedureFCSource = value;
            UpdateRequired = true;
        }
    }

    public string? ProcedureFCAttribute
    {
        get => _ProcedureFCAttribute;
        set
        {
            if (_ProcedureFCAttribute == value)
                return;
            _ProcedureFCAttribute = value;
            UpdateRequired = true;
        }
    }

    public string? ProcedureFCExplicit
    {
        get => _ProcedureFCExplicit;
        set
        {
            if (_ProcedureFCExplicit == value)
                return;
            _ProcedureFCExplicit = value;
            UpdateRequired = true;
        }
    }

    public ProcedureTaskSource ProcedureTaskSource
    {
        get => _ProcedureTaskSource;
        set
        {
            if (_ProcedureTaskSource == value)
                return;
            _ProcedureTaskSource = value;
            UpdateRequired = true;
        }
    }

    public string? ProcedureTaskAttribute
    {
        get => _ProcedureTaskAttribute;
        set
        {
            if (_ProcedureTaskAttribute == value)
                return;
            _ProcedureTaskAttribute = value;
            UpdateRequired = true;
        }
    }

    public string? ProcedureTaskExplicit
    {
        get => _ProcedureTaskExplicit;
        set
        {
            if (_ProcedureTaskExplicit == value)
                return;
            _ProcedureTaskExplicit = value;
            UpdateRequired = true;
        }
    }

    public ProcedureConditionSource ProcedureConditionSource
    {
        get => _ProcedureConditionSource;
        set
        {
            if (_ProcedureConditionSource == value)
                return;
            _ProcedureConditionSource = value;
            UpdateRequired = true;
        }
    }

    public string? ProcedureConditionAttribute
    {
        get => _ProcedureConditionAttribute;
        set
        {
            if (_ProcedureConditionAttribute == value)
                return;
            _ProcedureConditionAttribute = value;
            UpdateRequired = true;
        }
    }

    public string? ProcedureConditionExplicit
    {
        get => _ProcedureConditionExplicit;
        set
        {
            if (_ProcedureConditionExplicit == value)
                return;
            _ProcedureConditionExplicit = value;
            UpdateRequired = true;
        }
    }
      
    public RequiredResourcesSource RequiredResourcesSource
    {
        get => _RequiredResourcesSource;
        set
        {
            if (_RequiredResourcesSource == value)
                return;
            _RequiredResourcesSource = value;
            UpdateRequired = true;
        }
    }

    public string? RequiredResourcesAttribute
    {
        get => _RequiredResourcesAttribute;
        set
        {
            if (_RequiredResourcesAttribute == value)
                return;
            _RequiredResourcesAttribute = value;
            UpdateRequired = true;
        }
    }

    public string? RequiredResourcesExplicit
    {
        get => _RequiredResourcesExplicit;
        set
        {
            if (_RequiredResourcesExplicit == value)
                return;
            _RequiredResourcesExplicit = value;
            UpdateRequired = true;
        }
    }
              
    /// <summary>
    /// StateChanged fires on every real transition of this flag, in either direction. Option
    /// setters only assign true, so the first edit raises the event and later edits are silent
    /// until the flag goes back to false. Assigning false here raises the event again, while
    /// ClearUpdateRequired resets the flag without notifying.
    /// </summary>
    public bool UpdateRequired
    {
        get => _updateRequired;
        set
        {
            if (_updateRequired == value)
                return;
            _updateRequired = value;
            OnUpdateStateChanged(EventArgs.Empty);
        }
    }

    public void ClearUpdateRequired()
    {
        _updateRequired = false; // do not raise the StateChanged event.
    }
        
    /// <summary>
    /// Assigning a diagnostic does not mark the options changed. It only caches the diagnostic's
    /// Design in _design, which becomes null when the diagnostic is null.
    /// </summary>
    public WorkbenchDiagnostic? Diagnostic
    {
        get => _diagnostic;
        set
        {
            _diagnostic = value;
            _design = _diagnostic != null ? _diagnostic.Design : null;
        }
    }

    /// <summary>
    /// Reads Design through the current diagnostic on each call rather than from _design, and
    /// returns null when no diagnostic is set.
    /// </summary>
    public ProjectData? Design
    {
        get => _diagnostic != null ? _diagnostic.Design : null;
    }

    public IsolationTestPromptSource IsolationPromptSource
    {
        get => _IsolationPromptSource;
        set
        {
            if (_IsolationPromptSource == value)
                return;
            _IsolationPromptSource = value;
            UpdateRequired = true;
        }
    }

    public string? IsolationPromptAttribute
    {
        get => _IsolationPromptAttribute;
        set
        {
            if (_IsolationPromptAttribute == value)
                return;
            _IsolationPromptAttribute = value;
            UpdateRequired = true;
        }
    }
    
    public OutcomePromptType OutcomePrompt
    {
        get => _OutcomePrompt;
        set
        {
            if (_OutcomePrompt == value)
                return;
            _OutcomePrompt = value;
            UpdateRequired = true;
        }
    }

    public string? DefaultFailPrompt
    {
        get => _DefaultFailPrompt;
        set
        {
            if (_DefaultFailPrompt == value)
                return;
            _DefaultFailPrompt = value;
            UpdateRequired = true;
        }
    }

    public string? DefaultPassPrompt
    {
        get => _DefaultPassPrompt;
        set
        {
            if (_DefaultPassPrompt == value)
                return;
            _DefaultPassPrompt = value;
            UpdateRequired = true;
        }
    }

    public TestStepFormat StepFormat
    {
        get => _StepFormat;
        set
        {
            if (_StepFormat == value)
                return;
            _StepFormat = value;
            UpdateRequired = true;
        }
    }

    public string? SubstepDelimeter
    {
        get => _SubstepDelimeter;
        set
        {
            if (_SubstepDelimeter == value)
                return;
            _SubstepDelimeter = value;
            UpdateRequired = true;
        }
    }
        
    public TestLimitDescription LimitDescription
    {
        get => _LimitDescription;
        set
        {
            if (_LimitDescription == value)
                return;
            _LimitDescription = value;
            UpdateRequired = true;
        }
    }

    public string? LimitPrompt
    {
        get => _LimitPrompt;
        set
        {
            if (_LimitPrompt == value)
                return;
            _LimitPrompt = value;
            UpdateRequired = true;
        }
    }
        
    public string? FaultCodeAttribute
    {
        get => _FaultCodeAttribute;
        set
        {
            if (_FaultCodeAttribute == value)
                return;
            _FaultCodeAttribute = value;
            UpdateRequired = true;
        }
    }

    #endregion Properties
        
    /// <summary>
    /// Defaults: the title comes from DiagnosticProcedureTitle, and the other procedure sources are
    /// None. Every attribute and explicit string starts empty, so SaveToXml omits it until it is
    /// filled in. The dirty flag starts false, and nothing is raised during construction.
    /// </summary>
    public RALNERELDiagnosticSpreadsheetOptions()
    {
        _ProcedureTitleSource = ProcedureTitleSource.DiagnosticProcedureTitle;
        _ProcedureTitleAttribute = string.Empty;
        _ProcedureTitleExplicit = string.Empty;

        _ProcedureAuthorSource = ProcedureAuthorSource.None;
        _ProcedureAuthorAttribute = string.Empty;
        _ProcedureAuthorExplicit = string.Empty;

        _ProcedureFCSource = ProcedureFCSource.None;
        _ProcedureFCAttribute = string.Empty;
        _ProcedureFCExplicit = string.Empty;

        _ProcedureTaskSource = ProcedureTaskSource.None;
        _ProcedureTaskAttribute = string.Empty;
        _ProcedureTaskExplicit = string.Empty;

        _ProcedureConditionSource = ProcedureConditionSource.None;
        _ProcedureConditionAttribute = string.Empty;
        _ProcedureConditionExplicit = string.Empty;

        _RequiredResourcesSource = RequiredResourcesSource.None;
        _RequiredResourcesAttribute = string.Empty;
        _RequiredResourcesExplicit = string.Empty;

        _IsolationPromptSource = IsolationTestPromptSource.TestPrompt;
        _IsolationPromptAttribute = string.Empty;

        _OutcomePrompt = OutcomePromptType.PassFail;
        _DefaultFailPrompt = "Does the test fail?";
        _DefaultPassPrompt = "Does the test pass?";

        _StepFormat = TestStepFormat.AlphaNumericNoSubsteps;
        _SubstepDelimeter = "-";

        _LimitDescription = TestLimitDescription.Range;
        _LimitPrompt = "Is the test met?";
            
        _FaultCodeAttribute = string.Empty;
    }

    /// <summary>
    /// Disposing only unhooks StateChanged subscribers; the attached diagnostic is left in place.
    /// </summary>
    public void Dispose()
    {
        DetachUpdateHandlers(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// With disposing false this does nothing. Otherwise each subscriber is removed in turn, which
    /// leaves UpdateStateChanged null.
    /// </summary>
    public void DetachUpdateHandlers(bool disposing)
    {
        if (disposing && UpdateStateChanged != null)
        {
            // GetInvocationList returns a separate array, so removing handlers inside the loop
            // does not disturb the iteration. A handler subscribed twice appears twice and is
            // removed both times.
            var invocationList = UpdateStateChanged.GetInvocationList();
            foreach (var invocation in invocationList)
            {
                var evtHandler = (EventHandler)invocation;
                UpdateStateChanged -= evtHandler;
            }        
        }
    }

    /// <summary>
    /// Applies one saved element to its matching field. Returns true when the name is recognised
    /// and false otherwise, so the caller can deal with the element. Fields are assigned directly,
    /// so loading never sets UpdateRequired or raises StateChanged. Enum elements go through the
    /// matching TryParse helper, and the method still returns true when parsing fails. String
    /// elements are stored as read.
    /// </summary>
    public bool Import(MlReader xmlReader, string elementName)
    {
        ProcedureTitleSource eTitleSource;
        ProcedureAuthorSource eAuthorSource;
        ProcedureFCSource eFCSource;
        ProcedureTaskSource eTaskSource;
        ProcedureConditionSource eConditionSource;
        RequiredResourcesSource eResourcesSource;
        IsolationTestPromptSource ePromptSource;
        OutcomePromptType eOutcomePrompt;
        TestStepFormat eStepFormat;
        TestLimitDescription eLimitDescription;
            
        // For example, when elementName equals ProcedureTitleSource_Name and the text does not
        // parse, _ProcedureTitleSource keeps its earlier value, which is DiagnosticProcedureTitle
        // on a fresh instance.
        if (ProcedureTitleSource_Name == elementName)
        {
            if (ProcedureTitleSourceClass.TryParseTitleSource(xmlReader.ReadString(elementName),
                    out eTitleSource))
            {
                _ProcedureTitleSource = eTitleSource;
            }
        }
        else if (ProcedureTitleAttribute_Name == elementName)
        {
            _ProcedureTitleAttribute = xmlReader.ReadString(elementName);
        }
        else if (ProcedureTitleExplicit_Name == elementName)
        {
            _ProcedureTitleExplicit = xmlReader.ReadString(elementName);
        }
        else if (ProcedureAuthorSource_Name == elementName)
        {
            // The value given to each parsed local before its TryParse call is overwritten by the
            // out argument, so it has no effect. Only a true return updates the field.
            eAuthorSource = new ProcedureAuthorSource();
            if (ProcedureAuthorSourceClass.TryParseAuthorSource(xmlReader.ReadString(elementName), out eAuthorSource))
            {
                _ProcedureAuthorSource = eAuthorSource;
            }
        }
        else if (ProcedureAuthorAttribute_Name == elementName)
        {
            _ProcedureAuthorAttribute = xmlReader.ReadString(elementName);
        }
        else if (ProcedureAuthorExplicit_Name == elementName)
        {
            _ProcedureAuthorExplicit = xmlReader.ReadString(elementName);
        }
        else if (ProcedureFCSource_Name == elementName)
        {
            eFCSource = ProcedureFCSource.None;
            if (ProcedureFCSourceClass.TryParseFCSource(xmlReader.ReadString(elementName), out eFCSource))
            {
                _ProcedureFCSource = eFCSource;
            }
        }
        else if (ProcedureFCAttribute_Name == elementName)
        {
            _ProcedureFCAttribute = xmlReader.ReadString(elementName);
        }
        else if (ProcedureFCExplicit_Name == elementName)
        {
            _ProcedureFCExplicit = xmlReader.ReadString(elementName);
        }
        else if (ProcedureTaskSource_Name == elementName)
        {
            eTaskSource = ProcedureTaskSource.None;
            if (ProcedureTaskSourceClass.TryParseTaskSource(xmlReader.ReadString(elementName), out eTaskSource))
            {
                _ProcedureTaskSource = eTaskSource;
            }
        }
        else if (ProcedureTaskAttribute_Name == elementName)
        {
            _ProcedureTaskAttribute = xmlReader.ReadString(elementName);
        }
        else if (ProcedureTaskExplicit_Name == elementName)
        {
            _ProcedureTaskExplicit = xmlReader.ReadString(elementName);
        }
        else if (ProcedureConditionSource_Name == elementName)
        {
            eConditionSource = ProcedureConditionSource.None;
            if (ProcedureConditionSourceClass.TryParseConditionSource(xmlReader.ReadString(elementName), out eConditionSource))
            {
                _ProcedureConditionSource = eConditionSource;
            }
        }
        else if (ProcedureConditionAttribute_Name == elementName)
        {
            _ProcedureConditionAttribute = xmlReader.ReadString(elementName);
        }
        else if (ProcedureConditionExplicit_Name == elementName)
        {
            _ProcedureConditionExplicit = xmlReader.ReadString(elementName);
        }
        else if (RequiredResourcesSource_Name == elementName)
        {
            eResourcesSource = RequiredResourcesSource.None;
            if (RequiredResourcesSourceClass.TryParseRequiredResources(xmlReader.ReadString(elementName), out eResourcesSource))
            {
                _RequiredResourcesSource = eResourcesSource;
            }
        }
        else if (RequiredResourcesAttribute_Name == elementName)
        {
            _RequiredResourcesAttribute = xmlReader.ReadString(elementName);
        }
        else if (RequiredResourcesExplicit_Name == elementName)
        {
            _RequiredResourcesExplicit = xmlReader.ReadString(elementName);
        }
        else if (IsolationTestPromptSource_Name == elementName)
        {
            ePromptSource = IsolationTestPromptSource.Name;
            if (IsolationTestPromptSourceClass.TryParseIsolationTestPrompt(xmlReader.ReadString(elementName), out ePromptSource))
            {
                _IsolationPromptSource = ePromptSource;
            }
        }
        else if (IsolationPromptAttribute_Name == elementName)
        {
            _IsolationPromptAttribute = xmlReader.ReadString(elementName);
        }
        else if (Outcome_Name == elementName)
        {
            eOutcomePrompt = OutcomePromptType.PassFail;
            if (OutcomePromptTypeClass.TryParseOutcomePromptType(xmlReader.ReadString(elementName), out eOutcomePrompt))
            {
                _OutcomePrompt = eOutcomePrompt;
            }
        }
        else if (DefaultFailPrompt_Name == elementName)
        {
            _DefaultFailPrompt = xmlReader.ReadString(elementName);
        }
        else if (DefaultPassPrompt_Name == elementName)
        {
            _DefaultPassPrompt = xmlReader.ReadString(elementName);
        }
        else if (StepFormat_Name == elementName)
        {
            eStepFormat = TestStepFormat.AlphaNumericNoSubsteps;
            if (TestStepFormatClass.TryParseTestStepFormat(xmlReader.ReadString(elementName), out eStepFormat))
            {
                _StepFormat = eStepFormat;
            }
        }
        else if (SubstepDelimeter_Name == elementName)
        {
            _SubstepDelimeter = xmlReader.ReadString(elementName);
        }
        else if (TestLimitDescription_Name == elementName)
        {
            eLimitDescription = TestLimitDescription.Range;
            if (TestLimitDescriptionClass.TryParse(xmlReader.ReadString(elementName), out eLimitDescription))
            {
                _LimitDescription = eLimitDescription;
            }
        }
        else if (LimitPrompt_Name == elementName)
        {
            _LimitPrompt = xmlReader.ReadString(elementName);
        }
        else if (FaultCodeAttribute_Name == elementName)
        {
            _FaultCodeAttribute = xmlReader.ReadString(elementName);
        }
        else
        {
            // Unrecognised names return here without calling ReadString.
            return false;
        }
        return true;
    }
        
    /// <summary>
    /// Writes all options as child elements of one wrapping element. The enums are always written
    /// through their helpers' string conversions, and so are the two default prompts, the delimiter
    /// and the limit prompt. Attribute, explicit and fault-code strings are written only when
    /// non-empty. The element names are the ones Import checks, so a saved block can be read back
    /// one element at a time.
    /// </summary>
    public void SaveToXml(XmlWriter xmlWriter)
    {
        xmlWriter.WriteStartElement(RALNERELDiagnosticSpreadsheetOptions_Name);
        xmlWriter.WriteElementString(ProcedureTitleSource_Name, ProcedureTitleSourceClass.TitleSourceStringValue(_ProcedureTitleSource));
        // An empty or null attribute produces no element. Reading back into a fresh instance then
        // leaves the constructor's empty string. Reading into an instance that already holds text
        // keeps that text.
        if (!string.IsNullOrEmpty(_ProcedureTitleAttribute))
            xmlWriter.WriteElementString(ProcedureTitleAttribute_Name, _ProcedureTitleAttribute);
        if (!string.IsNullOrEmpty(_ProcedureTitleExplicit))
            xmlWriter.WriteElementString(ProcedureTitleExplicit_Name, _ProcedureTitleExplicit);
        xmlWriter.WriteElementString(ProcedureAuthorSource_Name, ProcedureAuthorSourceClass.AuthorSourceStringValue(_ProcedureAuthorSource));
        if (!string.IsNullOrEmpty(_ProcedureAuthorAttribute))
            xmlWriter.WriteElementString(ProcedureAuthorAttribute_Name, _ProcedureAuthorAttribute);
        if (!string.IsNullOrEmpty(_ProcedureAuthorExplicit))
            xmlWriter.WriteElementString(ProcedureAuthorExplicit_Name, _ProcedureAuthorExplicit);
        xmlWriter.WriteElementString(ProcedureFCSource_Name, ProcedureFCSourceClass.FCSourceStringValue(_ProcedureFCSource));
        if (!string.IsNullOrEmpty(_ProcedureFCAttribute))
            xmlWriter.WriteElementString(ProcedureFCAttribute_Name, _ProcedureFCAttribute);
        if (!string.IsNullOrEmpty(_ProcedureFCExplicit))
            xmlWriter.WriteElementString(ProcedureFCExplicit_Name, _ProcedureFCExplicit);
        xmlWriter.WriteElementString(ProcedureTaskSource_Name, ProcedureTaskSourceClass.TaskSourceStringValue(_ProcedureTaskSource));
        if (!string.IsNullOrEmpty(_ProcedureTaskAttribute))
            xmlWriter.WriteElementString(ProcedureTaskAttribute_Name, _ProcedureTaskAttribute);
        if (!string.IsNullOrEmpty(_ProcedureTaskExplicit))
            xmlWriter.WriteElementString(ProcedureTaskExplicit_Name, _ProcedureTaskExplicit);
        xmlWriter.WriteElementString(ProcedureConditionSource_Name, ProcedureConditionSourceClass.ConditionSourceStringValue(_ProcedureConditionSource));
        if (!string.IsNullOrEmpty(_ProcedureConditionAttribute))
            xmlWriter.WriteElementString(ProcedureConditionAttribute_Name, _ProcedureConditionAttribute);
        if (!string.IsNullOrEmpty(_ProcedureConditionExplicit))
            xmlWriter.WriteElementString(ProcedureConditionExplicit_Name, _ProcedureConditionExplicit);

        xmlWriter.WriteElementString(RequiredResourcesSource_Name, RequiredResourcesSourceClass.RequiredResourcesStringValue(_RequiredResourcesSource));
        if (!string.IsNullOrEmpty(_RequiredResourcesAttribute))
            xmlWriter.WriteElementString(RequiredResourcesAttribute_Name, _RequiredResourcesAttribute);
        if (!string.IsNullOrEmpty(_RequiredResourcesExplicit))
            xmlWriter.WriteElementString(RequiredResourcesExplicit_Name, _RequiredResourcesExplicit);

        xmlWriter.WriteElementString(IsolationTestPromptSource_Name, IsolationTestPromptSourceClass.IsolationTestPromptStringValue(_IsolationPromptSource));
        if (!string.IsNullOrEmpty(_IsolationPromptAttribute))
            xmlWriter.WriteElementString(IsolationPromptAttribute_Name, _IsolationPromptAttribute);
        xmlWriter.WriteElementString(Outcome_Name, OutcomePromptTypeClass.OutcomePromptTypeStringValue(_OutcomePrompt));
        xmlWriter.WriteElementString(DefaultFailPrompt_Name, _DefaultFailPrompt);
        xmlWriter.WriteElementString(DefaultPassPrompt_Name, _DefaultPassPrompt);
        xmlWriter.WriteElementString(StepFormat_Name, TestStepFormatClass.TestStepFormatStringValue(_StepFormat));
        xmlWriter.WriteElementString(SubstepDelimeter_Name, _SubstepDelimeter);
        xmlWriter.WriteElementString(TestLimitDescription_Name, TestLimitDescriptionClass.GetStringValue(_LimitDescription));
        xmlWriter.WriteElementString(LimitPrompt_Name, _LimitPrompt);
            
        // Same rule as the attribute strings: no element is written when the fault-code attribute
        // is empty or null.
        if (!string.IsNullOrEmpty(_FaultCodeAttribute))
            xmlWriter.WriteElementString(FaultCodeAttribute_Name, _FaultCodeAttribute);
        // Closes the element opened by WriteStartElement at the top, so each call emits one
        // balanced block.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Copies every option field and the dirty flag from value, assigning fields directly so no
    /// StateChanged event is raised. The attached diagnostic and the event subscribers are not
    /// copied. A null value throws NullReferenceException on the first field access.
    /// </summary>
    public void CopyFrom(RALNERELDiagnosticSpreadsheetOptions value)
    {
        _ProcedureTitleSource = value._ProcedureTitleSource;
        _ProcedureTitleAttribute = value._ProcedureTitleAttribute;
        _ProcedureTitleExplicit = value._ProcedureTitleExplicit;
            
        _ProcedureAuthorSource = value._ProcedureAuthorSource;
        _ProcedureAuthorAttribute = value._ProcedureAuthorAttribute;
        _ProcedureAuthorExplicit = value._ProcedureAuthorExplicit;

        _ProcedureFCSource = value._ProcedureFCSource;
        _ProcedureFCAttribute = value._ProcedureFCAttribute ;
        _ProcedureFCExplicit = value._ProcedureFCExplicit;

        _ProcedureTaskSource = value._ProcedureTaskSource;
        _ProcedureTaskAttribute = value._ProcedureTaskAttribute ;
        _ProcedureTaskExplicit = value._ProcedureTaskExplicit;

        _ProcedureConditionSource = value._ProcedureConditionSource;
        _ProcedureConditionAttribute = value._ProcedureConditionAttribute ;
        _ProcedureConditionExplicit = value._ProcedureConditionExplicit;

        _RequiredResourcesSource = value._RequiredResourcesSource;
        _RequiredResourcesAttribute = value._RequiredResourcesAttribute;
        _RequiredResourcesExplicit = value._RequiredResourcesExplicit;
            
        _IsolationPromptSource = value._IsolationPromptSource;
        _IsolationPromptAttribute = value._IsolationPromptAttribute;
            
        _OutcomePrompt = value._OutcomePrompt;
        _DefaultFailPrompt = value._DefaultFailPrompt;
        _DefaultPassPrompt = value._DefaultPassPrompt;
        _StepFormat = value._StepFormat;
        _SubstepDelimeter = value._SubstepDelimeter; 
        _LimitDescription = value._LimitDescription;
        _LimitPrompt = value._LimitPrompt;
            
        _FaultCodeAttribute = value._FaultCodeAttribute;
            
        // The flag is copied silently, so listeners are not notified even when this changes its
        // value.
        _updateRequired = value._updateRequired;  
    }
}
