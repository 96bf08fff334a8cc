using System;

namespace EVRALIX.Licensing
{
    /// <summary>
    /// A set of convenience methods for LicensedProduct
    /// </summary>
    internal static class LicensedProductExtensions
    {
        /// <summary>
        /// Helper method that converts a licensed product to its equivalent
        /// licensing software product name. This is the "stable" label that the
        /// licensing uses. Think of it as the product ID.
        /// </summary>
        /// <param name="licensedProduct">@see(LicensedProduct)</param>
        /// <returns>Equivalent EVRALIX licenser product label.</returns>
        public static string GetFeatureName(this LicensedProduct licensedProduct)
        {
            // Each label is the stable product ID the licensing system uses. Renaming an enum
            // member does not change its label.
            switch (licensedProduct)
            {
                case LicensedProduct.RunTimeAuthoring:
                    return "RunTimeAuthoring";
                case LicensedProduct.EVRALIXWorkbench:
                    return "EVRALIXWorkbench";
                case LicensedProduct.WorkbenchAPI:
                    return "WorkbenchAPI";
                case LicensedProduct.AtmlTestResults:
                    return "EVRALIXAtmlClient";
                case LicensedProduct.PdelTestResults:
                    return "EVRALIXPdelClient";
                case LicensedProduct.WBDataAdmin:
                    return "WBDataAdmin";
                // This label differs from the member name, so callers must not derive feature
                // names from the enum's ToString.
                case LicensedProduct.WorkbenchDatabase:
                    return "DSIWBDatabase";
                // An undefined cast value gets an empty label rather than an exception, so callers
                // should check for an empty result.
                default:
                    return String.Empty;
            }
        }
    }
}
