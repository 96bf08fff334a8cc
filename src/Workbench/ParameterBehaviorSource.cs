using System;
using EVRALIX.Enums;

namespace EVRALIX.Workbench
{
	namespace Defaults
	{
		/// <summary>
		/// Parameter behavior source.
		/// </summary>
		public enum ParameterBehaviorSource
		{
			/// <summary>
			/// Explicitly defined parameter behavior.
			/// </summary>
			[StringValue("Explicitly")]
			[DisplayValue("Explicitly Defined")]
			ExplicitlyDefined = 0,

			/// <summary>
			/// defined by atribute
			/// </summary>
			[StringValue("Attribute")]
			[DisplayValue("Defined By Attribute")]
			DefinedByAttribute = 1,
		}
	}
}
