namespace EVRALIX.Licensing
{
    class AbstractLicenseManager
    {
        protected License _license;


        /// <summary>
        /// The License object is created lazily on first use and then reused for every later check.
        /// </summary>
        private bool CheckLicense(string licenseProduct, string licenseVersion, out FLEX_ERROR featurestatus)
        {
            bool isItLicensed = false;
            if (_license == null)
            {
                _license = new License();
            }
            featurestatus = FLEX_ERROR.LM_NOERROR;
            int rc = 0;
            try
            {
                // If ValidateLicense throws, rc stays 0, so the method returns false.
                // featurestatus still reports CHECKOUT_FAILED to the caller.
                rc = _license.ValidateLicense(licenseProduct, licenseVersion, out featurestatus);
            }
            catch
            {
                featurestatus = FLEX_ERROR.APICALL_FAILED;
            }
            if (rc != 0)
            {
                // This decides using the shared _status field, not the featurestatus just
                // returned.
                if (_status == FLEX_ERROR.FEATURE_CHECKEDOUT_NOW)
                {
                    isItLicensed = true;
                }
                else
                {
                    isItLicensed = false;
                }
            }
            return isItLicensed;

        }

        public FLEX_ERROR Status { get => _status; set => _status = value; }

        protected FLEX_ERROR _status = FLEX_ERROR.LM_NOERROR;

    }
}
