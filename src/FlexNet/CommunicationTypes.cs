/*
 * Communication modes as numeric codes, where the values 2 and 3 are unassigned.
 */
namespace FlexNet { using System;

#pragma warning disable IDE1006 // Naming Styles
	internal enum CommunicationTypes
	{
		Standard                 = 0,
		Proxied                  = 1,
		Tunneled                 = 4,
	}
#pragma warning restore IDE1006 // Naming Styles
}
