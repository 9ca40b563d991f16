/*
 * Singleton property marker in which every DatabaseNameProperty instance equals every other one,
 * and the fixed hash code keeps hashing consistent with that equality.
 */
namespace ZalriLio.DalbeBex.ASTParser.Properties
{
	public sealed class DatabaseNameProperty : Property
	{
		private static readonly DatabaseNameProperty s_Value = new DatabaseNameProperty();

		public static DatabaseNameProperty Value
		{
			get
			{
				return s_Value;
			}
		}

		private DatabaseNameProperty()
		{
		}

		public override bool Equals(object obj)
		{
			if (obj is DatabaseNameProperty)
			{
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return -1056969090;
		}
	}
}
