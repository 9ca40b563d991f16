using System;
using System.Runtime.Serialization;

/// <summary>
/// Root of the non-licensing application failures here. It derives from ApplicationException, so
/// handlers catching either type will catch it.
/// </summary>
internal class ApplicationFailureException : ApplicationException
{
    /// <summary>
    /// Constructs a new instance of the <see cref="ApplicationFailureException"/> class. 
    /// </summary>
    public ApplicationFailureException()
    {
    }

    /// <summary>
    /// Constructs a new instance of the <see cref="ApplicationFailureException"/> class.
    /// </summary>
    /// <param name="message">The message describing the exception.</param>
    public ApplicationFailureException(string message) : base(message)
    {
    }

    /// <summary>
    /// Constructs a new instance of the <see cref="ApplicationFailureException"/> class.
    /// </summary>
    /// <param name="message">The message describing the exception.</param>
    /// <param name="innerException">The exception that is the root cause of the current exception.</param>
    public ApplicationFailureException(string message, Exception innerException)
     : base(message, innerException)
    {
    }

    /// <summary>
    /// Constructs a new instance of the <see cref="ApplicationFailureException"/> class.
    /// </summary>
    /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
    public ApplicationFailureException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}

/// <summary>
/// Raised for configuration problems. GetLegacySerialNumbers catches it and returns an empty result
/// instead of a partial one.
/// </summary>
internal class ConfigurationFailureException : ApplicationFailureException
{
    public ConfigurationFailureException()
    {
    }

    public ConfigurationFailureException(string message)
        : base(message)
    {
    }

    public ConfigurationFailureException(string message,
            Exception innerException)
        : base(message, innerException)
    {
    }

    public ConfigurationFailureException(SerializationInfo info,
      StreamingContext context)
        : base(info, context)
    {
    }

}

/// <summary>
/// Base type for licensing failures, so callers can catch activation and connection errors
/// together.
/// </summary>
internal class LicensingException : ApplicationException
{
    /// <summary>
    /// Constructs a new instance of the <see cref="LicensingException"/> class. 
    /// </summary>
    public LicensingException()
    {
    }

    /// <summary>
    /// Constructs a new instance of the <see cref="LicensingException"/> class.
    /// </summary>
    /// <param name="message">The message describing the exception.</param>
    public LicensingException(string message) : base(message)
    {
    }

    /// <summary>
    /// Constructs a new instance of the <see cref="LicensingException"/> class.
    /// </summary>
    /// <param name="message">The message describing the exception.</param>
    /// <param name="innerException">The exception that is the root cause of the current exception.</param>
    public LicensingException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Constructs a new instance of the <see cref="LicensingException"/> class.
    /// </summary>
    /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
    public LicensingException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

/// <summary>
/// Constructors are internal, so only this assembly can raise activation failures.
/// </summary>
internal class ActivationException : LicensingException
{
    internal ActivationException()
    {
    }

    internal ActivationException(string message)
        : base(message)
    {
    }

    internal ActivationException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    internal ActivationException(SerializationInfo info,
      StreamingContext context)
        : base(info, context)
    {
    }
}

/// <summary>
/// Carries a flag that separates real connection failures from other licensing faults raised as
/// ConnectionException.
/// </summary>
internal class ConnectionException : LicensingException
{
    private readonly bool connectionError;

    public ConnectionException()
    {
        connectionError = false;
    }

    public ConnectionException(string message)
        : base(message)
    {
        connectionError = false;
    }

    /// <summary>
    /// This is the only constructor that can set the flag to true; every other constructor leaves
    /// it false.
    /// </summary>
    public ConnectionException(string message, bool fConnectionError)
        : base(message)
    {
        connectionError = fConnectionError;
    }

    public ConnectionException(string message, Exception innerException)
        : base(message, innerException)
    {
        connectionError = false;
    }

    /// <summary>
    /// The flag is not read from the serialization info, so a deserialized instance always reports
    /// false.
    /// </summary>
    public ConnectionException(SerializationInfo info,
      StreamingContext context)
        : base(info, context)
    {
        connectionError = false;
    }

    /// <summary>
    /// True only when the creator passed true to the two-argument constructor.
    /// </summary>
    internal bool IsConnectionError
    {
        get { return connectionError;  }
    }
}
