/*
 * Wraps an array of feature name strings with interop marshalling attributes for native calls.
 */
namespace FlexNet { using System;
using System.Runtime.InteropServices;

#pragma warning disable IDE1006 // Naming Styles
	internal struct FeatureList
	{
        [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.ByValArray)]
		public string[] Features;
	}
#pragma warning restore IDE1006 // Naming Styles
}
