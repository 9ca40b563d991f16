/*
 * Declares a cancellable, disposable reader over one mapped table, exposing the current row as an
 * object array, all and matching field pairs, and the last command and exception.
 */
using System;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataCompare.Engine.SQLProvider
{
    interface ITableReader : IDisposable, ICancellable
    {
        void Close();

        void Open();

        bool HasBackingStore { get; }

        bool Read();

        string LastCommand { get; }

        Exception LastException { get; }

        FieldPairs AllPairs { get; }

        object[] CurrentRow { get; }

        FieldPairs MatchingFields { get; }

        TableMapping TableMapping { get; }
    }
}
