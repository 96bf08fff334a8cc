/*
 * A direct Exception subclass carrying only a message, so catching CommonLibraryException will not
 * catch it.
 */
namespace FlexNet
{
    using System;

    internal class ProductLicenseSpecificationNotFound : Exception
    {
        public ProductLicenseSpecificationNotFound()
        {
        }

        public ProductLicenseSpecificationNotFound(string message)
            : base(message)
        {
        }
    }
}
