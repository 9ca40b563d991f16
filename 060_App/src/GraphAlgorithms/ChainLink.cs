/*
 * Defines a cell of a two-way linked chain that holds one object; the constructor sets only the
 * payload, so Previous and Next start null.
 */
namespace GraphAlgorithms
{
	using System;
	
	internal class ChainLink
	{
		
		internal ChainLink Previous;
		internal ChainLink Next;
		internal System.Object InfoValue;
		
		internal ChainLink(System.Object info)
		{
			InfoValue = info;
		}
		
		public virtual ChainLink GetPrevious()
		{
			return Previous;
		}
		
		public virtual ChainLink GetNext()
		{
			return Next;
		}
		
		public virtual System.Object Info
		{
			get
			{
				return InfoValue;
			}
			
			set
			{
				InfoValue = value;
			}
			
		}
	}
}
