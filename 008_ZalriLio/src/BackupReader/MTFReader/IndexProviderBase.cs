/*
 * Finds an index on an object whose leading key columns match the requested columns in order and
 * sort direction. Subclasses supply the index IDs, each index's key columns, the column-ID lookup
 * and index construction by ID.
 */
using System;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
	internal abstract class IndexProviderBase
	{
		protected const int
			STATUS_UNIQUE = 0x08,
			STATUS_DISABLED = 0x80,

			COLSTATUS_DESCENDING = 0x4,

			TYPE_CLUSTERED = 1,
			TYPE_NONCLUSTERED = 2;

		protected IPageProvider m_PageProvider;
		protected ISchemaProvider m_SchemaProvider;

		public abstract Index GetIndex(uint objectID, ushort indexID);

		public Index GetIndex(uint objectID, IndexKeyColumn[] keyColumns)
		{
			// ColID must be filled in on each requested column before the comparisons below read
			// it.
			PopulateColumnIDs(objectID, keyColumns);
			Index requiredIndex = null;

			//Find the numbers of all indexes on the object
			ushort[] indexIDs = GetIndexIDs(objectID);

			for (int i = 0; i < indexIDs.Length; i++)
			{
				ushort iId = indexIDs[i];
				// Index ID 0 is skipped.
				if (iId > 0)
				{
					IIndexKeyColumn[] indexKeyColumns = GetKeys(objectID, iId);
					// A prefix match is enough: the index may have more key columns than were
					// requested, but not fewer.
					if (keyColumns.Length <= indexKeyColumns.Length)
					{
						bool bMatches = true;

						//Run down this index, comparing the columns with the keyColumns param
						for (int j = 0; j < keyColumns.Length; j++)
						{
							if (indexKeyColumns[j].BaseColNum != keyColumns[j].ColID ||
								indexKeyColumns[j].Descending != keyColumns[j].Descending)
							{
								bMatches = false;
							}
						}

						// The first matching index in GetIndexIDs order wins; if none matches,
						// null is returned.
						if (bMatches)
						{
							//If we match here, then great
							requiredIndex = GetIndex(objectID, iId);
							break;
						}
					}
				}
			}

			return requiredIndex;
		}

		protected abstract ushort[] GetIndexIDs(uint objectID);

		protected abstract IIndexKeyColumn[] GetKeys(uint objectID, ushort indexID);

		protected abstract void PopulateColumnIDs(uint objectID, IndexKeyColumn[] keyCols);
	}
}
