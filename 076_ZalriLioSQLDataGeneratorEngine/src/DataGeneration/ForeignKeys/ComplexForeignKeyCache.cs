/*
 * Keeps a bounded cache of foreign key value rows that is filled from a live database query and
 * topped up as rows are used. The constructor opens a connection, runs the query and loads rows
 * until the base cache reports IsFull or the reader runs out. Each call to UsedValue swaps the
 * used row for the next one read from the reader. When the reader runs out of rows, RepeatForever
 * re-runs the query to start over; otherwise used rows are removed. The connection, command and
 * reader stay open for the cache's lifetime and are released through the explicit IDisposable
 * implementation.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys
{
    internal class ComplexForeignKeyCache : ForeignKeyCache, IDisposable
    {
        private readonly SqlConnection m_Connection;
        private readonly SqlCommand m_ListForiegnKeysSqlCommand;
        private SqlDataReader m_SqlDataReader;
        private bool m_FinishedReadingRows;

        public ComplexForeignKeyCache(SDGTable table, ForeignKeyProperty foreignKeyProperty, ConnectionProperties connectionProperties)
            : base(foreignKeyProperty)
        {
            // The SQL is built once and held in the command, so UsedValue can re-execute the same
            // query to restart from the first row.
            var sql = ForeignKeyEngine.GetForeignKeyPropertySQL(table, -1, false, foreignKeyProperty);

            m_Connection = new SqlConnection(connectionProperties.ToString());
            try
            {
                m_Connection.Open();
                m_ListForiegnKeysSqlCommand = new SqlCommand(sql, m_Connection)
                {
                    CommandTimeout = 0 // Wait as long as necessary for a command to execute.
                };
                // No timeout is set on the command, so a slow query blocks construction until it
                // finishes; rows are read lazily from this reader afterwards.
                m_SqlDataReader = m_ListForiegnKeysSqlCommand.ExecuteReader();
                DoInitalLoad();
            }
            catch
            {
                ((IDisposable)this).Dispose();
                throw;
            }
        }

        /// <summary>
        /// Each field is null-checked because the constructor's catch block calls this before the
        /// command or reader may have been assigned.
        /// </summary>
        void IDisposable.Dispose()
        {
            m_SqlDataReader?.Dispose();
            m_ListForiegnKeysSqlCommand?.Dispose();
            m_Connection?.Dispose();
        }

        private void DoInitalLoad()
        {
            // Stops either at the cache capacity or at the end of the result set, so a short query
            // leaves the cache below capacity.
            while( !IsFull && m_SqlDataReader.Read() )
            {
                object[] newRow = new object[m_ForeignKeyProperty.Fields.Count];
                for( int i = 0; i < newRow.Length; i++ )
                {
                    // Only the first Fields.Count columns are copied, in reader order, and
                    // GetSqlValue returns SqlTypes values rather than plain CLR values.
                    newRow[i] = m_SqlDataReader.GetSqlValue(i);
                }
                m_Items.Add(newRow);
            }
        }

        /// <summary>
        /// Replaces the item at this index with the next row read from the
        /// database, or removes it when there are no more rows.
        /// </summary>
        /// <param name="index">The index of the item that was used</param>
        public override void UsedValue(int index)
        {
            // With RepeatForever, a cache that never filled already holds every row the query
            // returned, so the used item is left in place and reused.
            if ( m_ForeignKeyProperty.ForeignKeyFillMethod == ForeignKeyFillMethod.RepeatForever && !IsFull )
            {
                return;
            }

            if( !m_FinishedReadingRows )
            {
                // Read advances the shared reader; once it returns false, every later call skips
                // reading and removes items instead.
                if( !m_SqlDataReader.Read() ) //Out of rows
                {
                    if( m_ForeignKeyProperty.ForeignKeyFillMethod == ForeignKeyFillMethod.RepeatForever )
                    {
                        //loop back to the start
                        m_SqlDataReader.Dispose();
                        // The old reader is disposed first because a connection without multiple
                        // active result sets cannot run a command while a reader is still open.
                        m_SqlDataReader = m_ListForiegnKeysSqlCommand.ExecuteReader();
                        if( !m_SqlDataReader.Read() )// If still out of rows
                        {
                            m_FinishedReadingRows = true;
                        }
                    }
                    else
                    {
                        m_FinishedReadingRows = true;
                    }
                }
            }
            // After the last row has been used, each further call shrinks m_Items by one, so
            // indexes above the removed one shift down.
            if( m_FinishedReadingRows )
            {
                //delete the row
                m_Items.RemoveAt(index);
            }
            else
            {
                //not out of rows
                object[] newRow = new object[m_ForeignKeyProperty.Fields.Count];
                for( int i = 0; i < m_ForeignKeyProperty.Fields.Count; i++ )
                {
                    newRow[i] = m_SqlDataReader.GetSqlValue(i);
                }
                m_Items[index] = newRow;
            }
        }
    }
}
