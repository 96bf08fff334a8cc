/*
 * Carries an activation error code together with two unsigned detail values.
 */
namespace FlexNet
{
#pragma warning disable IDE1006 // Naming Styles
	internal struct ActivationError
	{
		public ActivationErrors ErrorCode;
		public uint PrimaryDetail;
		public uint SecondaryDetail;
	}
#pragma warning restore IDE1006 // Naming Styles
}
