using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace ZalriLio.DalbeBex.Engine
{
    public static class AggregateExceptionExtensions
    {
        /// <summary>
        /// Unpack a potentially nested AggregateException into single most "important" exception, preserving the stack trace.
        /// Assumptions: that only one exception (other than to do with cancellation) has gone wrong, and that this is the important one.
        /// </summary>
        public static Exception GetSingleImportantException(this AggregateException aggregateException)
        {
            ReadOnlyCollection<Exception> innerExceptions = aggregateException.Flatten().InnerExceptions;
            var nonCancelException = innerExceptions.FirstOrDefault(ex => !IsCancelled(ex));
            // If every exception is a cancellation, the first one is returned.
            Exception result = nonCancelException ?? innerExceptions.First();

            // Preserve the stack trace as thrown by the underlying parallel task, which if we were to rethrow the aggregate exception
            // would be remapped to the main thread at the point where the ParallelForEach was called.
            s_InternalPreserveStackTrace(result);

            return result;
        }

        /// <summary>
        /// Looks up a non-public method by reflection once. If that method is missing on the
        /// runtime, CreateDelegate throws when the type is first used.
        /// </summary>
        private static readonly Action<Exception> s_InternalPreserveStackTrace = (Action<Exception>)
            Delegate.CreateDelegate(typeof(Action<Exception>),
            typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.NonPublic | BindingFlags.Instance));

        private static bool IsCancelled(Exception exception)
        {
            return exception is OperationCanceledException || exception is TaskCanceledException;
        }
    }
}
