/*
 * Lists the activation library's error codes as unsigned values above a base of 50000, and pairs
 * each real code with a Description attribute that gives its readable text. Related codes sit
 * together, such as the short code failures from 50023 to 50029. The numeric value is what
 * identifies each code, so every member must keep its exact number.
 */
namespace FlexNet { using System;
using System.ComponentModel;

#pragma warning disable IDE1006 // Naming Styles
	internal enum ActivationErrors : uint
	{
		/// <summary>
		/// BaseCode has no Description and marks the start of the range, and every error code is
		/// larger than it.
		/// </summary>
		BaseCode                  = 50000,

		[Description("Error caused by an invalid parameter in the function.")]
		InvalidParameter          = 50001,
		[Description("Insufficient memory.")]
		OutOfMemory               = 50002,

		/// <summary>
		/// InternalError and InternalErrorAlt share the same Description text, so a description
		/// lookup alone cannot tell them apart, and only their numeric values differ.
		/// </summary>
		[Description("This is an internal error.")]
		InternalError             = 50003,
		[Description("This is an internal error.")]
		InternalErrorAlt          = 50004,

		[Description("Initialization of API failed.")]
		InitializationFailed      = 50005,
		[Description("Generate activation request failed.")]
		ActivationRequestFailed   = 50006,

		[Description("Generate return request failed.")]
		ReturnRequestFailed       = 50007,
		[Description("Generate repair request failed.")]
		RepairRequestFailed       = 50008,

		/// <summary>
		/// The numbering is not contiguous, because 50009, 50013, 50015 and 50022 have no member,
		/// so casting one of those numbers to this enum gives an unnamed value.
		/// </summary>
		[Description("Error when deleting a fulfillment record.")]
		FulfillmentDeleteFailed   = 50010,
		[Description("No matching fulfillment record.")]
		NoMatchingFulfillment     = 50011,

		[Description("Corrupt or incomplete trusted storage or ASR.")]
		CorruptTrustedStorage     = 50012,
		[Description("Invalid index parameter in API function that requires an index value.")]
		InvalidIndex              = 50014,

		[Description("Specified ASR not found.")]
		AsrNotFound               = 50016,
		[Description("Failed to add ASR to trusted storage.")]
		AsrStoreFailed            = 50017,

		[Description("Failed to send request or receive a response for an unspecified reason.")]
		CommunicationFailed       = 50018,
		[Description("Failed to process response for an unspecified reason.")]
		ResponseProcessingFailed  = 50019,
		[Description("Response corrupted.")]
		ResponseCorrupted         = 50020,

		[Description("This ASR has been activated. It can only be activated once so this request has been refused.")]
		AsrAlreadyActivated       = 50021,

		/// <summary>
		/// This code reports a state conflict rather than a failed call: only one short code
		/// transaction per alias may be in progress, so the outstanding one has to end before a new
		/// one is accepted.
		/// </summary>
		[Description("Cannot perform requested action because there is an outstanding short code transaction. Only one short code transaction for a given alias can be in progress at any one time.")]
		ShortCodeTransactionPending = 50023,
		[Description("Create a short code activation failure.")]
		ShortCodeActivationFailed = 50024,
		[Description("Create a short code repair failure.")]
		ShortCodeRepairFailed     = 50025,
		[Description("Create a short code return failure.")]
		ShortCodeReturnFailed     = 50026,
		[Description("Cancel a short code transaction failure.")]
		ShortCodeCancelFailed     = 50027,
		[Description("Error while processing a short code response.")]
		ShortCodeResponseError    = 50028,
		/// <summary>
		/// This Description holds two alternative causes joined by embedded CR-LF pairs and the
		/// word or, so it spans several lines when displayed.
		/// </summary>
		[Description("ASR specified in short code function does not support short codes.\r\nor\r\nShort code ASR specified for use in embedded activation.")]
		AsrShortCodeUnsupported   = 50029,

		[Description("Failed to load trusted storage or specified ASR.")]
		TrustedStorageLoadFailed  = 50030,
		[Description("Failed to disable fulfillment record in trusted storage.")]
		FulfillmentDisableFailed  = 50031,

		/// <summary>
		/// Most descriptions from 50032 to 50043 concern the license server or Operations server,
		/// covering timeouts, refusals, and connection or certificate errors.
		/// </summary>
		[Description("The connection to the license server or Operations server timed out.")]
		ServerTimeout             = 50032,

		[Description("The license server or Operations server did not have enough licenses to satisfy the activation request. Note that the license server will only provide licenses that can be served from a single fulfillment record.")]
		InsufficientLicenses      = 50033,

		[Description("Server does not support this request type. Normally this occurs when the request is corrupted.")]
		RequestTypeUnsupported    = 50034,

		[Description("The license server has no fulfillment records that match this request.")]
		NoMatchingRecords         = 50035,

		[Description("The request is invalid.")]
		InvalidRequest            = 50036,

		[Description("A return request has been sent to a license server that is not the one that served this fulfillment record.")]
		WrongServerReturn         = 50037,

		[Description("Return request rejected because maximum count will be exceeded. The maximum count records the original number of licenses in a fulfillment record on a license server.")]
		ReturnMaxCountExceeded    = 50038,

		[Description("Repair request rejected because the specified number of repairs have already been completed for this fulfillment record.")]
		RepairLimitReached        = 50039,

		[Description("Error returned by the Operations server.")]
		OperationsServerError     = 50040,

		[Description("Failed to connect to the license server or Operations server.")]
		ConnectionFailed          = 50041,

		[Description("Error with SSL certificate provided.")]
		SslCertificateError       = 50042,

		[Description("Return not allowed because it would orphan fulfillment records created from the fulfillment to be returned.")]
		ReturnWouldOrphan         = 50043,

		[Description("Error occurred during call to flxActCommonRepairLocalTrustedStorage.")]
		RepairLocalStorageError   = 50044,

		[Description("A FlexEnabled application has requested activation from a license server that uses an earlier version of fulfillment records.")]
		EarlierRecordVersion      = 50045,

		[Description("A FlexEnabled application has received a response from a license server that contains a fulfillment record that it cannot process.")]
		UnprocessableRecord       = 50046,

		[Description("Configuration Error.")]
		ConfigurationError        = 50047,

		[Description("The requested operation cannot be completed because the fulfillment record has not been specified.")]
		FulfillmentNotSpecified   = 50048,

		[Description("An error occurred while attempting to load or validate the TRIAL_PACK_IDS entry in an ASR.")]
		TrialPackIdsError         = 50049,

		[Description("Virtualization Policy mismatch.")]
		VirtualizationPolicyMismatch = 50050,

		[Description("Virtual Interface Error.")]
		VirtualInterfaceError     = 50051,

		[Description("Failed to generate ServerQuery request.")]
		ServerQueryRequestFailed  = 50052,

		[Description("ServerQuery response processing failed.")]
		ServerQueryResponseFailed = 50053,

		/// <summary>
		/// FulfillmentNotFound is the highest code at 50054, and a new member needs an unused
		/// number, since two members with one value would map to the same code.
		/// </summary>
		[Description("The specified fulfillment record not found.")]
		FulfillmentNotFound       = 50054,
	}
#pragma warning restore IDE1006 // Naming Styles
}
