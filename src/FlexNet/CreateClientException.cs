/*
 * Defines the exceptions ApplicationActivation throws when creating its native instance, building
 * a request or sending one fails. Each carries only a message.
 */
namespace FlexNet
{
    using System;

    internal class CreateClientException : Exception
    {
        public CreateClientException()
        {
        }

        public CreateClientException(string message)
            : base(message)
        {
        }
    }

    internal class CreateRequestException : Exception
    {
        public CreateRequestException()
        {
        }

        public CreateRequestException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// SendActivation throws this with the error code's description, the last operations error, or
    /// a trusted-storage sync message.
    /// </summary>
    internal class SendRequestException : Exception
    {
        public SendRequestException()
        {
        }

        public SendRequestException(string message)
            : base(message)
        {
        }
    }
}
