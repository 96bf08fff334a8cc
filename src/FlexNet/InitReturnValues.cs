/*
 * Result codes for loading and initializing the activation library, each with a Description that
 * explains the cause and often suggests a remedy. Success is 0 and every other member reports a
 * problem or condition, so callers can test against Success instead of listing each failure.
 */
namespace FlexNet { using System;
using System.ComponentModel;

#pragma warning disable IDE1006 // Naming Styles
	internal enum InitReturnValues
	{
		[Description("Success")]
		Success									= 0,
		[Description("Activation library was not found at the path and name specified. This is likely to be because the path has been incorrectly specified either in the call to flxActCommonLibraryInit, in the preptool configuration file, or in the libpath environment variable.")]
		LibraryNotFound							= 1,
		[Description("Activation library could not be loaded. This may be because the file could not be opened, or is corrupted in some way.")]
		LibraryLoadFailed						= 2,
		[Description("The product has been installed on a platform that is not supported.")]
		UnsupportedPlatform						= 3,
		[Description("Initialization of activation library failed.")]
		InitializationFailed					= 4,
		[Description("Unable to allocate resources.")]
		ResourceAllocationFailed				= 5,
		[Description("This build of the utility has not been processed using the preptool.")]
		NotPreprocessed							= 6,
		[Description("Activation library has already been loaded.")]
		AlreadyLoaded							= 7,
		/// <summary>
		/// The numbering jumps from 7 to 20, and the codes 20 and 21 concern the licensing service
		/// rather than the library itself.
		/// </summary>
		[Description("The licensing service is not installed.")]
		LicensingServiceMissing					= 20,
		[Description("Not enough rights to talk to service. Set service to start automatically to resolve this.")]
		InsufficientRights						= 21,
	}
#pragma warning restore IDE1006 // Naming Styles
}
