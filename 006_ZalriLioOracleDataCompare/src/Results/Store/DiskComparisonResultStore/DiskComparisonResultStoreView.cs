using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Shared.Utils.IO;

namespace ZalriLio.Oracle.DataCompare.Results.Store.DiskComparisonResultStore
{
    /// <summary>
    /// A comparison results store that is presenting a view on a disk-backed results store.
    /// To access results data, an enumerator needs to be created - only one enumerator may exist at a time.
    /// </summary>
    public sealed class DiskComparisonResultStoreView : ComparisonResultStoreView
    {
        /// <summary>
        /// Readers are per view, so several views over the same store each have their own file
        /// handle.
        /// </summary>
        private readonly Reader m_Reader;

        public DiskComparisonResultStoreView( string dataFilename, SerialisationStrategy serialiser,
                                              Offsets offsets, TemporaryFileManager temporaryFileManager, SortInfo sortInfo ) :
            base( sortInfo )
        {
            m_Reader = new Reader( dataFilename, serialiser, offsets, temporaryFileManager );
            // The reader is sorted only when the view asks for something: a sort mode, or at least
            // one sort column.
            if( sortInfo.SortMode != SortMode.Default ||
                ( sortInfo.SortColumnInfos != null && sortInfo.SortColumnInfos.Count != 0 ) )
                m_Reader.ApplySort( new RowComparisonResultComparer( sortInfo ) );
        }

        public override int RowCount => m_Reader.RowCount;

        /// <summary>
        /// Returns exactly count rows; a range past the end makes the reader fail rather than
        /// shorten the list.
        /// </summary>
        public override List<RowComparisonResult> GetRows(int rowIndex, int count)
        {
            var rows = new List<RowComparisonResult>();
            for (int i = 0; i < count; i++)
                rows.Add( m_Reader.GetRow( rowIndex + i ) );
            return rows;
        }

        /// <summary>
        /// Find the occurrence of a value in data, starting at the given position and working down and right.
        /// Only used with the differences view, so we don't need to search invalid data, and don't need any
        /// caching, because we can scan the differences - few of them - to find the next occurrence.
        ///
        /// This won't cope with paging very well - not really an issue.
        /// </summary>
        /// <param name="value">Value to find in the data</param>
        /// <param name="startRowIndex">The row to start searching from</param>
        /// <param name="startColumnIndex">The column to start searching from</param>
        /// <param name="rowIndex">The first row number containing the value, or -1 if not found</param>
        /// <param name="columnIndex">The first column ordinal containing the value, or -1 if not found</param>
        public override bool FindValue( string value, int startRowIndex, int startColumnIndex, 
            out int rowIndex, out int columnIndex )
        {
            // Search the whole file rather than a page, because it's fast
            for ( int row = startRowIndex; row < RowCount; row++ )
            {
                ReadOnlyCollection<CellComparisonResult> cellResults = m_Reader.GetRow( row ).CellResults;
                // The start column applies to the first row only; later rows are searched from
                // their first cell.
                for ( int col = row == startRowIndex ? startColumnIndex : 0; col < cellResults.Count; col++ )
                {
                    var cellResult = cellResults[ col ];
                    // Matches by exact string form of either side's value; a null value never
                    // matches.
                    if ( ( cellResult.SourceValue != null && 
                           cellResult.SourceValue.ToString() == value ) ||
                         ( cellResult.TargetValue != null && 
                           cellResult.TargetValue.ToString() == value ) )
                    {
                        rowIndex = row;
                        columnIndex = col;
                        return true;
                    }
                }
            }
            // Not found - return values that will address no cell
            rowIndex = -1;
            columnIndex = -1;
            return false;
        }

        protected override void Dispose( bool disposing )
        {
            if( !IsDisposed && disposing && m_Reader != null )
                m_Reader.Dispose();
            base.Dispose( disposing );
        }
    }
}
