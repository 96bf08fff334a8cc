/*
 * Value a callback returns: zero to continue, one to stop.
 */
namespace FlexNet { using System;

#pragma warning disable IDE1006 // Naming Styles
	internal enum CallbackReturn
	{
		Continue					= 0,
		Stop						= 1,
	}
#pragma warning restore IDE1006 // Naming Styles
}
