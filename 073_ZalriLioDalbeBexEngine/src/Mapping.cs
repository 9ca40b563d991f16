/*
 * Abstract pairing of one object from each side, where either side may be null. It holds an
 * Include flag and orders mappings by fully qualified name.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{

	public abstract class Mapping : IComparable, ICloneable
	{
		protected internal readonly IDatabaseObject m_obj1;
		protected internal readonly IDatabaseObject m_obj2;
		private bool m_include;
		
		public abstract object Clone();
			
		protected Mapping(IDatabaseObject obj1, IDatabaseObject obj2)
		{
			m_obj1 = obj1;
			m_obj2 = obj2;
			// Include starts true only when both sides are present, so one-sided mappings start
			// out excluded.
			if (m_obj1!=null && m_obj2!=null) 
				m_include = true;
		}

		protected Mapping(Mapping copy)
		{
			m_include = copy.m_include;
			m_obj1 = copy.m_obj1;
			m_obj2 = copy.m_obj2;
		}

		public bool Include
		{
			get {return m_include;}
			set {m_include = value;}
		}

		/// <summary>
		/// Orders by obj1's name when it is present and by obj2's otherwise. Example: a mapping
		/// with only obj1 dbo.T against one with only obj2 dbo.T gives a diff of 0, which is
		/// returned as -1. The obj1-side mapping therefore sorts first, and the two never compare
		/// equal.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentException("Argument must not be null", "obj");
			}
			// Mappings of different concrete classes throw MappingException instead of being
			// compared.
			if (obj.GetType() != GetType())
			{
				throw new MappingException("Unable to compare different mapping types.");
			}
			Mapping objComparison = obj as Mapping;
			if (m_obj1 != null && objComparison.m_obj1 != null) 
			{
				return m_obj1.FullyQualifiedName.CompareTo(objComparison.m_obj1.FullyQualifiedName);
			}
			if (m_obj1 != null && objComparison.m_obj1 == null)
			{
				int diff = m_obj1.FullyQualifiedName.CompareTo(objComparison.m_obj2.FullyQualifiedName);
				if (diff == 0) // Attempt to compare different types is never equile
					return -1;
				return diff;
			}
			if (m_obj1 == null && objComparison.m_obj1 != null)
			{
				int diff = m_obj2.FullyQualifiedName.CompareTo(objComparison.m_obj1.FullyQualifiedName);
				if (diff == 0) // Attempt to compare different types is never equile
					return 1;
				return diff;
			}
			if (m_obj1 == null && objComparison.m_obj1 == null) 
			{
				return m_obj2.FullyQualifiedName.CompareTo(objComparison.m_obj2.FullyQualifiedName);
			}
			// This should be covered, but just in case...it may be possible that 
			// one object is null and one is not
			throw new MappingException("Unexpected mapping comparison");
		}
	}
}
