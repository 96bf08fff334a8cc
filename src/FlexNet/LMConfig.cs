/*
 * Value type describing one license configuration entry: its kind, feature, version, daemon, date
 * strings, user count and code string. Copies are independent because it is a struct.
 */
using System.Security.Cryptography;

namespace EVRALIX.FlexNet
{
	internal struct LMConfig
	{
        public ConfigType ConfigType { get; set; }
        public string FeatureName { get; set; }
        public string Version { get; set; }
        public string Daemon { get; set; }
        public string ExpirationDate { get; set; }
        public string StartDate { get; set; }
        public int NumberOfUsers { get; set; }
        public string EncyrptionCode { get; set; }
	}
}
