/*
 * Holds the settings for a resolution history view and tracks whether any of them changed since
 * the flag was last cleared. Each property setter that changes a value sets UpdateRequired, which
 * raises StateChanged so subscribers can refresh. Read and Write move the settings through a
 * versioned binary project stream. Import takes XML one element at a time, and ToXml writes the
 * settings back out. The stream and XML paths assign fields directly, so loading never raises
 * StateChanged or sets the update flag.
 */
namespace EVRALIX.Workbench.Configuration
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Xml;
	using EVRALIX.Collections;
	using EVRALIX.Serialization;
	using EVRALIX.Xml;

	public class ResolutionHistoryConfiguration : IDSISerializer, IXmlReader
	{
		/// <summary>
		/// Version stamped by Write; Read compares the stored stamp against it to decide whether
		/// the two include flags are present in the stream.
		/// </summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(361);

		private ResolutionHistoryMethod _resolutionHistoryMethod;

		private DateRange _resolutionStartDateRange;

		private int _mostRecentCount;

		private bool _displayByCondition;

		private bool _showEffectivity;

		private bool _groupResolutionsByCategory;

		private bool _includeByStep;

		private bool _includeByTest;

		/// <summary>
		/// Built by the constructors, filled by Import and written by ToXml; Read and Write leave
		/// it untouched.
		/// </summary>
		private SortedIntList _attributeIDs;

		/// <summary>
		/// Dirty flag; it becomes true through a changed property setter or a direct set, and false
		/// only through ResetUpdateFlag or a direct set.
		/// </summary>
		private bool _updateRequired;

		public event EventHandler StateChanged;

		private void OnUpdateStateChanged(EventArgs e)
		{
			if (this.StateChanged != null)
			{
				this.StateChanged(this, e);
			}
		}

		public ResolutionHistoryMethod ResolutionHistoryMethod
		{
			get
			{
				return this._resolutionHistoryMethod;
			}
			set
			{
				if (this._resolutionHistoryMethod == value)
				{
					return;
				}
				this._resolutionHistoryMethod = value;
				this.UpdateRequired = true;
			}
		}

		public DateRange ResolutionStartDateRange
		{
			get
			{
				return this._resolutionStartDateRange;
			}
			set
			{
				if (this._resolutionStartDateRange == value)
				{
					return;
				}
				this._resolutionStartDateRange = value;
				this.UpdateRequired = true;
			}
		}

		public int MostRecentCount
		{
			get
			{
				return this._mostRecentCount;
			}
			set
			{
				if (this._mostRecentCount == value)
				{
					return;
				}
				this._mostRecentCount = value;
				this.UpdateRequired = true;
			}
		}

		public bool DisplayByCondition
		{
			get
			{
				return this._displayByCondition;
			}
			set
			{
				if (this._displayByCondition == value)
				{
					return;
				}
				this._displayByCondition = value;
				this.UpdateRequired = true;
			}
		}

		public bool ShowEffectivity
		{
			get
			{
				return this._showEffectivity;
			}
			set
			{
				if (this._showEffectivity == value)
				{
					return;
				}
				this._showEffectivity = value;
				this.UpdateRequired = true;
			}
		}

		public bool GroupResolutionsByCategory
		{
			get
			{
				return this._groupResolutionsByCategory;
			}
			set
			{
				if (this._groupResolutionsByCategory == value)
				{
					return;
				}
				this._groupResolutionsByCategory = value;
				this.UpdateRequired = true;
			}
		}

		public bool IncludeByStep
		{
			get
			{
				return this._includeByStep;
			}
			set
			{
				if (this._includeByStep == value)
				{
					return;
				}
				this._includeByStep = value;
				this.UpdateRequired = true;
			}
		}

		public bool IncludeByTest
		{
			get
			{
				return this._includeByTest;
			}
			set
			{
				if (this._includeByTest == value)
				{
					return;
				}
				this._includeByTest = value;
				this.UpdateRequired = true;
			}
		}

		public SortedIntList AttributeIDs
		{
			get
			{
				return this._attributeIDs;
			}
			set
			{
				// The comparison is by reference, so changing the contents of the current list
				// does not mark the configuration dirty.
				if (this._attributeIDs == value)
				{
					return;
				}
				this._attributeIDs = value;
				this.UpdateRequired = true;
			}
		}

		public bool UpdateRequired
		{
			get
			{
				return this._updateRequired;
			}
			// Any assignment raises StateChanged, including setting false or setting the value it
			// already has.
			set
			{
				this._updateRequired = value;
				this.OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clears the flag without raising StateChanged, so subscribers are not told the
		/// configuration became clean.
		/// </summary>
		public void ResetUpdateFlag()
		{
			this._updateRequired = false;
		}

		private void Member_UpdateStateChanged(object sender, EventArgs e)
		{
			this.UpdateRequired = true;
		}

		public ResolutionHistoryConfiguration()
		{
			this._resolutionHistoryMethod = ResolutionHistoryMethod.ByQuantity;
			this._resolutionStartDateRange = (DateRange)ResourceArrays.GetInt32Element(28);
			// The defaults are: grouped by quantity, five recent items, grouping and both include
			// filters on, and condition and effectivity display off.
			this._mostRecentCount = 5;
			this._groupResolutionsByCategory = true;
			this._includeByStep = true;
			this._includeByTest = true;
			this._attributeIDs = new SortedIntList();
		}

		/// <summary>
		/// The attribute list always starts empty here, since no parameter supplies it.
		/// </summary>
		public ResolutionHistoryConfiguration(ResolutionHistoryMethod resolutionHistoryMethod, DateRange resolutionRange, int recentCount, bool displayByCondition, bool showEffectivity, bool groupResolutionsByCategory, bool includeByStep, bool includeByTest)
		{
			this._resolutionHistoryMethod = resolutionHistoryMethod;
			this._resolutionStartDateRange = resolutionRange;
			this._mostRecentCount = recentCount;
			this._displayByCondition = displayByCondition;
			this._showEffectivity = showEffectivity;
			this._groupResolutionsByCategory = groupResolutionsByCategory;
			this._includeByStep = includeByStep;
			this._includeByTest = includeByTest;
			this._attributeIDs = new SortedIntList();
		}

		public void Release() => Dispose();
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Detaches every StateChanged subscriber one by one from a snapshot of the invocation
		/// list, so the instance no longer keeps handlers alive; a false argument does nothing.
		/// </summary>
		public void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			if (this.StateChanged == null)
			{
				return;
			}
			Delegate[] invocationList = this.StateChanged.GetInvocationList();
			int i = 0;
			EventHandler eventHandler;
			while (i < invocationList.Length)
			{
				eventHandler = (EventHandler)invocationList[i];
				this.StateChanged -= eventHandler;
				i += 1;
			}
		}

		/// <summary>
		/// Fields must be read in exactly the order Write emits them. Streams stamped below FILEVER
		/// lack the two include flags, so those flags keep whatever values the instance already
		/// held, which is true after the default constructor.
		/// </summary>
		public void Read(ProjectReader reader)
		{
			short fileVersion = reader.ReadFileVersion();
			// Each enum is stored as a single byte, so it round-trips only while its underlying
			// value fits in 0 to 255.
			this._resolutionHistoryMethod = (ResolutionHistoryMethod)reader.ReadByte();
			this._resolutionStartDateRange = (DateRange)reader.ReadByte();
			this._mostRecentCount = reader.ReadInt32();
			this._displayByCondition = reader.ReadBoolean();
			this._showEffectivity = reader.ReadBoolean();
			this._groupResolutionsByCategory = reader.ReadBoolean();
			if (fileVersion >= FILEVER)
			{
				this._includeByStep = reader.ReadBoolean();
				this._includeByTest = reader.ReadBoolean();
			}
		}

		public int Write(ProjectWriter writer)
		{
			writer.WriteFileVersion(FILEVER);
			writer.WriteByte((byte)this._resolutionHistoryMethod);
			writer.WriteByte((byte)this._resolutionStartDateRange);
			writer.WriteInt32(this._mostRecentCount);
			writer.WriteBoolean(this._displayByCondition);
			writer.WriteBoolean(this._showEffectivity);
			writer.WriteBoolean(this._groupResolutionsByCategory);
			writer.WriteBoolean(this._includeByStep);
			writer.WriteBoolean(this._includeByTest);
			// The returned value comes from the resource table, not from the number of bytes
			// written.
			return ResourceArrays.GetInt32Element(28);
		}

		/// <summary>
		/// Handles one child element per call: it returns true when elementName matched one of the
		/// known names, and false otherwise so the caller can pass the element on.
		/// </summary>
		public bool Import(MlReader input, string elementName)
		{
			if (elementName == StringResolver.GetString(573))
			{
				this._resolutionHistoryMethod = ResolutionHistoryMethodClass.FindResolutionHistoryMethod(XmlDataTranslator.GetStringValue(input, elementName));
			}
			else if (elementName == StringResolver.GetString(537))
			{
				this._resolutionStartDateRange = DateRangeClass.FindByDisplayValue(XmlDataTranslator.GetStringValue(input, elementName));
			}
			else if (elementName == StringResolver.GetString(5183))
			{
				this._mostRecentCount = XmlDataTranslator.GetIntValue(input, elementName);
			}
			else if (elementName == StringResolver.GetString(4308))
			{
				this._displayByCondition = XmlDataTranslator.GetBooleanValue(input, elementName);
			}
			else if (elementName == StringResolver.GetString(4486))
			{
				this._showEffectivity = XmlDataTranslator.GetBooleanValue(input, elementName);
			}
			else if (elementName == StringResolver.GetString(4594))
			{
				this._groupResolutionsByCategory = XmlDataTranslator.GetBooleanValue(input, elementName);
			}
			else if (elementName == StringResolver.GetString(60520))
			{
				this._includeByStep = XmlDataTranslator.GetBooleanValue(input, elementName);
			}
			else if (elementName == StringResolver.GetString(60841))
			{
				this._includeByTest = XmlDataTranslator.GetBooleanValue(input, elementName);
			}
			else
			{
				if (elementName != StringResolver.GetString(60700))
				{
					return false;
				}
				string stringValue = XmlDataTranslator.GetStringValue(input, elementName);
				// An empty attribute list counts as handled but adds nothing.
				if (stringValue.Length <= 0)
				{
					return true;
				}
				// StringSplitOptions.None keeps empty pieces, for example from two separators in a
				// row; they fail TryParse below and are skipped.
				string[] parts = stringValue.Split(new char[]
				{
					(char)ResourceArrays.GetInt32Element(96)
				}, StringSplitOptions.None);
				for (int i = 0; i < parts.Length; i += 1)
				{
					int attributeID;
					// Pieces that are not integers are dropped silently. For example, a value of
					// three pieces whose last is not a number adds only the first two IDs, and
					// they are added to whatever the list already holds.
					if (int.TryParse(parts[i], out attributeID))
					{
						this._attributeIDs.Add(attributeID);
					}
				}
			}
			return true;
		}

		public void WriteXml(XmlWriter writer) => ToXml(writer);
		/// <summary>
		/// Writes one wrapping element holding one child per setting, with values in their ToString
		/// form (enum names, True or False, decimal numbers).
		/// </summary>
		public void ToXml(XmlWriter writer)
		{
			writer.WriteStartElement(StringResolver.GetString(61231));
			StringBuilder stringBuilder = new StringBuilder();
			writer.WriteElementString(StringResolver.GetString(64080), this._resolutionHistoryMethod.ToString());
			writer.WriteElementString(StringResolver.GetString(62614), this._resolutionStartDateRange.ToString());
			writer.WriteElementString(StringResolver.GetString(64424), this._mostRecentCount.ToString());
			writer.WriteElementString(StringResolver.GetString(62081), this._displayByCondition.ToString());
			writer.WriteElementString(StringResolver.GetString(62802), this._showEffectivity.ToString());
			writer.WriteElementString(StringResolver.GetString(62744), this._groupResolutionsByCategory.ToString());
			writer.WriteElementString(StringResolver.GetString(62143), this._includeByStep.ToString());
			writer.WriteElementString(StringResolver.GetString(62788), this._includeByTest.ToString());
			using (IEnumerator<int> enumerator = this._attributeIDs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					int current = enumerator.Current;
					// Puts the separator only between entries, so IDs 4 and 9 become 4, separator,
					// 9, with nothing before the first or after the last.
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(StringResolver.GetString(49505));
					}
					stringBuilder.Append(current.ToString());
				}
			}
			// An empty attribute list writes no element at all instead of an empty one.
			if (stringBuilder.Length > 0)
			{
				writer.WriteElementString(StringResolver.GetString(54407), stringBuilder.ToString());
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Copies the scalar settings through the full constructor. The copy starts with its own
		/// empty attribute list, no StateChanged subscribers and a clear update flag.
		/// </summary>
		public ResolutionHistoryConfiguration Clone()
		{
			return new ResolutionHistoryConfiguration(this._resolutionHistoryMethod, this._resolutionStartDateRange, this._mostRecentCount, this._displayByCondition, this._showEffectivity, this._groupResolutionsByCategory, this._includeByStep, this._includeByTest);
		}
	}
}
