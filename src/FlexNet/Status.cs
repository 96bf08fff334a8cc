/*
 * Progress and result states of an activation request, each with a Description for display. Error
 * is 0, so an unassigned Status reads as Error. Values 4 to 11 follow the request from creation
 * through sending and waiting to Completed, whose Description is Done.
 */
namespace FlexNet { using System;
using System.ComponentModel;

#pragma warning disable IDE1006 // Naming Styles
	internal enum Status 
	{
		[Description("Error")]
		Error									= 0,
		[Description("Success")]
		Success 								= 1,
		[Description("Not set")]
		NotSet									= 2,
		[Description("Cancelled by caller")]
		CancelledByCaller						= 3,
		[Description("Creating request")]
		CreatingRequest							= 4,
		[Description("Request created")]
		RequestCreated							= 5,
		[Description("Context created")]
		ContextCreated							= 6,
		[Description("Connected to remote server")]
		ConnectedToServer						= 7,
		[Description("Request Sent")]
		RequestSent								= 8,
		[Description("Polling for response")]
		PollingForResponse						= 9,
		[Description("Waiting for response")]
		WaitingForResponse						= 10,
		[Description("Done")]
		Completed								= 11,
	}
#pragma warning restore IDE1006 // Naming Styles
}
