using System;

namespace FlexNet
{
	/// <summary>
	/// Wraps a native activation repair handle; the base class is given flxActAppRepairDelete for
	/// releasing it.
	/// </summary>
	class ActivationRepair : FlexObject
	{
		[System.Runtime.InteropServices.DllImport("lmgract.dll", EntryPoint = "flxActAppRepairCreate", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActAppRepairCreate(IntPtr handle, out IntPtr repairHandle);
		[System.Runtime.InteropServices.DllImport("lmgract.dll", EntryPoint = "flxActAppRepairDelete", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern void flxActAppRepairDelete(IntPtr repairHandle);
		[System.Runtime.InteropServices.DllImport("lmgract.dll", EntryPoint = "flxActAppRepairProdLicSpcSet", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern void flxActAppRepairProdLicSpcSet(IntPtr repairHandle, IntPtr prodLicenseSpec);
		[System.Runtime.InteropServices.DllImport("lmgract.dll", EntryPoint = "flxActAppRepairVendorDataSet", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern void flxActAppRepairVendorDataSet(IntPtr repairHandle, string key, string value);
		[System.Runtime.InteropServices.DllImport("lmgract.dll", EntryPoint = "flxActAppRepairSend", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActAppRepairSend(IntPtr repairHandle, out ActivationError error);
		[System.Runtime.InteropServices.DllImport("lmgract.dll", EntryPoint = "flxActAppRepairReqSet", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActAppRepairReqSet(IntPtr repairHandle, out IntPtr xmlString);
		[System.Runtime.InteropServices.DllImport("lmgract.dll", EntryPoint = "flxActAppRepairRespProcess", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActAppRepairRespProcess(IntPtr repairHandle, string xmlString, out UInt32 isConfig);
		[System.Runtime.InteropServices.DllImport("lmgract.dll", EntryPoint = "flxActAppRepairFRIdSet", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern void flxActAppRepairFRIdSet(IntPtr repairHandle, string fulfillmentId);
		public ActivationRepair(CommonLibrary library)
			: base(library, flxActAppRepairDelete)
		{
			// The native calls return nonzero on success, so a zero result is what leads to the
			// exception below.
			if (flxActAppRepairCreate(AppLibrary.Handle, out Handle) != 0)
			{
				return;
			}
			// The error message is read from the library right after the failed create, before any
			// other native call can replace it.
			throw new CreateActRepairException(library.GetErrorMessage());
		}
		public void SetVendorData(string key, string value)
		{
			// All setters pass the handle created in the constructor and ignore the native result,
			// since these entry points return void.
			flxActAppRepairVendorDataSet(Handle, key, value);
		}
		public void SetProductLicenseSpec(ProductLicenseSpecification spec)
		{
			// Passes the native handle of the specification rather than the managed object.
			flxActAppRepairProdLicSpcSet(Handle, spec.GetHandle());
		}
		public void SetFulfillmentId(string fulfillmentId)
		{
			flxActAppRepairFRIdSet(Handle, fulfillmentId);
		}
		/// <summary>
		/// Sends the repair request to the FlexNet Publisher server.
		/// </summary>
		public void SendRepair()
		{
			ActivationError error;
			uint err = flxActAppRepairSend(this.Handle, out error);
			// On failure the out error from the send is replaced by the library's current error.
			if (err == 0)
			{
				error = this.AppLibrary.GetError();
				// Communication failures report the last operations error instead of the enum
				// description; when that text is empty, "Unknown error." is used.
				if (error.ErrorCode == ActivationErrors.CommunicationFailed)
				{
					string errorMessage = this.AppLibrary.GetLastOpsError();
					if (string.IsNullOrEmpty(errorMessage))
					{
						throw new SendActRepairException("Unknown error.");
					}

					throw new SendActRepairException(errorMessage);
				}
				else
				{
					throw new SendActRepairException(CommonLibrary.GetEnumDescription(error.ErrorCode));
				}
			}
		}
		/// <summary>
		/// Parses the response message.
		/// </summary>
		/// <param name="buf">Response message body.</param>
		public bool ProcessResponse(string buf)
		{
			UInt32 isConfig;
			// A zero result means the response was rejected and raises an exception.
			if (flxActAppRepairRespProcess(Handle, buf, out isConfig) == 0)
			{
				throw new ProcessResponseException(AppLibrary.GetErrorMessage());
			}
			// Any nonzero isConfig value is reported as true.
			return isConfig > 0;
		}
		/// <summary>
		/// Creates and returns the xml request string which can be sent to Producer Registration Server.
		/// </summary>
		/// <returns>The xml message to be sent to Producer Registration Server.</returns>
		public string GetRequestXml()
		{
			IntPtr intptr;
			if (flxActAppRepairReqSet(Handle, out intptr) == 0)
			{
				throw new CreateRequestException(AppLibrary.GetErrorMessage());
			}
			// The native buffer is copied into a managed ANSI string; the pointer itself is not
			// freed here.
			return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(intptr);
		}
	}
	internal class CreateActRepairException : Exception
	{
		/// <inheritdoc/> 
		public CreateActRepairException()
			: base() { }
		/// <inheritdoc/> 
		public CreateActRepairException(string message)
			: base(message) { }
	}
	internal class SendActRepairException : Exception
	{
		/// <inheritdoc/> 
		public SendActRepairException()
			: base() { }
		/// <inheritdoc/> 
		public SendActRepairException(string message)
			: base(message) { }
	}
}
