/*
 * Names one service type that a child may use; a class may carry several, and
 * DeclarativeRestrictProvider reads each of them.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class PermitServiceAttribute : Attribute
{
	private Type serviceType;

	public PermitServiceAttribute(Type serviceType)
	{
		this.serviceType = serviceType;
	}

	public Type ServiceType
	{
		get { return serviceType; }
	}
}
