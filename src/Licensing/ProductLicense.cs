/*
 * Decides whether a product is licensed by asking the FlexNet library to check out a named feature
 * at a caller-supplied version. IsProductLicensed maps each handled LicensedProduct to a feature
 * name, or to two names in sequence for WorkbenchAPI. It passes them to
 * CheckFlexNetFeatureLicense, which returns the raw FLEX_ERROR and reports a boolean through an
 * out parameter. CheckLicense is a separate path through the License class. Atml exposes this
 * assembly's version.
 */
using EVRALIX.FlexNet;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace EVRALIX.Licensing
{
    /// <summary>
    /// Licensing utility class
    /// </summary>
    internal static class ProductLicense
    {
        /// <summary>
        /// Keeps the first three characters of "Major.Minor.Build", so version 3.2.15 gives "3.2".
        /// </summary>
        private static string RTAT_VERSION = $"{Atml.Version.Major}.{Atml.Version.Minor}.{Atml.Version.Build}".Substring(0, 3);
        /// <summary>
        /// Same computation as RTAT_VERSION, so the two hold equal strings.
        /// </summary>
        private static string WB_VERSION = $"{Atml.Version.Major}.{Atml.Version.Minor}.{Atml.Version.Build}".Substring(0, 3);
        private static string API_VERSION = "3.0";
        /// <summary>
        /// Feature name used for AtmlTestResults; calling ToString on a string returns that same
        /// string.
        /// </summary>
        private static readonly string ATMLLicenseProduct = "EVRALIXAtmlClient".ToString();
        private static readonly string ATMLLicenseVersion = "3.0";
        private static readonly string PDELLicenseProduct = "EVRALIXPdelClient".ToString();
        private static readonly string PDELLicenseVersion = "3.0";

        #region Licensing utility functions


        /// <summary>
        /// For a given product and version checks to see if we are licensed
        /// </summary>
        /// <param name="licenseProduct"></param>
        /// <param name="licenseVersion"></param>
        /// <returns></returns>
        private static bool CheckLicense(string licenseProduct, string licenseVersion)
        {
            // Starts false, so an exception from the License class, swallowed by the empty catch
            // below, yields unlicensed.
            bool isLicensed = false;
            try
            {
                License license = new License();
                FLEX_ERROR status;
                // A return of 0 from ValidateLicense counts as licensed at once; otherwise the out
                // status decides.
                if ((license.ValidateLicense(licenseProduct, licenseVersion, out status)) == 0)
                {
                    return true;
                }
                else
                {
                    // A status of 1 also counts as licensed; any other status leaves false.
                    isLicensed = (status == (FLEX_ERROR)1) ? true : false;
                }

            }
            catch
            {
            }
            return isLicensed;
        }

        #endregion

        #region FlexNet functions

        /// <summary>
        /// Checks to see if the specifed feature is licensed
        /// </summary>
        /// <param name="licenseProduct"></param>
        /// <param name="licenseVersion"></param>
        /// <param name="isLicensed"></param>
        /// <returns></returns>
        private static FLEX_ERROR CheckFlexNetFeatureLicense(string licenseProduct, string licenseVersion, out bool isLicensed)
        {
            // errorCode is returned only from the catch, so on an exception the caller gets the
            // enum default together with isLicensed false.
            FLEX_ERROR errorCode = default(FLEX_ERROR);
            FLEX_ERROR flexError = default(FLEX_ERROR);
            try
            {
                flexError = global::FlexNet.Feature.CheckoutFeatureVersion(licenseProduct, licenseVersion, 0);
                // Any result other than the enum default counts as licensed here.
                // IsProductLicensed further requires exactly 1 before the second WorkbenchAPI
                // check.
                isLicensed = flexError != default(FLEX_ERROR) ? true : false;
            }
            catch (Exception ex)
            {
                // Logs the exception and returns an unlicensed result instead of propagating it.
                ExceptionLogger.LogException(ex);
                isLicensed = false;
                return errorCode;
            }
            return flexError;
        }

        /// <summary>
        /// Checks to see if the specified product is licensed
        /// </summary>
        /// <param name="licensedProduct"></param>
        /// <param name="licenseVersion"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public static bool IsProductLicensed(LicensedProduct licensedProduct, string licenseVersion, out FLEX_ERROR errorCode)
        {
            // Starts true, so a product with no case below, such as WorkbenchPreview, returns true
            // with errorCode at the default.
            bool isLicensed = true;
            errorCode = default(FLEX_ERROR);
            // Constructs a WBLicenseManager2 and discards it; any effect comes from its
            // constructor.
            new WBLicenseManager2();
            switch (licensedProduct)
            {
                case LicensedProduct.RunTimeAuthoring:
                    // Feature names for these cases come from StringResolver, and the numbers are
                    // its lookup keys.
                    errorCode = CheckFlexNetFeatureLicense(StringResolver.GetString(114899), licenseVersion, out isLicensed);
                    break;
                case LicensedProduct.EVRALIXWorkbench:
                    errorCode = CheckFlexNetFeatureLicense(StringResolver.GetString(114743), licenseVersion, out isLicensed);
                    break;
                case LicensedProduct.WorkbenchAPI:
                    errorCode = CheckFlexNetFeatureLicense(StringResolver.GetString(114743), licenseVersion, out isLicensed);
                    // The second feature is checked only when the first returned exactly 1 and
                    // counted as licensed. Its result then overwrites both outputs; otherwise the
                    // first result stands.
                    if (errorCode == (FLEX_ERROR)1 && isLicensed)
                    {
                        errorCode = CheckFlexNetFeatureLicense(StringResolver.GetString(114706), licenseVersion, out isLicensed);
                    }
                    break;
                case LicensedProduct.WBDataAdmin:
                    errorCode = CheckFlexNetFeatureLicense(StringResolver.GetString(114713), licenseVersion, out isLicensed);
                    break;
                case LicensedProduct.WorkbenchDatabase:
                    errorCode = CheckFlexNetFeatureLicense(StringResolver.GetString(114797), licenseVersion, out isLicensed);
                    break;
                case LicensedProduct.AtmlTestResults:
                    // Uses the fixed feature name above with the version the caller passed in.
                    errorCode = CheckFlexNetFeatureLicense(ATMLLicenseProduct, licenseVersion, out isLicensed);
                    break;
                case LicensedProduct.PdelTestResults:
                    errorCode = CheckFlexNetFeatureLicense(PDELLicenseProduct, licenseVersion, out isLicensed);
                    break;
            }
            return isLicensed;
        }

        #endregion
    }
}

namespace EVRALIX.Licensing
{
    /// <summary>The version the ATML feature names are built from: this program's assembly version.</summary>
    internal static class Atml
    {
        /// <summary>
        /// Read once when Atml is first used; RTAT_VERSION and WB_VERSION are derived from it.
        /// </summary>
        public static readonly Version Version = typeof(Atml).Assembly.GetName().Version;
    }
}
