/*
 * Exception hierarchy for routing: ServiceAccessException derives from ServiceException, which
 * derives from RouterException, so catching RouterException covers all three; GetService throws
 * ServiceAccessException for a type that is not permitted.
 */
using System;

public class RouterException : Exception
{
	public RouterException()
	{
	}

	public RouterException(string message, Exception inner) : base(message, inner)
	{
	}
}

public class ServiceException : RouterException
{
	public ServiceException()
	{
	}

	public ServiceException(string message, Exception inner) : base(message, inner)
	{
	}
}

public class ServiceAccessException : ServiceException
{
	public ServiceAccessException()
	{
	}

	public ServiceAccessException(string message, Exception inner) : base(message, inner)
	{
	}
}
