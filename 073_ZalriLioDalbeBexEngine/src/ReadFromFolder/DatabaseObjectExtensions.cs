/*
 * Reports whether a database object has a non-empty owner; objects with authorization count as
 * ownerless, and null throws.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public static class DatabaseObjectExtensions
	{
		public static bool HasOwner(this IDatabaseObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			if (obj is DatabaseObjectWithAuthorization)
			{
				return false;
			}
			return !string.IsNullOrEmpty(obj.Owner);
		}
	}
}
