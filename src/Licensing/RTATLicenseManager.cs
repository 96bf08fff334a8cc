/*
 * Tracks which parts of a product license are active: a base license, which turns on the 400 and
 * 500 feature tiers together, and four add-on features that are licensed one by one. GetStatusCode
 * is the entry point. It returns at once when the base license is already held; otherwise it runs
 * CheckProductLicense and probes each add-on only if that succeeds. Every check creates the
 * inherited _license object on first use, swallows its exceptions and writes its outcome into the
 * inherited _status. Refresh discards this state, and CopySettingsFrom takes it over from another
 * manager.
 */
using System.Text;

namespace EVRALIX.Licensing
{
    sealed class RTATLicenseManager : AbstractLicenseManager, IRTATLicenseManager
    {

        #region Constants

        /// <summary>
        /// Product name and minimum version used for the base license; each add-on name below pairs
        /// with its MinimumVersion in the same way for ValidateLicense and AddFeature.
        /// </summary>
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

        #endregion Constants

        #region Fields

        /// <summary>
        /// The 400/500 flags and _isLicensed are set only through the property setters or
        /// CheckProductLicense. Refresh and CopySettingsFrom are the only methods that clear them.
        /// </summary>
        private bool _allow400Features;
        private bool _allow500Features;
        private bool _isLicensed;
        /// <summary>
        /// Each add-on flag is set true only by its own Check method after a successful validation;
        /// outside code can only read it.
        /// </summary>
        private bool _atEasyCDNConverterAvailable;
        private bool _dependencyMatrixAvailable;
        private bool _dashConverterAvailable;
        private bool _RALNERELDiagnosticExportAvailable;


        #endregion Fields

        #region Properties

        public bool IsLicensed
        {
            get { return this._isLicensed; }
            set { this._isLicensed = value; }
        }

        /// <summary>
        /// Setting true also marks the manager licensed, but setting false leaves _isLicensed as it
        /// was.
        /// </summary>
        public bool Allow400Features
        {
            get { return this._allow400Features; }
            set
            {
                this._allow400Features = value;
                if (this._allow400Features)
                {
                    this._isLicensed = true;
                }
            }
        }

        /// <summary>
        /// Setting true cascades through the Allow400Features setter as well; setting false clears
        /// only this flag, and the 400 tier stays on.
        /// </summary>
        public bool Allow500Features
        {
            get { return _allow500Features; }
            set
            {
                this._allow500Features = value;
                if (_allow500Features)
                {
                    Allow400Features = true;
                    _isLicensed = true;
                }
            }
        }

        public bool ATEasyCDNConverterAvailable { get { return _atEasyCDNConverterAvailable; } }

        public bool DependencyMatrixAvailable { get { return _dependencyMatrixAvailable; } }

        public bool DASHConverterAvailable { get { return _dashConverterAvailable; } }

        public bool RALNERELDiagnosticExportAvailable { get { return _RALNERELDiagnosticExportAvailable; } }

        #endregion Properties

        public void GetStatusCode(out FLEX_ERROR ferror)
        {
            // A held license reports no error and skips the add-on checks, so the add-on flags
            // keep whatever values they already have.
            if (IsLicensed)
            {
                ferror = FLEX_ERROR.LM_NOERROR;
                return;
            }
            // IsLicensed is false here, so CheckProductLicense really runs the validation.
            int result = CheckProductLicense(out ferror);
            // result is 0 when validation failed or threw. After a passed validation it is
            // whatever SetLicenseOption returned, so a zero from that call is also reported as not
            // licensed.
            if (result == 0)
            {
                ferror = FLEX_ERROR.FLEX_ERROR_NOT_LICENSED;
                return;
            }
            // A non-zero result with an error status passes the product status through unchanged.
            if (ferror != FLEX_ERROR.LM_NOERROR)
            {
                return;
            }
            // Add-on errors are thrown away and ferror keeps the product status. Each check still
            // overwrites _status, so afterwards _status holds the export check's outcome.
            FLEX_ERROR featureError;
            CheckATEasyCDNConverterLicense(out featureError);
            CheckDependencyMatrixLicense(out featureError);
            CheckDASHConverterLicense(out featureError);
            CheckBAETSWPExportLicense(out featureError);
        }

        /// <summary>
        /// When already licensed, no validation runs: the method returns 0 and sets both _status
        /// and ferror to StatusCheckFailed. GetStatusCode avoids this case by returning early.
        /// </summary>
        public int CheckProductLicense(out FLEX_ERROR ferror)
        {
            if (_license == null)
            {
                _license = new License();
            }
            int result = 0;
            FLEX_ERROR status = FLEX_ERROR.StatusCheckFailed;

            if (!IsLicensed)
            {
                try
                {
                    result = _license.ValidateLicense(licenseProduct, minimumProductVersion, out status);
                }
                catch
                {
                }
                // The three flags are cleared before the outcome is known, so a validation that
                // fails or throws leaves the manager unlicensed.
                _allow500Features = _allow400Features = _isLicensed = false;
                if (result != 0 && status == FLEX_ERROR.LM_NOERROR)
                {
                    // The 500 setter cascades, which sets the 400 flag and _isLicensed too.
                    Allow500Features = true;
                    try
                    {
                        // On success the SetLicenseOption return value replaces the validation
                        // result as this method's return value.
                        result = _license.SetLicenseOption(licenseProduct, minimumProductVersion);
                    }
                    catch
                    {
                    }
                }
            }
            _status = status;
            ferror = _status;
            return result;
        }

        /// <summary>
        /// Validates again on every call, whatever the base license or the current flag says. A
        /// failure never clears the flag, so once true it stays true until Refresh or
        /// CopySettingsFrom. The three checks below follow the same pattern.
        /// </summary>
        public int CheckATEasyCDNConverterLicense(out FLEX_ERROR ferror)
        {
            int result = 0;
            if (_license == null)
            {
                _license = new License();
            }
            FLEX_ERROR status = FLEX_ERROR.StatusCheckFailed;
            try
            {
                result = _license.ValidateLicense(ATEasyCDNConverter, ATEasyCDNConverterMinimumVersion, out status);
            }
            catch
            {
            }
            // A thrown exception leaves result at 0, so this branch is skipped.
            if (result != 0 && status == FLEX_ERROR.LM_NOERROR)
            {
                _atEasyCDNConverterAvailable = true;
                try
                {
                    // AddFeature runs only after a passed validation, and its return value becomes
                    // the method's result.
                    result = _license.AddFeature(ATEasyCDNConverter, ATEasyCDNConverterMinimumVersion);
                }
                catch
                {
                }
            }
            _status = status;
            ferror = _status;
            return result;
        }

        /// <summary>
        /// Same flow as the converter check, for the dependency matrix pair.
        /// </summary>
        public int CheckDependencyMatrixLicense(out FLEX_ERROR ferror)
        {
            int result = 0;
            if (_license == null)
            {
                _license = new License();
            }
            FLEX_ERROR status = FLEX_ERROR.StatusCheckFailed;
            try
            {
                result = _license.ValidateLicense(DependencyMatrix, DependencyMatrixMinimumVersion, out status);
            }
            catch
            {
            }
            if (result != 0 && status == FLEX_ERROR.LM_NOERROR)
            {
                _dependencyMatrixAvailable = true;
                try
                {
                    result = _license.AddFeature(DependencyMatrix, DependencyMatrixMinimumVersion);
                }
                catch
                {
                }
            }
            _status = status;
            ferror = _status;
            return result;
        }

        /// <summary>
        /// Same flow as the converter check, for the DASH converter pair.
        /// </summary>
        public int CheckDASHConverterLicense(out FLEX_ERROR ferror)
        {
            int result = 0;
            if (_license == null)
            {
                _license = new License();
            }
            FLEX_ERROR status = FLEX_ERROR.StatusCheckFailed;
            try
            {
                result = _license.ValidateLicense(DASHConverter, DASHConverterMinimumVersion, out status);
            }
            catch
            {
            }
            if (result != 0 && status == FLEX_ERROR.LM_NOERROR)
            {
                _dashConverterAvailable = true;
                try
                {
                    result = _license.AddFeature(DASHConverter, DASHConverterMinimumVersion);
                }
                catch
                {
                }
            }
            _status = status;
            ferror = _status;
            return result;
        }

        /// <summary>
        /// Same flow as the converter check; this pair drives the RALNERELDiagnosticExportAvailable
        /// flag.
        /// </summary>
        public int CheckBAETSWPExportLicense(out FLEX_ERROR ferror)
        {
            int result = 0;
            if (_license == null)
            {
                _license = new License();
            }
            FLEX_ERROR status = FLEX_ERROR.StatusCheckFailed;
            try
            {
                result = _license.ValidateLicense(BAETSWPExport, BAETSWPExportMinimumVersion, out status);
            }
            catch
            {
            }
            if (result != 0 && status == FLEX_ERROR.LM_NOERROR)
            {
                _RALNERELDiagnosticExportAvailable = true;
                try
                {
                    result = _license.AddFeature(BAETSWPExport, BAETSWPExportMinimumVersion);
                }
                catch
                {
                }
            }
            _status = status;
            ferror = _status;
            return result;
        }

        /// <summary>
        /// Nulls _license so the next check builds a new License, and resets _status to
        /// StatusCheckFailed.
        /// </summary>
        public void Refresh()
        {
            _license = null;
            _allow400Features = false;
            _dependencyMatrixAvailable = false;
            _RALNERELDiagnosticExportAvailable = false;
            _isLicensed = false;
            _dashConverterAvailable = false;
            _status = FLEX_ERROR.StatusCheckFailed;
            _atEasyCDNConverterAvailable = false;
            _allow500Features = false;
        }

        /// <summary>
        /// A null argument, or any type other than the two handled here, leaves this manager
        /// unchanged.
        /// </summary>
        public void CopySettingsFrom(IRTATLicenseManager licenseManager)
        {
            if (licenseManager == null) return;
            RTATLicenseManager other = licenseManager as RTATLicenseManager;
            if (other != null)
            {
                // Fields are assigned directly, bypassing the setters, so copied 400/500 values do
                // not cascade into _isLicensed.
                _dependencyMatrixAvailable = other.DependencyMatrixAvailable;
                _isLicensed = other.IsLicensed;
                _RALNERELDiagnosticExportAvailable = other._RALNERELDiagnosticExportAvailable;
                // Takes over the other manager's _license instead of creating one.
                _license = other._license;
                _dashConverterAvailable = other._dashConverterAvailable;
                _atEasyCDNConverterAvailable = other.ATEasyCDNConverterAvailable;
                _allow400Features = other.Allow400Features;
                _allow500Features = other.Allow500Features;
                _status = other._status;
            }
            else if (licenseManager is RTATLicenseManager2)
            {
                // An RTATLicenseManager2 is read only through the interface, so a new License is
                // created here and its Status property supplies the status.
                _license = new License();
                _dependencyMatrixAvailable = licenseManager.DependencyMatrixAvailable;
                _allow500Features = licenseManager.Allow500Features;
                _RALNERELDiagnosticExportAvailable = licenseManager.RALNERELDiagnosticExportAvailable;
                _isLicensed = licenseManager.IsLicensed;
                _allow400Features = licenseManager.Allow400Features;
                _atEasyCDNConverterAvailable = licenseManager.ATEasyCDNConverterAvailable;
                _dashConverterAvailable = licenseManager.DASHConverterAvailable;
                _status = licenseManager.Status;
            }
        }

        /// <summary>
        /// Resolves every name and version once, by numeric identifier, through StringResolver. The
        /// four add-on minimum versions all use the same identifier.
        /// </summary>
        static RTATLicenseManager()
        {
            licenseProduct = StringResolver.GetString(116397);
            minimumProductVersion = StringResolver.GetString(115059);
            ATEasyCDNConverter = StringResolver.GetString(120296);
            ATEasyCDNConverterMinimumVersion = StringResolver.GetString(115079);
            DependencyMatrix = StringResolver.GetString(115044);
            DependencyMatrixMinimumVersion = StringResolver.GetString(115079);
            DASHConverter = StringResolver.GetString(116461);
            DASHConverterMinimumVersion = StringResolver.GetString(115079);
            BAETSWPExport = StringResolver.GetString(116374);
            BAETSWPExportMinimumVersion = StringResolver.GetString(115079);
        }
    }
}
