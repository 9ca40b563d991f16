using ZalriLio.Memory.Engine;
using System;
using System.Security.Permissions;

public class DriverException : Exception
{
	public DriverException() : base() {}
	public DriverException(string message) : base(message) {}
	public DriverException(string message, Exception inner) : base(message, inner) {}
}

/// <summary>
/// Handlers that catch DriverException also catch this type.
/// </summary>
public class DriverStateException : DriverException
{
	public DriverStateException() : base() {}
}
