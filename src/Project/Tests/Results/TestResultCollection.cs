using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;

namespace EVRALIX.Project.Tests.Results
{
	/// <summary>
	///  This class stores a list of test results.
	/// </summary>
	[Serializable]
	public class TestResultCollection : List<TestResult>, ISerializable
	{
		/// <summary>
		/// This reads through the XML until a text node matches the given data name.
		/// </summary>
		/// <param name="ar">The reader from the XML file.</param>
		/// <param name="curdata">The last repeated data name.</param>
		public TestResultCollection(XmlReader ar, ref string curdata)
		{
			try
			{
				do
				{
					ar.Read();
					if (ar.EOF)
					{
						break;
					}

					if (ar.NodeType == XmlNodeType.Element)
					{
						// Reading an element's text here consumes it, so it is compared here and the
						// text branch only sees text outside such reads.
						if (ar.ReadString() == curdata)
						{
							break;
						}
					}

					else if (ar.NodeType == XmlNodeType.Text)
					{
						// ReadString advances the reader, so on a match the reader stays just past
						// the matching text.
						if (ar.ReadString() == curdata)
                        {
                            break;
                        }
					}
				}
				while (!ar.EOF);
            }
			catch (Exception ex)
			{
				// Errors are logged and the constructor still finishes normally.
				MessageLogger.LogError(ex, GetType());
			}

			TrimExcess();
		}

        /// <summary>
		/// This method initializes the class as it is being deserialized.
		/// </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Streaming context</param>
		public TestResultCollection(SerializationInfo info, StreamingContext context)
		{
			var count = info.GetInt32("Count");
			Capacity = count;
			for (var i = 0; i < count; i++)
			{
				// Keys "Item0" through "Item{Count-1}" must match those written by GetObjectData.
				Add((TestResult)info.GetValue("Item" + i, typeof(TestResult)));
			}
		}

		private static readonly short NameAttribute = 5;

		/// <summary>
		/// This method writes the test results into the serialization information.
		/// </summary>
		/// <param name="info">The serialization information to fill.</param>
		/// <param name="context">The description of the stream.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("NameAttribute", NameAttribute);
			info.AddValue("Count", Count);

			for (var i = 0; i < Count; i++)
			{
				info.AddValue("Item" + i, this[i], typeof(TestResult));
			}
		}

		/// <summary>
		/// Retrieves the TestResult with the given ID from the list.
		/// </summary>
		/// <param name="searchVal">The ID of the TestResult to retrieve.</param>
		/// <returns>The TestResult associated with the given ID. Returns null if none found.</returns>
		public TestResult FindByTestId(string searchVal)
		{
            //Perform binary search. This effectively assumes the list of test results is alphabetical.
			var lowPoint = 0;
			var highPoint = Count;
			while (lowPoint < highPoint)
			{
				// Halving the difference keeps the midpoint from overflowing, unlike (low + high)
				// / 2.
				var idx = lowPoint + ((highPoint - lowPoint) / 2);
				// string.Compare uses the current culture, so the list must be sorted by that same
				// ordering or matches can be missed.
				if (string.Compare(this[idx].Test_ID, searchVal) < 0)
                {
                    lowPoint = idx + 1;
                }
                else
                {
                    highPoint = idx;
                }
            }

			// lowPoint ends at the first entry whose ID is not less than searchVal, so an exact
			// match is still checked. For IDs "A", "C", "E" and searchVal "D", lowPoint ends at 2
			// ("E") and null is returned.
			return lowPoint >= Count || this[lowPoint].Test_ID != searchVal ? null : this[lowPoint];
		}
    }
}
