// Stands in for the outside control suite's server-mode data source contract: a list the grid
// reads row by row (IList) and asks to filter, sort, group and summarise on its side. Only the
// types the code names are here; the grid stand-in reads such a source as a plain IList.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using DevExpress.Data.Filtering;

namespace DevExpress.Data
{
    public interface IListServer : IList
    {
        void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor[]> sortInfo, int groupCount, ICollection<ServerModeSummaryDescriptor> groupSummaryInfo, ICollection<ServerModeSummaryDescriptor> totalSummaryInfo);
        List<ListSourceGroupInfo> GetGroupInfo(ListSourceGroupInfo parentGroup);
        object[] GetUniqueColumnValues(CriteriaOperator valuesExpression, int maxCount, CriteriaOperator filterExpression, bool ignoreAppliedFilter);
        List<object> GetTotalSummary();
        object GetRowKey(int index);
        int GetRowIndexByKey(object key);
        int FindIncremental(CriteriaOperator expression, string value, int startIndex, bool searchUp, bool ignoreStartRow, bool allowLoop);
        int LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp);
        int LocateByExpression(CriteriaOperator expression, int startIndex, bool searchUp);
        IList GetAllFilteredAndSortedRows();
        bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch, CancellationToken cancellationToken);
        void Refresh();
        event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected;
        event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown;
    }

    // The code passes these through without reading them.
    public class ListSourceGroupInfo { }
    public class ServerModeOrderDescriptor { }
    public class ServerModeSummaryDescriptor { }
    public class ServerModeInconsistencyDetectedEventArgs : EventArgs { }
    public class ServerModeExceptionThrownEventArgs : EventArgs { }
}
