/*
 * Sequence object whose MinValue and MaxValue setters each swap one exact extreme value for
 * another before storing it; all other properties are stored as given.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class Sequence : SchemaObject, ISequence
	{
		private decimal m_MaxValue;
		private decimal m_MinValue;

		internal Sequence(string schema, string name, ILiveDatabase database)
			: base(schema, name, database)
		{
		}

		public decimal MinValue
		{
			get { return m_MinValue; }
			// Only the exact value -999999999999999999999999999 is stored as
			// -99999999999999999999999999, one digit shorter; every other value is stored
			// unchanged.
			internal set { m_MinValue = value == -999999999999999999999999999m ? -99999999999999999999999999m : value; }
		}

		public decimal MaxValue
		{
			get { return m_MaxValue; }
			// Only the exact value 9999999999999999999999999999 is stored as
			// 999999999999999999999999999, one digit shorter; every other value is stored
			// unchanged.
			internal set { m_MaxValue = value == 9999999999999999999999999999m ? 999999999999999999999999999m : value; }
		}

		public decimal IncrementBy { get; internal set; }

		public decimal LastNumber { get; internal set; }

		public bool Cycle { get; internal set; }

		public bool Order { get; internal set; }

		public decimal CacheSize { get; internal set; }

		public bool Keep { get; internal set; }

		public bool Session { get; internal set; }
	}
}
