namespace FlexNet
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Common library management class
    /// </summary>
    internal class CommonLibrary : IDisposable
    {
        /// <summary>
        /// False is 0
        /// </summary>
        internal const uint FlexFalse = 0;

        /// <summary>
        /// True is 1
        /// </summary>
        internal const uint FlexTrue = 1;

        /// <summary>
        /// Is the object already disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The status callback passed to the native library, held so it stays alive.
        /// </summary>
        private StatusCallback statusCallback;

        /// <summary>
        /// Initialize the library.
        /// </summary>
        /// <param name="runtimepath">The runtime path.</param>
        /// <returns>InitReturnValues.Success if ok. Otherwise an exception message.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonLibraryInit", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern InitReturnValues flxActCommonLibraryInit(string runtimepath);

        /// <summary>
        /// Open a connection for activation.
        /// </summary>
        /// <param name="handle">Gets the handle which is allocated to the MLC.</param>
        /// <param name="mode">Type of activation mode (ie Production, Dummy, Development).</param>
        /// <param name="error">Gets an error if there is one.</param>
        /// <returns>FlexTrue if ok. Otherwise FlexFalse.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonHandleOpen", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActCommonHandleOpen(out IntPtr handle, ActivationModes mode, out ActivationError error);

        /// <summary>
        /// Close the activation connect.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <returns>FlexTrue if ok. Otherwise FlexFalse.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonHandleClose", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActCommonHandleClose(IntPtr handle);

        /// <summary>
        /// Clean up the library.
        /// </summary>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonLibraryCleanup", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActCommonLibraryCleanup();

        /// <summary>
        /// Gets the fulfillment record count.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <param name="entitlementId">String representing a Entitlement Id.</param>
        /// <param name="productId">String representing a Product Id.</param>
        /// <param name="licenseServer">String representing a License Server.</param>
        /// <param name="trustedFRCount">Get the fulfillment count.</param>
        /// <param name="totalFRCount">Gets the record count.</param>
        /// <returns>FlexTrue if ok. Otherwise FlexFalse.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonGetFRCountFromServerTS", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActCommonGetFRCountFromServerTS(IntPtr handle, string entitlementId, string productId, string licenseServer, out uint trustedFRCount, out uint totalFRCount);

        /// <summary>
        /// Return the error for this handle.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <param name="error">Returns the error in this variable if there is one.</param>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonHandleGetError", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern void flxActCommonHandleGetError(IntPtr handle, out ActivationError error);

        /// <summary>
        /// Sets the remote server.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <param name="targetServer">Server to configure against.</param>
        /// <returns>FlexTrue if ok. Otherwise FlexFalse.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonHandleSetRemoteServer", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActCommonHandleSetRemoteServer(IntPtr handle, string targetServer);

        /// <summary>
        /// Gets the remote server.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <returns>The server configured against.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonHandleGetRemoteServer", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr flxActCommonHandleGetRemoteServer(IntPtr handle);

        /// <summary>
        /// Sets the communication type.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <param name="communicationType">Reset or auto discovery.</param>
        /// <returns>FlexTrue if ok. Otherwise FlexFalse.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonHandleSetCommType", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActCommonHandleSetCommType(IntPtr handle, CommunicationTypes communicationType);

        /// <summary>
        /// Gets the communication type.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <returns>The communication type.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonHandleGetCommType", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern CommunicationTypes flxActCommonHandleGetCommType(IntPtr handle);

        /// <summary>
        /// Sets the callback.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <param name="callback">A callback function pointer.</param>
        /// <param name="callerData">A callback data pointer.</param>
        /// <returns>FlexTrue if ok. Otherwise FlexFalse.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonHandleSetStatusCallback", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActCommonHandleSetStatusCallback(IntPtr handle, StatusCallback callback, IntPtr callerData);

        /// <summary>
        /// Sets Proxy information.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <param name="port">The port number.</param>
        /// <param name="host">The proxy hostname.</param>
        /// <param name="userid">Optional proxy logon userid.</param>
        /// <param name="password">Used with the user id.</param>
        /// <returns>FlexTrue if ok. Otherwise FlexFalse.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonHandleSetProxyDetails", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern uint flxActCommonHandleSetProxyDetails(IntPtr handle, UInt64 port, String host, String userid, String password);

        /// <summary>
        /// Gets the last operations error string.
        /// </summary>
        /// <param name="handle">Handle which is allocated to the MLC.</param>
        /// <returns>The last operations error string.</returns>
        [DllImport("lmgract.dll", EntryPoint = "flxActCommonHandleGetLastOpsErrorString", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr flxActCommonHandleGetLastOpsErrorString(IntPtr handle);

        /// <summary>
        /// Initializes a new instance of the CommonLibrary class.
        /// </summary>
        public CommonLibrary()
        {
        }

        /// <summary>
        /// Unmanaged function pointer to be used as a callback function.
        /// </summary>
        /// <param name="callerData">A handle which is allocated by the client and is passed back to the client during each iteration of the flxActPoolCLibInitOrClientHandleOpen operation.</param>
        /// <param name="progressStep">Sends any intermediate values for which the client can create calls to update the UI.</param>
        /// <param name="totalstep">Sends the total number of required steps for the completion of the flxActPoolCLibInitOrClientHandleOpen operation.</param>
        /// <returns>If the callback function returns XST_INTERRUPT_ACT_PROCESS, the execution of the pool API in progress is aborted.
        /// If XST_SUCCESS is returned the execution of the pool API in progress continues. If any error is encountered during execution of the callback function, the callback function returns XST_FAILURE.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate uint StatusCallback(
                                      IntPtr callerData,
                                      uint progressStep,
                                      uint totalstep);

        /// <summary>
        /// Gets or sets the handle which is passed to the common library.
        /// </summary>
        public IntPtr Handle { get; set; } = IntPtr.Zero;

        /// <summary>
        /// Creates an initialized common library with an open handle.
        /// </summary>
        /// <returns>The common library instance.</returns>
        public static CommonLibrary Create()
        {
            // The order matters: the library must be initialised before a handle can be opened,
            // and a failure in either step throws, leaving no half-built instance returned.
            CommonLibrary library = new CommonLibrary();
            library.Init();
            // Create always opens in Production mode; other modes need Init and OpenHandle called
            // directly.
            library.OpenHandle(ActivationModes.ClientMode);
            return library;
        }

        /// <summary>
        /// Initializes runtime variables and shared unique resources used by the ELA infrastructure and other modules.
        /// </summary>
        public void Init()
        {
            // A null runtime path is passed, leaving the choice of path to the native library.
            InitReturnValues initRetVal = flxActCommonLibraryInit(null);

            // AlreadyOk is accepted so repeated initialisation in the same process is not treated
            // as failure.
            if ((initRetVal != InitReturnValues.Success) && (initRetVal != InitReturnValues.AlreadyLoaded))
            {
                throw new InitException(GetEnumDescription(initRetVal));
            }
        }

        /// <summary>
        /// Creates a handle for communicating with a server.
        /// </summary>
        /// <param name="mode">Type of activation mode (ie Production, Dummy, Development).</param>
        public void OpenHandle(ActivationModes mode)
        {
            ActivationError error;
            // Handle is assigned only after a successful open, so on failure it keeps its earlier
            // value, zero for a new instance.
            if (flxActCommonHandleOpen(out IntPtr handle, mode, out error) == FlexFalse)
            {
                // This error comes from the out parameter of the open call itself, because there
                // is no open handle yet to query.
                throw new OpenHandleException(GetEnumDescription(error.ErrorCode));
            }

            this.Handle = handle;
        }

        /// <summary>
        /// Clears memory allocated by the CommonLibrary.
        /// </summary>
        public void CloseHandle()
        {
            // Any result other than exactly FlexTrue counts as failure here, which is stricter
            // than the FlexFalse checks elsewhere.
            if (flxActCommonHandleClose(this.Handle) != FlexTrue)
            {
                throw new CloseHandleException(Properties.Resources.FailedToCloseHandle);
            }

            this.Handle = IntPtr.Zero;
        }

        /// <summary>
        /// Cleans up common library memory.
        /// </summary>
        public void Cleanup()
        {
            // Library cleanup is process wide and is separate from closing this instance's handle.
            flxActCommonLibraryCleanup();
        }

        /// <summary>
        /// Get the fulfillment record count.
        /// </summary>
        /// <param name="entitlementId">String representing a Entitlement Id.</param>
        /// <param name="productId">String representing a Product Id.</param>
        /// <param name="licenseServer">String representing a License Server.</param>
        /// <param name="trustedFRCount">Gets the fulfillment record count.</param>
        /// <param name="totalFRCount">Gets the record count.</param>
        /// <returns>FlexTrue if ok.</returns>
        public uint GetFrCountFromServer(string entitlementId, string productId, string licenseServer, ref uint trustedFRCount, ref uint totalFRCount)
        {
            // The ref parameters are passed on as out, so whatever values the caller held are
            // replaced by the native call.
            uint returnStatus = flxActCommonGetFRCountFromServerTS(this.Handle, entitlementId, productId, licenseServer, out trustedFRCount, out totalFRCount);
            // Success requires exactly FlexTrue; because any other value throws, the method only
            // ever returns FlexTrue.
            if (returnStatus != FlexTrue)
            {
                throw new GetFRCountFromServerTSException(this.GetErrorMessage());
            }

            return returnStatus;
        }

        /// <summary>
        /// Get the error for this handle.
        /// </summary>
        /// <returns>Errors.</returns>
        public ActivationError GetError()
        {
            ActivationError error;
            // The error reflects the last failed call on this handle, so it must be read before
            // another call on the same handle changes it.
            flxActCommonHandleGetError(this.Handle, out error);
            return error;
        }

        /// <summary>
        /// Gets the latest error message in the event of a failure of any activation call.
        /// </summary>
        /// <returns>This method returns the error message related to a particular error code in the event of a failure of an Activation API method call.</returns>
        public string GetErrorMessage()
        {
            return GetEnumDescription(GetError().ErrorCode);
        }

        /// <summary>
        /// Gets last operations error string.
        /// </summary>
        /// <returns>Description of last operations error.</returns>
        public string GetLastOpsError()
        {
            return Marshal.PtrToStringAnsi(flxActCommonHandleGetLastOpsErrorString(this.Handle));
        }

        /// <summary>
        /// Returns a value descibing the enum passed in.
        /// </summary>
        /// <param name="value">The enum value to extract information from.</param>
        /// <returns>Value descibing the enum passed in.</returns>
        public static string GetEnumDescription(System.Enum value)
        {
            // A numeric value with no named member, such as an unknown native code cast to the
            // enum, makes GetField return null and gives "Unknown error".
            System.Reflection.FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
            if (fieldInfo == null)
            {
                return "Unknown error";
            }

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                // Only the first Description attribute is used.
                return attributes[0].Description;
            }

            // A named member without a Description attribute falls back to its name.
            return value.ToString();
        }

        /// <summary>
        /// Sets the remote server.
        /// </summary>
        /// <param name="value">Server to configure against.</param>
        public void SetRemoteServer(string value)
        {
            if (flxActCommonHandleSetRemoteServer(this.Handle, value) == FlexFalse)
            {
                throw new SetServerException(this.GetErrorMessage());
            }
        }

        /// <summary>
        /// Gets the remote server.
        /// </summary>
        /// <returns>The server configured against.</returns>
        public string GetRemoteServer()
        {
            return Marshal.PtrToStringAnsi(flxActCommonHandleGetRemoteServer(this.Handle));
        }

        /// <summary>
        /// Sets the communication type.
        /// </summary>
        /// <param name="value">Reset of auto discovery.</param>
        public void SetCommunicationType(CommunicationTypes value)
        {
            if (flxActCommonHandleSetCommType(this.Handle, value) == FlexFalse)
            {
                throw new SetCommunicationTypeException(this.GetErrorMessage());
            }
        }

        /// <summary>
        /// Gets the communication type.
        /// </summary>
        /// <returns>The communication type.</returns>
        public CommunicationTypes GetCommunicationType()
        {
            return flxActCommonHandleGetCommType(this.Handle);
        }

        /// <summary>
        /// Sets the callback procedure.
        /// </summary>
        /// <param name="callback">A callback function pointer.</param>
        /// <param name="callerData">A callback data pointer.</param>
        public void SetStatusCallback(StatusCallback callback, IntPtr callerData)
        {
            this.statusCallback = callback;
            if (flxActCommonHandleSetStatusCallback(this.Handle, callback, callerData) == FlexFalse)
            {
                throw new SetCallbackException(this.GetErrorMessage());
            }
        }

        /// <summary>
        /// Sets the proxy convenience method.
        /// </summary>
        /// <param name="host">The proxy hostname.</param>
        /// <param name="port">The port number.</param>
        /// <param name="userid">Optional proxy logon userid.</param>
        /// <param name="password">Used with the user id.</param>
        public void SetProxy(String host, int port, String userid, String password)
        {
            // The int port is cast to UInt64; a negative port sign-extends to a very large value
            // rather than failing in managed code.
            if (flxActCommonHandleSetProxyDetails(this.Handle, (UInt64)port, host, userid, password) == FlexFalse)
            {
                throw new SetProxyException(this.GetErrorMessage());
            }
        }

        /// <summary>
        /// Display an error message.
        /// </summary>
        /// <param name="message">Message to display.</param>
        public static void SaveProductName(string message)
        {
            // Despite the name, this shows an error box titled with the product name, falling back
            // to a resource string when the name is empty.
            string appName = GetProductName();
            if (string.IsNullOrEmpty(appName))
            {
                appName = Properties.Resources.Application;
            }

            // The wrapper around a zero handle gives the message box no owner window.
            System.Windows.Forms.MessageBox.Show(new WindowWrapper(IntPtr.Zero), message, appName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        /// <summary>
        /// Gets the product attribute from the assembly.
        /// </summary>
        /// <returns>The assembly product.</returns>
        public static string GetProductName()
        {
            Assembly a = Assembly.GetEntryAssembly();
            while (a != null)
            {
                // Attribute lookup includes inherited attributes; an assembly without the
                // attribute stops the search and yields an empty string.
                object[] attributes = a.GetCustomAttributes(typeof(AssemblyProductAttribute), true);
                if (attributes != null)
                {
                    if (attributes.Length <= 0)
                    {
                        break;
                    }

                    return (attributes[0] as AssemblyProductAttribute).Product;
                }

                // This line runs only if GetCustomAttributes returned null; it moves to the
                // calling assembly.
                a = Assembly.GetCallingAssembly();
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the company attribute from the assembly.
        /// </summary>
        /// <returns>The assembly company.</returns>
        public static string GetCompanyName()
        {
            // Unlike GetProductName, this starts from the executing assembly, which is this
            // wrapper's own assembly.
            Assembly a = Assembly.GetExecutingAssembly();
            while (a != null)
            {
                object[] attributes = a.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
                if (attributes != null)
                {
                    if (attributes.Length <= 0)
                    {
                        break;
                    }

                    return (attributes[0] as AssemblyCompanyAttribute).Company;
                }

                a = Assembly.GetCallingAssembly();
            }

            return string.Empty;
        }

        /// <summary>
        /// Disposes the library object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the library object.
        /// </summary>
        /// <param name="disposing">Clean up managed resources.</param>
        private void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // A handle that is still zero, from a failed or never called OpenHandle, is not
                // closed, but Cleanup still runs.
                if (!this.Handle.Equals(IntPtr.Zero))
                {
                    // If closing fails, CloseHandleException escapes Dispose before Cleanup runs
                    // and before the object is marked disposed.
                    this.CloseHandle();
                }

                this.Cleanup();
            }

            // The flag is set only after the steps above succeed, so a throwing close leaves the
            // object able to retry disposal.
            this.disposed = true;
        }
    }
}
