using FlexNet;

namespace EVRALIX.Licensing
{
    /// <summary>
    /// Tries the product licence first, then the RTAT licence, then the Workbench licence, stopping
    /// at the first checkout that succeeds.
    /// </summary>
    internal sealed class WBDataLicenseManager2 // internal copy of EVRALIX.Common.Licensing.WBDataLicenseManager.
    {
        private static readonly string RTATFeature = "RTATsyslibrary";
        private static readonly string RTATVersion = "4.0";
        private static readonly string workbenchFeature = "WorkbenchBase";
        private static readonly string workbenchVersion = "4.0";

        #region license requirements

        private static readonly string licenseProduct = "WorkbenchBase";
        private static readonly string licenseVersion = "4.0";
        #endregion

        #region WBDataLicenseManager Members

        private bool _isLicensed;
        private FLEX_ERROR _status = FLEX_ERROR.StatusCheckFailed;

        #region Properties
        public FLEX_ERROR Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public bool IsLicensed
        {
            get { return _isLicensed; }
            set { _isLicensed = value; }
        }
        #endregion
        public int CheckLicense(out FLEX_ERROR status)
        {
            FLEX_ERROR thisStatus = FLEX_ERROR.StatusCheckFailed;
            try
            {
                // An exception leaves thisStatus as it was, so a throwing checkout counts as a
                // failed one.
                thisStatus = Feature.CheckoutFeatureVersion(licenseProduct, licenseVersion, 1);
                if (thisStatus == FLEX_ERROR.LM_NOERROR)
                    IsLicensed = true;
            }
            catch { ; }

            // IsLicensed is never cleared here, so once it is true, later calls skip every
            // fallback until ResetLicense.
            if (!IsLicensed)
            {
                // do not have a WB data license, we will accept the RTAT license now

                try
                {
                    thisStatus = Feature.CheckoutFeatureVersion(RTATFeature, RTATVersion, 1);
                    if (thisStatus == FLEX_ERROR.LM_NOERROR)
                        IsLicensed = true;
                }
                catch { ; }
            }

            if (!IsLicensed)
            {
                // do not have a WB data license or a RTAT license, is this Workbench?

                try
                {
                    thisStatus = Feature.CheckoutFeatureVersion(workbenchFeature, workbenchVersion, 1);
                    if (thisStatus == FLEX_ERROR.LM_NOERROR)
                        IsLicensed = true;
                }
                catch { ; }
            }
            // This keeps the status of the last checkout tried, not the best one. When an earlier
            // licence passed, it stays NONE only because no later checkout runs.
            status = _status = thisStatus;
            // Always 0; callers must read status or IsLicensed to learn the outcome.
            return 0;
        }

        /// <summary>
        /// Required before a new CheckLicense can move IsLicensed from true back to false.
        /// </summary>
        public void ResetLicense()
        {
            _isLicensed = false;
            _status = FLEX_ERROR.StatusCheckFailed;
        }
        #endregion
    }
}
