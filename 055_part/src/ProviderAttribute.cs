/*
 * Marks a child class; FindProvider requires exactly one on the child's type.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class ProviderAttribute : Attribute
{
	public ProviderAttribute()
	{
	}
}
