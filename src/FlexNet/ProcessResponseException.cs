/*
 * Thrown by ProcessResponse when the native library rejects an XML response, with the library's
 * error message.
 */
namespace FlexNet
{
    using System;

    internal class ProcessResponseException : Exception
    {
        public ProcessResponseException()
        {
        }

        public ProcessResponseException(string message)
            : base(message)
        {
        }
    }
}
