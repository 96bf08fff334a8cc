/*
 * Serializes the project data in two forms: a binary stream through ProjectWriter, and XML through
 * XmlWriter, with an XML import path driven by MlReader. Write emits the header strings, then
 * every collection and scalar in a fixed order, and sums the byte sizes reported by the writer
 * calls. Import is called once per element name and hands each known section to a parse helper.
 * InitializeReader must run before import, because it pre-sizes the collections from ID counts
 * held by the static ProjectLoader.loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Publishing;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Implement;


namespace EVRALIX.Project
{
  #region ProjectData


  public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
  {
    #region Serializer Read Methods

    /// <summary>
    /// Writes the element count, then each element as an embedded object, and returns 4 for the
    /// count plus the summed object sizes; three 10-byte elements give 34.
    /// </summary>
    internal int WriteEmbeddedSortedIIDListFormat<T>(ProjectWriter writer, SortedIIDList<T> list) where T : class, IID, IDSISerializer, IDSIEmbeddedSerializer, new()
    {
      int size = 0;
      int count = list.Count;
      writer.Write(count);
      for (int i = 0; i < count; i++)
        size += writer.WriteEmbeddedObject(list.List[i]);
      return 4 + size;
    }

    /// <summary>
    /// Counterpart of the embedded list writer: reads the count, reserves that capacity up front so
    /// the Add calls do not repeatedly grow the list, then trims any unused slack; a count of zero
    /// leaves the list empty.
    /// </summary>
    public void ReadSortedIIDList<T0>(ProjectReader reader, SortedIIDList<T0> list) where T0 : class, IID, IDSISerializer, IDSIEmbeddedSerializer, new()
    {
      ProjectLoader.BeginRead(reader);
      int count = ProjectLoader.ReadNumElements(reader);
      list.Capacity = count;
      for (int i = 0; i < count; i++)
        list.Add(reader.ReadEmbeddedObject<T0>());
      list.TrimExcess();
    }

    #endregion

    #region Serializer Write Methods
    /// <summary>
    /// Readers depend on this exact order of fields, so inserting, removing or reordering any write
    /// changes the binary format; byteCount sums only the sizes that the writer calls return.
    /// </summary>
    public int Write(ProjectWriter writer)
    {
      writer.Write(FILEVER);
      int byteCount = writer.WriteString(DiagML_Version);
      byteCount += writer.WriteString(DataKind);
      byteCount += writer.WriteString(Name);
      byteCount += writer.WriteString(Description);
      byteCount += writer.WriteClassData(Version);
      byteCount += writer.WriteClassData(Attributes);
      byteCount += writer.WriteClassData(Parameters);
      byteCount += writer.WriteClassData(UUT);
      byteCount += writer.WriteList(DesignComments);
      byteCount += Items.Write(writer);
      byteCount += IoObjects.Write(writer);
      byteCount += AnnoObjects.Write(writer);
      byteCount += Functions.Write(writer);
      byteCount += writer.WriteList(Severities);
      byteCount += FailureModes.Write(writer);
      byteCount += Nets.Write(writer);
      byteCount += Symbols.Write(writer);
      writer.Write(AggregateFailRate);
      writer.Write(AggregateFailRate_Full);

      // When the publishing options exclude diagnostics, an empty list is still written so the
      // slot stays in the stream and later fields keep their positions; with no options, the full
      // list is written.
      if (webPublishingOptions != null && !webPublishingOptions.IncludeDiagnostics)
      {
        List<MaintenanceProcedure> liste = new List<MaintenanceProcedure>();
        byteCount += writer.WriteList(liste);
      }
      else
      {
        byteCount += writer.WriteList(MaintenanceProcedures);
      }

      byteCount += writer.WriteClassData(Tests);
      // A null collection is written as count -1, which keeps it distinct from an empty one, which
      // writes 0.
      if (TestProcedures == null)
      {
        writer.Write(-1);
      }
      else
      {
        // Sorting here also reorders the in-memory list, not just the output.
        TestProcedures.Sort();
        // The count has to come before the elements, so it is computed in a first pass; both loops
        // skip DiagnosticProcedureTestProcedure with the same test, so five procedures with two
        // diagnostic ones write a count of 3, then 3 objects.
        int count = 0;
        foreach (TestProcedure procedure in TestProcedures)
        {
          if (!(procedure is DiagnosticProcedureTestProcedure))
          {
            count++;
          }
        }
        writer.Write(count);
        // The 4 bytes of this count are added here because this Write call is not covered by the
        // fixed constant at the end.
        byteCount += 4;
        foreach (TestProcedure current in TestProcedures)
        {
          if (!(current is DiagnosticProcedureTestProcedure))
          {
            byteCount += writer.WriteClassData(current);
          }
        }
      }
      byteCount += writer.WriteList(TestInterpretations);
      byteCount += TestGroups.WriteData(writer);

      // Same slot-preserving rule as for maintenance procedures: an empty strategy list is written
      // when diagnostics are excluded.
      if (webPublishingOptions != null && !webPublishingOptions.IncludeDiagnostics)
      {
        List<DiagnosticStrategy> strategies = new List<DiagnosticStrategy>();
        byteCount += writer.WriteList(strategies);
      }
      else
      {
        byteCount += writer.WriteList(DiagnosticStrategies);
      }
      byteCount += writer.WriteClassData(ColorLabels);

      // This flag goes through a plain Write, so it adds nothing to byteCount.
      writer.Write(_isDynamicProcedure);
      byteCount += writer.WriteList(DesignAttributes);
      byteCount += writer.WriteClassData(Measurements);
      byteCount += writer.WriteClassData(Stimuli);
      byteCount += writer.WriteClassData(Resources);
      byteCount += writer.WriteClassData(Conditions);
      // 19 adds the bytes written through plain writer.Write calls that are not summed into byteCount.
      return 19 + byteCount;
    }
    #endregion

    #region IDSIEmbeddedSerializer Members
    /// <summary>
    /// The reader argument is not used; this only pre-sizes collections before import begins.
    /// </summary>
    public void InitializeReader(MlReader reader)
    {
      InitializeRead();
    }

    /// <summary>
    /// Returns true when this call consumed the named element and false when it did not, including
    /// for every node once CancelPending is set; TPSName and TPSDescription map onto Name and
    /// Description.
    /// </summary>
    bool IXmlReader.Import(MlReader reader, string NodeName)
    {
      if (CancelPending)
      {
        return false;
      }

      if (NodeName.Equals("DiagML_Version"))
      {
        DiagML_Version = reader.ReadElementString(NodeName);
        return true;
      }

      if (NodeName.Equals("TPSName"))
      {
        Name = reader.ReadElementString(NodeName);
        return true;
      }

      if (NodeName.Equals("TPSDescription"))
      {
        Description = reader.ReadElementString(NodeName);
        return true;
      }

      if (NodeName.Equals("DiagnosticVersion"))
      {
        Version = reader.ReadClassData<DiagnosticVersion>(NodeName);
        return true;
      }

      if (NodeName.Equals("DesignData"))
      {
        ParseDesignData(reader, NodeName);
        return true;
      }

      if (NodeName.Equals("Maintenance"))
      {
        ParseMaintenanceData(reader, NodeName);
        return true;
      }

      if (NodeName.Equals("TestData"))
      {
        ParseTestData(reader, NodeName);
        return true;
      }

      if (NodeName.Equals("Diagnostics"))
      {
        ParseDiagnosticData(reader, NodeName);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Capacities come from the ID sets already collected by ProjectLoader.loader, so that loader
    /// must be populated first; some counts use LINQ Count() and enumerate their source, while
    /// others read a Count property.
    /// </summary>
    private void InitializeRead()
    {
      ProjectLoader mLoader = ProjectLoader.loader;
      Items.Capacity = mLoader.ItemIDs.Count();
      IoObjects.Capacity = mLoader.SortedIoObjectIDs.Count;
      AnnoObjects.Capacity = mLoader.SortedAnnoObjectIDs.Count;
      Functions.Capacity = mLoader.SortedFunctionIDs.Count;
      FailureModes.Capacity = mLoader.SortedFailureModeIDs.Count;
      Nets.Capacity = mLoader.SortedNetIDs.Count;
      Objects.Capacity = mLoader.SortedObjectIDs.Count;
      Symbols.Capacity = mLoader.SymbolIDs.Count();
      TestProcedures.Capacity = mLoader.SortedTestProcedureIDs.Count;
      Tests.Capacity = mLoader.SortedTestIDs.Count;
      TestGroups.Capacity = mLoader.TestGroupIDs.Count();
    }

    /// <summary>
    /// Element names match those Import recognizes, so exported XML can be read back through the
    /// same dispatch; the version element is written only when Version exists and has data.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
      writer.WriteStartElement("DesignData");
      writer.WriteElementString("DiagML_Version", DiagML_Version);
      writer.WriteElementString("TPSName", Name);
      writer.WriteElementString("TPSDescription", Description);
      if (Version != null && Version.HasData)
      {
        Version.ExportXml(writer, "DiagnosticVersion");
      }
      WriteDesignData(writer);
      WriteDesignNotes(writer);
      WriteDiagnosticsSection(writer);
      WriteTestsSection(writer);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Child elements are written in a fixed order: the UUT, comments that have data, all design
    /// attributes, color labels, then items, IO objects, annotation objects, functions and failure
    /// modes.
    /// </summary>
    public void WriteDesignData(XmlWriter writer)
    {
      writer.WriteStartElement("DesignData");

      if (UUT != null && UUT.HasData)
        UUT.WriteXml(writer, "DesignData");

      foreach (DesignComments designComment in DesignComments)
      {
        if (designComment.HasData)
          designComment.WriteXml(writer, "Comments");
      }

      foreach (DesignAttributes dAttrib in DesignAttributes)
      {
        dAttrib.WriteXml(writer);
      }

      if (ColorLabels != null && ColorLabels.HasData)
        ColorLabels.WriteLabelsXml(writer, "ColorLabels");

      foreach (Item item in Items)
      {
        item.WriteXml(writer, "Item");
      }

      foreach (IoObject ioObject in IoObjects)
      {
        ioObject.WriteXml(writer, "IoObject");
      }

      foreach (AnnoObject annoObject in AnnoObjects)
      {
        annoObject.WriteXml(writer, "AnnoObject");
      }

      foreach (Function function in Functions)
      {
        function.WriteXml(writer, "Function");
      }

      foreach (FailureMode failureMode in FailureModes)
      {
        failureMode.WriteXml(writer, "FailureMode");
      }

      writer.WriteEndElement();
    }

    public void WriteDesignNotes(XmlWriter writer)
    {
      writer.WriteStartElement("Maintenance");
      writer.WriteEndElement();
    }

    public void WriteDiagnosticsSection(XmlWriter writer)
    {
      writer.WriteStartElement("Diagnostics");
      writer.WriteEndElement();
    }

    public void WriteTestsSection(XmlWriter writer)
    {
      writer.WriteStartElement("TestData");
      writer.WriteEndElement();
    }
    #endregion

    #region Element Finders
    /// <summary>
    /// Linear scan that returns the first item whose appearance symbol has the given ID; items
    /// lacking an appearance or symbol are skipped, and null is returned when nothing matches.
    /// </summary>
    public Item FindItemBySymbolId(int symbolID)
    {
      Item result = null;
      foreach (Item current in Items)
      {
        if (current.Appearance != null && current.Appearance.Symbol != null && current.Appearance.Symbol.Symbol_ID == symbolID)
        {
          result = current;
          break;
        }
      }
      return result;
    }
    #endregion
  }

  #endregion
}
