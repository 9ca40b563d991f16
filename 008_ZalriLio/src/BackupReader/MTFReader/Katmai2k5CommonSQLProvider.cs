/*
 * Supplies the catalog queries that the index provider needs, each run against the system tables
 * of an ISysTableStore and parameterised by object and index ID. Every method builds a fresh
 * command, binds its parameters through SysTableStoreBase.AddParamWithValue and returns the open
 * reader for the caller to read and dispose. GetHasClusteredIndex alone returns a finished value.
 * Column order in each SELECT is part of the contract, because Katmai2K5IndexProviderBase reads
 * results by position.
 */
namespace ZalriLio.BackupReader.MTFReader
{
  using System.Data;
  internal sealed class Katmai2k5CommonSQLProvider : IIndexSQLProvider
  {
      private readonly ISysTableStore m_SysTableStore;

      internal Katmai2k5CommonSQLProvider(ISysTableStore store)
      {
          m_SysTableStore = store;
      }

      /// <summary>
      /// Returns one row per key column, excluding rows whose tinyprop1 is 0 and ordering by it.
      /// GetKeys reads intprop as the column ID, tinyprop1 as the key ordinal and status bit 0x4 as
      /// descending.
      /// </summary>
      public IDataReader GetKeysReader(uint objectID, ushort indexID)
      {
          using (IDbCommand cmd = m_SysTableStore.CreateCommand())
          {
              string commandText = @"SELECT intprop, tinyprop1, status
                                FROM sysiscols
                                WHERE idmajor=@idMajor AND idminor=@idMinor AND (tinyprop1!=0)
                                ORDER BY tinyprop1";

              cmd.CommandText = commandText;
              SysTableStoreBase.AddParamWithValue(cmd, "@idMajor", objectID);
              SysTableStoreBase.AddParamWithValue(cmd, "@idMinor", indexID);
              return cmd.ExecuteReader();
          }
      }

      /// <summary>
      /// Lists index IDs in ascending order, leaving out any row whose status has bit 8192 set.
      /// </summary>
      public IDataReader GetIndexIDsReader(uint objectID)
      {
          using (IDbCommand cmd = m_SysTableStore.CreateCommand())
          {
              cmd.CommandText = "SELECT indid FROM sysidxstats WHERE id=@id AND (status & 8192 == 0) ORDER BY indid;";
              SysTableStoreBase.AddParamWithValue(cmd, "@id", objectID);
              return cmd.ExecuteReader();
          }
      }

      public IDataReader GetColumnIDsReader(uint objectID)
      {
          using (IDbCommand cmd = m_SysTableStore.CreateCommand())
          {
              cmd.CommandText = "SELECT name, colid FROM syscolpars WHERE id=@id;";
              SysTableStoreBase.AddParamWithValue(cmd, "@id", objectID);
              return cmd.ExecuteReader();
          }
      }

      /// <summary>
      /// Rows of partition number and rowset ID. GetRowsetIDsForIndex keys its dictionary by the
      /// partition number.
      /// </summary>
      public IDataReader GetRowsetIDsReader(uint objectID, ushort indexID)
      {
          using (IDbCommand cmd = m_SysTableStore.CreateCommand())
          {
              cmd.CommandText = "SELECT numpart, rowsetid FROM sysrowsets WHERE idmajor=@idMajor AND idminor=@idMinor;";
              SysTableStoreBase.AddParamWithValue(cmd, "@idMajor", objectID);
              SysTableStoreBase.AddParamWithValue(cmd, "@idMinor", indexID);
              return cmd.ExecuteReader();
          }
      }

      /// <summary>
      /// ExecuteScalar yields null when no row matches, so the result is true only if an index with
      /// ID 1 exists for the object.
      /// </summary>
      public bool GetHasClusteredIndex(uint objectID)
      {
          using (IDbCommand cmd = m_SysTableStore.CreateCommand())
          {
              cmd.CommandText = "SELECT 1 FROM sysidxstats WHERE id=@id AND indid=1;";
              SysTableStoreBase.AddParamWithValue(cmd, "@id", objectID);
              return cmd.ExecuteScalar() != null;
          }
      }

      /// <summary>
      /// Expects zero or one row. GetIndex reads status for the unique and disabled bits and type
      /// to tell clustered from nonclustered.
      /// </summary>
      public IDataReader GetIndexReader1(uint objectID, ushort indexID)
      {
          using (IDbCommand cmd = m_SysTableStore.CreateCommand())
          {
              cmd.CommandText = @"SELECT status, type
                                        FROM sysidxstats
                                        WHERE id=@id AND indid=@indID";
              SysTableStoreBase.AddParamWithValue(cmd, "@id", objectID);
              SysTableStoreBase.AddParamWithValue(cmd, "@indID", indexID);

              return cmd.ExecuteReader();
          }
      }

      /// <summary>
      /// Returns one row per partition ordered by partition number, joining allocation units of
      /// type 1 to their rowsets. GetIndex takes column 0 as the allocation unit ID and 6 bytes of
      /// pgroot as the root page.
      /// </summary>
      public IDataReader GetIndexReader2(uint objectID, ushort indexID)
      {
          using (IDbCommand cmd = m_SysTableStore.CreateCommand())
          {
              cmd.CommandText = @"SELECT sysrowsets.rowsetid, numpart, pgroot
                                    FROM sysallocunits 
                                    INNER JOIN sysrowsets ON sysallocunits.ownerid = sysrowsets.rowsetid
                                    WHERE idmajor=@idMajor AND idminor=@idMinor AND type=1
                                    ORDER BY numpart";
              SysTableStoreBase.AddParamWithValue(cmd, "@idMajor", objectID);
              SysTableStoreBase.AddParamWithValue(cmd, "@idMinor", indexID);
              return cmd.ExecuteReader();
          }
      }

      /// <summary>
      /// Unlike GetKeysReader, this keeps rows with tinyprop1 0 and adds subid, so entries without
      /// a key ordinal are also returned.
      /// </summary>
      public IDataReader GetFullKeysNonClusteredReader1(uint objectID, ushort indexID)
      {
          using (IDbCommand cmd = m_SysTableStore.CreateCommand())
          {
              cmd.CommandText = @"SELECT intprop, tinyprop1, status, subid 
                                    FROM sysiscols WHERE idmajor=@idMajor AND idminor=@idMinor;";
              SysTableStoreBase.AddParamWithValue(cmd, "@idMajor", objectID);
              SysTableStoreBase.AddParamWithValue(cmd, "@idMinor", indexID);
              return cmd.ExecuteReader();
          }
      }

      /// <summary>
      /// Reads the key entries of index 1 for the object, which is the clustered index when one
      /// exists.
      /// </summary>
      public IDataReader GetFullKeysNonClusteredReader2(uint objectID)
      {
          using (IDbCommand cmd = m_SysTableStore.CreateCommand())
          {
              cmd.CommandText = @"SELECT tinyprop1, status FROM sysiscols WHERE idmajor=@idMajor AND idminor=1;";
              SysTableStoreBase.AddParamWithValue(cmd, "@idMajor", objectID);
              return cmd.ExecuteReader();
          }
      }

  }
}
