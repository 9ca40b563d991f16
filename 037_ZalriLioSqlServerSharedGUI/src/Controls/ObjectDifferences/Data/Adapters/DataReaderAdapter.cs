/*
 * Serves comparison rows to a DevExpress grid through IListServer. Count is the reader's RowCount,
 * and reading an index fetches that summary row from the IReader and wraps it in a CellAdapter
 * built over the shared column list. The grid then asks a CellAdapter for one cell per GridColumn.
 * It looks up the ColumnData at the column's AbsoluteIndex and returns a CellData subclass chosen
 * by HeaderType. Value cells get their text from DisplayValue and their difference flag from the
 * row. Row keys are plain indexes, so converting between key and index changes nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.Columns;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Adapters
{
    internal class DataReaderAdapter : IListServer
    {
        /// <summary>
        /// Binds one row to the column list; grid columns are looked up in that list by
        /// AbsoluteIndex, so the list order must match the grid's column order.
        /// </summary>
        internal class CellAdapter {


            readonly IList<ColumnData> m_ColumnData;
            readonly IRow m_Row;

            public CellAdapter(IList<ColumnData> columnData, IRow row) {
                m_ColumnData = columnData;
                m_Row = row;
            }

            /// <summary>
            /// Returns a selection cell for Include columns, a direction icon cell for Icon columns
            /// and a value cell for data columns; entries with the Column header type are cast to
            /// ValueColumnData, so they must be of that class.
            /// </summary>
            public CellData GetCellViewModel(GridColumn column)
            {
                var cdFromColumn = m_ColumnData[column.AbsoluteIndex];
                switch (cdFromColumn.HeaderType) {
                    case HeaderType.Include:
                        return new CellSelectedData(m_Row, m_Row.Type);

                    case HeaderType.Icon:
                        return new CellIconData(m_Row.DisplayType, m_Row.Type);

                    case HeaderType.Column:
                        return CellValueViewModel(m_Row, (ValueColumnData)cdFromColumn);

                    // Any other HeaderType value has no cell form and throws.
                    default:
                        throw new ArgumentOutOfRangeException("HeaderType");
                }
            }

            /// <summary>
            /// Builds the text and difference flag for one field. For a matching (key) field, the
            /// value is read from the left unless the row exists only on the right; otherwise the
            /// column's own side decides. Example: a key column on an InRightSide row reads the
            /// right ordinal, and a non-key right column reads the right ordinal on every row.
            /// </summary>
            static CellData CellValueViewModel(IRow row, ValueColumnData cdVal) {

                var matching = cdVal.Field.Matching;
                var inLeft = cdVal.InLeft && !matching || matching && row.Type != DataRowType.InRightSide;
                var value = DisplayValue(row, cdVal.Field, inLeft, matching);
                // Key fields are never marked different, nor are fields flagged NoRowsDifferent;
                // for all others the row reports whether this field differs.
                var different = !cdVal.Field.NoRowsDifferent && !matching && row.FieldDifferent(cdVal.Field);

                return new CellValueData(value, different, row.Type);
            }
        }

        /// <summary>
        /// Common base for cell view models, holding the row type and a difference flag that only
        /// CellValueData sets.
        /// </summary>
        internal class CellData
        {
            public CellData(DataRowType type) {
                Type = type;
            }

            public DataRowType Type { get;  }

            public bool Different { get; protected set; }
            
            /// <summary>
            /// Empty text keeps selection and icon cells from showing any string; CellValueData
            /// overrides this to return its value.
            /// </summary>
            public override string ToString() {
                return string.Empty;
            }
        }

        internal class CellSelectedData : CellData
        {
            public CellSelectedData(IRow row, DataRowType type) : base(type) {
                Row = row;
            }

            public IRow Row { get; }
        }

        internal class CellValueData : CellData
        {
            public CellValueData (string value, bool different, DataRowType type) : base (type) {
                Value = value;
                Different = different;
            }

            public string Value { get; }

            public override string ToString() {
                return Value; 
            }
        }

        internal class CellIconData : CellData
        {
            public CellIconData(DataRowUiDirectionType uiDirectionType, DataRowType type) : base(type)
            {
                UiDirectionType = uiDirectionType;
            }

            public DataRowUiDirectionType UiDirectionType { get;  }
        }

        readonly List<ColumnData> m_ColumnData;
        readonly IReader m_Reader;

        public DataReaderAdapter (List<ColumnData> columnData, IReader reader)
        {
            m_ColumnData = columnData;
            m_Reader = reader;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new NotImplementedException();
        }

        public void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor[]> sortInfo, int groupCount, ICollection<ServerModeSummaryDescriptor> groupSummaryInfo, ICollection<ServerModeSummaryDescriptor> totalSummaryInfo)
        {
        }

        public List<ListSourceGroupInfo> GetGroupInfo(ListSourceGroupInfo parentGroup)
        {
            throw new NotImplementedException();
        }

        public object[] GetUniqueColumnValues(CriteriaOperator valuesExpression, int maxCount, CriteriaOperator filterExpression, bool ignoreAppliedFilter)
        {
            throw new NotImplementedException();
        }

        public List<object> GetTotalSummary() 
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The key is the row index itself, and GetRowIndexByKey unboxes it back, so any key passed
        /// there must be a boxed int.
        /// </summary>
        public object GetRowKey(int index) 
        {
            return index;
        }

        public int GetRowIndexByKey(object key) 
        {
            return (int) key;
        }

        public int FindIncremental(CriteriaOperator expression, string value, int startIndex, bool searchUp, bool ignoreStartRow, bool allowLoop)
        {
            throw new NotImplementedException();
        }

        public int LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp)
        {
            throw new NotImplementedException();
        }

        public int LocateByExpression(CriteriaOperator expression, int startIndex, bool searchUp)
        {
            throw new NotImplementedException();
        }

        public IList GetAllFilteredAndSortedRows() 
        {
            throw new NotImplementedException();
        }

        public bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch, CancellationToken cancellationToken) 
        {
            throw new NotImplementedException();
        }

        public void Refresh()
        {
            throw new NotImplementedException();
        }

        public event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected
        {
            add { throw new NotImplementedException(); }
            remove { }
        }

        public event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown
        {
            add { throw new NotImplementedException(); }
            remove { }
        }

        /// <summary>
        /// Reads the datatype from the chosen side by that side's own ordinal, then maps it to
        /// display text: Empty gives null, Null gives "&lt;NULL&gt;", Binary gives a fixed
        /// placeholder, and anything else returns the raw value from that side.
        /// </summary>
        static string DisplayValue(IRow row, IFieldPair fieldPair, bool inLeft, bool isMatching)
        {
            var datatype = inLeft ? row.GetCellLDatatype(fieldPair.OrdinalInResultsLeft) : row.GetCellRDatatype(fieldPair.OrdinalInResultsRight);
            // Key fields skip the datatype check and always read the stored value.
            if(isMatching) datatype = CellDatatype.Value;

            switch (datatype)
            {
                case CellDatatype.Empty:
                    return null;
                case CellDatatype.Null:
                    return "<NULL>";
                case CellDatatype.Binary:
                    return "Binary data";
                default:
                    if (!inLeft) return row.GetCellRValue(fieldPair.OrdinalInResultsRight);
                    return row.GetCellLValue(fieldPair.OrdinalInResultsLeft);
            }
        }

        static object CreateRowAdapter(IList<ColumnData> columnData, IRow row)
        {
            return new CellAdapter(columnData, row);
        }

        int IList.Add(object value)
        {
            throw new NotImplementedException();
        }

        void IList.Clear()
        {
            throw new NotImplementedException();
        }

        bool IList.Contains(object value)
        {
            throw new NotImplementedException();
        }

        int IList.IndexOf(object value)
        {
            throw new NotImplementedException();
        }

        void IList.Insert(int index, object value)
        {
            throw new NotImplementedException();
        }

        bool IList.IsFixedSize => throw new NotImplementedException();
        bool IList.IsReadOnly => true;

        void IList.Remove(object value)
        {
            throw new NotImplementedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each read fetches the summary row at that index from the reader and wraps it in a new
        /// CellAdapter over the same column list.
        /// </summary>
        object IList.this[int index] {
            get {
                return CreateRowAdapter(m_ColumnData, m_Reader.GetSummaryRow(index));
            }
            set { throw new NotImplementedException(); }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The row count comes straight from the reader, so valid indexes run from zero to RowCount
        /// minus one.
        /// </summary>
        int ICollection.Count => m_Reader.RowCount;
        bool ICollection.IsSynchronized => throw new NotImplementedException();
        object ICollection.SyncRoot => throw new NotImplementedException();
    }
}
