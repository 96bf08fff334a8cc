using System;
using FlexNet;

namespace EVRALIX.Licensing
{
    /// <summary>
    /// Coordinates licensing requests for RTAT;
    /// by default does not allow any licensed features to be available, must instruct license manager to allow those depended features
    /// dependent features are separated by product version number
    /// </summary>
    internal sealed class RTATLicenseManager2 : IRTATLicenseManager //internal copy of EVRALIX.Common.Licensing.RTATLicenseManager.
    {
        // WB Data and RTAT licensing has different minimum versions
        private static readonly string licenseProduct;
        private static readonly string minimumProductVersion;
        private static readonly string ATEasyCDNConverter;
        private static readonly string ATEasyCDNConverterMinimumVersion;
        private static readonly string DependencyMatrix;
        private static readonly string DependencyMatrixMinimumVersion;
        private static readonly string DASHConverter;
        private static readonly string DASHConverterMinimumVersion;
        private static readonly string BAETSWPExport;
        private static readonly string BAETSWPExportMinimumVersion;

        bool _allow400Features = false;
        bool _allow500Features = false;
        bool _isLicensed = false;
        bool _atEasyCDNConverterAvailable = false;
        bool _dependencyMatrixAvailable = false;
        bool _dashConverterAvailable = false;
        bool _RALNERELDiagnosticExportAvailable = false;

        FLEX_ERROR _status = FLEX_ERROR.StatusCheckFailed;

        #region Properties
        /// <summary>
        /// get/set overal license status 
        /// </summary>
        public FLEX_ERROR Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// get/set license version for RTAT executions;
        /// </summary>
        public bool IsLicensed
        {
            get { return _isLicensed; }
            set { _isLicensed = value; }
        }

        /// <summary>
        /// get/set for execution of 4.0 features; requires reset of overall license 
        /// </summary>
        public bool Allow400Features
        {
            get { return _allow400Features; }
            set
            {
                // A change clears _isLicensed, so the next GetStatusCode checks the licence again.
                if (_allow400Features != value) { _allow400Features = value; _isLicensed = false; } // external users can only see what we want to
            }
        }
        /// <summary>
        /// get/set for execution of 5.0 features; requires reset of overall license 
        /// 5.0 --> 4.0 and also 5.0
        /// </summary>
        public bool Allow500Features
        {
            get { return _allow500Features; }
            set
            {
                if (_allow500Features != value)
                {
                    _allow500Features = value;
                    // Turning 5.0 on forces 4.0 on as well. Turning it off leaves 4.0 as it is.
                    if (Allow400Features == false) Allow400Features = true; // external users can only see what we want to
                    _isLicensed = false;
                }
            }
        }

        public bool ATEasyCDNConverterAvailable
        {
            get { return _atEasyCDNConverterAvailable; }
        }

        public bool DependencyMatrixAvailable
        {
            get { return _dependencyMatrixAvailable; }
        }

        public bool DASHConverterAvailable
        {
            get { return _dashConverterAvailable; }
        }

        /// <summary>
        /// Get whether RALNEREL Diagnostic Export is available
        /// </summary>
        public bool RALNERELDiagnosticExportAvailable
        {
            get { return _RALNERELDiagnosticExportAvailable; }
        }

        #endregion

        /// <summary>
        /// check the overall license and, if it is valid, the optional features
        /// </summary>
        /// <param name="error">out status of the overall license</param>
        public void GetStatusCode(out FLEX_ERROR error)
        {
            // A cached licence returns NODE_LOCKED, not NONE, and skips the feature checks.
            // Callers testing for NONE will treat a second call as a failure.
            if (this.IsLicensed)
            {
                error = FLEX_ERROR.FLEXERR_NODE_LOCKED;
                return;
            }

            // The add-on features are only checked when the product licence passes; after a
            // failure their flags keep whatever values they had before.
            FLEX_ERROR licenseError = this.CheckProductLicense();

            if (licenseError == FLEX_ERROR.LM_NOERROR)
            {
                // check for optional features
                this.CheckEasyCdnConverter();
                this.CheckDependencyMatrix();
                this.CheckDashConverter();
                this.CheckRalnerelDiagnosticExport();
            }
            // Status is not set here; _status only changes through the setter, Refresh or
            // CopySettingsFrom.
            error = licenseError;
        }

        /// <summary>
        /// check license of current user for the minimum product version;
        /// </summary>
        /// <param name="error">out error</param>
        /// <returns>Returns 0 if passed; non-zero if not.</returns>
        public int CheckMinimumProductVersion(out FLEX_ERROR error)
        {
            // Unlike CheckProductLicense, this sets only _isLicensed and leaves the 4.0 and 5.0
            // flags unchanged.
            error = FLEX_ERROR.StatusCheckFailed;
            try
            {
                error = Feature.CheckoutFeatureVersion(licenseProduct, minimumProductVersion, 1);
                if (error == FLEX_ERROR.LM_NOERROR)
                {
                    _isLicensed = true;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
                error = FLEX_ERROR.StatusCheckFailed;
                // Any exception is reported as UNKNOWN, both in error and in the return value.
                return (int)FLEX_ERROR.StatusCheckFailed;
            }
            // Returns the enum as an int, so a successful checkout gives the integer value of
            // FLEXERR_NONE.
            return (int)error;
        }

        /// <summary>
        /// check license of current user for full RTAT function set; a valid license allows 4.0 and 5.0 features
        /// </summary>
        /// <returns>returns the status of the license, as returned by CheckoutFeatureVersion.</returns>
        public FLEX_ERROR CheckProductLicense()
        {
            FLEX_ERROR result = FLEX_ERROR.StatusCheckFailed;
            try
            {
                result = Feature.CheckoutFeatureVersion(licenseProduct, minimumProductVersion, 1);
                if (result == FLEX_ERROR.LM_NOERROR)
                {
                    // A passing licence enables 4.0 and 5.0 together, whatever Allow400Features
                    // and Allow500Features were set to before.
                    this._allow400Features = true;
                    this._isLicensed = true;
                    this._allow500Features = true;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
                return FLEX_ERROR.StatusCheckFailed;
            }
            return result;
        }

        /// <summary>
        /// test if ATEasy CDN convertor 
        /// </summary>
        public FLEX_ERROR CheckEasyCdnConverter()
        {
            FLEX_ERROR result = FLEX_ERROR.StatusCheckFailed;
            try
            {
                result = Feature.CheckoutFeatureVersion(ATEasyCDNConverter, ATEasyCDNConverterMinimumVersion, 1);

                // The flags in these feature checks are only ever set to true; a failed check
                // never clears one already set. Only Refresh or CopySettingsFrom can clear them.
                if (result == FLEX_ERROR.LM_NOERROR)
                {
                    _atEasyCDNConverterAvailable = true;
                }
            }
            catch
            {
                // Exceptions are swallowed with no trace, unlike in the product checks.
                return FLEX_ERROR.StatusCheckFailed;
            }

            return result;
        }

        /// <summary>
        /// license for dependency matrix
        /// </summary>
        /// <returns></returns>
        public FLEX_ERROR CheckDependencyMatrix()
        {
            FLEX_ERROR result = FLEX_ERROR.StatusCheckFailed;
            try
            {
                result = Feature.CheckoutFeatureVersion(DependencyMatrix, DependencyMatrixMinimumVersion, 1);

                if (result == FLEX_ERROR.LM_NOERROR)
                {
                    _dependencyMatrixAvailable = true;
                }
            }
            catch
            {
                return FLEX_ERROR.StatusCheckFailed;
            }

            return result;
        }

        /// <summary>
        /// License for DASH converter 
        /// </summary>
        /// <returns></returns>
        public FLEX_ERROR CheckDashConverter()
        {
            FLEX_ERROR result = FLEX_ERROR.StatusCheckFailed;
            try
            {
                result = Feature.CheckoutFeatureVersion(DASHConverter, DASHConverterMinimumVersion, 1);

                if (result == FLEX_ERROR.LM_NOERROR)
                {
                    _dashConverterAvailable = true;
                }
            }
            catch
            {
                return FLEX_ERROR.StatusCheckFailed;
            }

            return result;
        }

        /// <summary>
        /// license for RALNERELDiagonsticExport
        /// </summary>
        public FLEX_ERROR CheckRalnerelDiagnosticExport()
        {
            FLEX_ERROR result = FLEX_ERROR.StatusCheckFailed;
            try
            {
                result = Feature.CheckoutFeatureVersion(BAETSWPExport, BAETSWPExportMinimumVersion, 1);

                if (result == FLEX_ERROR.LM_NOERROR)
                {
                    _RALNERELDiagnosticExportAvailable = true;
                }
            }
            catch
            {
                return FLEX_ERROR.StatusCheckFailed;
            }

            return result;
        }

        /// <summary>
        /// Force init of license manager
        /// </summary>
        public void Refresh()
        {
            // All cached state goes back to its starting values, so the next GetStatusCode checks
            // out every licence again.
            _allow400Features = false;
            _allow500Features = false;
            _isLicensed = false;
            _atEasyCDNConverterAvailable = false;
            _dependencyMatrixAvailable = false;
            _dashConverterAvailable = false;
            _RALNERELDiagnosticExportAvailable = false;
            _status = FLEX_ERROR.StatusCheckFailed;
        }

        /// <summary>
        /// Compares the state with another license manager and copies important fields.
        /// Caution: This method does not perform a full copy, only licensing status
        /// </summary>
        /// <param name="master"></param>
        public void CopySettingsFrom(IRTATLicenseManager master)
        {
            // A null master leaves the current state unchanged.
            if (master == null) return;

            // The fields are written directly so that the property setters don't run. Through
            // Allow400Features or Allow500Features, copying would clear _isLicensed or force the
            // 4.0 flag on.
            this._allow400Features = master.Allow400Features;
            this._allow500Features = master.Allow500Features;
            this._atEasyCDNConverterAvailable = master.ATEasyCDNConverterAvailable;
            this._dashConverterAvailable = master.DASHConverterAvailable;
            this._dependencyMatrixAvailable = master.DependencyMatrixAvailable;
            this._RALNERELDiagnosticExportAvailable = master.RALNERELDiagnosticExportAvailable;
            // IsLicensed is copied, so a licensed master makes this instance skip its own checkout
            // in GetStatusCode.
            this._isLicensed = master.IsLicensed;
            this._status = master.Status;
        }
    }
}
