/*
 * Selects client mode or server mode trusted storage for activation transactions. The Descriptions
 * link client mode to application utilities and server mode to server utilities.
 */
namespace FlexNet { using System;
using System.ComponentModel;

#pragma warning disable IDE1006 // Naming Styles
	internal enum ActivationModes
	{
		[Description("Enables activation transactions with client mode trusted storage. Use this mode when creating a handle for an application activation utility.")]
		ClientMode			= 0,
		[Description("Enables activation transactions with server mode trusted storage. Use this mode when creating a handle for a server activation utility.")]
		ServerMode			= 1,
	}
#pragma warning restore IDE1006 // Naming Styles
}
