namespace FlexNet
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Used to build and process activation messages for the Activation API.
    /// </summary>
    internal class ApplicationActivation : FlexObject
    {
        /// <summary>
        /// MLC handle.
        /// </summary>
        private IntPtr appHandle;

        /// <summary>
        /// A pointer to an Application Activation instance is created.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <returns>Zero on error and non-zero on success.</returns>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationCreate")]
        private static extern uint flxActAppActivationCreate(IntPtr handle, out IntPtr applicationActivation);

        /// <summary>
        /// Frees an Application Activation instance.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationDelete")]
        private static extern void flxActAppActivationDelete(IntPtr applicationActivation);

        /// <summary>
        /// This API returns the duration of the activation or the half count that is being build. If duration is not set explicitly, the library will fall back to using the cached response.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <returns>Duration of activation.</returns>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationDurationGet")]
        private static extern uint flxActAppActivationDurationGet(IntPtr applicationActivation);

        /// <summary>
        /// This API allows the caller to request a specific duration for their building activation or half-counts. Flexible Duration must be enabled by a license server specifically for this purpose by your Licensing Activation Administrator.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <param name="duration">Specifies the length of time for building, measured in minutes.</param>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationDurationSet")]
        private static extern void flxActAppActivationDurationSet(IntPtr applicationActivation, ulong duration);

        /// <summary>
        /// This API returns the entitlementId which is part of the Application Activation. This is typically set by using the XML input but is also settable in the form as created in Utils.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <returns>String representing an EntitlementId.</returns>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationEntitlementIdGet")]
        private static extern IntPtr flxActAppActivationEntitlementIdGet(IntPtr applicationActivation);

        /// <summary>
        /// This API sets the entitlementId of the Product to be activated. This is typically set by using the XML input but if is desired that such sets be done from Programmatically as well.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <param name="entitlementId">String representing an EntitlementId.</param>
        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationEntitlementIdSet")]
        private static extern void flxActAppActivationEntitlementIdSet(IntPtr applicationActivation, [MarshalAs(UnmanagedType.LPArray)] byte[] entitlementId);

        /// <summary>
        /// This API returns the expiry date of the response that was obtained from the produce license server in response to a Build Activation request.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <returns>Expiry date of the response.</returns>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationExpDateGet")]
        private static extern IntPtr flxActAppActivationExpDateGet(IntPtr applicationActivation);

        /// <summary>
        /// This API returns the Expiry Date (in the form of YYYY-MM-DD) of a Application Activation.
        /// This is typically the EntitlementDate of a Entitlement associated with a Product/
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <param name="expDate">String representing an Expiry Date.</param>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationExpDateSet")]
        private static extern void flxActAppActivationExpDateSet(IntPtr applicationActivation, string expDate);

        /// <summary>
        /// This API returns the ProductId which is part of the Application Activation.
        /// This si ususally set up by using an XML input but is also settable in the form as created in Utils.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <returns>String representing an ProductId.</returns>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationProductIdGet")]
        private static extern IntPtr flxActAppActivationProductIdGet(IntPtr applicationActivation);
        
        /// <summary>
        /// This API sets the ProductId of the Product to be activated. This is typically set by using the XML input but if is desired that such sets be done from Programmatically as well.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <param name="productId">String representing an ProductId.</param>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationProductIdSet")]
        private static extern void flxActAppActivationProductIdSet(IntPtr applicationActivation, string productId);

        /// <summary>
        /// This API adds a new Vendor defined key-value pair that will be set on Application Activation.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <param name="key">THe qualifier or name for the Vendor Defined Key-Value Pair already existing on Application Activation.</param>
        /// <param name="value">The value associated with the key name to be set as a new key-value pair or to update an existing Vendor defined key-value pair.</param>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationVendorDataSet")]
        private static extern void flxActAppActivationVendorDataSet(IntPtr applicationActivation, string key, string value);

        /// <summary>
        /// This API returns a requested Vendor defined key-value pair. If this API is called with the correct Key-name on a Application Activation instance the method returns the value associated with the key.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <param name="key">The key name or qualifier for the key-value pair whose value is to be returned via this API is passed.</param>
        /// <returns>The value associated with the queried key name.</returns>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationVendorDataGet")]
        private static extern IntPtr flxActAppActivationVendorDataGet(IntPtr applicationActivation, string key);

        /// <summary>
        /// This API is used to create a request.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <param name="xmlString">Returns the constructed XML Request for the Application activation.</param>
        /// <returns>Zero on error and non-zero on success.</returns>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationReqSet")]
        private static extern uint flxActAppActivationReqSet(IntPtr applicationActivation, out IntPtr xmlString);

        /// <summary>
        /// This API populates the data in the ApplicationActivation instance by obtaining the enitlement and other information from the license server.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <param name="error">Any errors that occured return this value.</param>
        /// <returns>Zero on error and non-zero on success.</returns>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationSend")]
        private static extern uint flxActAppActivationSend(IntPtr applicationActivation, out ActivationError error);

        /// <summary>
        /// This API is used to process the XML response from SLS to fetch an individual Product License Specification.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <param name="xmlString">The XML response is sent from the SLS in response to the XML Request created via the flxActAppActivationReqSet API.</param>
        /// <param name="isConfig">The isConfig flag being set to false indicates that this API is being used to process an XML that was generated via the flxActAppActivationReqSet.</param>
        /// <returns>Zero on error and non-zero on success.</returns>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActAppActivationRespProcess")]
        private static extern uint flxActAppActivationRespProcess(IntPtr applicationActivation, string xmlString, out uint isConfig);

        /// <summary>
        /// This API is used to get the license specifications that were obtained from the server in response to an activation response.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <param name="prodLicenseSpecHandle">Handle which holds the product license specification.</param>
        /// <returns>Zero on error and non-zero on success.</returns>
        [DllImport("lmgract.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActCommonRespProdLicSpcGet")]
        private static extern uint flxActCommonRespProdLicSpcGet(IntPtr applicationActivation, out IntPtr prodLicenseSpecHandle);

        /// <summary>
        /// Initializes a new instance of the ApplicationActivation class.
        /// </summary>
        /// <param name="common">The FlexNet Common Library Instance.</param>
        public ApplicationActivation(CommonLibrary common)
            : base(common, flxActAppActivationDelete)
        {
            // The native call writes the new instance straight into the inherited Handle field; a
            // FlexFalse result means no instance exists, so the constructor throws before the
            // common handle is recorded.
            if (flxActAppActivationCreate(common.Handle, out this.Handle) == CommonLibrary.FlexFalse)
            {
                // The message comes from the error state of the common library handle, so it
                // reflects the failed create call only if nothing else touched that handle in
                // between.
                throw new CreateClientException(AppLibrary.GetErrorMessage());
            }

            // The common library handle is kept apart from this instance's own handle because the
            // product license specification lookup in SendActivation is made against the common
            // handle, not the activation instance.
            this.appHandle = common.Handle;
        }

        /// <summary>
        /// Gets an Application Activation's Duration.
        /// </summary>
        /// <returns>Duration of activation.</returns>
        public ulong GetDuration()
        {
            // The native getter returns a 32-bit unsigned value that widens to ulong without loss,
            // while SetDuration passes a full ulong in minutes to the native setter.
            return flxActAppActivationDurationGet(this.Handle);
        }

        /// <summary>
        /// Sets an Application Activation's Duration.
        /// </summary>
        /// <param name="value">The value being set.</param>
        public void SetDuration(ulong value)
        {
            flxActAppActivationDurationSet(this.Handle, value);
        }

        /// <summary>
        /// Gets an Application Activation's EntitlementId.
        /// </summary>
        /// <returns>String representing a EntitlementId.</returns>
        public string GetEntitlementId()
        {
            // The returned pointer belongs to the native library and is only copied into a managed
            // string here; a null pointer yields a null string rather than an exception.
            return Marshal.PtrToStringAnsi(flxActAppActivationEntitlementIdGet(this.Handle));
        }

        /// <summary>
        /// Sets an Application Activation's EntitlementId.
        /// </summary>
        /// <param name="value">The value being set.</param>
        public void SetEntitlementId(string value)
        {
            // Unlike the other string setters, this one hands over UTF-8 bytes through a raw byte
            // array. GetBytes adds no terminating zero, so the native side receives exactly the
            // encoded bytes of the value, and a null value throws ArgumentNullException before any
            // native call.
            flxActAppActivationEntitlementIdSet(this.Handle, Encoding.UTF8.GetBytes(value));
        }

        /// <summary>
        /// Gets an Application Activation's ExpDate.
        /// </summary>
        /// <returns>ExpDate of activation.</returns>
        public string GetExpDate()
        {
            // The date text is copied out as ANSI; a null pointer from the library gives a null
            // string.
            return Marshal.PtrToStringAnsi(flxActAppActivationExpDateGet(this.Handle));
        }

        /// <summary>
        /// Sets an Application Activation's ExpDate.
        /// </summary>
        /// <param name="value">The value being set.</param>
        public void SetExpDate(string value)
        {
            // The string is marshalled as ANSI because of the declared CharSet, so characters
            // outside the current code page do not survive.
            flxActAppActivationExpDateSet(this.Handle, value);
        }

        /// <summary>
        /// Gets an Application Activation's ProductId.
        /// </summary>
        /// <returns>String representing a ProductId.</returns>
        public string GetProductId()
        {
            // The native string is copied, not freed here, so its lifetime stays with the
            // activation instance.
            return Marshal.PtrToStringAnsi(flxActAppActivationProductIdGet(this.Handle));
        }

        /// <summary>
        /// Sets an Application Activation's ProductId.
        /// </summary>
        /// <param name="value">The value being set.</param>
        public void SetProductId(string value)
        {
            // The value is marshalled as an ANSI string, unlike the entitlement id, which is sent
            // as UTF-8 bytes.
            flxActAppActivationProductIdSet(this.Handle, value);
        }

        /// <summary>
        /// This API will set the Vendor Defined key-value pair with the key name as given in the arguments with the associated value (also given in the arguments).
        /// </summary>
        /// <param name="key">The key name or qualifier for the Vendor Defined key-value pair set via this API.</param>
        /// <param name="value">The value associated with the Vendor Defined key-value pair being set via this API.</param>
        public void SetVendorData(string key, string value)
        {
            // Setting an existing key replaces its value instead of adding a second pair.
            flxActAppActivationVendorDataSet(this.Handle, key, value);
        }

        /// <summary>
        /// This API will return a Vendor Defined key-value pair and the value associated with it, provided an Application Activation  has a key-value pair that has the key name as registered by the user.
        /// </summary>
        /// <param name="key">The key name or qualifier of the Vendor Defined key-value pair queried.</param>
        /// <returns>The value associated with the queried key name.</returns>
        public string GetVendorData(string key)
        {
            // A key that is not present gives whatever the native call returns; a null pointer
            // becomes a null string.
            return Marshal.PtrToStringAnsi(flxActAppActivationVendorDataGet(this.Handle, key));
        }

        /// <summary>
        /// This API is used to create a request.
        /// </summary>
        /// <returns>The XML request.</returns>
        public string BuildRequest()
        {
            IntPtr xmlString;
            // The request XML is produced through the out pointer only when the call returns
            // non-zero; on FlexFalse the pointer is not read.
            if (flxActAppActivationReqSet(this.Handle, out xmlString) == CommonLibrary.FlexFalse)
            {
                // The error text is read from the common library handle right after the failed
                // call so it describes this failure.
                throw new CreateRequestException(AppLibrary.GetErrorMessage());
            }

            // The XML buffer stays owned by the native library, and this copy is the only managed
            // view of it.
            return Marshal.PtrToStringAnsi(xmlString);
        }

        /// <summary>
        /// This API is used to create a request as well as send it.
        /// </summary>
        /// <returns>The XML response.</returns>
        public string SendActivation()
        {
            ActivationError error;
            // The native send both builds and transmits the request, so BuildRequest is not needed
            // before it.
            if (flxActAppActivationSend(this.Handle, out error) == CommonLibrary.FlexFalse)
            {
                // The error returned through the out parameter is replaced by the error held on
                // the common handle, and every decision below uses that handle error.
                error = AppLibrary.GetError();
                // Only a trusted storage sync error gets the more detailed handling below; any
                // other code is reported at once by its enum description.
                if ((int)error.ErrorCode != (int)ActivationConstants.LicensingErrorCodes.LSERROR_CODE_TSSYNCERROR)
                {
                    throw new SendRequestException(CommonLibrary.GetEnumDescription(error.ErrorCode));
                }

                // For a sync error the operations error string is preferred because it carries
                // more detail than the bare code.
                string opsError = AppLibrary.GetLastOpsError();
                if (!String.IsNullOrEmpty(opsError))
                {
                    // A non-empty operations string becomes the exception message as is.
                    throw new SendRequestException(opsError);
                }

                // When the library gives no operations text, a fixed resource message asking for a
                // trusted storage sync is used instead.
                throw new SendRequestException(Properties.Resources.TrustedStorageNeedsToBeSynched);
            }

            // Get the Product License Specification
            IntPtr prodLicenseSpecHandle = GetProductLicenseSpec(this.appHandle);
            // The specification is wrapped over the handle returned from the common handle lookup;
            // ProductId and FulfillmentId are read from it to fill the summary.
            ProductLicenseSpecification prodLicenseSpec = new ProductLicenseSpecification(AppLibrary, prodLicenseSpecHandle);
            string productId = prodLicenseSpec.GetProductId();
            string fulfillmentId = prodLicenseSpec.FulfillmentId();

            // The reply is a summary built here, not the server XML. With product id P1 and
            // fulfillment id F9 the text reads "Application activation request sent.", then
            // "ProductName: P1", then "SerialNumber: F9", each on its own line.
            return String.Concat("Application activation request sent.\nProductName: ", productId, "\nSerialNumber: ", fulfillmentId);
        }

        /// <summary>
        /// This API is used to get the license specifications that were obtained from the server in response to an activation response.
        /// </summary>
        /// <param name="applicationActivation">Handle which is allocated to the Application Activation.</param>
        /// <returns>Handle which holds the product license specification.</returns>
        public IntPtr GetProductLicenseSpec(IntPtr applicationActivation)
        {
            IntPtr prodLicenseSpec;
            // The handle passed in is used as is, and SendActivation passes the common library
            // handle rather than this instance's handle.
            if (flxActCommonRespProdLicSpcGet(applicationActivation, out prodLicenseSpec) == CommonLibrary.FlexFalse)
            {
                // The error is read from the library held by the base class, so the message
                // describes the last failure on that common handle.
                throw new SendRequestException(CommonLibrary.GetEnumDescription(this.AppLibrary.GetError().ErrorCode));
            }

            return prodLicenseSpec;
        }

        /// <summary>
        /// Process a response.
        /// </summary>
        /// <param name="xmlString">The XML response.</param>
        /// <returns>Is this a configured response.</returns>
        public bool ProcessResponse(string xmlString)
        {
            uint isConfig;
            // On success the library fills isConfig, and any non-zero value is treated as true.
            if (flxActAppActivationRespProcess(this.Handle, xmlString, out isConfig) == CommonLibrary.FlexFalse)
            {
                throw new ProcessResponseException(AppLibrary.GetErrorMessage());
            }

            // The check is "greater than FlexFalse" rather than "equals FlexTrue", so any non-zero
            // flag counts as a configured response.
            return isConfig > CommonLibrary.FlexFalse;
        }
    }
}
