/*
 * Property-only attribute that optionally carries an IXmlSerializer. The parameterless constructor
 * leaves it null, so HasPersister reports whether one was supplied.
 */
#region Using directives

using System;

#endregion

// ReSharper disable once CheckNamespace
namespace App.Graph

{
	[AttributeUsage(AttributeTargets.Property)]
	internal class PersisterAttribute : Attribute
	{
		private readonly IXmlSerializer persister;

		public PersisterAttribute()
		{
		}

		public PersisterAttribute(IXmlSerializer persister)
		{
			this.persister = persister;
		}

		#region Public Properties

		public bool HasPersister => Persister != null;

		public IXmlSerializer Persister => persister;

		#endregion
	}
}
