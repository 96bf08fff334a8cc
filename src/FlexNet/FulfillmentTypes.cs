/*
 * Classifies fulfillment records as unsigned values 0 to 7, and gives each one a Description as
 * its readable name. Unknown is 0, so a zeroed or default value reads as Unknown.
 */
namespace FlexNet { using System;
using System.ComponentModel;

#pragma warning disable IDE1006 // Naming Styles
	internal enum FulfillmentTypes : uint
	{
		[Description("Unknown")]
		Unknown								= 0,
		[Description("Trial")]
		Trial								= 1,
		[Description("Short Code")]
		ShortCode							= 2,
		[Description("Emergency")]
		Emergency							= 3,
		[Description("Served Activation")]
		ServedActivation					= 4,
		[Description("Served Overdraft Activation")]
		ServedOverdraftActivation			= 5,
		[Description("Publisher Activation")]
		PublisherActivation					= 6,
		[Description("Publisher Overdraft Activation")]
		PublisherOverdraftActivation		= 7,
	}
#pragma warning restore IDE1006 // Naming Styles
}
