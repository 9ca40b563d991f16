/*
 * Gives an IPropertySetter base in which every setter throws NotSupportedException and IsMember
 * answers false, so a subclass overrides only the writes and the membership test it actually
 * backs.
 */
using GraphAlgorithms;
using System;

#pragma warning disable CS1591

namespace Algorithms
{
	internal abstract class AcceptorBase : IPropertySetter
	{
		public virtual void SetValue(object item, object value)
		{
			throw new System.NotSupportedException();
		}
		public virtual void SetIndex(object item, int value)
		{
			throw new System.NotSupportedException();
		}
		public virtual void SetWeight(object item, double value)
		{
			throw new System.NotSupportedException();
		}
		public virtual void SetFlag(object item, bool value)
		{
			throw new System.NotSupportedException();
		}
		public virtual bool IsMember(object item)
		{
			return false;
		}
	}
}
