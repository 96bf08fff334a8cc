/*
 * Outcome codes for installing, upgrading or removing the activation service and its driver, each
 * paired with a Description. Zero means there is no extra information. Codes 2001 to 2007 describe
 * outcomes that leave an acceptable state, while codes 1001 to 1010 and 1100 describe failures or
 * steps the user must take, such as a reboot.
 */
namespace FlexNet { using System;
using System.ComponentModel;

#pragma warning disable IDE1006 // Naming Styles
	internal enum InstallationCodes
	{
		[Description("There is no additional information about the Activation Service installation.")]
		NoAdditionalInfo 					= 0,
		/// <summary>
		/// The 2000-series members are declared before the 1000-series ones, so declaration order
		/// differs from numeric order, and Enum.GetValues returns them sorted by value.
		/// </summary>
		[Description("The installed driver was older than the new driver so it was upgraded.")]
		DriverUpgraded 						= 2001,
		[Description("The new driver is the same as or older than the installed driver so no upgrade is required")]
		DriverUpToDate 						= 2002,
		[Description("There was not a driver on the system so the new one was installed.")]
		DriverInstalled                   	= 2003,
		[Description("The installed driver has been successfully removed from the system.")]
		DriverRemoved                  		= 2004,
		/// <summary>
		/// DriverUpdatePending still leaves an acceptable version installed, unlike the 1000-series
		/// codes that also mention a reboot, and 2005 has no member.
		/// </summary>
		[Description("A driver or service is in use and cannot be updated until a reboot, but an acceptable version is installed.")]
		DriverUpdatePending					= 2006,
		[Description("No more licenses exists, so the directory structure has been removed.")]
		DirectoryRemoved					= 2007,

		[Description("The system requires a reboot to complete the operation.")]
		RebootRequired 						= 1001,
		[Description("The driver is in use install/uninstall will fail, try shutting down all other apps then try again. Otherwise reboot if it failed this way a second time.")]
		DriverInUse 						= 1002,
		[Description("Failed to copy new driver to system, may not be at source, or cannot copy to destination folder.")]
		DriverCopyFailed 					= 1003,
		[Description("Unable to delete the driver from disk, might have a share violation or have no access rights.")]
		DriverDeleteFailed 					= 1004,
		[Description("Failed to start a service/driver that is required.")]
		ServiceStartFailed 					= 1005,
		[Description("Could not stop the current service, either for an upgrade or uninstall. It may be in use, try shutting down all other apps and then try again.  Otherwise reboot if it failed this way a second time.")]
		ServiceStopFailed 					= 1006,
		[Description("Access has been denied to a resource, either a service or a file, or the registry. Administrator privilege is required to resolve this problem.")]
		AccessDenied 						= 1007,
		[Description("The path for the source or destination is invalid (ex: too long or not set)")]
		InvalidPath 						= 1008,
		[Description("The service is disabled and we are unable to restart it. Could be in use. A reboot may resolve this.")]
		ServiceDisabled 					= 1009,
		[Description("The system is in a unrecoverable state left over from a previous uninstall, install, or upgrade.  To successfully run the command you must first reboot, then run it again.")]
		UnrecoverableState 					= 1010, 
		/// <summary>
		/// UnsupportedOs stands apart at 1100, so the failure codes do not form one contiguous
		/// range.
		/// </summary>
		[Description("The current OS is not supported.")]
		UnsupportedOs 						= 1100,
	}
#pragma warning restore IDE1006 // Naming Styles
}
