using System;
using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
	/// <summary>
	/// Sort test results by column enumeration.
	/// </summary>
	public enum SortTestsBy : byte
	{
		/// <summary>
		/// Sort test results by probability.
		/// </summary>
		[DisplayValue("Probability")]
		[StringValue("Probability")]
		Probability = 0,

		/// <summary>
		/// Sort test results by test name.
		/// </summary>
		[DisplayValue("Test Name")]
		[StringValue("TestName")]
		TestName = 1,

		/// <summary>
		/// Sort test results by test attribute.
		/// </summary>
		[DisplayValue("Test Attribute")]
		[StringValue("Attribute")]
		Attribute = 2,
	}
}
