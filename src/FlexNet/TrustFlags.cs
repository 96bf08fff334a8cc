/*
 * Trust flags as single bits 1, 2 and 4, with AllTrusted as all three bits set. Partial
 * combinations such as RestoreTrusted with HostTrusted, value 3, have no named member.
 */
namespace FlexNet { using System;
using System.ComponentModel;

#pragma warning disable IDE1006 // Naming Styles
	internal enum TrustFlags : uint
	{
		[Description("Not trusted.")]
		NotTrusted				= 0,
		[Description("Restore flag set to trusted")]
		RestoreTrusted			= 1,
		[Description("Host flag set to trusted")]
		HostTrusted				= 2,
		[Description("Time trust flag set to trusted")]
		TimeTrusted				= 4,

		[Description("All the trust flags are set to trusted")]
		AllTrusted				= 7, // 4 + 2 + 1
	};
#pragma warning restore IDE1006 // Naming Styles
}
