/*
 * Extends PLSQLObject with a second text-store ID for a body, which is looked up the same way Text
 * is.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal abstract class PLSQLObjectWithBody : PLSQLObject, IPLSQLObjectWithBody
	{
		internal PLSQLObjectWithBody(string schema, string name, ILiveDatabase database)
			: base(schema, name, database)
		{
			// -1 marks a missing body, so PLSQLBody returns null and the text store is not called.
			BodyTextID = -1;
		}
		public string PLSQLBody
		{
			get
			{
				if (BodyTextID < 0)
				{
					return null;
				}
				return Database.TextStore.GetText(BodyTextID);
			}
		}

		public int BodyTextID { get; set; }
	}
}
