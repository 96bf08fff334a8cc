/*
 * Identifies the products that ProductLicense.IsProductLicensed can check, each with an explicit
 * integer value.
 */
namespace EVRALIX.Licensing
{
    public enum LicensedProduct : int
    {
        RunTimeAuthoring = 0,
        EVRALIXWorkbench = 1,
        WorkbenchAPI = 2,
        AtmlTestResults = 3,
        PdelTestResults = 4,
        WBDataAdmin = 5,
        WorkbenchDatabase = 6,
        WorkbenchPreview = 7,
    }
}
