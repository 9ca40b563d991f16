using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
    /// <summary>
    /// The two call forms the refactoring classes use that the shared types only have in another
    /// form: Invoke with the delegate's arguments listed, and Merge of two sorted lists.
    /// </summary>
    internal static class RefactorExtensions
    {
        public static object Invoke(this ISynchronizeInvoke invoker, Delegate method, params object[] args) => invoker.Invoke(method, args);

        public static IEnumerable<T> Merge<T>(this IEnumerable<T> first, IEnumerable<T> second, IComparer<T> comparer) =>
            LazyListUtils.Merge(first, second, comparer);
    }
}
