/*
 * Wraps a native license specification object whose pointer lives in FlexObject's Handle field.
 * The constructor creates it under the common library's handle, four populate methods fill it (two
 * of them from a given entitlement, product and server), and its products are then read by count
 * and by index. Every native call that returns a uint treats 0 as failure and throws an exception
 * type specific to that step, carrying AppLibrary.GetErrorMessage(). Disposing the object calls
 * flxActCommonLicSpcDelete once on a nonzero Handle and then zeroes it.
 */
using System;
using System.Runtime.InteropServices;

namespace FlexNet
{
	/// <summary>
	/// Each native step has its own exception type so callers can tell by type which step failed;
	/// each one carries only a message.
	/// </summary>
	class CreateLicenseSpecException : Exception
    {
        public CreateLicenseSpecException()
        {
        }
        public CreateLicenseSpecException(string message)
            : base(message)
        {
        }
    }

	class LicenseSpecPopulateFromTSException : Exception
    {
        public LicenseSpecPopulateFromTSException()
        {
        }
        public LicenseSpecPopulateFromTSException(string message)
            : base(message)
        {
        }
    }

	class LicenseSpecPopulateAllFromTSException : Exception
    {
        public LicenseSpecPopulateAllFromTSException()
        {
        }
        public LicenseSpecPopulateAllFromTSException(string message)
            : base(message)
        {
        }
    }

	class LicSpcPopulateFromServerTSException : Exception
    {
        public LicSpcPopulateFromServerTSException()
        {
        }
        public LicSpcPopulateFromServerTSException(string message)
            : base(message)
        {
        }
    }

	class LicSpcPopulateAllFromServerTSException : Exception
    {
        public LicSpcPopulateAllFromServerTSException()
        {
        }
        public LicSpcPopulateAllFromServerTSException(string message)
            : base(message)
        {
        }
    }

	class LicenseSpecGetException : Exception
    {
        public LicenseSpecGetException()
        {
        }
        public LicenseSpecGetException(string message)
            : base(message)
        {
        }
    }

    internal class LicenseSpecification : FlexObject
    {
        /// <summary>
        /// A nonzero return means success, with the new object's pointer written through the out
        /// parameter.
        /// </summary>
        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActCommonLicSpcCreate", CharSet = CharSet.Ansi)]
        static extern uint flxActCommonLicSpcCreate(IntPtr handle, out IntPtr licenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActCommonLicSpcDelete", CharSet = CharSet.Ansi)]
        static extern void flxActCommonLicSpcDelete(IntPtr licenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActCommonLicSpcPopulateFromTS", CharSet = CharSet.Ansi)]
        static extern uint flxActCommonLicSpcPopulateFromTS(IntPtr licenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActCommonLicSpcPopulateAllFromTS", CharSet = CharSet.Ansi)]
        static extern uint flxActCommonLicSpcPopulateAllFromTS(IntPtr licenseSpecHandle);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActCommonLicSpcPopulateFromServerTS", CharSet = CharSet.Ansi)]
        static extern uint flxActCommonLicSpcPopulateFromServerTS(IntPtr licenseSpecHandle, string EntitlementID, string ProductID, string LicenseServer);

        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActCommonLicSpcPopulateAllFromServerTS", CharSet = CharSet.Ansi)]
        static extern uint flxActCommonLicSpcPopulateAllFromServerTS(IntPtr licenseSpecHandle, string EntitlementID, string ProductID, string LicenseServer);


        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActCommonLicSpcGetNumberProducts", CharSet = CharSet.Ansi)]
        static extern uint flxActCommonLicSpcGetNumberProducts(IntPtr licenseSpecHandle);

        /// <summary>
        /// Returns a zero pointer on failure, which GetProduct turns into an exception.
        /// </summary>
        [DllImport("lmgract.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "flxActCommonLicSpcGet", CharSet = CharSet.Ansi)]
        static extern IntPtr flxActCommonLicSpcGet(IntPtr licenseSpecHandle, int index);

        /// <summary>
        /// Passing flxActCommonLicSpcDelete to the base constructor is what lets Dispose release
        /// the native object.
        /// </summary>
        public LicenseSpecification(CommonLibrary commonLibrary)
            : base(commonLibrary, new ReleaseHandler(flxActCommonLicSpcDelete))
        {
            // The new pointer is written straight into the inherited Handle field, with
            // AppLibrary.Handle passed as the parent handle.
            if (flxActCommonLicSpcCreate(AppLibrary.Handle, out Handle) == 0)
            {

                throw new CreateLicenseSpecException(AppLibrary.GetErrorMessage());
            }
        }

        public void PopulateFromTS()
        {
            // A return of 0 means failure and is reported through the library's last error
            // message.
            if (flxActCommonLicSpcPopulateFromTS(Handle) == 0)
            {
                throw new LicenseSpecPopulateFromTSException(AppLibrary.GetErrorMessage());
            }
        }

        public void PopulateAllFromTS()
        {
            if (flxActCommonLicSpcPopulateAllFromTS(Handle) == 0)
            {
                throw new LicenseSpecPopulateAllFromTSException(AppLibrary.GetErrorMessage());
            }
        }

        public void PopulateFromServerTS(string EntitlementID, string ProductID, string LicenseServer)
        {
            // The three strings go to the native call as ANSI text in the order entitlement,
            // product, server.
            if (flxActCommonLicSpcPopulateFromServerTS(Handle, EntitlementID, ProductID, LicenseServer) == 0)
            {
                throw new LicSpcPopulateFromServerTSException(AppLibrary.GetErrorMessage());
            }
        }

        public void PopulateAllFromServerTS(string EntitlementID, string ProductID, string LicenseServer)
        {
            if (flxActCommonLicSpcPopulateAllFromServerTS(Handle, EntitlementID, ProductID, LicenseServer) == 0)
            {
                throw new LicSpcPopulateAllFromServerTSException(AppLibrary.GetErrorMessage());
            }
        }

        public uint GetNumberProducts()
        {
            // There is no failure check, so a count of 0 is returned as is and callers must handle
            // an empty specification themselves.
            return flxActCommonLicSpcGetNumberProducts(Handle);
        }

        public ProductLicenseSpecification GetProduct(int index)
        {
            // The index is not checked against GetNumberProducts here; a zero pointer from the
            // native call becomes a LicenseSpecGetException.
            IntPtr IntHandle = flxActCommonLicSpcGet(Handle, index);
            if (IntHandle == IntPtr.Zero)
            {
                throw new LicenseSpecGetException(AppLibrary.GetErrorMessage());
            }

            // The product wrapper receives the same AppLibrary together with the raw native
            // pointer.
            return new ProductLicenseSpecification(AppLibrary, IntHandle);
        }
    }
}
