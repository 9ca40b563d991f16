/*
 * Marks the field that holds a child's provider router; FindProvider copies RouterName, which is
 * empty by default, onto that router.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class RouterNameAttribute : Attribute
{
	private string routerName = string.Empty;

	public RouterNameAttribute()
	{
	}

	public string RouterName
	{
		get { return routerName; }
		set { routerName = value; }
	}
}
