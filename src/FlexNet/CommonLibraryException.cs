/*
 * Defines the exceptions for common library failures and for activation repair and return. Eight
 * types derive from CommonLibraryException, so one catch of that base handles them all. The repair
 * and return exceptions derive straight from Exception, so that catch misses them.
 */
namespace FlexNet
{
    using System;

    /// <summary>
    /// Base for the init, handle, server, communication, callback and proxy failures below. It adds
    /// no state, so the message string is all it carries.
    /// </summary>
    internal class CommonLibraryException : Exception
    {
        /// <summary>
        /// Leaves Message at the default text that Exception supplies.
        /// </summary>
        public CommonLibraryException()
        {
        }

        public CommonLibraryException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Derives from Exception rather than CommonLibraryException, so code that catches
    /// CommonLibraryException does not catch it.
    /// </summary>
    internal class ActivationRepairException : Exception
    {
        public ActivationRepairException()
        {
        }

        public ActivationRepairException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Like the repair exception, a direct Exception subclass outside the CommonLibraryException
    /// family.
    /// </summary>
    internal class ActivationReturnException : Exception
    {
        public ActivationReturnException()
        {
        }

        public ActivationReturnException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Each type from here on only forwards its message to CommonLibraryException, so a handler may
    /// catch the specific type or the shared base.
    /// </summary>
    internal class InitException : CommonLibraryException
    {
        public InitException()
        {
        }

        public InitException(string message)
            : base(message)
        {
        }
    }

    internal class OpenHandleException : CommonLibraryException
    {
        public OpenHandleException()
        {
        }

        public OpenHandleException(string message)
            : base(message)
        {
        }
    }

    internal class CloseHandleException : CommonLibraryException
    {
        public CloseHandleException()
        {
        }

        public CloseHandleException(string message)
            : base(message)
        {
        }
    }

    internal class GetFRCountFromServerTSException : CommonLibraryException
    {
        public GetFRCountFromServerTSException()
        {
        }

        public GetFRCountFromServerTSException(string message)
            : base(message)
        {
        }
    }

    internal class SetServerException : CommonLibraryException
    {
        public SetServerException()
        {
        }

        public SetServerException(string message)
            : base(message)
        {
        }
    }

    internal class SetCommunicationTypeException : CommonLibraryException
    {
        public SetCommunicationTypeException()
        {
        }

        public SetCommunicationTypeException(string message)
            : base(message)
        {
        }
    }

    internal class SetCallbackException : CommonLibraryException
    {
        public SetCallbackException()
        {
        }

        public SetCallbackException(string message)
            : base(message)
        {
        }
    }

    internal class SetProxyException : CommonLibraryException
    {
        public SetProxyException()
        {
        }

        public SetProxyException(string message)
            : base(message)
        {
        }
    }
}
