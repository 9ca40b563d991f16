/*
 * Exposes two read-only actions: one that frees dependencies and one that cleans up afterwards.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
	internal interface IDependencyBreaker
	{
		Actions.Action FreeDependenciesAction
		{
			get;
		}

		Actions.Action CleanupAction
		{
			get;
		}
	}
}
