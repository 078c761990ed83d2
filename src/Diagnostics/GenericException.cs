using System;

namespace Pritatro.RmConfigModeReadinessHelper.Diagnostics
{
    /// <summary>
    /// An exception that carries a GenericErrorCodes value. Callers pass the failing method or
    /// argument name as the message.
    /// </summary>
    internal class GenericException : Exception
    {
        //
        // Summary:
        //     Gets the error code.
        public GenericErrorCodes ErrorCode { get; }

        //
        // Summary:
        //     Initializes a new instance of the System.Exception class.
        public GenericException(GenericErrorCodes errorCode) : base("")
        {
            // This constructor and the one taking only an inner exception pass an empty message to
            // the base Exception.
            ErrorCode = errorCode;
        }
        //
        // Summary:
        //     Initializes a new instance of the System.Exception class with a specified
        //     error message.
        //
        // Parameters:
        //   message:
        //     The message that describes the error.
        public GenericException(GenericErrorCodes errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }
        //
        // Summary:
        //     Initializes a new instance of the System.Exception class with a specified
        //     error message and a reference to the inner exception that is the cause of
        //     this exception.
        //
        // Parameters:
        //   message:
        //     The error message that explains the reason for the exception.
        //
        //   innerException:
        //     The exception that is the cause of the current exception, or a null reference
        //     (Nothing in Visual Basic) if no inner exception is specified.
        public GenericException(GenericErrorCodes errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            // The inner exception is kept, so the log entry still holds the original failure, such
            // as a sort error.
            ErrorCode = errorCode;
        }
        //
        // Summary:
        //     Initializes a new instance of the System.Exception class with a reference
        //     to the inner exception that is the cause of this exception.
        //
        // Parameters:
        //   innerException:
        //     The exception that is the cause of the current exception, or a null reference
        //     (Nothing in Visual Basic) if no inner exception is specified.
        public GenericException(GenericErrorCodes errorCode, Exception innerException)
            : base("", innerException)
        {
            ErrorCode = errorCode;
        }
    }
}
