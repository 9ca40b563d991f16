using System;
using System.Collections;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    ///     Implemented by classes that wrap data-manager queries but want to present a read-only
    ///     IList as their API to their consumers.
    /// </summary>
    public interface IDataManagerBasedIList
    {
        /// <summary>
        /// Recommend called immediately after constructing a new <see cref="DataManagerBasedActivityHistoryCollection"/> to
        /// begin the process of reading data from the SQL server so it's fresh when first accessed.  Note that the resultant
        /// <code>DataUpdated</code> or <code>ListChanged</code> event may not hapen until some time after this method returns.
        /// <code>DataUpdated</code> or <code>ListChanged</code> events.  Call one of the existing data-retrieval property getters
        /// to ensure that the list is Initialized.
        /// <remarks><para>We had to split this out from the constructor for cases when we want to build an object but
        ///defer reading the data from the server (e.g. when we have dependencies we first must construct).  this
        ///is essentially a two-stage construction.  A common use-case here, would be to call the parameterless constructor,
        ///manipulate the data filter to include 'recent' data, then call this method.  </para>
        /// </remarks>
        /// </summary>
        void InitializeList();

        /// <summary>
        /// Idea stolen from JDBC.  Works with the SetSortOrderMethod to create optimised SQL that works
        /// as the list sizes get bigger.
        /// </summary>
        /// <param name="rowNumber">the ordinal position to display the data from.  Usually this will be the position
        /// where the user last sorted because then they are most likely to request data near this index.  </param>
        void SetHint(Int64 rowNumber);

        /// <summary>
        ///     Read-write{1} property for user to control how the data is order for retrieval.
        ///     {1} Note that this doesn't actually cause a re -query of teh server until either
        ///     one of the IList properties is retrieved.
        /// </summary>
        String[] SortOrderCols { get; set; }

        /// <summary>
        /// Read/write property that controls if the user wants the data ascending or descending.
        /// choose between C# hungarianism (Asc) or Java {"Ascending")
        /// </summary>
        Boolean SortOrderAsc { get; set; }

        /// <summary>
        /// Sets the <code>SortOrderColumn</code> property to colName and sets the <code>Ascending</code> sort order to ascending
        /// Convenience function for the user e.g.in data-binding situations.
        /// </summary>
        /// <param name="colName">name of the column of interest</param>
        /// <param name="ascending">true to sort ascending, false otherwise</param>
        void SetSortOrder(String colName, bool ascending);

        /// <summary>
        /// Sets the <code>SortOrderColumn</code> property to colNames and sets the <code>Ascending</code> sort order to ascending
        /// Convenience function for the user e.g.in data-binding situations.
        /// </summary>
        /// <param name="colNames">name of the column(s) of interest - use this when you have composite keys</param>
        /// <param name="ascending">true to sort ascending, false otherwise</param>
        void SetSortOrder(String[] colNames, bool ascending);

        /// <summary>
        /// Count of the number of asynchronous requests this object has make that haven't finished yet.
        /// <remarks>
        /// Most of the time, this will be 0.  It becomes greater for small periods when the list is querying
        /// the server to synchronize its contents with what is in the server.  The data returned may be
        /// blank for brief periods, followed by a <code>ListChanged</code> event indicating that the data
        /// have synchronised.  You might use this property to display progress indicators while this is happening.
        /// </remarks>
        /// </summary>
        Int32 OutstandingRequestCount { get; }

        /// <summary>
        /// Has teh list been Initialized (e.g data retrieved from the server).  Note that this may
        /// be false before <code>InitializeList()</code> and also during periods when data are being
        /// retrieved asynchronously.  Use the <code>DataUpdated</code> or <code>ListChanged</code>
        /// events to determine when events have been retreived.
        /// </summary>
        Boolean Initialised { get; }

        /// <summary>
        ///     See the IList documentation for this property.
        /// </summary>
        Int32 Count { get; }

        /// <summary>
        /// This is an I64 version of the count.  Count will return int.Max for results > 2^31
        /// </summary>
        Int64 LongCount { get; }

        Boolean IsReadOnly { get; }

        Object this[int inx] { get; }

        /// <summary>
        /// Clients can subscribe to this event and use it to sense when the list data get updated.
        /// Typical uses would be to get windows forms to refresh their layout.  This actually gets
        /// propagated upwards to the caller of methods such as <code>InitializeList()</code> after
        /// the data have been refreshed from the server due to the request.  If you're using a binding source, then
        /// the <code>BindableIList</code> Behaviour will convert this event into an IList one and clients
        /// will be notified via that mechanism.
        /// </summary>
        event EventHandler DataUpdated;

        event EventHandler ListChanged;

        event EventHandler OutstandingRequestCountChanged;

        void RemoveAt(Int32 index);

        void Clear();

        IEnumerator GetEnumerator();
    }
}
