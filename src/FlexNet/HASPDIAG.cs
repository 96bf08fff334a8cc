/*
 * Wraps native calls into the lmgract library to read and format one product license record, add
 * trial license sources and repair local storage, and query virtualization status. Each wrapper is
 * a FlexObject. ProductLicenseSpecification's Handle is passed in by the caller. TrialLicensing
 * and VirtualizationLibrary copy their Handle from the owning CommonLibrary when constructed.
 * Native string results are marshalled as ANSI text, and numeric results are cast to TrustFlags or
 * FulfillmentTypes or compared with zero. Failures in the trial and virtualization wrappers become
 * exceptions whose message is CommonLibrary.GetEnumDescription of AppLibrary.GetError().ErrorCode.
 */
using System;


using System.Globalization;


using System.Linq;

using System.Text;

namespace FlexNet
{
	/// <summary>
	/// Read-only view over one native license record. Every getter queries the native library again
	/// through Handle, so no value is cached and ToString makes many native calls.
	/// </summary>
	internal class ProductLicenseSpecification : FlexObject
	{
		/// <summary>
		/// Each native getter takes the record handle and returns either a pointer to ANSI text or
		/// an unsigned integer; this class only reads the returned pointers.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern IntPtr flxActCommonProdLicSpcFeatureLineGet(IntPtr prodLicenseSpecHandle);

		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern IntPtr flxActCommonProdLicSpcFulfillmentIdGet(IntPtr prodLicenseSpecHandle);

		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActCommonProdLicSpcTrustFlagsGet(IntPtr prodLicenseSpecHandle);

		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActCommonProdLicSpcFulfillmentTypeGet(IntPtr prodLicenseSpecHandle);

		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern IntPtr flxActCommonProdLicSpcProductIdGet(IntPtr prodLicenseSpecHandle);

		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern IntPtr flxActCommonProdLicSpcEntitlementIdGet(IntPtr prodLicenseSpecHandle);

		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern IntPtr flxActCommonProdLicSpcSuiteIdGet(IntPtr prodLicenseSpecHandle);

		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern IntPtr flxActCommonProdLicSpcExpDateGet(IntPtr prodLicenseSpecHandle);

		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActCommonProdLicSpcIsDisabled(IntPtr prodLicenseSpecHandle);

		/// <summary>
		/// The server name is marshalled as ANSI text, and PopulateRecordFromServer reads a zero
		/// result as success.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActCommonProdLicSpcPopulateFRFromServerTS(IntPtr prodLicenseSpecHandle, string LicenseServer);

		/// <summary>
		/// The base constructor receives null as its second argument; Handle is set afterwards from
		/// the caller's value.
		/// </summary>
		public ProductLicenseSpecification(CommonLibrary library, IntPtr handle)
			: base(library, null)
		{
			Handle = handle;
		}

		public string FulfillmentId()
		{
			string result = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(flxActCommonProdLicSpcFulfillmentIdGet(Handle));
			return result;
		}

		public string FeatureLine()
		{
			string result = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(flxActCommonProdLicSpcFeatureLineGet(Handle));
			return result;
		}

		public TrustFlags GetTrustFlags()
		{
			// The raw unsigned value is cast straight to TrustFlags with no range check, so bits
			// the enum does not name are kept.
			return (TrustFlags)flxActCommonProdLicSpcTrustFlagsGet(Handle);
		}

		public FulfillmentTypes GetFulfillmentType()
		{
			return (FulfillmentTypes)flxActCommonProdLicSpcFulfillmentTypeGet(Handle);
		}

		/// <summary>
		/// Null and empty product IDs both come back as null, whereas the other ID getters return
		/// whatever PtrToStringAnsi yields.
		/// </summary>
		public string GetProductId()
		{
			string productId = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(flxActCommonProdLicSpcProductIdGet(Handle));
			if (string.IsNullOrEmpty(productId))
			{
				return null;
			}
			return productId;
		}

		public string GetEntitlementId()
		{
			return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(flxActCommonProdLicSpcEntitlementIdGet(Handle));
		}

		public string GetSuiteId()
		{
			return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(flxActCommonProdLicSpcSuiteIdGet(Handle));
		}

		/// <summary>
		/// Returns null for empty text or the literal "permanent". Any other text is parsed with
		/// invariant culture, and text DateTime.Parse cannot read throws FormatException.
		/// </summary>
		public DateTime? GetExpirationDate()
		{
			string text = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(flxActCommonProdLicSpcExpDateGet(Handle));
			if (string.IsNullOrEmpty(text) || text == "permanent")
			{
				return null;
			}
			return DateTime.Parse(text, DateTimeFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// Missing or empty expiration text counts as perpetual, matching the case where
		/// GetExpirationDate returns null.
		/// </summary>
		public bool IsPerpetual()
		{
			string text = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(flxActCommonProdLicSpcExpDateGet(Handle));
			if (!string.IsNullOrEmpty(text))
			{
				return text == "permanent";
			}
			return true;
		}

		/// <summary>
		/// Returns true only when the native call yields zero; failure gives false rather than an
		/// exception, unlike the TrialLicensing methods.
		/// </summary>
		public bool PopulateRecordFromServer(string LicenseServer)
		{
			return flxActCommonProdLicSpcPopulateFRFromServerTS(Handle, LicenseServer) == 0;
		}

		/// <summary>
		/// A zero from the native disabled query means enabled, and any nonzero value means
		/// disabled.
		/// </summary>
		public bool IsEnabled()
		{
			return flxActCommonProdLicSpcIsDisabled(Handle) == 0;
		}

		/// <summary>
		/// Builds a multi-line report that begins and ends with a blank line. Each ID getter is
		/// called twice, once for the emptiness check and once for the printed value, so each is a
		/// separate native call.
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine();
			TrustFlags trustFlags = GetTrustFlags();
			stringBuilder.Append("  Trust Flags: ");
			// AllTrusted is compared as a whole value; any other combination of bits takes the
			// branch that lists flags one by one.
			if (trustFlags != TrustFlags.AllTrusted)
			{
				bool flag = false;
				stringBuilder.Append("  ClockVerificationFlag");
				if ((trustFlags & TrustFlags.RestoreTrusted) != TrustFlags.RestoreTrusted)
				{
					stringBuilder.Append("  ActivationFlag");
					flag = true;
				}
				if ((trustFlags & TrustFlags.HostTrusted) != TrustFlags.HostTrusted)
				{
					if (!flag)
					{
						stringBuilder.Append("  |");
					}
					stringBuilder.Append("  SignatureVerificationFlag");
					flag = true;
				}
				if ((trustFlags & TrustFlags.TimeTrusted) != TrustFlags.TimeTrusted)
				{
					if (!flag)
					{
						stringBuilder.Append("  |");
					}
					stringBuilder.Append("  TimerIntegrityVerificationFlag");
					flag = true;
				}
				stringBuilder.AppendLine();
			}
			else
			{
				stringBuilder.AppendLine("FullyTrusted");
			}
			FulfillmentTypes fulfillmentType = GetFulfillmentType();
			// Fulfillment type values above PublisherOverdraftActivation are reported as Unknown, so a
			// value the enum does not describe never reaches GetEnumDescription.
			if (fulfillmentType > FulfillmentTypes.PublisherOverdraftActivation)
			{
				fulfillmentType = FulfillmentTypes.Unknown;
			}
			// GetEnumDescription turns the possibly clamped fulfillment type into display text.
			stringBuilder.AppendLine("  Fulfillment Type: " + CommonLibrary.GetEnumDescription(fulfillmentType));
			stringBuilder.AppendLine("  Fulfillment State: " + (IsEnabled() ? "Enabled" : "Disabled"));
			stringBuilder.AppendLine("  Fulfillment ID: " + (!string.IsNullOrEmpty(FulfillmentId()) ? FulfillmentId() : "Unknown"));
			stringBuilder.AppendLine("  Entitlement ID: " + (!string.IsNullOrEmpty(GetEntitlementId()) ? GetEntitlementId() : "Unknown"));
			stringBuilder.AppendLine("  Product ID: " + (!string.IsNullOrEmpty(GetProductId()) ? GetProductId() : "Unknown"));
			stringBuilder.AppendLine("  Suite ID: " + (!string.IsNullOrEmpty(GetSuiteId()) ? GetSuiteId() : "Unknown"));
			stringBuilder.Append("  Expiration Date: ");
			// IsPerpetual and GetExpirationDate each read the expiration text from the native
			// record again; a non-permanent date is printed in the fixed yyyy-MM-dd pattern.
			if (IsPerpetual())
			{
				stringBuilder.AppendLine("Permanent");
			}
			else
			{
				DateTime? value = GetExpirationDate();
				string text2 = ((!value.HasValue) ? "Unknown" : Convert.ToDateTime(value).ToString("yyyy-MM-dd"));
				stringBuilder.AppendLine(text2);
			}
			stringBuilder.AppendLine("  Feature Line: ");
			stringBuilder.AppendLine((!string.IsNullOrEmpty(FeatureLine())) ? FeatureLine() : "Unknown");
			stringBuilder.AppendLine();
			return stringBuilder.ToString();
		}
	}
	/// <summary>
	/// Takes the CommonLibrary's own handle as Handle, but each public method receives a handle
	/// parameter that shadows the Handle property inside its body, so the native calls use the
	/// caller's value.
	/// </summary>
	internal class TrialLicensing : FlexObject
	{
		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActCommonLicSpcAddASRFromBuffer(IntPtr handle, string ASRString);

		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActCommonLicSpcAddASRs(IntPtr handle, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string ASRPath);

		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActCommonRepairLocalTrustedStorage(IntPtr handle);

		public TrialLicensing(CommonLibrary library)
			: base(library, null)
		{
			Handle = AppLibrary.Handle;
		}

		public bool RepairTrustedStorage(IntPtr Handle)
		{
			if (flxActCommonRepairLocalTrustedStorage(Handle) == 0)
			{
				throw new ActivateTrialLicException(CommonLibrary.GetEnumDescription(AppLibrary.GetError().ErrorCode));
			}
			return false;
		}

		/// <summary>
		/// Throws ActivateTrialLicException when the native call returns zero. The message is the
		/// description of AppLibrary's current error code, read right after the failing call.
		/// </summary>
		public void AddAsrFromBuffer(IntPtr Handle, string ASRString)
		{
			if (flxActCommonLicSpcAddASRFromBuffer(Handle, ASRString) == 0)
			{
				throw new ActivateTrialLicException(CommonLibrary.GetEnumDescription(AppLibrary.GetError().ErrorCode));
			}
		}

		/// <summary>
		/// Same failure handling as AddAsrFromBuffer; here the path is marshalled explicitly as an
		/// LPStr.
		/// </summary>
		public void AddAsrsFromPath(IntPtr Handle, string ASRPath)
		{
			if (flxActCommonLicSpcAddASRs(Handle, ASRPath) == 0)
			{
				throw new ActivateTrialLicException(CommonLibrary.GetEnumDescription(AppLibrary.GetError().ErrorCode));
			}
		}
	}
	/// <summary>
	/// Carries only a message; each TrialLicensing method throws it when its native call returns
	/// zero.
	/// </summary>
	internal class ActivateTrialLicException : Exception
	{
		public ActivateTrialLicException()
		{
		}

		public ActivateTrialLicException(string message)
			: base(message)
		{
		}
	}
	/// <summary>
	/// Shares the CommonLibrary handle in the same way as TrialLicensing.
	/// </summary>
	internal class VirtualizationLibrary : FlexObject
	{
		[System.Runtime.InteropServices.DllImport("lmgract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		private static extern uint flxActCommonVirtualStatusGet(IntPtr handle, out uint bVirtual);

		public VirtualizationLibrary(CommonLibrary library)
			: base(library, null)
		{
			Handle = AppLibrary.Handle;
		}

		public bool IsVirtualized()
		{
			uint bVirtual = 1u;
			// A zero return from the native status query throws VirtualizationLibraryException,
			// carrying the current error description, before bVirtual is inspected.
			if (flxActCommonVirtualStatusGet(Handle, out bVirtual) == 0)
			{
				throw new VirtualizationLibraryException(CommonLibrary.GetEnumDescription(AppLibrary.GetError().ErrorCode));
			}
			return bVirtual > 1u;
		}
	}
	/// <summary>
	/// Message-only exception raised by IsVirtualized when the native status query fails.
	/// </summary>
	internal class VirtualizationLibraryException : Exception
	{
		public VirtualizationLibraryException()
		{
		}

		public VirtualizationLibraryException(string message)
			: base(message)
		{
		}
	}
}
