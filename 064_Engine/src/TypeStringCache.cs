/// <summary>
/// A table of datatypes and their strings - a common resource.
/// </summary>
internal class TypeStringCache
{
	private CacheEntry[] list;
	private int pointer;

	internal TypeStringCache()
	{
		list = new CacheEntry[50];
	}

	internal string Lookup(byte xType, byte xPrec, byte xScale, short length)
	{
		lock(this)
		{
			for( int i = 0; i < pointer; i ++)
			{
				CacheEntry t = list[i];
				if( t.xType == xType && t.xPrec == xPrec && t.xScale == xScale && t.length == length)
				{
					if( i == 0)			// block movement if at the most searched
						return list[i].sqlTypeString;
					else
					{
						list[i] = list[i/2];		// Bring closer to start of list
						list[i/2] = t;
						return t.sqlTypeString;
					}
				}
			}
		}
		return null;
	}

	internal void Store(byte xType, byte xPrec, byte xScale, short length, string sqlTypeString)
	{
		lock(this)
		{
			if( pointer < 50 )
			{
				list[pointer++] = new CacheEntry(xType, xPrec, xScale, length, sqlTypeString);
			}
			else
			{
				CacheEntry temp = list[48];
				list[48] = new CacheEntry(xType, xPrec, xScale, length, sqlTypeString);
				list[49] = temp;
			}
		}
	}

	internal class CacheEntry
	{
		internal byte xType;
		internal byte xPrec;
		internal byte xScale;
		internal short length;
		internal string sqlTypeString;

		internal CacheEntry(byte xType, byte xPrec, byte xScale, short length, string sqlTypeString)
		{
			this.xType = xType;
			this.xPrec = xPrec;
			this.xScale = xScale;
			this.length = length;
			this.sqlTypeString = sqlTypeString;
		}

		/// <summary>
		/// Two entries are equal if <code>xType, xPrec, xScale and length</code> are equal.
		/// </summary>
		internal bool SameKey(CacheEntry t1, CacheEntry t2)
		{
			if( t1 == null || t2 == null)
			{
				return false;
			}
			return (t1.xType == t2.xType) && (t1.xPrec == t2.xPrec) && (t1.xScale == t2.xScale) && (t1.length == t2.length);
		}
	}
}
