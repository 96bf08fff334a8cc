using EVRALIX.Project.Diagnostics;
using System;
using System.Linq;
using System.Windows;

namespace EVRALIX.Licensing
{
    /// <summary>
    /// Holds the licensing state for the workbench. Preview mode makes every add-on feature report
    /// as available, whatever the checkouts returned.
    /// </summary>
    internal sealed class WBLicenseManager2 : IWBLicenseManager
    {
        #region license constants
        private static readonly string licenseProduct = "EVRALIXWorkbench";
        private static readonly string productVersion = "20.0";
        private static readonly string ATMLLicenseProduct = "ATMLReportEditor";
        /// <summary>
        /// Unlike the product names, the feature version strings are not readonly, so they can be
        /// reassigned at run time.
        /// </summary>
        private static string ATMLLicenseVersion = "20.0";

        private static readonly string PDELLicenseProduct = "PDEL";
        /// <summary>
        /// This field only ever holds "Standard" or "Professional". It starts at "Standard" and is
        /// reset to it by ReloadLicense.
        /// </summary>
        private string _pdelLicenseLevel = "Standard";


        private static readonly string WBDataProduct = "WBData";
        private static string WBDataVersion = "20.0";

        private static readonly string DynamicReasoner = "DynamicReasoner";
        private static string DynReasVersion = "20.0";

        private static readonly string SEDO = "SEDO";
        private static string SEDO_Version = "20.0";
        #endregion license constants

        #region private fields

        private bool _isLicensed = false;
        private bool _atmlTestResultsAvailable;
        private bool _pdelTestResultsAvailable;

        private bool _databaseLicenseAvailable;

        private bool _dynamicReasonerLicenseAvailable;
        private bool _isPreview = false;
        private bool _isAPI = false;
        private bool _isSEDOLicensed = false;
        #endregion private fields

        #region properties
        public bool IsLicensed
        {
            get
            {
                return _isLicensed;
            }
            set
            {
                _isLicensed = value;
            }
        }

        public bool IsPreview
        {
            get
            {
                return this._isPreview;
            }
            set
            {
                _isPreview = value;
            }
        }

        public bool IsAPI
        {
            get
            {
                return this._isAPI;
            }
            set
            {
                _isAPI = value;
            }
        }

        /// <summary>
        /// This is true only when neither preview nor scripting mode is set.
        /// </summary>
        public bool IsNotPreviewOrAPI
        {
            get
            {
                return !_isPreview && !_isAPI;
            }
        }

        public bool IsSEDOLicensed
        {
            get
            {
                return _isSEDOLicensed;
            }
        }

        /// <summary>
        /// Preview takes precedence: when both _isPreview and _isAPI are set, the result is
        /// WorkbenchPreview.
        /// </summary>
        public LicensedProduct LicensedProduct
        {
            get
            {
                if (_isPreview)
                {
                    return LicensedProduct.WorkbenchPreview;
                }
                if (_isAPI)
                {
                    return LicensedProduct.WorkbenchAPI;
                }
                return LicensedProduct.EVRALIXWorkbench;
            }
        }
        /// <summary>
        /// This always returns true, and the setter discards any value it is given.
        /// </summary>
        public bool Allow400Features
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        /// <summary>
        /// This always returns true, and the setter discards any value it is given.
        /// </summary>
        public bool Allow500Features
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public bool ATMLTestResultsAvailable
        {
            get
            {
                return _atmlTestResultsAvailable || _isPreview;
            }
        }

        public bool PDELTestResultsAvailable
        {
            get
            {
                return (_pdelTestResultsAvailable || _isPreview);
            }
        }

        public string PDELLicenseLevel
        {
            get
            {
                // Preview reports "Standard" even after a "Professional" checkout has succeeded.
                return _isPreview ? "Standard" : _pdelLicenseLevel;
            }
        }

        public bool DatabaseLicenseAvailable
        {
            get
            {
                return _databaseLicenseAvailable || _isPreview;
            }
        }

        public bool DynamicReasonerLicenseAvailable
        {
            get
            {
                return _dynamicReasonerLicenseAvailable || _isPreview;
            }
        }

        public LicensedProduct CallingProduct
        {
            get; set;
        }

        public string CallingVersion
        {
            get; set;
        }
        /// <summary>
        /// Was the product started from the normal Workbench main window, as opposed to the provisional tagging window, or something else, like help?
        /// </summary>
        public bool StartedFromMain
        {
            get; set;
        }

        #endregion properties

        #region methods
        /// <summary>
        /// The add-on features are checked only after the main product checks out with no error. If
        /// the manager is already licensed, no checkout runs and the result is NOERROR.
        /// </summary>
        public void GetLastError(out FLEX_ERROR featurestatus)
        {
            if (!IsLicensed)
            {
                featurestatus = CheckWorkbenchWithLogging();
                if (featurestatus == FLEX_ERROR.LM_NOERROR)
                {
                    CheckWorkbench5ATML();
                    CheckWorkbench5PDEL();
                    CheckWorkbench5Database();
                    CheckWorkbench5DynamicReasoner();
                    CheckWorkbench5SEDO();
                }
            }
            else
            {
                featurestatus = FLEX_ERROR.LM_NOERROR;
            }
        }
        public void GetGlobalFlexError(out FLEX_ERROR featurestatus) => GetLastError(out featurestatus);

        /// <summary>
        /// This follows the same sequence as GetLastError: the main product is checked first, then
        /// each add-on feature when that succeeds.
        /// </summary>
        public void CheckWorkbench4Feature(out FLEX_ERROR featurestatus)
        {
            if (!IsLicensed)
            {
                featurestatus = CheckWorkbenchWithLogging();
                if (featurestatus == FLEX_ERROR.LM_NOERROR)
                {
                    CheckWorkbench5ATML();
                    CheckWorkbench5PDEL();
                    CheckWorkbench5Database();
                    CheckWorkbench5DynamicReasoner();
                    CheckWorkbench5SEDO();
                }
            }
            else
            {
                featurestatus = FLEX_ERROR.LM_NOERROR;
            }
        }

        /// <summary>
        /// This marks the product and every add-on feature as available, with PDEL at "Standard".
        /// SEDO and the preview and scripting modes are left as they are.
        /// </summary>
        public void ClearLicenseState()
        {
            _isLicensed = true;
            _pdelLicenseLevel = "Standard";
            _pdelTestResultsAvailable = true;
            _dynamicReasonerLicenseAvailable = true;
            _databaseLicenseAvailable = true;
            _atmlTestResultsAvailable = true;
        }

        /// <summary>
        /// Only a successful checkout sets _isLicensed. A failure never clears it. Any exception is
        /// reported as FEATURE_CHECKOUT_FAILED and is not logged.
        /// </summary>
        public FLEX_ERROR CheckWorkbench()
        {
            var rc = FLEX_ERROR.LM_NOERROR;
            try
            {
                rc = global::FlexNet.Feature.CheckoutFeatureVersion(licenseProduct, productVersion, 0);
                if (rc == FLEX_ERROR.LM_NOERROR)
                {
                    _isLicensed = true;
                }
            }
            catch
            {
                return FLEX_ERROR.APICALL_FAILED;
            }
            return rc;
        }

        /// <summary>
        /// This matches CheckWorkbench, except that the exception is logged before
        /// FEATURE_CHECKOUT_FAILED is returned.
        /// </summary>
        public FLEX_ERROR CheckWorkbenchWithLogging()
        {
            var rc = FLEX_ERROR.LM_NOERROR;
            try
            {
                rc = global::FlexNet.Feature.CheckoutFeatureVersion(licenseProduct, productVersion, 0);
                if (rc == FLEX_ERROR.LM_NOERROR)
                {
                    _isLicensed = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.Log(ex);
                return FLEX_ERROR.APICALL_FAILED;
            }
            return rc;
        }
        /// <summary>
        /// Success sets the ATML flag. A failed checkout leaves any earlier true value in place.
        /// </summary>
        public FLEX_ERROR CheckWorkbench5ATML()
        {
            var rc = FLEX_ERROR.LM_NOERROR;
            try
            {
                rc = global::FlexNet.Feature.CheckoutFeatureVersion(ATMLLicenseProduct, ATMLLicenseVersion, 0);
                if (rc == FLEX_ERROR.LM_NOERROR)
                {
                    _atmlTestResultsAvailable = true;
                }
            }
            catch
            {
                return FLEX_ERROR.APICALL_FAILED;
            }
            return rc;
        }

        /// <summary>
        /// PDEL stopped handling license levels back in the Workbench 1 days, so this check isn't just being written, it's here for awhile.
        /// Checks the two special PDEL features 'Professional' and 'Standard' to see if the level is elevated.  However, they both are individually
        /// checked for the availability of PDEL features.
        /// </summary>
        /// <returns></returns>
        public FLEX_ERROR CheckWorkbench5PDEL()
        {
            var rc = FLEX_ERROR.LM_NOERROR;
            try
            {
                // Professional is tried first, so a successful checkout here fixes the level at
                // "Professional".
                rc = global::FlexNet.Feature.CheckoutFeatureVersion(PDELLicenseProduct, "Professional", 0);
                if (rc == FLEX_ERROR.LM_NOERROR)
                {
                    _pdelTestResultsAvailable = true;
                    _pdelLicenseLevel = "Professional";
                }

                // This reads the property, not the field, so in preview mode the Standard fallback
                // is skipped entirely. The return code is then whatever the Professional checkout
                // produced.
                if (!PDELTestResultsAvailable)
                {
                    //It turned out that they also wanted the old license to work, which gives you less features
                    try
                    {
                        // A Standard checkout overwrites rc, so the caller sees the outcome of
                        // this second attempt, not the first.
                        rc = global::FlexNet.Feature.CheckoutFeatureVersion(PDELLicenseProduct, "Standard", 0);
                        if (rc == FLEX_ERROR.LM_NOERROR)
                        {
                            _pdelTestResultsAvailable = true;
                            _pdelLicenseLevel = "Standard";
                        }
                    }
                    catch
                    {
                        return FLEX_ERROR.APICALL_FAILED;
                    }
                }
            }
            catch
            {
                return FLEX_ERROR.APICALL_FAILED;
            }
            return rc;
        }
        /// <summary>
        /// this actually means you have Level 6, and can use database license features.
        /// </summary>
        /// <returns></returns>
        public FLEX_ERROR CheckWorkbench5Database()
        {
            // The start value is only the result if the checkout line itself is never reached.
            // Otherwise rc holds the checkout result or the catch path returns.
            var rc = FLEX_ERROR.APICALL_FAILED;
            try
            {
                rc = global::FlexNet.Feature.CheckoutFeatureVersion(WBDataProduct, WBDataVersion, 0);
                if (rc == FLEX_ERROR.LM_NOERROR)
                {
                    _databaseLicenseAvailable = true;
                }
            }
            catch
            {
                return FLEX_ERROR.APICALL_FAILED;
            }
            return rc;
        }
        public FLEX_ERROR CheckWorkbench5DynamicReasoner()
        {
            // The start value is overwritten by the checkout result before the method returns
            // normally.
            var rc = FLEX_ERROR.APICALL_FAILED;
            try
            {
                rc = global::FlexNet.Feature.CheckoutFeatureVersion(DynamicReasoner, DynReasVersion, 0);
                if (rc == FLEX_ERROR.LM_NOERROR)
                {
                    _dynamicReasonerLicenseAvailable = true;
                }
            }
            catch
            {
                return FLEX_ERROR.APICALL_FAILED;
            }
            return rc;
        }

        public FLEX_ERROR CheckWorkbench5SEDO()
        {
            var rc = FLEX_ERROR.LM_NOERROR;
            try
            {
                //this is the FLEXNet entitlement check, making sure this user is allowed the SEDO licensee
                rc = global::FlexNet.Feature.CheckoutFeatureVersion(SEDO, SEDO_Version, 0);
                // Unlike the other feature checks, this one also clears the flag when the checkout
                // fails, so the SEDO state always tracks the latest result.
                if (rc == FLEX_ERROR.LM_NOERROR)
                {
                    _isSEDOLicensed = true;
                }
                else
                {
                    _isSEDOLicensed = false;
                }
            }
            catch
            {
                return FLEX_ERROR.APICALL_FAILED;
            }
            return rc;
        }

        /// <summary>
        /// This resets every checked-out flag and the PDEL level to "Standard", so the next check
        /// starts from nothing. The preview and scripting modes are kept.
        /// </summary>
        public void ReloadLicense()
        {
            _isLicensed = false;
            _atmlTestResultsAvailable = false;
            _pdelTestResultsAvailable = false;
            _databaseLicenseAvailable = false;
            _dynamicReasonerLicenseAvailable = false;
            _isSEDOLicensed = false;
            _pdelLicenseLevel = "Standard";
        }

        public bool CanCheckLicense()
        {
            return true;
        }

        public void CopySettingsFrom(IWBLicenseManager source)
        {
            // Sources of any other IWBLicenseManager type are ignored without error, leaving this
            // instance unchanged.
            WBLicenseManager2 mgr = source as WBLicenseManager2;
            if (mgr == null)
            {
                return;
            }
            // This copies raw fields, not properties, so preview-derived availability is rebuilt
            // from _isPreview rather than being baked into the feature flags.
            _isLicensed = mgr._isLicensed;
            _isSEDOLicensed = mgr._isSEDOLicensed;
            _isPreview = mgr._isPreview;
            _isAPI = mgr._isAPI;
            _pdelTestResultsAvailable = mgr._pdelTestResultsAvailable;
            _atmlTestResultsAvailable = mgr._atmlTestResultsAvailable;
            _dynamicReasonerLicenseAvailable = mgr._dynamicReasonerLicenseAvailable;
            _databaseLicenseAvailable = mgr._databaseLicenseAvailable;
            _pdelLicenseLevel = mgr._pdelLicenseLevel;

        }
        #endregion methods
    }
}
