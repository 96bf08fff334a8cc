namespace FlexNet
{
	/// <summary>Licensing library codes the activation code tests for.</summary>
	internal static class ActivationConstants
	{
		internal enum LicensingErrorCodes : uint
		{
			/// <summary>Trusted storage is out of step with the licence server; numbered past the ActivationErrors range.</summary>
			LSERROR_CODE_TSSYNCERROR = 50055,
		}
	}
}
