/*
 * Base class for PL/SQL schema objects. Their source is not held inline: it lives in the
 * database's text store and is found through an integer ID.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal abstract class PLSQLObject : SchemaObject, IPLSQLObject
	{
		internal PLSQLObject(string schema, string name, ILiveDatabase database, string ccFlags = null)
			: base(schema, name, database)
		{
			// An ID of -1 means no text is stored, so Text returns null and the text store is not
			// called.
			TextID = -1;
			// Objects start out editionable, and the internal setter can change that.
			Editionable = true;
			CCFlags = ccFlags;
		}


		public int TextID { get; set; }

		public string Text
		{
			get {
				if (TextID < 0)
				{
					return null;
				}
				return Database.TextStore.GetText(TextID);
			}
		}

		public bool Valid { get; internal set; }
		
		public bool Editionable { get; internal set; }

		public string CCFlags { get; internal set; }
	}
}
