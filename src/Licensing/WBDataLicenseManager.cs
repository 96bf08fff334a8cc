/*
 * Decides whether the workbench data component is licensed by trying up to three licenses in a
 * fixed order: the product pair, then the RTAT pair, then the workbench pair. The first pair that
 * validates marks the manager licensed and is registered through SetLicenseOption, and the pairs
 * after it are skipped. ResetLicenseState clears the flag, the status and the shared _license, so
 * the next check starts from a new License.
 */
using System.Text;

namespace EVRALIX.Licensing
{
    class WBDataLicenseManager : AbstractLicenseManager
    {
        #region Constants

        private static readonly string RTATFeature;
        private static readonly string RTATVersion;
        private static readonly string workbenchFeature;
        private static readonly string workbenchVersion;
        private static readonly string licenseProduct;
        private static readonly string licenseVersion;

        #endregion Constants

        #region Fields

        private bool _isLicensed;

        #endregion Fields

        #region Constructors

        #endregion Constructors

        #region Properties

        public bool IsLicensed
        {
            get { return this._isLicensed; }
            set { this._isLicensed = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The product pair is checked on every call, even when already licensed; the other two run
        /// only while IsLicensed is false. Nothing in this method sets IsLicensed false, so a
        /// licensed manager stays licensed even when this call's product check fails.
        /// </summary>
        public int CheckWorkbenchLicense(out FLEX_ERROR ferror)
        {
            int result = 0;
            if (_license == null)
            {
                _license = new License();
            }
            FLEX_ERROR status = FLEX_ERROR.StatusCheckFailed;
            try
            {
                result = _license.ValidateLicense(licenseProduct, licenseVersion, out status);
            }
            catch
            {
            }
            if (result != 0 && status == FLEX_ERROR.LM_NOERROR)
            {
                IsLicensed = true;
                try
                {
                    result = _license.SetLicenseOption(licenseProduct, licenseVersion);
                }
                catch
                {
                }
            }
            // If the product check failed, this attempt overwrites its result and status.
            if (!IsLicensed)
            {
                try
                {
                    result = _license.ValidateLicense(RTATFeature, RTATVersion, out status);
                }
                catch
                {
                }
                if (result != 0 && status == FLEX_ERROR.LM_NOERROR)
                {
                    IsLicensed = true;
                    try
                    {
                        result = _license.SetLicenseOption(RTATFeature, RTATVersion);
                    }
                    catch
                    {
                    }
                }
            }
            if (!IsLicensed)
            {
                try
                {
                    result = _license.ValidateLicense(workbenchFeature, workbenchVersion, out status);
                }
                catch
                {
                }
                if (result != 0 && status == FLEX_ERROR.LM_NOERROR)
                {
                    IsLicensed = true;
                    try
                    {
                        result = _license.SetLicenseOption(workbenchFeature, workbenchVersion);
                    }
                    catch
                    {
                    }
                }
            }
            // ferror and _status report the last validation attempted. For example, if the product
            // check fails and the RTAT check passes, the workbench check is skipped and the RTAT
            // status is returned.
            _status = status;
            ferror = _status;
            return result;
        }

        public void ResetLicenseState()
        {
            IsLicensed = false;
            _status = FLEX_ERROR.StatusCheckFailed;
            // Dropping _license makes the next CheckWorkbenchLicense create a new one.
            _license = null;
        }

        #endregion Methods

        /// <summary>
        /// licenseVersion and workbenchVersion use the same identifier.
        /// </summary>
        static WBDataLicenseManager()
        {
            RTATFeature = StringResolver.GetString(120084);
            RTATVersion = StringResolver.GetString(120132);
            licenseVersion = StringResolver.GetString(120157);
            licenseProduct = StringResolver.GetString(120482);
            workbenchFeature = StringResolver.GetString(119076);
            workbenchVersion = StringResolver.GetString(120157);
        }
    }
}
