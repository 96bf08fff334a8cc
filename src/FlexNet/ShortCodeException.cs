/*
 * Defines exceptions for generating, cancelling and pending short codes. All three derive directly
 * from Exception with no shared base, so each must be caught by its own type or by Exception.
 */
namespace FlexNet
{
    using System;

    internal class ShortCodeGenerateException : Exception
    {
        public ShortCodeGenerateException()
        {
        }

        public ShortCodeGenerateException(string message)
            : base(message)
        {
        }
    }

    internal class ShortCodeCancelException : Exception
    {
        public ShortCodeCancelException()
        {
        }

        public ShortCodeCancelException(string message)
            : base(message)
        {
        }
    }

    internal class ShortCodePendingException : Exception
    {
        public ShortCodePendingException()
        {
        }

        public ShortCodePendingException(string message)
            : base(message)
        {
        }
    }
}
