/*
 * Wraps a native activation-return object from lmgract.dll. The constructor creates the native
 * handle and passes the native delete function to the FlexObject base. Callers fill the object
 * with vendor data, a product license spec and a fulfillment id. They then either send it directly
 * with Send, or build request XML with GetRequest and pass the server's reply to ProcessResponse.
 * Each native call reports success as a nonzero uint, and a zero result becomes a specific
 * exception carrying the library's error text.
 */
using System;
using System.Runtime.InteropServices;

namespace FlexNet
{
    internal class ActivationReturn : FlexObject
    {
        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActAppReturnCreate(IntPtr handle, out IntPtr returnHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActAppReturnDelete(IntPtr returnHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActAppReturnVendorDataSet(IntPtr returnHandle, string key, string value);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActAppReturnProdLicSpcSet(IntPtr returnHandle, IntPtr prodLicenseSpec);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActAppReturnSend(IntPtr returnHandle, out ActivationError error);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActAppReturnRespProcess(IntPtr returnHandle, string xmlString, out uint isConfig);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActAppReturnReqSet(IntPtr returnHandle, out IntPtr xmlString);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActAppReturnFRIdSet(IntPtr returnHanlde, string fulfillmentId);

        public ActivationReturn(CommonLibrary library)
            : base(library, flxActAppReturnDelete)
        {
            // Handle is filled through the out argument before the check, and a zero return means
            // creation failed, so the constructor throws instead of leaving a half-built object.
            bool flag = flxActAppReturnCreate(AppLibrary.Handle, out Handle) != 0U;
            if (!flag)
            {
                throw new CreateActReturnException(library.GetErrorMessage());
            }
        }

        public void SetVendorData(string key, string value)
        {
            flxActAppReturnVendorDataSet(Handle, key, value);
        }

        public void SetProductLicenseSpec(ProductLicenseSpecification prodLicenseSpec)
        {
            // The spec's native handle is read here, so prodLicenseSpec must not be null.
            flxActAppReturnProdLicSpcSet(Handle, prodLicenseSpec.GetHandle());
        }

        public void SetFulfillmentId(string fulfillmentId)
        {
            flxActAppReturnFRIdSet(Handle, fulfillmentId);
        }

        public void Send()
        {
            ActivationError error;
            bool flag = flxActAppReturnSend(Handle, out error) != 0U;

            if (!flag)
            {
                // On failure the out value from the send call is not used, and the error is read
                // again from the library.
                error = AppLibrary.GetError();
                string errorMessage;

                // Only an error code equal to the value read from ResourceArrays uses the
                // library's last operations error text. It falls back to a fixed communications
                // message when that text is null or empty. Every other code throws with the enum's
                // description.
                if((int)error.ErrorCode == ResourceArrays.GetInt32Element(318))
                {
                    errorMessage = AppLibrary.GetLastOpsError();

                    if(string.IsNullOrEmpty(errorMessage))
                    {
                        throw new SendActReturnException("Communications error with activation server."); 
                    }

                    throw new SendActReturnException(errorMessage);
                }

                throw new SendActReturnException(CommonLibrary.GetEnumDescription(error.ErrorCode));
            }
        }

        public bool ProcessResponse(string xmlString)
        {
            uint isConfigureResponse;
            bool flag = flxActAppReturnRespProcess(Handle, xmlString, out isConfigureResponse) != 0U;

            if(!flag)
            {
                throw new ProcessResponseException(AppLibrary.GetErrorMessage());
            }

            // Any nonzero flag from the native call marks the reply as a configure response.
            return isConfigureResponse > 0;
        }

        public string GetRequest()
        {
            IntPtr returnHandle;
            // The native side hands back a pointer to an ANSI string, which is copied into a
            // managed string on return.
            bool flag = flxActAppReturnReqSet(Handle, out returnHandle) != 0U;

            if(!flag)
            {
                throw new CreateRequestException(AppLibrary.GetErrorMessage());
            }

            // Marshal.PtrToStringAnsi returns null for a zero pointer, so callers may receive
            // null.
            return Marshal.PtrToStringAnsi(returnHandle);
        }
    }

    /// <summary>
    /// Exception thrown when the object can not be created
    /// </summary>
    internal class CreateActReturnException : Exception
    {
        public CreateActReturnException() : base()
        {

        }

        public CreateActReturnException(string message) : base(message)
        {

        }
    }

    /// <summary>
    /// Exception thrown when sending the Activation Return fails
    /// </summary>
    internal class SendActReturnException : Exception
    {
        public SendActReturnException() : base()
        {

        }

        public SendActReturnException(string message) : base(message)
        {

        }
    }
}
