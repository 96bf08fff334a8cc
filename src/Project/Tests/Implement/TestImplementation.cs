/*
 * Gathers a test's measurements, stimuli, resources and system conditions. These are filled either
 * from XML, where each recognised data node is parsed as its class and appended when the result is
 * not null, or from the binary project stream. Read and Write handle the four collections in the
 * same order after an Int16 version. Conditions are read only when the stored version is above 5.
 * Write returns the total bytes written: 2 for the version plus the counts each collection write
 * reports.
 */
using System;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Tests.Implement
{
  internal class TestImplementation : IXmlReader, IDSISerializer
  {
    public MeasurementCollection Measurements { get; set; }
    public StimulusCollection Stimuli { get; set; }
    public ResourceCollection Resources { get; set; }
    public SystemConditionCollection Conditions { get; set; }

    /// <summary>
    /// Same resource element as the SystemCondition version stamp.
    /// </summary>
    private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(361);

    public TestImplementation()
    {
      Measurements = new MeasurementCollection();
      Stimuli = new StimulusCollection();
      Resources = new ResourceCollection();
      Conditions = new SystemConditionCollection();
    }

    public bool Import(MlReader reader, string NodeName)
    {
      if (NodeName == "/MeasurementData")
      {
        Measurement oMeasurement = reader.ReadClassData<Measurement>(NodeName);
        if (oMeasurement != null)
          Measurements.Add(oMeasurement);
      }
      else if (NodeName == "/ProjectStimulusData")
      {
        Stimulus oStimulus = reader.ReadClassData<Stimulus>(NodeName);
        if (oStimulus != null)
          Stimuli.Add(oStimulus);
      }
      else if (NodeName == "/ProjectResourceData")
      {
        Resource oResource = reader.ReadClassData<Resource>(NodeName);
        if (oResource != null)
          Resources.Add(oResource);
      }
      else if (NodeName == "/DesignConditionData")
      {
        SystemCondition systemCondition = reader.ReadClassData<SystemCondition>(NodeName);
        if (systemCondition != null)
          Conditions.Add(systemCondition);
      }
      else return false;
      return true;
    }
    /// <param name="reader"> </param>
    public void Read(ProjectReader reader)
    {
      short fileVer = reader.ReadInt16();
      reader.ReadClassData(Measurements);
      reader.ReadClassData(Stimuli);
      reader.ReadClassData(Resources);
      // Versions 5 and below have no conditions section, so Conditions stays the empty collection
      // made by the constructor.
      if (fileVer > 5)
      {
        reader.ReadClassData(Conditions);
      }
    }

    public int Write(ProjectWriter writer)
    {
      writer.Write(FILEVER);
      // The collections are written left to right in the order Read expects them.
      return sizeof(Int16) + writer.Write(Measurements) +
        writer.Write(Stimuli) + writer.Write(Resources) + writer.Write(Conditions);
    }
  }
}
