/*
 * Wraps a native licensing library through platform invoke: static methods read machine
 * identifiers, list feature names and their settings, and check floating licenses out and in. None
 * of the imported functions takes a handle, so the init, job, path-attribute and cleanup calls act
 * on state held inside the native library and shared by every call, and this class does not
 * enforce any order among them. Most calls that return a status turn anything but Success into a
 * FeatureException whose message is that status's description. Checkout instead returns its code
 * to the caller, and FreeJob and CleanupHandle discard theirs.
 */
namespace FlexNet
{
	using System;
	using System.Runtime.InteropServices;
	using System.Collections.Generic;

	#region Feature structure definition

    /// <summary>
    /// Three ANSI string pointers laid out one after another, so Marshal.PtrToStructure can copy
    /// the struct straight out of native memory; the field order must match the native layout.
    /// </summary>
    internal struct VolumnInfo
    {
        [MarshalAs(UnmanagedType.LPStr)] public string DiskSerial;
        [MarshalAs(UnmanagedType.LPStr)] public string DiskLabel;
        [MarshalAs(UnmanagedType.LPStr)] public string DiskPath;

        public VolumnInfo(string DiskSerial, string DiskLabel, string DiskPath)
        {
            this.DiskSerial = DiskSerial;
            this.DiskLabel  = DiskLabel;
            this.DiskPath   = DiskPath;
        }
    }

    #endregion

    /// <summary>
    /// Holds no instance state: every wrapper is static and forwards to the native library.
    /// </summary>
    internal class Feature
	{
		#region Exception Definition

		/// <summary>
		/// Thrown by the wrappers whose native status is not Success; the message is the text
		/// returned by CommonLibrary.GetEnumDescription for that status.
		/// </summary>
		public class FeatureException : Exception
		{
			public FeatureException()
			{
			}
			public FeatureException(string message)
				: base(message)
			{
			}
		}
		#endregion

		// Error handling
		public enum FlexResult
		{
			/// <summary>
			/// The imports declare their return type as this enum, so these numeric values must
			/// equal the codes the native functions return; the Description texts become exception
			/// messages.
			/// </summary>
			[System.ComponentModel.Description("Success")]
			Success         = 0,    // Success

			[System.ComponentModel.Description("Routine failed")]
			RoutineFailed   = 1,    // Routine failed

			[System.ComponentModel.Description("Invalid handler")]
			InvalidHandler  = 2,    // Invalid handler

			[System.ComponentModel.Description("Null pointer")]
			NullPointer     = 3     // Null pointer
		};

		/// <summary>
		/// Version string sent with every checkout made through CheckoutFeature and
		/// CheckoutFeatureCount.
		/// </summary>
		public const string VersionString = "1.0";

		public const int VersionNumber = 1;

        /// <summary>
        /// Returns a pointer to an ANSI string held by the native side; the wrappers only copy it
        /// and never free it.
        /// </summary>
        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_GetFlexID", CharSet = CharSet.Ansi)]
		static extern IntPtr FNP_GetFlexID();

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_GetHostID", CharSet = CharSet.Ansi)]
		static extern IntPtr FNP_GetHostID();

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_GetDiskSN", CharSet = CharSet.Ansi)]
		static extern IntPtr FNP_GetDiskSN();

        /// <summary>
        /// The string array is marshaled in both directions so the native function can fill its
        /// slots, with size telling it how many there are.
        /// </summary>
        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_FeatureList", CharSet = CharSet.Ansi)]
        static extern int FNP_FeatureList([In, Out] string[] list, [In] int size);

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_FeatureConfig", CharSet = CharSet.Ansi)]
        static extern int FNP_FeatureConfig([In, Out] string[] list, [In] string feature);

        /// <summary>
        /// Returns a raw int rather than FlexResult because CheckoutFeatureVersion casts it to the
        /// caller-facing FLEX_ERROR enum.
        /// </summary>
        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_checkout", CharSet = CharSet.Ansi)]
		static extern int FNP_checkout(string FeatureName, string FeatureVersion, int NumberOfLicenses);

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_checkin", CharSet = CharSet.Ansi)]
		static extern FlexResult FNP_checkin(string FeatureName);

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_heartbeat", CharSet = CharSet.Ansi)]
		static extern FlexResult FNP_heartbeat();

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_errstring", CharSet = CharSet.Ansi)]
		static extern IntPtr FNP_errstring();

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_perror", CharSet = CharSet.Ansi)]
		static extern FlexResult FNP_perror(string szErrStr);

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_InitHandle", CharSet = CharSet.Ansi)]
		static extern FlexResult FNP_InitHandle();

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_CreateJob", CharSet = CharSet.Ansi)]
		static extern FlexResult FNP_CreateJob();

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_SetAttr", CharSet = CharSet.Ansi)]
		static extern FlexResult FNP_SetAttr(string LicPath);

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_CleanupHandle", CharSet = CharSet.Ansi)]
		static extern FlexResult FNP_CleanupHandle();

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_FreeJob", CharSet = CharSet.Ansi)]
		static extern FlexResult FNP_FreeJob();

        [DllImport("DSILICLB.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FNP_GetVersion", CharSet = CharSet.Ansi)]
		static extern IntPtr FNP_GetVersion();

		#region Public Static Methods

		/// <summary>
		/// Returns the Flex ID.
		/// </summary>
		public static string GetFlexId()
		{
			IntPtr p;

			// Assigning inside the condition lets one expression both test and convert the
			// pointer; a zero pointer yields an empty string rather than null.
			return ( ( p = FNP_GetFlexID() ) != IntPtr.Zero ) ? Marshal.PtrToStringAnsi( p ): "" ;
		}

		/// <summary>
		/// Returns the Flex Host ID.
		/// </summary>
		public static string GetHostId()
		{
			IntPtr p;

			return ( ( p = FNP_GetHostID() ) != IntPtr.Zero ) ? Marshal.PtrToStringAnsi( p ): "" ;
		}

        public static VolumnInfo GetHostVolumeInfo()
        {
            IntPtr p;

            // Copies a VolumnInfo out of the memory at the returned pointer; on a zero pointer the
            // default struct comes back with all three strings null.
            return( ( p = FNP_GetHostID() ) != IntPtr.Zero ) ? (VolumnInfo)Marshal.PtrToStructure( p, typeof( VolumnInfo ) ): new VolumnInfo();
        }

        public static string[] GetFeatureList()
        {
            // Seven slots is the most the native call is told it may fill.
            string[] list = new string[ 7 ];

            FNP_FeatureList( list, 7 );

            List<string> tokenList = new List<string>();

            // Entries are taken in order up to the first null, empty or whitespace slot, and later
            // slots are ignored even if filled. For example, slots A, B, null, D give the array A,
            // B.
            foreach( var feature in list )
            {
                if( string.IsNullOrWhiteSpace( feature ) )
                {
                    break;
                }

                tokenList.Add( feature );
            }

            return tokenList.ToArray();
        }

        public static string[] GetFeatureConfig( string feature )
        {
            // Unlike GetFeatureList, the 32-slot array is returned untrimmed, so slots the native
            // call leaves unfilled stay null and callers must skip them.
            string[] list = new string[ 32 ];

            FNP_FeatureConfig( list, feature );

            return list;
        }

		/// <summary>
		/// Check out a single floating license
		/// </summary>
		public static EVRALIX.Licensing.FLEX_ERROR CheckoutFeature( string FeatureName )
		{
			// One license at version 1.0; a failed checkout comes back as a code and is not
			// thrown.
			return CheckoutFeatureVersion( FeatureName, VersionString, 1 );
		}

		/// <summary>
		/// Check out a floating license
		/// </summary>
		public static EVRALIX.Licensing.FLEX_ERROR CheckoutFeatureCount( string FeatureName, int NumberOfLicesnses )
		{
			return CheckoutFeatureVersion( FeatureName, VersionString, NumberOfLicesnses );
		}

		/// <summary>
		/// Initializes the flex handle
		/// </summary>
		public static void InitHandle()
		{
			// Returning normally means the native call reported Success; any other status becomes
			// a FeatureException.
			FlexResult stat = FNP_InitHandle();

			if( stat != FlexResult.Success )
			{
				throw new FeatureException( CommonLibrary.GetEnumDescription( stat ) );
			}
		}

		public static void CreateJob()
		{
			FlexResult stat = FNP_CreateJob();

			if( stat != FlexResult.Success )
			{
				throw new FeatureException( CommonLibrary.GetEnumDescription( stat ) );
			}
		}


		public static void SetAttribute()
		{
			// The license path is a fixed literal, so a different install location needs a change
			// here.
			string szTrialLicensePath = @"C:\Program Files (x86)\EVRALIX\EVRALIXLicSvc";

			FlexResult stat = FNP_SetAttr( szTrialLicensePath );

			if( stat != FlexResult.Success )
			{
				throw new FeatureException( CommonLibrary.GetEnumDescription( stat ) );
			}
		}


		/// <summary>
		/// Returns the flex software library version
		/// </summary>
		public static string GetVersion()
		{
			// There is no zero check here, and PtrToStringAnsi returns null for a zero pointer, so
			// unlike the other string getters this can return null.
			return Marshal.PtrToStringAnsi( FNP_GetVersion() );
		}

		public static void FreeJob()
		{
			// The native status is ignored, so a failed release raises nothing.
			FNP_FreeJob();
		}

		/// <summary>
		/// Cleanup Flex handle to release memory
		/// </summary>
		public static void CleanupHandle()
		{
			FNP_CleanupHandle();
		}


		/// <summary>
		/// Check out a floating license
		/// </summary>
		public static EVRALIX.Licensing.FLEX_ERROR CheckoutFeatureVersion( string FeatureName, string FeatureVersion, int NumberOfLicesnses )
		{
            // The native int is cast straight to FLEX_ERROR; codes with no matching member still
            // pass through as plain numeric values.
            return (EVRALIX.Licensing.FLEX_ERROR) FNP_checkout(FeatureName, FeatureVersion, NumberOfLicesnses);
		}

		/// <summary>
		/// Check in a floating license
		/// </summary>
		public static void CheckinFeature( string FeatureName )
		{
			// Unlike checkout, check-in reports failure by throwing rather than by returning a
			// code.
			FlexResult stat = FNP_checkin( FeatureName );

			if( stat != FlexResult.Success )
			{
				throw new FeatureException( CommonLibrary.GetEnumDescription( stat ) );
			}
		}

		/// <summary>
		/// Return flex errors
		/// </summary>
		public static string GetErrorString()
		{
			IntPtr p;

			// Reads the native library's current error text, returning an empty string when no
			// pointer is given.
			return ( ( p = FNP_errstring() ) != IntPtr.Zero ) ? Marshal.PtrToStringAnsi( p ) : "";
		}

		#endregion
	}
}
